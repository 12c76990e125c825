/*
 * Picks the player's fleet colour from a palette texture. On an input event it casts a ray from
 * the input camera through the pointer onto this object's mesh collider, reads the texel at the
 * hit UV, and sends that colour to SpaceClient.UpdatePlayerColour.
 */
using UnityEngine;

public class FleetColourButton : MonoBehaviour {

	public GeekSprite sprite{get{return GetComponent<GeekSprite>();}}
	public InputElement button{get{return GetComponent<InputElement>();}}

	void OnEnable () {
		button.inputAction+=HandleinputAction;
	}
	
	void OnDisable () {
		button.inputAction-=HandleinputAction;
	}

	void HandleinputAction (InputElement element, InputElement.InputAction action, IInput input)
	{

		// Reacts to every input action, not only release.
		Ray ray = input.GetInputCamera().GetComponent<Camera>().ScreenPointToRay(input.GetPosition());

		RaycastHit hit;
		if (GetComponent<MeshCollider>().Raycast(ray,out hit,10000)){
			Texture2D tex = hit.transform.GetComponent<Renderer>().material.mainTexture as Texture2D;
			Vector2 pixelUV  = new Vector2 (hit.textureCoord.x * tex.width, hit.textureCoord.y * tex.height);

			int xPos = (int)pixelUV.x;
			int yPos = (int)pixelUV.y;
			
			// Keeps the coordinates inside 1 to size-1. For example, u=1.0 on a 256-wide texture
			// gives 256, which is clamped to 255.
			xPos = Mathf.Clamp (xPos, 1, tex.width -1);
			yPos = Mathf.Clamp (yPos, 1, tex.height -1);

			Color col = tex.GetPixel(xPos, yPos);
			SpaceClient.UpdatePlayerColour(col);
		} 

	}
}

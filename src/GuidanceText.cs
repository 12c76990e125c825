/*
 * Keeps a text label trailing an arrow: SetText shows or hides it and clears the cached width,
 * then LateUpdate re-measures the text once, resizes the background and eases the label toward a
 * point behind the arrow.
 */
using UnityEngine;

public class GuidanceText : MonoBehaviour {
	
	public TextMesh textMesh;
	public GameObject followArrow;
	public GeekSpriteWorldSizing bgSprite;
	
	private float width = 0f;
	private MeshFilter meshFilter;
	
	private void Awake() {
		meshFilter = GetComponent<MeshFilter>();
	}
	
	public void SetText(string message) {
		gameObject.SetActive(!string.IsNullOrEmpty(message));
		if(!string.IsNullOrEmpty(message)) {
			// A zero width makes the next LateUpdate re-measure the text and resize the
			// background.
			width = 0f;
			textMesh.text = message;
		}
	}
	
	void LateUpdate() {
		if(width == 0f) {
			width = textMesh.GetComponent<Renderer>().bounds.size.x * 0.5f;
			// The background is the full text width plus a 0.4 margin.
			bgSprite.worldSizeX = width * 2f + 0.4f;
			bgSprite.Rescale();
		}
		
		Vector3 followTarget = followArrow.transform.position - (followArrow.transform.up * 2f);
		
		// Adjust the target position based on the arrow's up rotation
		float localDot = Vector3.Dot(followArrow.transform.up, Vector3.left);
		followTarget += new Vector3(width * localDot, 0f, 0f);
		
		// Ease to target
		transform.position -= (transform.position - followTarget) * 0.6f;
	}
}

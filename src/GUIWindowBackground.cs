/*
 * Skins a nine-slice window frame and sizes it to fill the camera width, then places four corner
 * anchors just outside it and has every PositionMatch in the scene realign. Rescale runs on Awake
 * and from the context menu. useTopMenu and useBottomMenu switch the top and bottom sprites to
 * their menu variants and change the anchors' vertical offsets.
 */
using UnityEngine;

public class GUIWindowBackground : MonoBehaviour {
	public CameraInputHandler inputCamera;
	public GeekSpriteWorldSizing backgroundFill;
	public GameObject anchorTL, anchorBR, anchorTR, anchorBL;
	public bool useTopMenu, useBottomMenu;
	public GeekSprite TLSprite, TSprite, TRSprite;
	public GeekSprite BLSprite, BSprite, BRSprite;

	public GeekSprite9Slice target {
		get { return GetComponent<GeekSprite9Slice>(); }
	}

	void Awake() {
		Rescale();
	}
	
	[ContextMenu("Rescale")]
	public void Rescale() {
		TLSprite.SwapSprite(new GeekSpriteReference("UISprites", "UIBox_Corner" + (useTopMenu ? "_Menu":string.Empty)));
		TSprite.SwapSprite(new GeekSpriteReference("UISprites", "UIBox_Top" + (useTopMenu ? "_Menu":string.Empty)));
		TRSprite.SwapSprite(new GeekSpriteReference("UISprites", "UIBox_Corner" + (useTopMenu ? "_Menu":string.Empty)));

		BLSprite.SwapSprite(new GeekSpriteReference("UISprites", "UIBox_Corner2" + (useBottomMenu ? "_Menu":string.Empty)));
		BSprite.SwapSprite(new GeekSpriteReference("UISprites", "UIBox_Bottom" + (useBottomMenu ? "_Menu":string.Empty)));
		BRSprite.SwapSprite(new GeekSpriteReference("UISprites", "UIBox_Corner2" + (useBottomMenu ? "_Menu":string.Empty)));

		transform.localPosition = new Vector3(0f, 0f, 13.21048f);
		target.worldSizeY = 7.4f;
		target.sprite.config.scale = 1f;
		
		float desiredEdgeInPixels = 2.67f;
		// Screen width in world units, less the edge margin. For example, 0.01 units per pixel on
		// a 1024-pixel camera gives 10.24 - 2.67 = 7.57.
		float desiredWidth = inputCamera.pixelToWorldUnits * inputCamera.GetComponent<Camera>().pixelWidth - desiredEdgeInPixels; 
		float centerPush = (desiredWidth - target.worldSizeX) * 0.5f;
		target.worldSizeX = desiredWidth;

		// The fill is kept larger than the frame on both axes.
		backgroundFill.worldSizeX = target.worldSizeX + 3; 
		backgroundFill.worldSizeY = target.worldSizeY + 3.27f;
		// The frame must be rebuilt before its quad corners are read for the anchors below.
		target.Rescale();
		// Each side gets half the margin.
		desiredEdgeInPixels *= 0.5f;
		anchorTL.transform.localPosition = target.sprite.currentQuadData.bottomLeft.pos + new Vector3(-desiredEdgeInPixels, useTopMenu? 0.4f:1.7f, 0f);
		anchorTR.transform.localPosition = target.sprite.currentQuadData.bottomRight.pos + new Vector3(desiredEdgeInPixels, useTopMenu? 0.4f:1.7f, 0f);
		anchorBL.transform.localPosition = target.sprite.currentQuadData.topLeft.pos + new Vector3(-desiredEdgeInPixels, useBottomMenu? -0.5f:-1.5f, 0f);
		anchorBR.transform.localPosition = target.sprite.currentQuadData.topRight.pos + new Vector3(desiredEdgeInPixels, useBottomMenu? -0.5f:-1.5f, 0f);
		// Realigned after the anchors move, so any PositionMatch whose target moved picks up its
		// new position.
		Object[] matches = FindObjectsOfType(typeof(PositionMatch));
		foreach(PositionMatch match in matches) {
			match.Realign();
		}
	}
}

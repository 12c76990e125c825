/*
 * Keeps a GUI marker on the screen point where a world point appears. MoveGUIPoint projects the
 * point into viewport coordinates with the world camera and maps them into the GUI camera's space.
 * It pins off-screen points to the screen edges, eases the marker a tenth of the way each call and
 * turns it smoothly toward an aim point. It returns which side the point is on and whether it is
 * off screen.
 */
using UnityEngine;

public class WorldToGUI : MonoBehaviour {
	
	public enum ScreenPositionType {
		OffLeft, OffRight, OnLeft, OnRight
	}
	
	public ScreenPositionType MoveGUIPoint (Transform gui, Vector3 worldPoint, CameraInputHandler worldCamera, CameraInputHandler guiCamera, bool forceRotation = false, Vector3 targetRotation = new Vector3()) {
		ScreenPositionType screenPosType = ScreenPositionType.OffLeft;
		
		// Without both cameras the marker is left where it is and OffLeft is returned.
		if(worldCamera == null || guiCamera == null) {
			return screenPosType;
		}
		
		Vector3 pos = worldCamera.GetComponent<Camera>().WorldToViewportPoint(worldPoint);
		
		Vector3 newPoint = guiCamera.GetComponent<Camera>().ViewportToWorldPoint(pos);

		
        // Viewport coordinates outside 0 to 1 on either axis mean the point is off screen.
        if (pos.x < 0 || pos.y < 0 || pos.x > 1 || pos.y > 1) {
			Vector3 topLeft = guiCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0, 1, gui.transform.position.z));
			Vector3 bottomRight = guiCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(1, 0, gui.transform.position.z));
			// Off-screen x is pinned 0.5 inside the left or right edge and y to the top or bottom
			// edge; for example pos.x = -0.2 gives topLeft.x + 0.5.
			newPoint = new Vector3(pos.x < 0 ? topLeft.x + 0.5f : pos.x > 1 ? bottomRight.x - 0.5f : newPoint.x, pos.y < 0 ? bottomRight.y : pos.y > 1 ? topLeft.y : newPoint.y, gui.transform.position.z);
			// Only x < 0 gives OffLeft, so a point off the top or bottom with x in range reports
			// OffRight.
			screenPosType = pos.x < 0 ? ScreenPositionType.OffLeft : ScreenPositionType.OffRight;
		} else {
			// On screen, the side is chosen by which half of the viewport x falls in.
			screenPosType = pos.x < 0.5f ? ScreenPositionType.OnLeft : ScreenPositionType.OnRight;
			
			newPoint = new Vector3(newPoint.x, newPoint.y, gui.transform.position.z);
		}
		
				
		// Moves a tenth of the remaining gap per call, so the marker approaches the target
		// gradually instead of jumping.
		gui.transform.position -= (gui.transform.position - newPoint) * 0.1f;
		Debug.DrawLine(newPoint, gui.transform.position);
		
		
		// Pushes the aim point away from the screen centre: pos (1.2, 0.5) adds (7, 0, 0), so the
		// marker faces outward toward the hidden point.
		newPoint -= new Vector3(pos.x - 0.5f, pos.y - 0.5f, 0) * -10;
		Debug.DrawLine(newPoint, gui.transform.position);
		
		
		// With forceRotation the look direction is the marker position plus targetRotation instead
		// of the direction away from the aim point.
		Quaternion rot = Quaternion.LookRotation(forceRotation? gui.transform.position + targetRotation : gui.transform.position - newPoint, Vector3.forward);
		// Zeroing x and y keeps only the z and w parts, so the marker turns only about the z axis.
		rot.x = rot.y = 0;
		// Each frame covers deltaTime*4 of the remaining turn.
		gui.transform.rotation = Quaternion.Slerp(gui.transform.rotation, rot, Time.deltaTime * 4);
		
		return screenPosType;
	}
	
}

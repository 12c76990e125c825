/*
 * Sets a bar's fill width from a 0–1 value and colours it cyan, turning red at the very top.
 */
using UnityEngine;

public class SpaceProgressBar : MonoBehaviour {

	public GeekSprite background;
	public GeekSprite progress;
	public GeekSprite right;
	public GeekSprite left;

	public void SetProgress (float p) {


		// Clamped so the bar never shrinks to zero width, and never grows wider than the
		// background.
		progress.config.scaleX = background.config.scaleX * Mathf.Clamp (p, 0.001f, 1f);

		// Maps the top quarter onto 0–1. Example: p=0.5 gives 0 (cyan); p=1 gives 0.25/0.25=1,
		// which is red. Only p at 0.9975 or above reaches 0.99.
		p -= 0.75f;

		if (p < 0)
			p = 0;
		else
			p = p / 0.25f;


		Color color = p >= 0.99f ? Color.red : new Color (0f, 0.9607843f, 1f);

		Color[] colors = new Color[] { color, color, color, color };
		progress.config.colors = colors;
		progress.RegenerateMesh ();

		right.config.colors = colors;
		right.UpdateColors ();

		left.config.colors = colors;
		left.UpdateColors ();


		// The right cap is moved to the progress quad's width after RegenerateMesh, keeping its y
		// and z.
		right.transform.localPosition = new Vector3 (progress.currentQuadData.meshWidth, right.transform.localPosition.y, right.transform.localPosition.z);
	}

}

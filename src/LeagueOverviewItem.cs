/*
 * Animates one league column. Refresh puts the icon at y 3, tweens it to height and tweens the
 * rating text in. Each frame, Update stretches the box to the icon's current y until the icon
 * tween completes. shouldScaleBox both drives that stretching and stops Refresh from starting a
 * second animation while one runs.
 */
using UnityEngine;

public class LeagueOverviewItem : MonoBehaviour 
{
	public TextMesh ratingText;
	public GeekSpriteWorldSizing box;
	public Transform icon;
	public float height;

	bool shouldScaleBox;

	void Awake()
	{
		ratingText.text = "...";
		Refresh();
	}

	public void Refresh()
	{
		// Calls made during a running animation are ignored; the icon tween's onComplete clears
		// the flag.
		if (shouldScaleBox)
			return;

		shouldScaleBox = true;

		icon.transform.localPosition = new Vector3(0, 3, icon.transform.localPosition.z);
		// Each Refresh adds a fresh DMoveTween component to the object.
		var iconMove = icon.gameObject.AddComponent<DMoveTween>();
		iconMove.moveTo(new Vector3(0, height, icon.transform.localPosition.z));
		iconMove.easing = DTween.Easing.EASEOUTSINE;
		// Taller columns start later, e.g. height 5 gives a 1.0 delay, and the rating text starts
		// 0.1 after its icon.
		iconMove.delay = 0.5f + height * 0.1f;
		iconMove.duration = 1f;
		iconMove.onComplete += delegate 
		{
			shouldScaleBox = false; 
		};

		ratingText.transform.localPosition = new Vector3(0, 1.6f, ratingText.transform.localPosition.z);
		var ratingMove = ratingText.gameObject.AddComponent<DMoveTween>();
		ratingMove.moveTo(new Vector3(0, 1.6f, icon.transform.localPosition.z));
		ratingMove.easing = DTween.Easing.EASEOUTSINE;
		ratingMove.delay = 0.6f + height * 0.1f;
		ratingMove.duration = 1f;	
	}

	void Update()
	{
		if (shouldScaleBox)
		{
			box.worldSizeY = icon.transform.localPosition.y;
			box.Rescale();
		}
	}

	public void SetRank(int rank, int divisions)
	{
		ratingText.text = "Rating:\n" + rank.ThousandSeperate() + "+";
		ratingText.text += "\nDivisions:\n" + divisions.ThousandSeperate();
		Refresh();
	}
}

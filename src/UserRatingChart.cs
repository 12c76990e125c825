/*
 * Shows the planet owner's rating, current and next level icons and a cropped progress bar. It
 * refreshes on planet-update, login and Codex events, and whenever the total rating differs from
 * the value seen at the last refresh.
 */
using UnityEngine;

public class UserRatingChart : MonoBehaviour {
	public TextMesh currentLevelText;
	public TextMesh currentRatingText;
 	public long lastRating;
	public GeekSprite currentLevelIcon;
	public GeekSprite nextLevelIcon;
	public GeekSprite progress;
	public RatingLevel lastLevel;

	void Start () {
		Refresh();
	}

	public static GeekSpriteReference GetSpriteForLevel (RatingLevel ratingLevel) {
		// Sprite names stop at 30, so level 42 uses Gamenet_Rank_30 and level 0 uses
		// Gamenet_Rank_1.
		int levelNumber = Mathf.Clamp(ratingLevel.level, 1, 30);
		return new GeekSpriteReference ("NewUISprites","Gamenet_Rank_" + levelNumber);
	}

	void OnEnable () {
		GameWindow.OnPlanetUpdated += Refresh;
		SpaceClient.OnLogin += Refresh;
		Codex.OnUpdate += Refresh;
	}

	void OnDisable () {
		GameWindow.OnPlanetUpdated -= Refresh;
		SpaceClient.OnLogin -= Refresh;
		Codex.OnUpdate -= Refresh;
	}

	void Refresh () {
		currentRatingText.text = SpaceClient.planet.rank.currentRating.ThousandSeperate();

		RatingLevel ratingLevel = SpaceClient.planet.ownerLevel;
		if (ratingLevel == null) {
			return;
		}

		currentLevelText.text = ratingLevel.level.ThousandSeperate();
		currentLevelIcon.SwapSprite (GetSpriteForLevel(ratingLevel));
		
		// With no next level, the next icon repeats the current one.
		RatingLevel nextLevel = ratingLevel.next ?? ratingLevel;
		nextLevelIcon.SwapSprite (GetSpriteForLevel(nextLevel));
		
		// The crop floor of 0.01 keeps a sliver of bar visible at zero progress.
		progress.config.crop.width = Mathf.Clamp(ratingLevel.GetProgress(SpaceClient.planet.rank.currentTotalRating), 0.01f, 1);
		progress.RegenerateMesh();
		
		if(lastLevel != ratingLevel) { // user leveled up!
			if(lastLevel != null) {	// dont show for initial level up for the new player
				// The PlayerPrefs key records the last level alerted, so the same level never pops
				// up twice. Level 1 never pops up.
				int previousLevel = PlayerPrefs.GetInt("LastLevelAlert", -1);
				if (previousLevel != ratingLevel.level) {
					PlayerPrefs.SetInt("LastLevelAlert", ratingLevel.level);
					bool shouldShow = ratingLevel.level > 1;
					if (shouldShow) {
						WindowManager.defaultManager.getWindowOfType<GameWindow>().SetPendingLevelPopup(ratingLevel);
					}
				}
			}
			lastLevel = ratingLevel;
		}
		lastRating = SpaceClient.planet.rank.currentTotalRating;
	}

	void Update () {
		if (lastRating != SpaceClient.planet.rank.currentTotalRating) {
			Refresh();
		}
	}
}

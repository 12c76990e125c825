using UnityEngine;

/// <summary>
/// One row of an event leaderboard.
/// </summary>
public class EventLeaderboardItem : MonoBehaviour {
	public TextMesh rankText;
	public TextMesh nameText;
	public TextMesh ratingText;
	public ProfileButton profile;
}

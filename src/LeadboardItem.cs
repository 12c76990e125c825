using UnityEngine;

/// <summary>
/// One row of a leaderboard list; elite may be left unset.
/// </summary>
public class LeadboardItem : MonoBehaviour {
	public TextMesh rankText;
	public TextMesh nameText;
	public TextMesh ratingText;
	public TextMesh movementText;
	public ProfileButton profile;
	public GeekSprite iconSprite;
	public GameObject elite;
	public GameObject movementUp;
	public GameObject movementDown;
	public GameObject movementSame;
	public GameObject movementNew;
}

using UnityEngine;

/// <summary>
/// One row of the player or alliance search results.
/// </summary>
public class SearchResultItem : MonoBehaviour {
	public TextMesh nameText;
	public ProfileButton profile;
}

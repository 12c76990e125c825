using UnityEngine;

/// <summary>
/// Popup shown when the player reaches a new rating level.
/// </summary>
public class LevelUpPopup : MonoBehaviour {
	public TextMesh levelText;
}

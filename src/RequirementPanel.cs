using UnityEngine;

/// <summary>
/// One row of the RequirementsWindow.
/// </summary>
public class RequirementPanel : MonoBehaviour {
	public TextMesh nameText;
	public TextMesh levelText;
	public GameObject eliteIcon;
	public InputElement button;

	public Building.Type buildingType;
	public Research.Type researchType;
}

using UnityEngine;

/// <summary>
/// One ship line of a battle report.
/// </summary>
public class ReportItem : MonoBehaviour {
	public TextMesh typeText;
	public TextMesh detailText;
}

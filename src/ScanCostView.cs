/*
 * Shows a scan's crystal cost and accuracy with the planet's bonuses, enables the scan button only
 * when the capped resources cover the cost, and on click hands over to the results view to run the
 * scan.
 */
using UnityEngine;
using SPACE;
using SPACE.Networking;

public class ScanCostView : SubWindow
{
	public TextMesh crystalCostText;
	public TextMesh accuracyText;
	public Button scanButton;
	public ScanResultsView resultsView;

	public override void Refresh()
	{
		base.Refresh();
		ResourceCollection cost = new ResourceCollection();
		// The cost is the base crystal plus the planet's "bscancost" bonus.
		cost.crystal = (Codex.instance.SCAN_BASE_CRYSTAL + SpaceClient.planet.GetBonus("bscancost"));
		crystalCostText.text = cost.crystal.ThousandSeperate().SetError(!(SpaceClient.planet.GetCappedResources() >= cost));
		if (SpaceClient.planet.GetCappedResources() >= cost)
			scanButton.Set(Button.State.Up, false);
		else
			scanButton.Set(Button.State.Disabled);

		// Accuracy is a fraction turned into a percentage; a base of 0.5 plus a bonus of 0.1 shows
		// "60%".
		accuracyText.text = Mathf.RoundToInt((Codex.instance.SCAN_BASE_ACCURACY + SpaceClient.planet.GetBonus("bscanacc"))*100).ToString () +"%";
	}

	private void OnEnable()
	{
		scanButton.input.inputAction += HandleScanButtonAction;
	}
	
	private void OnDisable()
	{
		scanButton.input.inputAction -= HandleScanButtonAction;
	}

	private void HandleScanButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (!input.IsConsideredClick())
			return;

		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;
		
		// This view hides before the results view shows and sends the request, so only one of the
		// two is visible.
		Hide();
		resultsView.Show();
		resultsView.Scan();
	}
}

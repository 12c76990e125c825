/*
 * Shows the progress of a busy building (ship construction, research or an upgrade) and lets the
 * player speed the job up with nanites or cancel it. Every frame, Update reads the building for
 * target from the shared planet and rewrites the texts, while Refresh loads a ship model only for
 * status type c. A tap on speed goes through AttemptPurchase, which picks a request by the status
 * type code. A tap on cancel goes through a yes/no alert. Both requests are sent under a
 * LoadingWindow, which is hidden on success or shows the server error.
 */
using UnityEngine;

public class BuildingBusyView : SubWindow
{
	public TextMesh etaText;
	public TextMesh targetText;
	public ShipPrefab modelContainer;
	public TextMesh speedCostText;
	public Button speedButton, cancelButton;
	public TextMesh titleText, actionText;
	public Building.Type target;


	/// <summary>
	/// Looked up from the shared planet on every access, so each use sees the current building
	/// state rather than a cached copy.
	/// </summary>
	public Building building {
		get { return SpaceClient.planet.GetBuilding(target); }
	}
	
	/// <summary>
	/// Compares current nanites with SpeedUpCost, so it needs a building whose status is set.
	/// </summary>
	public bool hasEnoughNanitesToSpeed {
		get { return SpaceClient.planet.resources.nanites >= SpeedUpCost(); } 
	}

	/// <summary>
	/// Handlers are attached here and removed in OnDisable, so the view reacts only while it is
	/// active.
	/// </summary>
	void OnEnable() {
		GameWindow.OnBuildingUpdated += HandleBuildingUpdated;

		speedButton.input.inputAction += HandleSpeedButtonAction;
		cancelButton.input.inputAction += HandleCancelButtonAction;
	}

	void HandleCancelButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
		// Ignores anything that is not a tap, any tap while a load is in progress, and any input
		// not counted as a click.
		if (action != InputElement.InputAction.Tap || WindowManager.defaultManager.isLoading || !input.IsConsideredClick()) {
			return;
		}

		// The cancel request is sent only from the confirm callback; the first delegate is the
		// decline branch and does nothing.
		AlertWindow.ShowYesNo("Are you sure?\nYou will lose any resources spent.", delegate {
			// Do nothing
		}, SendCancelRequest);
	}

	void SendCancelRequest() {
		// The confirm callback can run after this component is destroyed; Unity's overloaded null
		// check catches that, and then no request is sent.
		if (this == null) {
			return;
		}

		// Load a pretend window to block the user from doing anything before a response goes through.
		// This is to avoid glitches, if we get quick on the buttons enough.
		LoadingWindow.Show(delegate {
			SpaceClient.Send(new CancelProductionRequest(SpaceClient.planet._id, target), delegate(CancelProductionRequest request, ClientError error) {
				if (error != null) {
					LoadingWindow.SetCloseMessage(error.description);
				} else {
					LoadingWindow.Hide();
				}
			});
		});
	}

	void AttemptPurchaseWithResources() {
		AttemptPurchase(false);
	}
	
	void AttemptPurchaseWithNanites() {
		AttemptPurchase(true);
	}
	
	/// <summary>
	/// With nanites false, the planet's resources are compared to a price holding only the nanite
	/// cost. If they fall short, the not-enough window opens and can retry through
	/// AttemptPurchaseWithNanites, which skips this check. For example, a cost of 120 with 80
	/// nanites opens the window.
	/// </summary>
	void AttemptPurchase(bool nanites) {
		ResourceCollection price = new ResourceCollection();
		price.nanites = SpeedUpCost();
		if (!(SpaceClient.planet.resources >= price) && !nanites) {
			NotEnoughResourcesWindow.Show(price, AttemptPurchaseWithNanites);
			return;
		}
		
		LoadingWindow.Show(delegate {
			// Uses the same status codes that Update maps to Constructing (c), Researching (r) and
			// Building/Upgrading (u).
			if (building.status.type == "c") {
				SpaceClient.Send(new SpeedCreateRequest(SpaceClient.planet._id), delegate(SpeedCreateRequest request, ClientError error) {
					if (error != null) {
						LoadingWindow.SetCloseMessage(error.description);
					} else {
						LoadingWindow.Hide();
					}
				});
			} else if (building.status.type == "r") {
				SpaceClient.Send(new SpeedResearchRequest(SpaceClient.planet._id), delegate(SpeedResearchRequest request, ClientError error) {
					if (error != null) {
						LoadingWindow.SetCloseMessage(error.description);
					} else {
						LoadingWindow.Hide();
					}
				});
			} else if (building.status.type == "u") {
				// Only the construction request carries the building type; the other two name just
				// the planet.
				SpaceClient.Send(new SpeedConstructionRequest(SpaceClient.planet._id, target), delegate(SpeedConstructionRequest request, ClientError error) {
					if (error != null) {
						LoadingWindow.SetCloseMessage(error.description);
					} else {
						LoadingWindow.Hide();
					}
				});
			}
		});
	}

	void HandleSpeedButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.Tap || WindowManager.defaultManager.isLoading || !input.IsConsideredClick()) {
			return;
		}
		AttemptPurchaseWithResources();
	}

	void OnDisable() {
		GameWindow.OnBuildingUpdated -= HandleBuildingUpdated;

		speedButton.input.inputAction -= HandleSpeedButtonAction;
		cancelButton.input.inputAction -= HandleCancelButtonAction;
	}

	void HandleBuildingUpdated(Building.Type type) {
		// Only ShipYard updates matter here. The status check uses building, which is looked up by
		// target rather than by the type passed in. A cleared status means the job is done, so the
		// fleet window goes back to its build view.
		if (type != Building.Type.ShipYard) {
			return;
		}

		if (building != null && building.status == null) {
			FleetWindow window = WindowManager.defaultManager.getWindowOfType<FleetWindow>();
			if (window != null) {
				window.ShowBuildView();
			}
		}
	}

	/// <summary>
	/// Remaining seconds times the per-second nanite rate, rounded up. For example, 45.2 s at 2 per
	/// second gives 90.4, charged as 91. Needs a non-null status.
	/// </summary>
	int SpeedUpCost() {
		return Mathf.CeilToInt(building.status.timeLeft * Codex.instance.NANITES_PER_SECOND);
	}

	void Update() {
		if (building == null) {
			return;
		}

		if (building.status == null) {
			return;
		}

		titleText.text = target.ToString().Wordify();
		if (building.status.type == "u") {
			// A level of -1 means not yet built, so the target shows Level 1; otherwise it shows
			// level + 2, e.g. level 3 shows Level 5.
			actionText.text = building.level == -1 ? "Building.":"Upgrading.";
			targetText.text = "Level " + (building.level == -1 ? 1 : building.level+2);
		} else if (building.status.type == "r") {
			actionText.text = "Researching.";
			// A missing research entry falls back to a new Research, so the text still shows that
			// object's level + 2.
			Research research = building.planet.GetResearch(building.status.research) ?? new Research();
			targetText.text = building.status.research.ToString() + " level " + (research.level + 2);
		} else if (building.status.type == "c") {
			actionText.text = "Constructing.";
			targetText.text = building.status.amount.ThousandSeperate() + " " + building.status.ship.ToString();
		}
		actionText.text += " Please wait for completion.\nAlternatively, use Nanites to speed up.";
		// The time left, in seconds, is shown as a formatted duration.
		etaText.text = System.TimeSpan.FromSeconds(building.status.timeLeft).NiceFormat();
		speedCostText.text = SpeedUpCost().ThousandSeperate();
	}

	public override void Refresh ()
	{
		base.Refresh ();
		if (building == null) {
			return;
		}

		if (building.status == null) {
			return;
		}

		// Only ship construction has a model to show; any other job unloads whatever model was
		// loaded before.
		if (building.status.type == "c") {
			modelContainer.type = building.status.ship;
			modelContainer.Load();
		} else {
			modelContainer.Unload();
		}
	}
}

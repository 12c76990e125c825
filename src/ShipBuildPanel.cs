/*
 * Lets the player choose how many ships of one type to build, and shows the stock on the planet,
 * the build time and the cost. The text field and the two incremental buttons share one amount.
 * buildTotal reads that amount and clamps it, and UpdateType redraws the panel from it. Handlers
 * are attached in OnEnable and detached in OnDisable. The build button calls
 * AttemptPurchase(false), which leads to BuildNow. If resources fall short, a window offers
 * AttemptPurchaseWithNanites, which calls AttemptPurchase(true) and sends the request with the
 * nanite flag set.
 */
using UnityEngine;

public class ShipBuildPanel : MonoBehaviour
{
	public Ship.Type type;
	public TextMesh titleText;
	public TextMesh totalText;
	public TextMesh buildCountText;
	public Button buildButton;
	public InputElement infoButton;
	public TextInputElement buildAmountInput;
	public IncrementalButton deincrementButton;
	public IncrementalButton incrementButton;
	public TextMesh timeText;
	public TextMesh metalText;
	public TextMesh gasText;
	public Button requirementsButton;
	
	public bool shouldSpendNanites;
	
	public GameObject selectedView;
	public GameObject modelView;
	
	/// <summary>
	/// Reading this property can rewrite the field. With a max of 40 and "75" typed, the field
	/// becomes "40" and 40 is returned. Text that does not parse gives 0.
	/// </summary>
	public int buildTotal
	{
		get
		{
			int amount;
			if (int.TryParse(buildAmountInput.GetText(), out amount))
			{
				if (amount != Mathf.Min(amount, incrementButton.max))
				{
					amount = Mathf.Min(amount, incrementButton.max);
					buildAmountInput.SetText(amount.ToString());
				}
				
				return amount;
			}
			
			return 0;
		}
	}
	
	/// <summary>
	/// Takes the build limit from Codex and puts it on both buttons. The field length is set to the
	/// limit's digit count, so a max of 250 allows 3 characters.
	/// </summary>
	void UpdateBuildAmounts()
	{
		int max = Codex.instance.GetMaxBuildAmount(type);
		incrementButton.max = deincrementButton.max = max;
		buildAmountInput.maxLength = max.ToString().Length;
	}
	
	void Start()
	{
		titleText.text = type.ToString().Wordify();
		
		UpdateType();
	}
	
	void OnEnable()
	{
		// The field is reset to "0" before the first refresh, so the panel opens showing the model
		// view rather than a pending order.
		buildAmountInput.SetText("0");
		UpdateType();
		buildButton.input.inputAction += HandleBuildButtonAction;
		GameWindow.OnShipUpdated += HandleShipUpdated;
		GameWindow.OnPlanetUpdated += UpdateType;
		buildAmountInput.OnUpdate += HandleAmountUpdate;
		infoButton.inputAction += HandleInfoButtonAction;
		requirementsButton.input.inputAction += HandleRequirementsButtonAction;
		deincrementButton.OnCountChanged += HandleAmountChanged;
		incrementButton.OnCountChanged += HandleAmountChanged;
		Codex.OnUpdate += UpdateBuildAmounts;
	}
	
	void HandleAmountChanged(int amount)
	{
		// Amounts below zero coming from the buttons are clamped to 0 before they are written back
		// to the field.
		amount = Mathf.Max(0, amount);
		buildAmountInput.SetText(amount.ToString());
		UpdateType();
	}
	
	void HandleRequirementsButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (WindowManager.defaultManager.isLoading) return;
		if (action != InputElement.InputAction.EndInput) return;
		if (!input.IsConsideredClick()) return;
		
		WindowManager.defaultManager.getWindowOfType<GameWindow>()
			.SwapView<RequirementsWindow>("RequirementsWindow", delegate(RequirementsWindow window)
			{
				window.ShowRequirements(Codex.instance.Get(type).requirements, type.ToString(), RequirementsWindow.ReturnType.Ship);
			});
	}
	
	void HandleAmountUpdate()
	{
		UpdateType();
	}
	
	void HandleInfoButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (WindowManager.defaultManager.isLoading) return;
		if (action != InputElement.InputAction.EndInput) return;
		if (!input.IsConsideredClick()) return;
		
		WindowManager.defaultManager.getWindowOfType<GameWindow>()
			.SwapView<ViewShipWindow>("ViewShipWindow", delegate(ViewShipWindow window)
			{
				window.ShowShip(type);
			}, true);
	}
	
	float GetBuildDuration()
	{
		// The per-ship build speed is multiplied by the count, and the planet then turns that
		// total into seconds.
		return SpaceClient.planet.GetShipCreationSpeed(Codex.instance.Get(type).buildSpeed * buildTotal);
	}
	
	void UpdateType()
	{
		// Limits are refreshed first, so the reads of buildTotal below clamp against the current
		// max.
		UpdateBuildAmounts();
		Ship ship = SpaceClient.planet.GetShip(type);
		
		if (ship == null)
		{
			totalText.text = "0";
		}
		else
		{
			totalText.text = ship.amount.ThousandSeperate();
		}
		
		totalText.text = "" + totalText.text;
		// With a positive amount the order details are shown and the time and cost texts are
		// filled in. Otherwise only the model is shown.
		selectedView.SetActive(buildTotal > 0);
		modelView.SetActive(buildTotal <= 0);
		
		if (buildTotal > 0)
		{
			timeText.text = System.TimeSpan.FromSeconds(GetBuildDuration()).NiceFormat();
			ResourceCollection cost = GetCost();
			// Cost is marked as an error when the planet holds less metal or gas than it needs.
			metalText.text = cost.metal.ThousandSeperate().SetError(SpaceClient.planet.resources.metal < cost.metal);
			gasText.text = cost.gas.ThousandSeperate().SetError(SpaceClient.planet.resources.gas < cost.gas);
		}
		
		incrementButton.current = deincrementButton.current = buildTotal;
		
		// Until the ship type's requirements are met, only the requirements button is shown. The
		// build controls are hidden.
		if (SpaceClient.planet.HasRequirements(Codex.instance.Get(type).requirements))
		{
			requirementsButton.gameObject.SetActive(false);
			buildButton.gameObject.SetActive(true);
			buildAmountInput.gameObject.SetActive(true);
			deincrementButton.gameObject.SetActive(true);
			incrementButton.gameObject.SetActive(true);
		}
		else
		{
			requirementsButton.gameObject.SetActive(true);
			buildButton.gameObject.SetActive(false);
			buildAmountInput.gameObject.SetActive(false);
			deincrementButton.gameObject.SetActive(false);
			incrementButton.gameObject.SetActive(false);
		}
	}
	
	void HandleShipUpdated(Ship.Type updateType)
	{
		// The event fires for any ship type, so updates for other types are ignored.
		if (updateType != type) return;
		UpdateType();
	}
	
	void OnDisable()
	{
		// Removes every handler added in OnEnable. GameWindow and Codex events are reached through
		// their class names, so they would keep calling this panel after it is disabled.
		buildButton.input.inputAction -= HandleBuildButtonAction;
		GameWindow.OnShipUpdated -= HandleShipUpdated;
		buildAmountInput.OnUpdate -= HandleAmountUpdate;
		infoButton.inputAction -= HandleInfoButtonAction;
		requirementsButton.input.inputAction -= HandleRequirementsButtonAction;
		GameWindow.OnPlanetUpdated -= UpdateType;
		deincrementButton.OnCountChanged -= HandleAmountChanged;
		incrementButton.OnCountChanged -= HandleAmountChanged;
		Codex.OnUpdate -= UpdateBuildAmounts;
	}
	
	void AttemptPurchaseWithResources()
	{
		AttemptPurchase(false);
	}
	
	void AttemptPurchaseWithNanites()
	{
		AttemptPurchase(true);
	}
	
	ResourceCollection GetCost()
	{
		// Each resource is the per-ship cost times the count. For example, 3 ships at 200 metal
		// each cost 600 metal.
		return new ResourceCollection()
		{
			metal = Codex.instance.Get(type).cost.metal * buildTotal,
			gas = Codex.instance.Get(type).cost.gas * buildTotal,
			crystal = Codex.instance.Get(type).cost.crystal * buildTotal,
			nanites = Codex.instance.Get(type).cost.nanites * buildTotal
		};
	}
	
	void AttemptPurchase(bool nanites)
	{
		if (WindowManager.defaultManager.isLoading) return;
		
		if (buildTotal <= 0)
		{
			AlertWindow.Show("You can't build 0 ships");
			return;
		}

		// BuildNow reads this flag when it checks resources and builds the request.
		shouldSpendNanites = nanites;
		
		BuildNow();
	}
	
	void DontBuild()
	{
	}
	
	void BuildNow()
	{
		ResourceCollection cost = GetCost();
		
		// Paying with nanites skips the resource check, and the request is sent anyway.
		if (!(SpaceClient.planet.resources >= cost))
		{
			if (!shouldSpendNanites)
			{
				NotEnoughResourcesWindow.Show(cost,
				            new NotEnoughResourcesWindow.Convert(AttemptPurchaseWithNanites));
				return;
			}
		}
		
		LoadingWindow.Show(delegate
		{
			// The request carries the planet id, the type, the count and the nanite flag. On an
			// error, the loading window stays open with the server's description. On success, it
			// closes and the fleet window switches to its build view.
			SpaceClient.Send<CreateRequest>(new CreateRequest(SpaceClient.planet._id, type, buildTotal, shouldSpendNanites),
			                       delegate(CreateRequest request, ClientError error)
			{
				if (error != null)
				{
					LoadingWindow.SetCloseMessage(error.description);
				}
				else
				{
					LoadingWindow.Hide();
					WindowManager.defaultManager.getWindowOfType<FleetWindow>().ShowBuildView();
					TapjoyAction.BuiltShip();
				}
			});

		});
	}
	
	void HandleBuildButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.EndInput) return;
		if (!input.IsConsideredClick()) return;
		
		// The build button always tries resources first. Nanites are only offered through the
		// shortfall window.
		AttemptPurchaseWithResources();
	}
}

/*
 * Lets the player choose how many ships of one type to send. The text field and the two
 * incremental buttons are kept in step, bounded by the planet's stock and MaxSend. Each frame,
 * Update refreshes the buttons' max and LateUpdate re-clamps the field. Amounts typed in or set
 * through SetCount, SetMax or SetNone are corrected within a frame.
 */
using UnityEngine;

public class ShipDispatchPanel : MonoBehaviour
{
	public Ship.Type type;
	public TextMesh titleText;
	public TextMesh totalText;
	
	public TextInputElement dispatchAmountInput;

	public IncrementalButton deincrementButton;
	public IncrementalButton incrementButton;
	
	/// <summary>
	/// Upper bound on one dispatch, whatever the stock.
	/// </summary>
	public const int MaxSend = 9999999;
	
	public int selectedAmount
	{
		get
		{
			int amount;
			
			// Empty or non-numeric text counts as 0.
			if (int.TryParse(dispatchAmountInput.GetText(), out amount))
			{
				return amount;
			}
			
			return 0;
		}
	}
	
	void Start()
	{
		titleText.text = type.ToString().Wordify();
		UpdateType();
	}
	
	void OnEnable()
	{
		GameWindow.OnShipUpdated += HandleShipUpdated;
		GameWindow.OnPlanetUpdated += UpdateType;
		dispatchAmountInput.OnUpdate += HandleAmountUpdated;
		deincrementButton.OnCountChanged += HandleAmountChanged;
		incrementButton.OnCountChanged += HandleAmountChanged;
		UpdateType();
	}
	
	void HandleAmountChanged (int amount)
	{
		incrementButton.current = deincrementButton.current = amount;
		dispatchAmountInput.SetText(amount.ToString());
	}
	
	void UpdateType()
	{
		Ship ship = SpaceClient.planet.GetShip(type);
		
		if (ship == null)
		{
			totalText.text = "0";
		}
		else
		{
			totalText.text = ship.amount.ToString();
		}
	}
	
	void HandleShipUpdated(Ship.Type updateType)
	{
		// Refreshes the total for any ship type that changes, not only this one.
		UpdateType();
	}
	
	void Update()
	{
		Ship ship = SpaceClient.planet.GetShip(type);
		// The max is the smaller of stock and MaxSend. With 12 ships it is 12, and with no ship
		// entry it is 0.
		incrementButton.max = deincrementButton.max = ship == null ? 0 : Mathf.Min(MaxSend, ship.amount);
	}
	
	public void SetCount(int count)
	{
		dispatchAmountInput.SetText(count.ToString());
		HandleAmountUpdated();
	}
	
	public void SetMax()
	{
		dispatchAmountInput.SetText(incrementButton.max.ToString());
		HandleAmountUpdated();
	}
	
	public void SetNone()
	{
		// Only the text is reset here. LateUpdate brings the button counts in line on the same
		// frame.
		dispatchAmountInput.SetText("0");
	}
	

	void LateUpdate()
	{
		HandleAmountUpdated();
	}
	
	void HandleAmountUpdated()
	{
		Ship ship = SpaceClient.planet.GetShip(type);
		
		if (ship != null)
		{
			// The stock cap is applied before MaxSend. With 12 ships and "50" typed, the field
			// becomes "12".
			if (selectedAmount > ship.amount)
			{
				dispatchAmountInput.SetText(ship.amount.ToString());
			}
			
			if (selectedAmount > MaxSend)
			{
				dispatchAmountInput.SetText(MaxSend.ToString());
			}
		}
		else
		{
			// The text is compared first so a field already at "0" is not rewritten every frame.
			if (dispatchAmountInput.GetText() != "0")
			{
				dispatchAmountInput.SetText("0");
			}
		}
		
		incrementButton.current = deincrementButton.current = selectedAmount;
	}
	
	void OnDisable()
	{
		GameWindow.OnShipUpdated -= HandleShipUpdated;
		GameWindow.OnPlanetUpdated -= UpdateType;
		dispatchAmountInput.OnUpdate -= HandleAmountUpdated;
		deincrementButton.OnCountChanged -= HandleAmountChanged;
		incrementButton.OnCountChanged -= HandleAmountChanged;
	}
}

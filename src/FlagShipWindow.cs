/*
 * Hosts the flagship, captain and medal views as menu tabs, plus an inventory view opened for one
 * equipment slot. replaceItem carries the item being swapped out from OpenInventoryForItem to the
 * inventory panels. Each tab switch clears it to null. Closing while the inventory is showing goes
 * back to the flagship view instead of closing the window.
 */
using UnityEngine;

public class FlagShipWindow : BaseWindow {
	public const string MenuFlagship = "Flagship";
	public const string MenuCaptain = "Captain";
	public const string MenuMedals = "Medals";
	
	public IventoryItemView inventoryView;
	public FlagshipView flagshipView;
	public SubWindow commanderView;
	public MedalView medalView;
	
	/// <summary>
	/// The equipped item to swap out while the inventory is open, and null outside that flow.
	/// InventoryPanel reads it when refreshing and when equipping.
	/// </summary>
	public string replaceItem;
	
	protected override void OnDisable ()
	{
		base.OnDisable ();
		
		menu.Remove(MenuFlagship).inputAction -= HandleFlagshipButtonAction;
		menu.Remove(MenuCaptain).inputAction -= HandleCommanderButtonAction;
		menu.Remove(MenuMedals).inputAction -= HandleMedalButtonAction;
	}
	
	protected override void OnEnable ()
	{
		base.OnEnable ();
		
		menu.Add(MenuFlagship, PanelMenu.Position.TopLeft).inputAction += HandleFlagshipButtonAction;
		menu.Add(MenuCaptain, PanelMenu.Position.TopLeft).inputAction += HandleCommanderButtonAction;
		menu.Add(MenuMedals, PanelMenu.Position.TopLeft).inputAction += HandleMedalButtonAction;
		
	}
	
	void HandleMedalButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End || !input.IsConsideredClick())
			return;
		
		ViewMedals();
	}
	
	void HandleCommanderButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End || !input.IsConsideredClick())
			return;
		
		ViewCommander();
		
	}
	
	void HandleFlagshipButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End || !input.IsConsideredClick())
			return;
		
		ViewFlagship();
	}
	
	protected override void Start ()
	{
		base.Start ();
		
		// The flagship tab is the first view shown.
		ViewFlagship();
		
	}
	
	public void ViewMedals() {
		replaceItem = null;
		
		menu.Select(MenuMedals);
		views.View(medalView);
	}
	
	public void ViewCommander() {
		replaceItem = null;
		
		menu.Select(MenuCaptain);
		views.View(commanderView);
	}
	
	public void ViewFlagship() {
		replaceItem = null;
		
		menu.Select(MenuFlagship);
		views.View(flagshipView);
	}
	
	public override void Refresh ()
	{
		base.Refresh ();
	}
	
	/// <summary>
	/// menu.Select is not called here, because the inventory has no tab of its own.
	/// </summary>
	public void OpenInventoryForItem(string item) {
		replaceItem = item;
		views.View(inventoryView);
	}
	
	/// <summary>
	/// While the inventory is showing, the close button acts as a back button.
	/// </summary>
	public override void CloseButtonPressed ()
	{
		if(views.currentView != inventoryView)
			base.CloseButtonPressed ();
		else
			ViewFlagship();
	}
}

/*
 * Shows the three equipped flagship modules and opens the inventory for a slot when that slot's
 * equip button is released. One handler serves all three buttons; it finds the slot by comparing
 * the sending element with each button's input. An empty slot shows "None" marked as an error.
 */
using UnityEngine;

public class FlagshipView : SubWindow {
	public TextMesh moduleAText;
	public TextMesh moduleBText;
	public TextMesh moduleCText;
	public Button equipButtonA;
	public Button equipButtonB;
	public Button equipButtonC;
	
	public string GetInventoryItem(int index ) {
		// Slots past the end of the equipped list read as null instead of throwing. With two items
		// equipped, index 2 gives null because 2 > 2 is false.
		return SpaceClient.planet.inventoryEquiped.Count > index ? SpaceClient.planet.inventoryEquiped[index] : null;
	}
	
	public override void Refresh() {
		base.Refresh();
		
		// Each slot is read twice, once for the null check and once for the name.
		if(GetInventoryItem(0) != null)
			moduleAText.text = GetInventoryItem(0).Wordify();
		else
			moduleAText.text = "None".SetError( true );
		
		if(GetInventoryItem(1) != null)
			moduleBText.text = GetInventoryItem(1).Wordify();
		else
			moduleBText.text = "None".SetError( true );
		
		if(GetInventoryItem(2) != null)
			moduleCText.text = GetInventoryItem(2).Wordify();
		else
			moduleCText.text = "None".SetError( true );
		
	}
	
	void HandleEquipButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End)
			return;
		
		// An empty slot passes null, which the window stores as replaceItem.
		if( element == equipButtonA.input)
			WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().OpenInventoryForItem(GetInventoryItem(0));
		else if( element == equipButtonB.input)
			WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().OpenInventoryForItem(GetInventoryItem(1));
		else if( element == equipButtonC.input)
			WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().OpenInventoryForItem(GetInventoryItem(2));
		
	}
	
	void OnEnable () {
		equipButtonA.input.inputAction += HandleEquipButtonAction;
		equipButtonB.input.inputAction += HandleEquipButtonAction;
		equipButtonC.input.inputAction += HandleEquipButtonAction;
		
	}
	
	
	
	void OnDisable () {
		equipButtonA.input.inputAction -= HandleEquipButtonAction;
		equipButtonB.input.inputAction -= HandleEquipButtonAction;
		equipButtonC.input.inputAction -= HandleEquipButtonAction;
	}
	
}

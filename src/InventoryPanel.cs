/*
 * One inventory item card. It shows the name, description and cost, and a buy or equip button
 * depending on whether the item is equipped, owned or neither. Refresh decides which controls
 * show, and Update recolours the costs every frame against current resources. Buying goes through
 * AttemptPurchase, which offers a nanite purchase when resources fall short. Equipping sends the
 * item together with the window's replaceItem. Both requests run behind a loading window that
 * hides on success or shows the server error.
 */
using UnityEngine;

public class InventoryPanel : MonoBehaviour {
	
	public InventoryItem item;
	
	public TextMesh nameText;
	public TextMesh metalCostText;
	public TextMesh gasCostText;
	public TextMesh equippedText;
	public TextMesh descriptionText;
	
	public Button buyButton;
	public Button equipButton;
	
	public void Refresh() {

		// A card with no item does nothing here or in Update.
		if(item == null)
			return;

		// The optional labels are hidden first, and each branch turns on only what it needs.
		equippedText.gameObject.SetActive(false);
		gasCostText.gameObject.SetActive(false);
		metalCostText.gameObject.SetActive(false);
		
		if(SpaceClient.planet.inventoryEquiped.Contains(item.type)) {
			buyButton.gameObject.SetActive(false);
			
			string replaceItem = WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().replaceItem;
			// While a different item is being replaced, an already equipped card hides its equip
			// button and shows the equipped label instead. With no replaceItem, or when it is this
			// item, the equip button keeps whatever state it had.
			if(!string.IsNullOrEmpty(replaceItem) && replaceItem != item.type) {
				equipButton.gameObject.SetActive(false);
				equippedText.gameObject.SetActive(true);
			}
			
		} else if(SpaceClient.planet.inventory.Contains(item.type)) {
			buyButton.gameObject.SetActive(false);
			equipButton.gameObject.SetActive(true);
		} else {
			equipButton.gameObject.SetActive(false);
			
			buyButton.gameObject.SetActive(true);
			gasCostText.gameObject.SetActive(true);
			metalCostText.gameObject.SetActive(true);
		}
		
		nameText.text = item.type.Wordify().Wrap(12);
		descriptionText.text = item.description.Wrap(19);
		
	}
	
	void Update(){

		if(item == null)
			return;

		ResourceCollection resources = SpaceClient.planet.resources;
		// The cost is marked as an error when it is more than the planet holds, for example 5,000
		// metal against 4,000 in stock.
		metalCostText.text = item.cost.metal.ThousandSeperate().SetError(item.cost.metal > resources.metal);
		gasCostText.text = item.cost.gas.ThousandSeperate().SetError(item.cost.gas > resources.gas);
		
	}
	
	void OnEnable () {
		buyButton.input.inputAction += HandleBuyButtonAction;
		equipButton.input.inputAction += HandleEquipButtonAction;
	}
	
	void HandleEquipButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End)
			return;
		
		LoadingWindow.Show("Equipping..", delegate() {
			
			// replaceItem is read when the request is built, so the slot chosen when the inventory
			// was opened is the one that gets replaced.
			SpaceClient.Send(new EquipInventoryRequest(SpaceClient.planet._id, item.type, WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().replaceItem), delegate(EquipInventoryRequest request, ClientError error) {
				
				if(error == null) {
					
					LoadingWindow.Hide();
					WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().Refresh();
					
				} else {
					LoadingWindow.SetCloseMessage( error.description );
				}
			});
		});
	}
	

	void OnDisable () {
		buyButton.input.inputAction -= HandleBuyButtonAction;
		equipButton.input.inputAction -= HandleEquipButtonAction;
	}

	void AttemptPurchaseWithResources() {
		AttemptPurchase(false);
	}

	void AttemptPurchaseWithNanites() {
		AttemptPurchase(true);
	}

	void AttemptPurchase( bool nanites ) {
		// If resources are short and the purchase is not with nanites, the not-enough window opens
		// with AttemptPurchaseWithNanites as its follow-up. That call comes back here with nanites
		// set to true and skips this check.
		if( !(SpaceClient.planet.resources >= item.cost) && !nanites) {

			NotEnoughResourcesWindow.Show(item.cost, AttemptPurchaseWithNanites);

		} else {
			
			LoadingWindow.Show("Buying..", delegate() {
				
				SpaceClient.Send(new BuyInventoryRequest(SpaceClient.planet._id, item.type, nanites), 
				                 delegate(BuyInventoryRequest request, ClientError error) {
					
					if(error == null) {
						
						LoadingWindow.Hide();
						
						// After a purchase, the inventory is reopened for the same replaceItem,
						// and then this card refreshes so it can show its equip button.
						WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().OpenInventoryForItem(WindowManager.defaultManager.getWindowOfType<FlagShipWindow>().replaceItem);
						Refresh();
						
					} else {
						LoadingWindow.SetCloseMessage( error.description );
					}
					
				});

			});
		}
	}
	
	void HandleBuyButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End)
			return;

		AttemptPurchaseWithResources();


	}
}

/*
 * Shows one store offer: title, description, sale tag and resource amounts from the codex, plus
 * the price from the store's product list. Tapping the buy button starts a purchase. UpdateType
 * redraws everything and runs on Awake, when the product list updates, and when a purchase
 * succeeds or fails. The last two cases also re-enable the button that a started purchase
 * disabled.
 */
using UnityEngine;

public class PurchasePanel : MonoBehaviour {
	public SpacePurchase.Type type;
	public TextMesh titleText, descriptionText, costText, metalText, gasText, crystalText, naniteText, saleText;
	public Button buyButton;
	
	public SpacePurchase purchase {
		get {
			return Codex.instance.Get(type);
		}
	}
	
	void Awake() {
		UpdateType(type);
	}

	void OnProductListUpdated(System.Collections.Generic.List<StoreProduct> products) {
		UpdateType(type);
	}

	/// <summary>
	/// Optional texts are skipped when unassigned. costText is always written and shows a loading
	/// text until the store has a formatted price.
	/// </summary>
	public void UpdateType(SpacePurchase.Type type) {
		this.type = type;
	 	if (titleText != null) {
			titleText.text = purchase.type.ToString().Wordify();
		}
		if (descriptionText != null) {
			descriptionText.text = purchase.description.Wrap(50);
		}
		
		StoreProduct product = StoreManager.instance.GetProduct(SpacePurchase.ProductID(type));
		costText.text = string.IsNullOrEmpty(product.formattedPrice) ? "loading.." : product.formattedPrice;
		if (saleText != null) {
			saleText.text = string.IsNullOrEmpty(purchase.sale) ? string.Empty : purchase.sale;
		}

		if (metalText != null) {
			metalText.text = purchase.resources.metal.ThousandSeperate();
		}
		if (gasText != null) {
			gasText.text = purchase.resources.gas.ThousandSeperate();
		}
		if (crystalText != null) {
			crystalText.text = purchase.resources.crystal.ThousandSeperate();
		}
		if (naniteText != null) {
			naniteText.text = purchase.resources.nanites.ThousandSeperate();
		}
	}
	

	/// <summary>
	/// Store events are joined here and left in OnDisable, so only enabled panels redraw on store
	/// changes.
	/// </summary>
	void OnEnable() {
		buyButton.input.inputAction += HandleBuyButtonAction;
		
		StoreManager.OnProductsUpdated += OnProductListUpdated;
		StoreManager.OnPurchaseSuccess += OnProductPurchaseSuccess;
		StoreManager.OnPurchaseFailed += OnProductPurchaseFailed;
	}

	void OnProductPurchaseFailed (StorePurchase obj, string reason) {
		UpdateType(type);
		buyButton.Set(Button.State.Up, false);
	}

	void OnProductPurchaseSuccess (StorePurchase obj) {
		UpdateType(type);
		buyButton.Set(Button.State.Up, false);
	}

	void HandleBuyButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.Tap) {
			return;
		}
		
		// The button is disabled and the cost shows Purchasing.. only when the store manager
		// accepts the request. The success and failure handlers undo both through UpdateType and
		// by resetting the button.
		if (SpaceStoreManager.Add(new PurchaseRequest.PurchaseInfo(SpaceClient.user._id, SpaceClient.planet._id, SpacePurchase.ProductID(type)))) {
			buyButton.Set(Button.State.Disabled);
			costText.text = "Purchasing..";
		}
	}
	
	void OnDisable() {
		buyButton.input.inputAction -= HandleBuyButtonAction;
		
		StoreManager.OnProductsUpdated -= OnProductListUpdated;
		StoreManager.OnPurchaseSuccess -= OnProductPurchaseSuccess;
		StoreManager.OnPurchaseFailed -= OnProductPurchaseFailed;
	}
}

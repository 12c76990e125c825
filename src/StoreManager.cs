using System;
using System.Collections.Generic;
using UnityEngine;
using Device;

/// <summary>
/// In-app purchases through the platform store. A purchase is answered on a later frame through
/// OnPurchaseSuccess or OnPurchaseFailed.
/// </summary>
public class StoreManager {
	public static event Action<List<StoreProduct>> OnProductsUpdated;
	public static event Action<StorePurchase> OnPurchaseSuccess;
	public static event Action<StorePurchase, string> OnPurchaseFailed;

	static StoreManager _instance;

	public static StoreManager instance {
		get {
			if (_instance == null) {
				_instance = new StoreManager();
			}
			return _instance;
		}
	}

	List<StoreProduct> products = new List<StoreProduct>();
	List<Purchase> answers = new List<Purchase>();
	Pump pump;

	/// <summary>
	/// Prices are those the store knows; a product it has none for keeps an empty price.
	/// </summary>
	public void Init(List<StoreProduct> products) {
		this.products = products;
		answers.Clear();
		products.ForEach(product => {
			string price;
			if (Billing.prices.TryGetValue(product.id, out price)) {
				product.formattedPrice = price;
			}
		});
		GameObject go = new GameObject("StoreManager");
		UnityEngine.Object.DontDestroyOnLoad(go);
		pump = go.AddComponent<Pump>();
		if (OnProductsUpdated != null) {
			OnProductsUpdated(products);
		}
	}

	/// <summary>
	/// Null for a product that was not passed to Init.
	/// </summary>
	public StoreProduct GetProduct(string id) {
		return products.Find(product => product.id == id);
	}

	/// <summary>
	/// False when the product is unknown; otherwise the purchase has started.
	/// </summary>
	public bool MakePurchase(string id) {
		StoreProduct product = GetProduct(id);
		if (product == null) {
			return false;
		}
		string receipt = Billing.Buy(id);
		answers.Add(new Purchase(product, receipt, receipt == null ? "cancelled" : null));
		return true;
	}

	/// <summary>
	/// A purchase made outside the platform store that failed (StoreManagerFacebook).
	/// </summary>
	public void AddFailure(string id, string reason) {
		StoreProduct product = GetProduct(id) ?? new StoreProduct(id, StoreProductType.CONSUMABLE);
		answers.Add(new Purchase(product, null, reason));
	}

	void Answer() {
		List<Purchase> due = new List<Purchase>(answers);
		answers.Clear();
		due.ForEach(purchase => {
			if (purchase.failure == null) {
				if (OnPurchaseSuccess != null) OnPurchaseSuccess(purchase);
			} else {
				if (OnPurchaseFailed != null) OnPurchaseFailed(purchase, purchase.failure);
			}
		});
	}

	class Pump : MonoBehaviour {
		void Update() {
			// A pump from an earlier Init retires.
			if (this != instance.pump) {
				Destroy(gameObject);
				return;
			}
			instance.Answer();
		}
	}

	class Purchase : StorePurchase {
		StoreProduct _product;
		string receipt;
		bool valid;
		public string failure;

		public Purchase(StoreProduct product, string receipt, string failure) {
			_product = product;
			this.receipt = receipt;
			this.failure = failure;
			valid = receipt != null;
		}

		public StoreProduct product { get { return _product; } }

		public bool isValid { get { return valid; } }

		public string rawReceipt { get { return receipt; } }

		public string GenerateUniqueHash() {
			return StringExtensions.MD5(_product.id + ":" + receipt);
		}

		public void SetReceiptValidationReponse(JSONWrapper json, bool forceSuccess) {
			valid = forceSuccess || json.GetBool("valid", false);
		}

		public string ConvertToJSON() {
			JSONWrapper json = new JSONWrapper();
			json.Put("product", _product.id);
			json.Put("receipt", receipt ?? string.Empty);
			return json.ConvertToJSON();
		}

		public void PopulateFromJSON(JSONWrapper json) {
			_product = instance.GetProduct(json.GetString("product", null));
			receipt = json.GetString("receipt", null);
		}
	}
}

public class StoreProduct {
	public string id { get; private set; }
	public StoreProductType type { get; private set; }
	public string formattedPrice { get; set; }

	public StoreProduct(string id, StoreProductType type) {
		this.id = id;
		this.type = type;
		formattedPrice = string.Empty;
	}
}

/*
 * Tracks in-app purchases from the store request through server validation, keeping each one as a
 * PurchaseInfo record in a list persisted to PlayerPrefs as a JSON object with an "all" array. Add
 * starts a store purchase and caches a record without a receipt; the success handler fills in the
 * receipt and the failure handler drops the record. Each frame, Process picks one unredeemed
 * record that has a receipt and sends it for validation, and the processing flag keeps only one
 * request in flight. Every change is saved at once, so pending records survive a restart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpaceStoreManager : StaticScript
{
	/// <summary>
	/// Set only by Init; the static Add and AddToCache go through it, so Init has to run first.
	/// </summary>
	private static SpaceStoreManager instance = null;

	private bool processing;

	public List<PurchaseRequest.PurchaseInfo> cache = new List<PurchaseRequest.PurchaseInfo>();

	private static bool isGeneratingID;

	public static void Init()
	{
		// Creates the host object only when none exists, so repeated calls keep a single manager.
		if (!(instance != null))
		{
			GameObject obj = new GameObject("SpaceStoreManager");
			instance = obj.AddComponent<SpaceStoreManager>();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		Load();
	}

	private void Update()
	{
		Process();
	}

	private void OnEnable()
	{
		StoreManager.OnPurchaseSuccess += HandlePurchaseSuccess;
		StoreManager.OnPurchaseFailed += HandlePurchaseFailed;
	}

	private void HandlePurchaseFailed(StorePurchase purchase, string reason)
	{
		if (purchase == null)
		{
			return;
		}
		// Matches the first record for this product that has no receipt and is not redeemed, which
		// is the shape Add stores; if none matches, nothing is removed.
		PurchaseRequest.PurchaseInfo purchaseInfo = cache.Find((PurchaseRequest.PurchaseInfo obj) => !obj.redeemed && string.IsNullOrEmpty(obj.receipt) && obj.type == purchase.product.id);
		cache.Remove(purchaseInfo);
		Save();
	}

	private void HandlePurchaseSuccess(StorePurchase purchase)
	{
		PurchaseRequest.PurchaseInfo purchaseInfo = cache.Find((PurchaseRequest.PurchaseInfo obj) => !obj.redeemed && string.IsNullOrEmpty(obj.receipt) && obj.type == purchase.product.id);
		// A success with no matching pending record gets a new record, but only while logged in,
		// because user and planet ids are needed.
		if (purchaseInfo == null && SpaceClient.isLoggedIn)
		{
			purchaseInfo = new PurchaseRequest.PurchaseInfo(SpaceClient.user._id, SpaceClient.planet._id, purchase.product.id, purchase.rawReceipt);
			AddToCache(purchaseInfo);
		}
		if (purchaseInfo != null)
		{
			// An empty receipt becomes "NoReceipt", so the record still passes the receipt check
			// in Process and gets validated.
			purchaseInfo.receipt = ((!string.IsNullOrEmpty(purchase.rawReceipt)) ? purchase.rawReceipt : "NoReceipt");
			Save();
		}
		MongoDate nextEventTime = MongoDate.Now + new MongoDate(10);
		SpaceClientManager.SchedulePing(nextEventTime);
	}

	private void OnDisable()
	{
		StoreManager.OnPurchaseSuccess -= HandlePurchaseSuccess;
		StoreManager.OnPurchaseFailed -= HandlePurchaseFailed;
	}

	private void Load()
	{
		cache.Clear();
		string @string = PlayerPrefs.GetString("SpacePurchaseCache", "{\"all\":[]}");
		JSONWrapper jSONWrapper = new JSONWrapper(@string);
		jSONWrapper.Get("all", ref cache);
	}

	private static void AddToCache(PurchaseRequest.PurchaseInfo info)
	{
		// Save writes the whole list, so an empty list is first reloaded from PlayerPrefs to avoid
		// overwriting stored records with only the new one.
		if (instance.cache.Count == 0)
		{
			instance.Load();
		}
		instance.cache.Add(info);
		instance.Save();
	}

	private static void HandlePurchaseIdGenerated(GeneratePendingIAPRequest request, ClientError error)
	{
		string text = "http://";
		text += "www";
		text = text + ".store.example/facebook/" + request.productId + ".html";
		if (error == null)
		{
			StoreManagerFacebook.MakePurchase(request.productId, text, request.requestID);
		}
		isGeneratingID = false;
	}

	public static bool Add(PurchaseRequest.PurchaseInfo info)
	{
		bool flag = false;
		// The record is cached only if the store accepted starting the purchase.
		flag = StoreManager.instance.MakePurchase(info.type);
		if (flag)
		{
			AddToCache(info);
			return true;
		}
		return false;
	}

	private void Save()
	{
		string cacheString = string.Empty;
		cache.ForEach(delegate(PurchaseRequest.PurchaseInfo obj)
		{
			// A comma goes before every item except the first, so records a and b give
			// {"all":[a,b]}.
			cacheString = cacheString + (string.IsNullOrEmpty(cacheString) ? string.Empty : ",") + obj.ConvertToJSON();
		});
		PlayerPrefs.SetString("SpacePurchaseCache", "{\"all\":[" + cacheString + "]}");
		PlayerPrefs.Save();
	}

	private void Validate(PurchaseRequest.PurchaseInfo info, bool showLoader)
	{
		// Stamping the time before sending also counts toward the 30-second wait Process applies
		// before trying this record again.
		info.lastAttempt = DateTime.Now;
		processing = true;
		SpaceClient.Send(new PurchaseRequest(info.userid, info.planetId, info.type, info.receipt), delegate(PurchaseRequest request, ClientError error)
		{
			info.lastAttempt = DateTime.Now;
			// Attempts are counted on failure too; a failed record stays unredeemed and is retried
			// later without the loader.
			info.attempts++;
			processing = false;
			if (error == null)
			{
				info.redeemed = true;
				info.valid = request.state.valid;
				if (showLoader)
				{
					LoadingWindow.Hide();
				}
				Track(info.type, (string)info.userid, info.valid);
			}
			else if (showLoader)
			{
				LoadingWindow.SetCloseMessage("Could not validate.");
			}
			Save();
		});
	}

	private void Track(string type, string id, bool valid)
	{
		RawplotItem result = new RawplotItem();
		if (GameSettings.instance.definition.GetRawplotItem(ref result, (!valid) ? "purchase_invalid" : "purchase"))
		{
			result.stringParamOne = type;
			result.stringParamTwo = (SpaceClient.isLoggedIn ? SpaceClient.user.username : string.Empty);
			result.intParamOne = (SpaceClient.isLoggedIn ? SpaceClient.planet.ownerLevel.level.ToString() : "0");
			Rawplot.Track(result);
		}
		if (!valid)
		{
			return;
		}
		try
		{
			// Parsing ignores case; a type name that matches no enum member throws, and the catch
			// swallows it.
			SpacePurchase.Type type2 = (SpacePurchase.Type)Enum.Parse(typeof(SpacePurchase.Type), type, true);
			float num = ValueGBP(type2);
			string eventName = "purchase_" + type2;
			string trackingToken = AdjustHelper.GetTrackingToken("purchase_" + type2);
			float value = num * 100f;
			if (!string.IsNullOrEmpty(trackingToken))
			{
			}
		}
		catch (Exception)
		{
		}
	}

	private float ValueCents(SpacePurchase.Type type)
	{
		// Example: small_nanites gives 0.43 * 1.5489 * 100, about 66.6.
		return ValueGBP(type) * 1.5489f * 100f;
	}

	private float ValueGBP(SpacePurchase.Type type)
	{
		switch (type)
		{
		case SpacePurchase.Type.small_nanites:
			return 0.43f;
		case SpacePurchase.Type.medium_nanites:
			return 1.28f;
		case SpacePurchase.Type.large_nanites:
			return 4.08f;
		case SpacePurchase.Type.huge_nanites:
			return 8.14f;
		case SpacePurchase.Type.massive_nanites:
			return 16.33f;
		case SpacePurchase.Type.elite:
			return 2.01f;
		default:
			return 0f;
		}
	}

	private void Process()
	{
		if (processing || !SpaceClient.isLoggedIn)
		{
			return;
		}
		// Records stored before login get the current user and primary planet, one record per
		// frame.
		PurchaseRequest.PurchaseInfo purchaseInfo = cache.Find((PurchaseRequest.PurchaseInfo obj) => obj.userid == (StringID)null);
		if (purchaseInfo != null)
		{
			purchaseInfo.userid = SpaceClient.user._id;
			purchaseInfo.planetId = SpaceClient.user.primaryPlanet;
		}
		// An eligible record has a user and a receipt, is not redeemed, and was last tried more
		// than 30 seconds ago.
		purchaseInfo = cache.Find((PurchaseRequest.PurchaseInfo obj) => obj.userid != (StringID)null && !string.IsNullOrEmpty(obj.receipt) && !obj.redeemed && (DateTime.Now - obj.lastAttempt).TotalSeconds > 30.0);
		if (purchaseInfo == null)
		{
			return;
		}
		if (WindowManager.defaultManager.isLoading || WindowManager.defaultManager.getWindowOfType<LoadingWindow>() != null)
		{
			return;
		}
		// Only the first attempt shows a LoadingWindow and validates from its callback; retries
		// run silently.
		if (purchaseInfo.attempts == 0)
		{
			LoadingWindow.Show("Validating purchase", delegate
			{
				Validate(purchaseInfo, true);
			});
		}
		else
		{
			Validate(purchaseInfo, false);
		}
	}
}

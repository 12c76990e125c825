/*
 * Shows a one-off offer window for the elite purchase, with its store price and the premium
 * multipliers. Show opens at most one instance and turns camera input off, and Hide turns it back
 * on and closes the instance. While enabled, the window listens to its two buttons and to the
 * store's events. It refreshes the price label when products arrive or a purchase fails, and it
 * closes when the elite purchase succeeds.
 */
using UnityEngine;

public class AlertEliteWindow : Window
{
	public Button noButton;

	public Button yesButton;

	public TextMesh priceText;

	public TextMesh resourceSpeedText;

	public TextMesh shipSpeedText;

	public TextMesh constructionSpeedText;

	public TextMesh researchSpeedText;

	public static void Show()
	{
		// Nothing opens while another window is loading or when no user is logged in.
		if (!WindowManager.defaultManager.isLoading && SpaceClient.isLoggedIn)
		{
			GlobalCameraInputHandler.SetEnabled(false);
			// Every camera input handler drops its pending input, so the touch that opened the
			// alert does not also move the camera.
			GlobalCameraInputHandler.FindAll((GlobalCameraInputHandler obj) => true).ForEach(delegate(GlobalCameraInputHandler obj)
			{
				obj.ClearInputs();
			});
			var alertWindow = WindowManager.defaultManager.getWindowOfType<AlertEliteWindow>();
			// An instance that is already open is left as it is, so repeated calls do not stack
			// windows.
			if (alertWindow == null)
			{
				WindowManager.defaultManager.LoadWindow<AlertEliteWindow>("AlertEliteWindow", delegate(AlertEliteWindow window)
				{
				});
			}
		}
	}

	private void Awake()
	{
		// The argument is ignored because the price is read from the store on each call, so
		// passing null here is fine.
		HandleProductListUpdate(null);
		resourceSpeedText.text = Codex.instance.PREMIUM_RESOURCE_BONUS + "x";
		// The speed bonus is shown as its reciprocal, so a bonus of 0.5 displays as "2x".
		float speedMultiplier = 1f / (1f * Codex.instance.PREMIUM_SPEED_BONUS);
		shipSpeedText.text = speedMultiplier + "x";
		constructionSpeedText.text = speedMultiplier + "x";
		researchSpeedText.text = speedMultiplier + "x";
		DScaleTween dScaleTween = resourceSpeedText.gameObject.AddComponent<DScaleTween>();
		dScaleTween.easing = DTween.Easing.EASEOUTBACK;
		dScaleTween.duration = 0.5f;
		// Each label's delay is 0.1 s longer than the one before, so the four values pop in one
		// after another.
		dScaleTween.delay = 0f;
		dScaleTween.scaleFrom(Vector3.zero);
		dScaleTween = constructionSpeedText.gameObject.AddComponent<DScaleTween>();
		dScaleTween.easing = DTween.Easing.EASEOUTBACK;
		dScaleTween.duration = 0.5f;
		dScaleTween.delay = 0.1f;
		dScaleTween.scaleFrom(Vector3.zero);
		dScaleTween = shipSpeedText.gameObject.AddComponent<DScaleTween>();
		dScaleTween.easing = DTween.Easing.EASEOUTBACK;
		dScaleTween.duration = 0.5f;
		dScaleTween.delay = 0.2f;
		dScaleTween.scaleFrom(Vector3.zero);
		dScaleTween = researchSpeedText.gameObject.AddComponent<DScaleTween>();
		dScaleTween.easing = DTween.Easing.EASEOUTBACK;
		dScaleTween.duration = 0.5f;
		dScaleTween.delay = 0.3f;
		dScaleTween.scaleFrom(Vector3.zero);
	}

	private void HandleProductListUpdate(System.Collections.Generic.List<StoreProduct> products)
	{
		StoreProduct product = StoreManager.instance.GetProduct(SpacePurchase.ProductID(SpacePurchase.Type.elite));
		// Until the store has a formatted price, the label reads "loading.." and a later product
		// update fills it in.
		if (product != null && !string.IsNullOrEmpty(product.formattedPrice))
		{
			priceText.text = product.formattedPrice;
		}
		else
		{
			priceText.text = "loading..";
		}
	}

	private void OnEnable()
	{
		noButton.input.inputAction += HandleButtonAction;
		yesButton.input.inputAction += HandleButtonAction;
		StoreManager.OnPurchaseSuccess += HandlePurchaseSuccess;
		StoreManager.OnPurchaseFailed += HandlePurchaseFailed;
		StoreManager.OnProductsUpdated += HandleProductListUpdate;
	}

	private void HandlePurchaseFailed(StorePurchase obj, string reason)
	{
		// Brings back the yes button that a started purchase disabled.
		yesButton.Set(Button.State.Up, false);
		HandleProductListUpdate(null);
	}

	private void HandlePurchaseSuccess(StorePurchase obj)
	{
		// The product id is compared with the enum member's name, "elite".
		if (obj.product.id == SpacePurchase.Type.elite.ToString())
		{
			Hide();
		}
	}

	private void HandleButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.SELECT)
		{
			return;
		}
		if (element == noButton.input)
		{
			Hide();
		}
		else if (element == yesButton.input)
		{
			// The window closes before the request is made, and the label and button change only
			// when the store accepts the request.
			Hide();
			if (SpaceStoreManager.Add(new PurchaseRequest.PurchaseInfo(SpaceClient.user._id, SpaceClient.planet._id, SpacePurchase.ProductID(SpacePurchase.Type.elite))))
			{
				priceText.text = "Purchasing...";
				yesButton.Set(Button.State.Disabled);
			}
		}
	}

	private void OnDisable()
	{
		noButton.input.inputAction -= HandleButtonAction;
		yesButton.input.inputAction -= HandleButtonAction;
		StoreManager.OnPurchaseSuccess -= HandlePurchaseSuccess;
		StoreManager.OnPurchaseFailed -= HandlePurchaseFailed;
		StoreManager.OnProductsUpdated -= HandleProductListUpdate;
	}

	private static void Hide()
	{
		// Hide is static, so it finds the instance itself, and camera input comes back even if no
		// instance is open.
		GlobalCameraInputHandler.SetEnabled(true);
		var alertWindow = WindowManager.defaultManager.getWindowOfType<AlertEliteWindow>();
		if (alertWindow != null)
		{
			alertWindow.Close();
		}
	}
}

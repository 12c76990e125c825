/*
 * Displays a server-defined alert with a title, a body, a captain portrait and up to two buttons.
 * Show reuses an open instance or loads a new one, then fills it through SetMessage. A completed
 * tap on either button runs that button's action if it is a web link, then closes the window.
 */
using UnityEngine;

public class AlertItemWindow : Window
{
	public Button leftButton;

	public Button rightButton;

	public TextMesh leftLabel;

	public TextMesh rightLabel;

	public TextMesh messageText;

	public TextMesh titleText;

	public GeekSprite captain;

	private AlertManager.AlertItem definition;

	public static bool Show(AlertManager.AlertItem definition)
	{
		// Returns false while a window is loading, without touching camera input.
		if (WindowManager.defaultManager.isLoading)
		{
			return false;
		}
		GlobalCameraInputHandler.SetEnabled(false);
		GlobalCameraInputHandler.FindAll((GlobalCameraInputHandler obj) => true).ForEach(delegate(GlobalCameraInputHandler obj)
		{
			obj.ClearInputs();
		});
		var alertWindow = WindowManager.defaultManager.getWindowOfType<AlertItemWindow>();
		if (alertWindow != null)
		{
			alertWindow.SetMessage(definition);
		}
		else
		{
			WindowManager.defaultManager.LoadWindow<AlertItemWindow>("AlertItemWindow", delegate(AlertItemWindow window)
			{
				window.SetMessage(definition);
			});
		}
		return true;
	}

	private void SetMessage(AlertManager.AlertItem definition)
	{
		this.definition = definition;
		titleText.text = definition.title.Wrap(40);
		// The body is cut to 230 characters before it is wrapped at 40, so a 300-character body
		// keeps its first 230.
		messageText.text = (definition.body.Length > 230 ? definition.body.Substring(0, 230) : definition.body).Wrap(40);
		leftLabel.text = (definition.leftLabel ?? string.Empty);
		rightLabel.text = (definition.rightLabel ?? string.Empty);
		// The left button always shows, and the right one only when it has a label.
		if (string.IsNullOrEmpty(definition.rightLabel))
		{
			rightButton.gameObject.SetActive(false);
		}
		else
		{
			rightButton.gameObject.SetActive(true);
		}
		// "man" selects the aggressive portrait, and any other value, null included, selects the
		// defensive one.
		captain.SwapSprite(new GeekSpriteReference("CommanderSprites", definition.captain == "man" ? "ColonyGeneralAggressiveFlat" : "ColonyGeneralDefensiveFlat"));
	}

	private void OnEnable()
	{
		leftButton.input.inputAction += HandleButtonAction;
		rightButton.input.inputAction += HandleButtonAction;
	}

	private void OnDisable()
	{
		leftButton.input.inputAction -= HandleButtonAction;
		rightButton.input.inputAction -= HandleButtonAction;
	}

	private void HandleButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		// Only a finished tap closes the window; everything that is not the left button counts as
		// the right one.
		if (action != InputElement.InputAction.UP)
		{
			return;
		}
		if (element == leftButton.input)
		{
			DoAction(definition.leftAction);
		}
		else
		{
			DoAction(definition.rightAction);
		}
		// Hide does not restore camera input itself, so it is restored here.
		GlobalCameraInputHandler.SetEnabled(true);
		Hide();
	}

	private void DoAction(string action)
	{
		// Only http and https links are opened, and any other action string does nothing.
		if (!string.IsNullOrEmpty(action) && (action.StartsWith("http://") || action.StartsWith("https://")))
		{
			Application.OpenURL(action);
		}
	}

	public static void Hide()
	{
		var alertWindow = WindowManager.defaultManager.getWindowOfType<AlertItemWindow>();
		if (alertWindow != null)
		{
			alertWindow.Close();
		}
	}
}

/*
 * A modal loading overlay driven through static methods. Show turns off global camera input and
 * clears pending inputs, sets the message and calls onLoaded once the window exists.
 * SetCloseMessage replaces the message, hides the pips and reveals the close button. Hide turns
 * camera input back on and closes the window, and the close button also leads to Hide.
 */
using UnityEngine;

public class LoadingWindow : Window 
{
	public delegate void OnLoaded();

	public Button closeButton;
	public TextMesh messageText;
	public Pip[] pips;

	public static void Show(string message, OnLoaded onLoaded)
	{
		GlobalCameraInputHandler.SetEnabled(false);

		GlobalCameraInputHandler.FindAll(obj => true).ForEach(obj => {
			obj.ClearInputs();
		});

		var loadingWindow = WindowManager.defaultManager.getWindowOfType<LoadingWindow>();

		// With a window already present, onLoaded runs at once; otherwise it runs in the
		// LoadWindow callback after loading.
		if (loadingWindow != null)
		{
			loadingWindow.messageText.text = message.Wrap(30);
			onLoaded();
			return;
		}

	 	WindowManager.defaultManager.LoadWindow<LoadingWindow>("LoadingWindow", (window) => 
	 	{
	 		window.messageText.text = message.Wrap(30);
	 		onLoaded();
	 	});

	}
    
	public static void Show(OnLoaded onLoaded)
	{
		Show("Loading..", onLoaded);
	}

	void OnEnable()
	{
		closeButton.input.inputAction += HandleCloseButtonAction;
	}

	void Awake()
	{
		// The close button stays hidden until SetCloseMessage reveals it.
		closeButton.gameObject.SetActive(false);
	}

	void HandleCloseButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action == InputElement.InputAction.Up)
		{
			// Disabling first triggers OnDisable, which detaches this handler before the window
			// closes.
			enabled = false;
			Hide();
		}
	}

	void OnDisable()
	{
		closeButton.input.inputAction -= HandleCloseButtonAction;
	}

	public static void SetCloseMessage(string message)
	{
		var loadingWindow = WindowManager.defaultManager.getWindowOfType<LoadingWindow>();

		if (loadingWindow == null)
			return;

		loadingWindow.messageText.text = message.Wrap(30);

		foreach(var pip in loadingWindow.pips)
		{
			pip.gameObject.SetActive(false);
		}

		loadingWindow.closeButton.gameObject.SetActive(true);
	}

	public static void Hide()
	{
		// Camera input is turned back on even when no window is found to close.
		GlobalCameraInputHandler.SetEnabled(true);

		var loadingWindow = WindowManager.defaultManager.getWindowOfType<LoadingWindow>();

		if (loadingWindow != null)
		{
			loadingWindow.Close();
		}
	}
}

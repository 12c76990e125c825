/*
 * Shows a message with one or two buttons and reports the chosen button's text to Alerts when it
 * closes. Every Show overload ends in the three-argument one. That overload refuses while a window
 * is loading or when there are no buttons, and otherwise disables camera input, reuses or loads
 * the window, and closes any item alert. Optional left and right callbacks run after the window
 * has closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlertWindow : Window
{
	public Button noButton;

	public Button yesButton;

	public TextMesh noButtonText;

	public TextMesh yesButtonText;

	public TextMesh messageText;

	private AlertDefinition definition;

	private Action buttonLeft;

	private Action buttonRight;

	/// <summary>
	/// When set, a lone button is moved to a random spot for the next alert, and Hide resets it.
	/// </summary>
	public static bool shiftButton = false;

	public static bool Show(string message)
	{
		return Show(new AlertDefinition
		{
			body = message,
			buttons = new List<AlertButton>
			{
				new AlertButton
				{
					text = "Close"
				}
			}
		});
	}

	public static bool Show(AlertDefinition definition)
	{
		return Show(definition, null, null);
	}

	/// <summary>
	/// buttons[0] ("No") maps to buttonLeft and buttons[1] ("Yes") to buttonRight.
	/// </summary>
	public static bool ShowYesNo(string message, Action buttonLeft, Action buttonRight)
	{
		return Show(new AlertDefinition
		{
			body = message,
			buttons = new List<AlertButton>
			{
				new AlertButton
				{
					text = "No"
				},
				new AlertButton
				{
					text = "Yes"
				}
			}
		}, buttonLeft, buttonRight);
	}

	public static bool Show(AlertDefinition definition, Action buttonLeft, Action buttonRight)
	{
		if (WindowManager.defaultManager.isLoading)
		{
			return false;
		}
		if (definition.buttons.Count == 0)
		{
			return false;
		}
		GlobalCameraInputHandler.SetEnabled(false);
		GlobalCameraInputHandler.FindAll((GlobalCameraInputHandler obj) => true).ForEach(delegate(GlobalCameraInputHandler obj)
		{
			obj.ClearInputs();
		});
		var alertWindow = WindowManager.defaultManager.getWindowOfType<AlertWindow>();
		if (alertWindow != null)
		{
			alertWindow.SetMessage(definition, buttonLeft, buttonRight);
		}
		else
		{
			WindowManager.defaultManager.LoadWindow<AlertWindow>("AlertWindow", delegate(AlertWindow window)
			{
				window.SetMessage(definition, buttonLeft, buttonRight);
			});
		}
		// Any open item alert is closed so that it does not stay open beside this one.
		AlertItemWindow.Hide();
		return true;
	}

	private void SetMessage(AlertDefinition definition, Action buttonLeft, Action buttonRight)
	{
		// A definition still on screen is closed with an empty answer before it is replaced.
		if (this.definition != null)
		{
			Alerts.CloseAlert(this.definition, string.Empty);
		}
		this.definition = definition;
		this.buttonLeft = buttonLeft;
		this.buttonRight = buttonRight;
		messageText.text = definition.body.Wrap(35);
		if (definition.buttons.Count > 1)
		{
			noButtonText.text = definition.buttons[0].text;
			yesButtonText.text = definition.buttons[1].text;
			noButton.gameObject.SetActive(true);
			// The yes button mirrors the no button, so no at x = -3 puts yes at x = 3. Buttons
			// past the second are ignored.
			yesButton.transform.localPosition = new Vector3(0f - noButton.transform.localPosition.x, yesButton.transform.localPosition.y, yesButton.transform.localPosition.z);
		}
		else
		{
			yesButtonText.text = definition.buttons[0].text;
			noButton.gameObject.SetActive(false);
			// With shiftButton set, x is random in [-5, 5], and otherwise the button is centred.
			yesButton.transform.localPosition = new Vector3(shiftButton ? UnityEngine.Random.Range(-5f, 5f) : 0f, yesButton.transform.localPosition.y, yesButton.transform.localPosition.z);
		}
		yesButton.gameObject.SetActive(true);
	}

	private void OnEnable()
	{
		noButton.input.inputAction += HandleButtonAction;
		yesButton.input.inputAction += HandleButtonAction;
	}

	private void HandleButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.SELECT)
		{
			return;
		}
		// The callback is copied first because disabling the component runs OnDisable, which
		// clears buttonLeft and buttonRight.
		Action callback = null;
		if (element == noButton.input)
		{
			if (buttonLeft != null)
			{
				callback = buttonLeft;
			}
			Alerts.CloseAlert(definition, noButtonText.text);
		}
		else if (element == yesButton.input)
		{
			if (buttonRight != null)
			{
				callback = buttonRight;
			}
			Alerts.CloseAlert(definition, yesButtonText.text);
		}
		else
		{
			// Any other element closes the alert with an empty answer.
			Alerts.CloseAlert(definition, string.Empty);
		}
		Hide();
		base.enabled = false;
		// Cleared so that a later SetMessage does not close this alert a second time.
		definition = null;
		if (callback != null)
		{
			// Runs last, after the window has closed, so the callback may open another alert.
			callback();
		}
	}

	private void OnDisable()
	{
		noButton.input.inputAction -= HandleButtonAction;
		yesButton.input.inputAction -= HandleButtonAction;
		buttonLeft = null;
		buttonRight = null;
	}

	private static void Hide()
	{
		shiftButton = false;
		GlobalCameraInputHandler.SetEnabled(true);
		var alertWindow = WindowManager.defaultManager.getWindowOfType<AlertWindow>();
		if (alertWindow != null)
		{
			alertWindow.Close();
		}
	}
}

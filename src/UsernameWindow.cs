/*
 * Runs the sign-in screen. It starts on an intro screen and moves to a form with switchable login
 * and register views. Start turns off global camera input, clears pending inputs, and tracks an
 * intro "view" analytics event if the game definition has one. Login sends the trimmed username
 * with the typed password. Register sends the trimmed username with SessionHandler.clientId as the
 * password. Both close the window only on success. Other buttons open external pages through
 * RemoteActionManager.
 */
using UnityEngine;

public class UsernameWindow : Window {
	public Button registerButton;
	public Button loginButton;
	public TextInputElement username;
	public TextInputElement loginUsername;
	public TextInputElement loginPassword;

	public InputElement loginViewButton;
	public InputElement registerViewButton;
	public GameObject loginView;
	public GameObject registerView;
	public InputElement privacyPolicy;
	public InputElement termsOfUse;
	public InputElement recoverPassword;
	public InputElement introButton;
    public GameObject introScreen;
    public GameObject formScreen;
    
    protected override void Start() {
		base.Start();
		// Camera handlers are disabled and their queued inputs cleared, so taps on this window
		// don't also act on the world behind it.
		GlobalCameraInputHandler.SetEnabled(false);
		GlobalCameraInputHandler.FindAll(obj=>true).ForEach(obj=>obj.ClearInputs());
        RawplotItem item = null;
        // GetRawplotItem fills item by ref, and tracking happens only when the "intro_slide" entry
        // exists; the click handler reuses it with "click".
        if(GameSettings.instance.definition.GetRawplotItem(ref item, "intro_slide")) {
            item.stringParamOne = "view";
            Rawplot.Track(item);
        }

    }
	void OnEnable() {
		introButton.inputAction += HandleIntroInputAction;
		loginButton.input.inputAction += HandleLoginButtonAction;
		registerButton.input.inputAction += HandleRegisterButtonAction;
		privacyPolicy.inputAction += HandlePrivacyInputAction;
		termsOfUse.inputAction += HandleTermsInputAction;
		
		loginViewButton.inputAction += HandleSwapViewButton;
		registerViewButton.inputAction += HandleSwapViewButton;
		recoverPassword.inputAction += HandleRecoverPasswordInputAction;
	}

	void HandleIntroInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}
        introScreen.SetActive(false);
        formScreen.SetActive(true);
        RawplotItem item = null;
        if(GameSettings.instance.definition.GetRawplotItem(ref item, "intro_slide")) {
            item.stringParamOne = "click";
            Rawplot.Track(item);
        }
    }

	void HandleRecoverPasswordInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}

		RemoteActionManager.HandleRemoteAction(new RemoteAction() {
			type = "external",
			payload = "http://www.spacegame.example/resetpassword"
		});

	}

	/// <summary>
	/// Any element other than loginViewButton shows the register view; only the two view buttons
	/// are subscribed here.
	/// </summary>
	void HandleSwapViewButton(InputElement element, InputElement.InputAction action, IInput input) {
		if(action != InputElement.InputAction.Click) {
			return;
		}

		if(element == loginViewButton) {
			loginView.SetActive(true);
			registerView.SetActive(false);
		} else {
			loginView.SetActive(false);
			registerView.SetActive(true);
		}
	}

	void OnDisable() {
		introButton.inputAction -= HandleIntroInputAction;
		loginButton.input.inputAction -= HandleLoginButtonAction;
		registerButton.input.inputAction -= HandleRegisterButtonAction;
		privacyPolicy.inputAction -= HandlePrivacyInputAction;
		termsOfUse.inputAction -= HandleTermsInputAction;

		loginViewButton.inputAction -= HandleSwapViewButton;
		registerViewButton.inputAction -= HandleSwapViewButton;
		recoverPassword.inputAction -= HandleRecoverPasswordInputAction;
	}

	void HandlePrivacyInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}
		RemoteActionManager.HandleRemoteAction(new RemoteAction() {
			type = "external",
			payload = "http://www.spacegame.example/privacypolicy"
		});
	}

	void HandleTermsInputAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}
		RemoteActionManager.HandleRemoteAction(new RemoteAction() {
			type = "external",
			payload = "http://www.spacegame.example/termsofuse"
		});
	}

	void HandleLoginButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}
		// Both fields must validate, otherwise nothing is sent and the window is left as it is.
		if(!loginUsername.Validate()) {
			return;
		}
		if(!loginPassword.Validate()) {
			return;
		}
		// The username is trimmed but the password is sent exactly as typed.
		var usernameText = loginUsername.GetText().Trim();
		var passwordText = loginPassword.GetText();
		// Disabled to stop repeat submissions; the response sets it back to Up on both success and
		// failure.
		loginButton.Set(Button.State.Disabled, false);
		LoadingWindow.Show("Login..", delegate() {
			SpaceClient.Send(new LoginRequest(usernameText, passwordText), delegate(LoginRequest request, ClientError error) {
				loginButton.Set(Button.State.Up, false);
				if(error != null) {
					LoadingWindow.SetCloseMessage(error.description);
				} else {
					LoadingWindow.Hide();
					// On failure the window stays open behind the loading window's error message.
					Close();
				}
			});
		});
	}
	
	void HandleRegisterButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click) {
			return;
		}
		if(!username.Validate()) {
			return;
		}
		
		var usernameText = username.GetText().Trim();
		// Registration has no password field; the client id is sent in its place.
		var passwordText = SessionHandler.clientId;
		registerButton.Set(Button.State.Disabled, false);
		LoadingWindow.Show("Registering..", delegate() {
			SpaceClient.Send(new RegisterRequest(usernameText, passwordText), delegate(RegisterRequest request, ClientError error) {
				registerButton.Set(Button.State.Up, false);
            
                // The registration analytics event is recorded before the result is handled, with
                // the username and "success" or "fail".
                RawplotItem item = null;
                if(GameSettings.instance.definition.GetRawplotItem(ref item, "enter_name")) {
                    item.stringParamOne = usernameText;
                    item.stringParamTwo = error == null ? "success" : "fail";
                    Rawplot.Track(item);
                }
                if(error != null) {
					LoadingWindow.SetCloseMessage(error.description);
				} else {
					LoadingWindow.Hide();
					Close();
				}
			});
		});
	}
}

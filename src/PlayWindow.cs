/*
 * Login and registration screen: each button's UP action validates the username and password
 * fields, shows a loading window, and from the callback passed to LoadingWindow.Show sends a
 * LoginRequest or RegisterRequest through SpaceClient. A failed request leaves the loading window
 * up with the error's description as its close message, and success hides it.
 */
using UnityEngine;

public class PlayWindow : Window
{
    public Button loginButton;
    public Button registerButton;

    public TextInputElement username;
    public TextInputElement password;


    protected override void Start()
    {
        base.Start();
    }

    void OnEnable()
    {
        loginButton.input.inputAction += HandleLoginButtonAction;
        registerButton.input.inputAction += HandleRegisterButtonAction;
    }

    void OnDisable()
    {
        loginButton.input.inputAction -= HandleLoginButtonAction;
        registerButton.input.inputAction -= HandleRegisterButtonAction;
    }

    void HandleLoginButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;

        // Checked in order; if the username fails, the method returns before the password field is
        // validated.
        if (username.Validate() == false) return;
        if (password.Validate() == false) return;


        // The text is read here, before the loading window appears, and these captured strings are
        // what the later request sends.
        string usernameText = username.GetText();
        string passwordText = password.GetText();

        LoadingWindow.Show("Logging in..", delegate()
        {
            SpaceClient.Send(new LoginRequest(usernameText, passwordText), delegate(LoginRequest request, ClientError error)
            {
                if (error != null)
                {
                    LoadingWindow.SetCloseMessage(error.description);
                }
                else
                {
                    LoadingWindow.Hide();
                }
            });
        });
    }

    void HandleRegisterButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;

        // Same checks as login; registration sends the same field values, only as a
        // RegisterRequest.
        if (username.Validate() == false) return;

        if (password.Validate() == false) return;

        string usernameText = username.GetText();
        string passwordText = password.GetText();

        LoadingWindow.Show("Registering..", delegate()
        {
            SpaceClient.Send(new RegisterRequest(usernameText, passwordText), delegate(RegisterRequest request, ClientError error)
            {
                if (error != null)
                {
                    LoadingWindow.SetCloseMessage(error.description);
                }
                else
                {
                    LoadingWindow.Hide();
                }
            });
        });

        
    }
}

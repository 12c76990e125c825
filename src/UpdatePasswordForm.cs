/*
 * Form that changes the account password and email. A clicked submit is accepted only when the
 * user is logged in, no window is loading and both fields validate; it then sends a
 * ChangePasswordRequest with the contact tick box. On success it also posts the email, contact
 * choice and username to a web endpoint via AuthWWW and ignores the result.
 */
using UnityEngine;

public class UpdatePasswordForm : MonoBehaviour
{
    public TextInputElement passwordInput;
    public TextInputElement emailInput;
    public TickBox contact;
    public InputElement submitButton;

    void OnEnable()
    {
        submitButton.inputAction += HandleSubmitButtonAction;
        passwordInput.SetText("New password", true);
        emailInput.SetText("New email", true);
    }

    void HandleSubmitButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (input.IsConsideredClick() == false || action != InputElement.InputAction.UP) return;

        if (SpaceClient.isLoggedIn == false) return;

        if (WindowManager.defaultManager.isLoading) return;

        if (passwordInput.Validate() == false || emailInput.Validate() == false) return;

        // The values are read before both fields are overwritten with the Changing.. status text.
        string password = passwordInput.GetText();
        string newEmail = emailInput.GetText();

        passwordInput.SetText("Changing..", true);
        emailInput.SetText("Changing..", true);

        SpaceClient.Send(new ChangePasswordRequest(password, newEmail, contact.selected), delegate(ChangePasswordRequest request, ClientError error)
        {
            // Unity's overloaded null check stops the callback if this component was destroyed
            // before the reply arrived.
            if (this == null) return;

            if (error == null)
            {
                passwordInput.SetText("Changed!", true);
                emailInput.SetText("Changed!", true);

                AuthWWW www = new AuthWWW("http://www.game-backend.example/colonyattack/email/", GameSettings.instance.buildSettings.projectKey);
                www.form.Add("email", newEmail);
                www.form.Add("contact", contact.selected);
                www.form.Add("username", SpaceClient.user.username);
                www.Send(delegate(AuthWWW.Result result)
                {
                });
            }
            else
            {
                // On error both fields show Error! and the typed values are not restored.
                passwordInput.SetText("Error!", true);
                emailInput.SetText("Error!", true);
            }
        });
    }

    void OnDisable()
    {
        submitButton.inputAction -= HandleSubmitButtonAction;
    }
}

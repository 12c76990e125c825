/*
 * Confirms or cancels logging out from inside the profile window: the two buttons' UP actions are
 * wired only while the view is enabled, cancel returns to the profile view, and logout goes ahead
 * only for an account with an email.
 */
using UnityEngine;

public class LogoutView : SubWindow
{
    public Button logoutButton;
    public Button cancelButton;

    public override void Refresh()
    {
        base.Refresh();
    }

    void OnEnable()
    {
        logoutButton.input.inputAction += HandleLogoutButtonAction;
        cancelButton.input.inputAction += HandleLogoutCancelButtonAction;
    }

    void OnDisable()
    {
        logoutButton.input.inputAction -= HandleLogoutButtonAction;
        cancelButton.input.inputAction -= HandleLogoutCancelButtonAction;
    }

    void HandleLogoutCancelButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;
        // Hands control back to the owning ProfileWindow, which reselects the Profile menu entry
        // and swaps in the profile view.
        WindowManager.defaultManager.getWindowOfType<ProfileWindow>().ShowProfile();
    }

    void HandleLogoutButtonAction(InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.UP) return;

        // IF USER EMAIL IS BLANK
        if (string.IsNullOrEmpty(SpaceClient.user.email))
        {
            AlertWindow.Show("You can't logout until you have set an Email and password!");
        }
        else
        {
            SpaceClient.Logout();
        }
    }
}

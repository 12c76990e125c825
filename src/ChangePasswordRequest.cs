/*
 * Sends a "changePassword" command with a new password, a new email and a contact flag. Nothing is
 * read back from the reply.
 */
using UnityEngine;

public class ChangePasswordRequest : SpaceRequest {

    /// <summary>
    /// The empty-string initializers are always replaced by the constructor's arguments, null
    /// included.
    /// </summary>
    private string newPassword = string.Empty;
    private string newEmail = string.Empty;
    private bool contact;

    public ChangePasswordRequest(string newPassword, string newEmail, bool contact) {
        this.newPassword = newPassword;
        this.newEmail = newEmail;
        this.contact = contact;
    }
	
	public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "changePassword");
        form.Add("newPassword", newPassword);
        form.Add("newEmail", newEmail);
        form.Add("contact", contact);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}

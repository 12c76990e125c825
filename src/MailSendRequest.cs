/*
 * Sends a mail with a subject and message to a user ID. The reply is not read.
 */
using UnityEngine;


public class MailSendRequest : SpaceRequest {

	string userId;
	string subject = string.Empty;
	string message = string.Empty;
	
	public MailSendRequest(string userId, string subject, string message) {
		this.userId = userId;
		this.subject = subject;
		this.message = message;
	}

	/// <summary>
	/// This constructor leaves userId null and subject and message empty.
	/// </summary>
	public MailSendRequest() {
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "mail.send");
		form.Add("userId", userId);
		form.Add("message", message);
		form.Add("subject", subject);
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
	}
}

/*
 * Collects the recipient, subject and message fields and sends them as a mail request behind a
 * loading window. A submitting flag and a disabled button block duplicate sends until the reply
 * arrives. On success the fields return to their placeholder text; either way the loading window
 * closes with a message.
 */
using UnityEngine;

public class MailSendForm : SubWindow {
	public Button sendButton;
	public TextInputElement to;
	public TextInputElement subject;
	public TextInputElement message;
	bool isSubmitting = false;

	void OnEnable(){
		sendButton.input.inputAction += HandleSendButtonAction;
	}

	void OnDisable(){
		sendButton.input.inputAction -= HandleSendButtonAction;
	}

	void Awake(){
		ResetForm();
	}

	void ResetForm(){
		// Used from Awake and again after a successful send.
		to.SetText("Username..", true);
		subject.SetText("Subject..", true);
		message.SetText("Message..", true);
	}

	void HandleSendButtonAction(InputElement element, InputElement.InputAction action, IInput input){
		if(action != InputElement.InputAction.Up){
			return;
		}
		if(isSubmitting){
			return;
		}
		// Fields are validated in order, and the first failure aborts without sending.
		if(!to.Validate()){
			return;
		}
		if(!subject.Validate()){
			return;
		}
		if(!message.Validate()){
			return;
		}
		// The values are read at click time, and the request is built from these locals.
		var toText = to.GetText();
		var subjectText = subject.GetText();
		var messageText = message.GetText();
		isSubmitting = true;
		sendButton.Set(Button.State.Disabled);
		LoadingWindow.Show("Sending..", () => {
			SpaceClient.Send<MailSendRequest>(new MailSendRequest(toText, subjectText, messageText), (MailSendRequest request, ClientError error) => {
				// The button and flag are restored whether or not the send failed, so the user can
				// retry.
				sendButton.Set(Button.State.Up, false);
				isSubmitting = false;
				if(error != null){
					LoadingWindow.SetCloseMessage(error.description);
				}
				else{
					LoadingWindow.SetCloseMessage("Message sent!");
					ResetForm();
				}
			});
		});
	}
}

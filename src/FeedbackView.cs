/*
 * Sends the player's typed feedback to the server and reports the reply in an alert window. The
 * send handler is attached in OnEnable and removed in OnDisable. Update turns a disabled send
 * button back on once a day has passed since the last send.
 */
using UnityEngine;

public class FeedbackView : SubWindow {
	public Button sendButton;
	public TextInputElement textInputButton;
	
	TimedEvent updateTime = new TimedEvent();
	
	void Start() {
		ResetInput();
	}
	
	void ResetInput() {
		textInputButton.SetText("Touch to type", true);
		sendButton.Set(Button.State.Up);
	}
	
	void OnEnable () {
		sendButton.input.inputAction += HandleSendButtonInputAction;
	}
	
	void Update(){
		// 24*60*60 = 86400 seconds. updateTime is reset only when something is actually sent.
		if(updateTime.secondsSinceUpdate > 24 * 60*60 && sendButton.currentState == Button.State.Disabled )
			sendButton.Set(Button.State.Up, false );
	}
	
	void HandleSendButtonInputAction (InputElement element, InputElement.InputAction action, IInput input) {
		// Validate must pass before anything is read or sent.
		if( action != InputElement.InputAction.End || !textInputButton.Validate())
			return;
		
		string text = textInputButton.GetText();
		// Empty text sends nothing and leaves the input and button untouched.
		if(!string.IsNullOrEmpty(text) ) {
			updateTime.Reset();
			
			sendButton.Set(Button.State.Disabled);

			textInputButton.SetText("Sending...");
			
			SpaceClient.Send(new FeedbackRequest(text), HandleFeedbackSent);

			ResetInput();
			
		}
		
	}
	
	void OnDisable () {
		sendButton.input.inputAction -= HandleSendButtonInputAction;
	}
	
	void HandleFeedbackSent (FeedbackRequest request, ClientError error){

		// A failed request shows its error instead of the thanks.
		AlertWindow.Show(error == null ? "Thank you for your feedback" : error.description);
	
	}
	
}

/*
 * Form for founding an alliance. A tap on send validates the name and sends a create request
 * behind a loading overlay. On success it resets the form and opens the player's alliance. Refresh
 * shows the form only when the planet has no alliance.
 */
using UnityEngine;

public class CreateAllianceView : SubWindow {

	public Button sendButton;
	public TextInputElement to;
	
	private bool isSubmitting = false;

	public GameObject member;
	public GameObject createForm;

	void OnEnable (){
		sendButton.input.inputAction += HandleSendButtonAction;
	}

	void OnDisable (){
		sendButton.input.inputAction -= HandleSendButtonAction;
	}

	void Start (){
		ResetForm();
	}

	void ResetForm (){
		to.SetText("Name..", true);
	}

	void HandleSendButtonAction (InputElement element, InputElement.InputAction action, IInput input){
		if(action != InputElement.InputAction.TAP){ return; }
		// The isSubmitting flag and the disabled button block a second request until the reply
		// arrives.
		if(isSubmitting == true){ return; }
		if(to.Validate() == false){ return; }
		string allianceName = to.GetText();

		isSubmitting = true;
		sendButton.Set(Button.State.Disabled);

		LoadingWindow.Show("Sending..", () => {
			SpaceClient.Send<AllianceCreateRequest>(new AllianceCreateRequest(allianceName), (request, error) => {
				// A destroyed Unity object compares equal to null, so the reply is dropped if this
				// view was destroyed in the meantime.
				if(this == null){ return; }
				sendButton.Set(Button.State.Up, false);
				isSubmitting = false;
				if(error != null){
					LoadingWindow.SetCloseMessage(error.description);
				} else {
					LoadingWindow.SetCloseMessage("Alliance created!");
					ResetForm ();
					WindowManager.defaultManager.getWindowOfType<AllianceWindow>().ViewMyAlliance();
				}
			});
		});
	}

	public override void Refresh (){
		base.Refresh ();
		member.SetActive(SpaceClient.planet.alliance != null);
		createForm.SetActive(SpaceClient.planet.alliance == null);
	}
}

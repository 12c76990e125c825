/*
 * Form for applying to an alliance by name. It mirrors the create form: it sends a join request
 * and reports that the application awaits review. Refresh switches between the member panel and
 * the join form depending on whether the planet already has an alliance.
 */
using UnityEngine;

public class JoinAllianceView : SubWindow {

	public Button sendButton;
	public TextInputElement to;
	
	private bool isSubmitting = false;

	public GameObject member;
	public GameObject joinForm;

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
		// Guards against a duplicate join request while one is in flight; the reply callback
		// clears the flag.
		if(isSubmitting == true){ return; }
		if(to.Validate() == false){ return; }
		string toText = to.GetText();

		isSubmitting = true;
		sendButton.Set(Button.State.Disabled);

		LoadingWindow.Show("Sending..", () => {
			SpaceClient.Send<AllianceJoinRequest>(new AllianceJoinRequest(toText), (request, error) => {
				// Unity's overloaded null check catches a view that was destroyed before the reply
				// came back.
				if(this == null){ return; }
				sendButton.Set(Button.State.Up, false);
				isSubmitting = false;
				if(error != null){
					LoadingWindow.SetCloseMessage(error.description);
				} else {
					LoadingWindow.SetCloseMessage("Alliance joined, pending review.");
					ResetForm ();
					WindowManager.defaultManager.getWindowOfType<AllianceWindow>().ViewMyAlliance();
				}
			});
		});
	}

	public override void Refresh (){
		base.Refresh ();
		member.SetActive(SpaceClient.planet.alliance != null);
		joinForm.SetActive(SpaceClient.planet.alliance == null);
	}
}

/*
 * Displays one row for a mail: subject, sender name, sender profile, and a "time ago" label
 * recomputed every frame. Set stores the mail and shows either the view button or the report
 * button, depending on whether the mail carries a battle report. Both buttons share one handler,
 * which swaps the game window's view to either the mail reader or the battle report viewer.
 */
using UnityEngine;

public class MailItem : MonoBehaviour {
	public TextMesh time;
	public TextMesh subject;
	public TextMesh sender;
	public Button viewButton;
	public Button reportButton;
	public ProfileButton profile;
	public Mail mail;

	public void Set(Mail mail){
		this.mail = mail;
		subject.text = mail.subject;
		sender.text = mail.fromId.ToString().Wordify();
		profile.SetId(mail.fromId);
		UpdateState();
	}

	void OnEnable(){
		viewButton.input.inputAction += HandleViewButtonAction;
		// Both buttons use the same handler; it chooses what to open from mail.report, not from
		// which button was pressed.
		reportButton.input.inputAction += HandleViewButtonAction;
		// Reapplies button visibility in case Set ran before enabling; it does nothing while mail
		// is null.
		UpdateState();
	}

	public void UpdateState(){
		if(mail != null){
			viewButton.gameObject.SetActive(mail.report == null);
			reportButton.gameObject.SetActive(mail.report != null);
		}
	}

	void Update(){
		if(mail == null){
			return;
		}
		// The mail's date is converted to local time before subtracting it from now.
		var difference = System.DateTime.Now - SpaceClient.GetLocalTime(mail.dateAdded);
		// Whole days, then hours, then minutes are peeled off the remainder in turn, and only the
		// largest nonzero unit is shown; for example, 1h 30m 20s gives "1 hour ago".
		var elapsedDays = Mathf.FloorToInt((float)difference.TotalDays);
		difference = difference.Subtract(System.TimeSpan.FromDays(elapsedDays));
		var elapsedHours = Mathf.FloorToInt((float)difference.TotalHours);
		difference = difference.Subtract(System.TimeSpan.FromHours(elapsedHours));
		var elapsedMinutes = Mathf.FloorToInt((float)difference.TotalMinutes);
		difference = difference.Subtract(System.TimeSpan.FromMinutes(elapsedMinutes));
		if(elapsedDays > 0){
			time.text = elapsedDays.ThousandSeperate() + " day" + (elapsedDays > 1 ? "s" : string.Empty) + "  ago";
			return;
		}
		if(elapsedHours > 0){
			time.text = elapsedHours.ThousandSeperate() + " hour" + (elapsedHours > 1 ? "s" : string.Empty) + " ago";
			return;
		}
		if(elapsedMinutes > 0){
			time.text = elapsedMinutes.ThousandSeperate() + " minute" + (elapsedMinutes > 1 ? "s" : string.Empty) + " ago";
			return;
		}
		// Seconds are shown only when the age is under one minute; for example, 45 seconds gives
		// "45 seconds ago".
		var elapsedSeconds = Mathf.FloorToInt((float)difference.TotalSeconds);
		time.text = elapsedSeconds.ThousandSeperate() + " second" + (elapsedSeconds > 1 ? "s" : string.Empty) + " ago";
	}

	void OnDisable(){
		viewButton.input.inputAction -= HandleViewButtonAction;
		reportButton.input.inputAction -= HandleViewButtonAction;
	}

	void HandleViewButtonAction(InputElement element, InputElement.InputAction action, IInput input){
		// Clicks are ignored while the window manager is loading, so no view swap starts during a
		// load.
		if(WindowManager.defaultManager.isLoading){
			return;
		}
		if(action != InputElement.InputAction.Up){
			return;
		}
		if(mail.report == null){
			// The SwapView callback fills the new view with this mail once it has loaded.
			WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView<ViewMailWindow>("ViewMailWindow", (ViewMailWindow window) => {
				window.ShowMail(mail);
			}, true);
		}
		else{
			WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView<ViewBattleReportWindow>("ViewBattleReportWindow", (ViewBattleReportWindow window) => {
				window.ShowReport(mail.report);
			}, true);
		}
	}

	public void Show(){

	}

	public void Hide(){

	}
}

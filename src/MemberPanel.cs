/*
 * Shows one alliance member as a row with name, contribution, rank icon and rookie points. The row
 * also has up to two action buttons whose labels depend on the viewer's rank and the member's
 * rank. Display sets the labels. A tap reads the tapped button's label back to choose a
 * confirmation prompt. The prompt's callback sends a member state change and then refreshes the
 * alliance view.
 */
using UnityEngine;
using System.Collections.Generic;

public class MemberPanel : MonoBehaviour {

	public const string KICK_TEXT = "KICK";
	public const string REJECT_TEXT = "REJECT";
	public const string APPROVE_TEXT = "APPROVE";
	public const string PROMOTE_TEXT = "PROMOTE";
	public const string DEMOTE_TEXT = "DEMOTE";

	public GeekSprite membershipSprite;
	public TextMesh usernameText;
	public TextMesh contributionText;
	public Button leftButton;
	public Button rightButton;

	public TextMesh leftButtonText;
	public TextMesh rightButtonText;

	private Alliance alliance;
	private AllianceMember member;

	public ProfileButton profile;

	public GameObject rejectedText;

	public RookieIcon rookieIcon;
	
	public void Display (Alliance alliance, AllianceMember member){

		this.alliance = alliance;
		this.member = member;

		usernameText.text = member._id.ToString();
		// Pending applicants show the word Applicant in place of a rating.
		contributionText.text = member.status == AllianceMember.Status.pending ? "Applicant" : member.rating.ThousandSeperate();
		profile.SetId(member._id);

		// The viewer's own membership record decides which actions are offered.
		AllianceMember myMember = alliance.GetMember(SpaceClient.user._id);

		// The buttons stay hidden unless the viewer is an admin or moderator acting on someone
		// else who is not an admin. Moderators may act only on members and applicants; admins may
		// also act on moderators.
		if(myMember == null ||
		   member.status == AllianceMember.Status.admin || 
		   myMember.status == AllianceMember.Status.pending || 
		   myMember.status == AllianceMember.Status.member || 
		   myMember._id == member._id ||
		   (member.status == AllianceMember.Status.moderator && myMember.status != AllianceMember.Status.admin)
		   ){
			leftButton.gameObject.SetActive (false);
			rightButton.gameObject.SetActive (false);

		} else {
			leftButton.gameObject.SetActive (true);
			rightButton.gameObject.SetActive (true);

			if(member.status == AllianceMember.Status.pending){
				leftButtonText.text = REJECT_TEXT;
				rightButtonText.text = APPROVE_TEXT;

			} else if(member.status == AllianceMember.Status.member){
				leftButtonText.text = KICK_TEXT;
				rightButtonText.text = PROMOTE_TEXT;

			} else {
				// Only moderators reach this branch, because admins were excluded above.
				leftButtonText.text = KICK_TEXT;
				rightButtonText.text = DEMOTE_TEXT;
			}
		}

		membershipSprite.gameObject.SetActive(true);
		if(member.status == AllianceMember.Status.admin){
			membershipSprite.SwapSprite(new GeekSpriteReference("NewUISprites", "AllianceCommander"));

		} else if(member.status == AllianceMember.Status.moderator){
			membershipSprite.SwapSprite(new GeekSpriteReference("NewUISprites", "AllianceOfficer"));

		} else if(member.status == AllianceMember.Status.member){
			membershipSprite.SwapSprite(new GeekSpriteReference("NewUISprites", "AllianceMember"));

		} else {
			// Pending applicants get no rank icon.
			membershipSprite.gameObject.SetActive(false);
		}

		rejectedText.SetActive (false);

		rookieIcon.gameObject.SetActive(member.rookiePoints != 0);
		rookieIcon.SetPoints(member.rookiePoints);
	}

	void OnEnable (){
		leftButton.input.inputAction += HandleButtonAction;
		rightButton.input.inputAction += HandleButtonAction;
	}

	void HandleButtonAction (InputElement element, InputElement.InputAction action, IInput input){
		if(action != InputElement.InputAction.TAP || input.IsConsideredClick() == false){ return; }

		string actionType = string.Empty;
		// The button's label doubles as the action key, so the texts set in Display must match the
		// constants compared below.
		if(element == leftButton.input){
			actionType = leftButtonText.text;
		} else if(element == rightButton.input){
			actionType = rightButtonText.text;
		}

		// An element that is neither button leaves actionType empty, and the tap is ignored.
		if(string.IsNullOrEmpty(actionType)){ return; }

		if(actionType == KICK_TEXT){
			// KickMember is passed to the yes/no prompt alongside an empty callback.
			AlertWindow.ShowYesNo("Kick " + member._id.ToString() + ", are you sure?", () => { 
			}, KickMember);
			return;
		}
		if(actionType == REJECT_TEXT){
			// Rejecting uses the same request as kicking.
			AlertWindow.ShowYesNo("Reject " + member._id.ToString() + ", are you sure?", () => { 
			}, KickMember);
			return;
		}
		// Approve and Demote both request the plain member status, through separate methods.
		if(actionType == APPROVE_TEXT){
			AlertWindow.ShowYesNo("Approve " + member._id.ToString() + ", are you sure?", () => { 
			}, ApproveMember);
			return;
		}
		if(actionType == PROMOTE_TEXT){
			AlertWindow.ShowYesNo("Promote " + member._id.ToString() + ", are you sure?", () => { 
			}, PromoteMember);
			return;
		}
		if(actionType == DEMOTE_TEXT){
			AlertWindow.ShowYesNo("Demote " + member._id.ToString() + ", are you sure?", () => { 
			}, DemoteMember);
			return;
		}
	}

	void RefreshAlliance (){
		// Clears the current selection and removes this alliance's cache entry, keyed by its id
		// string, before asking AllianceWindow to show the alliance view again.
		AllianceDetailView.currentlyViewing = null;
		AllianceDetailView.cache.Remove(alliance._id.ToString());
		WindowManager.defaultManager.getWindowOfType<AllianceWindow>().ViewAllianceView();
	}

	void KickMember (){
		// Pending is sent as alliance.kick, which removes the member.
		SpaceClient.Send<AllianceChangeMemberStateRequest>(new AllianceChangeMemberStateRequest(member._id, AllianceMember.Status.pending), (request, error) => {
			if(this == null){ return; }
			if(error == null){
				// On success the buttons are hidden at once, before the alliance view reloads.
				leftButton.gameObject.SetActive (false);
				rightButton.gameObject.SetActive (false);

				RefreshAlliance();
			}
		});
	}

	void PromoteMember (){
		SpaceClient.Send<AllianceChangeMemberStateRequest>(new AllianceChangeMemberStateRequest(member._id, AllianceMember.Status.moderator), (request, error) => {
			if(this == null){ return; }
			if(error == null){
				// The local member record is updated to the new rank before the reload.
				member.status = AllianceMember.Status.moderator;

				RefreshAlliance();
			}
		});
	}

	void DemoteMember (){
		SpaceClient.Send<AllianceChangeMemberStateRequest>(new AllianceChangeMemberStateRequest(member._id, AllianceMember.Status.member), (request, error) => {
			if(this == null){ return; }
			if(error == null){
				member.status = AllianceMember.Status.member;

				RefreshAlliance();
			}
		});
	}

	void ApproveMember (){
		SpaceClient.Send<AllianceChangeMemberStateRequest>(new AllianceChangeMemberStateRequest(member._id, AllianceMember.Status.member), (request, error) => {
			if(this == null){ return; }
			if(error == null){
				member.status = AllianceMember.Status.member;
				
				RefreshAlliance();
			}
		});
	}

	/// <summary>
	/// Detaches the handlers added in OnEnable so that a re-enabled panel does not receive each tap
	/// twice.
	/// </summary>
	void OnDisable (){
		leftButton.input.inputAction -= HandleButtonAction;
		rightButton.input.inputAction -= HandleButtonAction;
	}
}

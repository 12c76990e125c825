/*
 * Lists the members of the alliance held in AllianceDetailView.current, four per page. Refresh
 * sends the player back to the alliance view when nothing is selected. Otherwise it stores the
 * alliance, works out the page count and calls Reload. Reload orders the member list and fills one
 * MemberPanel for each member on the current page.
 */
using UnityEngine;
using System;

public class AllianceMembersView : PaginatedWindow {

	public const int PAGE_SIZE = 4;

	private Alliance alliance;

	void Awake (){
		reuseItems = true;
	}

	protected override void Reload (){
		base.Reload();

		if(alliance == null){ return; }

		// Page 2 covers indices 8 to 11, with max capped at the member count so the last page can
		// be short.
		int index = page * PAGE_SIZE;
		int max = Mathf.Min(index+PAGE_SIZE, alliance.members.Count);

		// Sorts alliance.members in place: admins come first, then moderators, and pending
		// applicants come last, with higher rating first inside each group.
		alliance.members.Sort((x, y) => {

			if(x.status == AllianceMember.Status.admin && y.status != AllianceMember.Status.admin){
				return -1;
			}

			if(x.status != AllianceMember.Status.admin && y.status == AllianceMember.Status.admin){
				return 1;
			}

			if(x.status == AllianceMember.Status.moderator && y.status != AllianceMember.Status.moderator){
				return -1;
			}
			if(x.status != AllianceMember.Status.moderator && y.status == AllianceMember.Status.moderator){
				return 1;
			}

			if(x.status == AllianceMember.Status.pending && y.status != AllianceMember.Status.pending){
				return 1;
			}
			if(x.status != AllianceMember.Status.pending && y.status == AllianceMember.Status.pending){
				return -1;
			}
			if(x.rating == y.rating){
				return 0;
			}
			return x.rating > y.rating ? -1 : 1;

		});

		for(int i = index; i < max; i++){
			AllianceMember member = alliance.members[i];
			// A pooled object from ReuseItem is used when there is one; otherwise the template
			// item is instantiated.
			GameObject obj = ReuseItem() ?? GameObject.Instantiate(item);
			obj.SetActive(true);
			MemberPanel panel = obj.GetComponent<MemberPanel>();
			panel.Display(alliance, member);
			AddItem(obj, -1.8f);
		}
	}
		

	private void ShowAlliance (Alliance alliance){
		this.alliance = alliance;
		// This is the highest zero-based page index: 9 members give floor(8 / 4) = 2, so pages 0
		// to 2.
		maxPages = Mathf.FloorToInt((alliance.members.Count - 1) / (float)PAGE_SIZE);
		Reload();
	}

	public override void Refresh (){
		base.Refresh ();

		if(AllianceDetailView.current == null){
			WindowManager.defaultManager.getWindowOfType<AllianceWindow>().ViewAllianceView();
		} else {
			alliance = AllianceDetailView.current;
			ShowAlliance(alliance);
		}

		item.SetActive(false);
	}

	public override void Show (){
		base.Show ();
		page = 0;
	}
}

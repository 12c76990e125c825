/*
 * Fetches one page of mail, sending pageSize as "count" along with the page number. The reply's
 * "mail" array is read into mail.
 */
using UnityEngine;
using System.Collections.Generic;


public class MailboxRequest : SpaceRequest {
	
	public int page;
	/// <summary>
	/// The default of 5 is always replaced, since the only constructor sets pageSize.
	/// </summary>
	public int pageSize = 5;
	public List<Mail> mail = new List<Mail>();
	
	public MailboxRequest(int page, int pageSize) {
		this.page = page;
		this.pageSize = pageSize;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "mail");
		form.Add("count", pageSize.ToString());
		form.Add("page", page.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		json.Get("mail", ref mail);
	}
}

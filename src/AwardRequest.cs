/*
 * Requests the award list and parses each entry under "awards" into an Award.
 */
using System.Collections.Generic;

public class AwardRequest : SpaceRequest {

	public List<Award> awards = new List<Award>();

	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "award");
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		json.Get<Award>("awards", ref awards);
	}
}

/*
 * Met when a user is logged in and has no email address set, whether null or empty.
 */
using UnityEngine;
using AssemblyCSharp;

public class EmailCriteria : IJSONEntity, ICriteria {

	public void Call () {
	}

	public bool IsMet () {
		return SpaceClient.isLoggedIn && string.IsNullOrEmpty(SpaceClient.user.email);
	}
	
	public void PopulateFromJSON (JSONWrapper json) {
	}

}

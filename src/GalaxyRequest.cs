/*
 * Requests the planets around galaxy coordinates x and y, which are sent as decimal strings. The
 * reply's "planets" array is read even when an error is reported.
 */
using System.Collections.Generic;
using UnityEngine;


public class GalaxyRequest : SpaceRequest {
	
	private int x;
	private int y;
	public List<Planet> planets = new List<Planet>();
	
	public GalaxyRequest(int x, int y) {
		this.x = x;
		this.y = y;
	}
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "galaxy");
		form.Add("x", x.ToString());
		form.Add("y", y.ToString());
	}
	
	public override void OnResult(JSONWrapper json, ClientError error) {
		json.Get("planets", ref planets);
	}
}

/// <summary>
/// Sends alliance.create with the chosen name and stores the returned alliance, or null when it is
/// absent. When no error came back, it also tracks the create_alliance Rawplot item if the game
/// definition has one.
/// </summary>
public class AllianceCreateRequest : SpaceRequest {

	private string name = string.Empty;
	public Alliance alliance = new Alliance();
	
	public AllianceCreateRequest(string name) {
		this.name = name;
	}


	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "alliance.create");	
		form.Add ("name", name );
		
	}

	public override void OnResult (JSONWrapper json, ClientError error) {
		if(!json.Get<Alliance>("alliance", ref alliance))  {
			alliance = null;
		}

		if(error == null) {
			RawplotItem item = new RawplotItem();
			if(GameSettings.instance.definition.GetRawplotItem(ref item, "create_alliance")) {
				Rawplot.Track(item);
			}
		}
	}
}

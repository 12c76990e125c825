/// <summary>
/// Sends shield.holiday for a planet. When no error is returned, it tracks the buy_holiday_shield
/// Rawplot item if the game definition provides it.
/// </summary>
public class BuyHolidayShieldRequest : SpaceRequest {
	
	private StringID planetId;

	public BuyHolidayShieldRequest(StringID planetId) {
		this.planetId = planetId;
	}
	
	public override void Populate (AuthWWWForm form) {
		form.Add ("cmd", "shield.holiday");	
		form.Add ("planetId", planetId.ToString ());	
	}
	
	public override void OnResult (JSONWrapper json, ClientError error) {

		if(error == null){
			RawplotItem item = new RawplotItem();
			if(GameSettings.instance.definition.GetRawplotItem(ref item, "buy_holiday_shield")) {
				Rawplot.Track(item);
			}
		}
	}
}

/*
 * Claims the daily reward for a planet. On success it tracks a "daily_reward" event with the
 * username and the planet owner's level.
 */
using UnityEngine;

public class RedeemDailyRewardRequest : SpaceRequest {

    private StringID planetId;

    public RedeemDailyRewardRequest(StringID planetId) {
        this.planetId = planetId;
    }
	
	public override void Populate(AuthWWWForm form) {
		form.Add("cmd", "reward.daily");
		form.Add("planetId", planetId.ToString());
    }
	
	public override void OnResult(JSONWrapper json, ClientError error) {
        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "daily_reward")) {
                // When nobody is logged in the event carries an empty name and level "0", so
                // SpaceClient.user and planet are read only while logged in.
                item.stringParamOne = SpaceClient.isLoggedIn ? SpaceClient.user.username : string.Empty;
                item.intParamOne = SpaceClient.isLoggedIn ? SpaceClient.planet.ownerLevel.level.ToString() : "0";

                Rawplot.Track(item);
            }
        }
    }
}

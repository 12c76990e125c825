/*
 * Claims the mission reward for a planet. On success it tracks a "complete_mission" event tagged
 * with the user's tutorial stage minus one.
 */
using UnityEngine;

public class CompleteMissionRequest : SpaceRequest {

    private StringID planetId;

    public CompleteMissionRequest(StringID planetId) {
        this.planetId = planetId;
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "reward.mission");
        form.Add("planetId", planetId.ToString());
    }

    public override void OnResult(JSONWrapper json, ClientError error) {

        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "complete_mission")) {
                // For example, tutorialStage 4 gives "3". When nobody is logged in the value is
                // "-1", so SpaceClient.user is not read for this field.
                item.stringParamOne = SpaceClient.isLoggedIn ? (SpaceClient.user.tutorialStage - 1).ToString() : "-1";

                Rawplot.Track(item);
            }

            // Custom adjust tracking
            string trackingToken = AdjustHelper.GetTrackingToken("mission_" + SpaceClient.user.tutorialStage.ToString("000"));
        }
    }
}

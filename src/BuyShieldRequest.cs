/*
 * Requests a shield purchase for a planet. On success it records a "buy_shield" tracking event
 * that carries the shield type.
 */
using UnityEngine;

public class BuyShieldRequest : SpaceRequest {
    private StringID planetId;
    private string shieldType;

    public BuyShieldRequest(StringID planetId, string shieldType) {
        this.planetId = planetId;
        this.shieldType = shieldType;
    }

    public override void Populate(AuthWWWForm form) {
        form.Add("cmd", "shield.buy");
        form.Add("planetId", planetId.ToString());
        form.Add("shieldType", shieldType);
    }

    public override void OnResult(JSONWrapper json, ClientError error) {
        // Tracking runs only when error is null and the game definition supplies a "buy_shield"
        // item. Otherwise the reply is dropped with no effect.
        if(error == null) {
            var item = new RawplotItem();

            if(GameSettings.instance.definition.GetRawplotItem(ref item, "buy_shield")) {
                item.stringParamOne = shieldType;

                Rawplot.Track(item);
            }
        }
    }
}

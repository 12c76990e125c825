/*
 * Shows one generic feed message with inline icons and sizes the tap collider to the text. It
 * picks a pip sprite by level: 0 is a notice, 2 is an alert, and any other value is a warning.
 */
using UnityEngine;


public class GenericFeedItemDisplay : MonoBehaviour {

	public InputElement input;
	public TextMesh message;
	public GeekSprite notice;

	public void SetFeedItem(GenericFeedItem item) {
		string iconMessage = item.message.ToIconString(message.GetComponent<Renderer>());
		message.text = string.Format("{0:t}", SpaceClient.GetServerTime(item.dateAdded)) + " " + iconMessage;
		// Replaces the text set on the previous line, so the message shown is indented, wrapped at
		// 55 characters and has no time stamp.
		message.text = "      " + item.message.ToIconString(message.GetComponent<Renderer>()).Wrap(55);
		input.MatchBoxCollider(0.05f);
		if (item.level == 0) {
			notice.SwapSprite(new GeekSpriteReference("UISprites", "NoticePip"));
		} else if (item.level == 2) {
			notice.SwapSprite(new GeekSpriteReference("UISprites", "AlertPip"));
		} else {
			notice.SwapSprite(new GeekSpriteReference("UISprites", "WarningPip"));
		}
	}
}

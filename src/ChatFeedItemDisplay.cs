/*
 * Fills one chat line with a server-time stamp, the sender's name in green and the wrapped
 * message, tinted by the sender's privilege. Top-alliance messages also get a star and a narrower
 * wrap.
 */
using UnityEngine;

public class ChatFeedItemDisplay : MonoBehaviour {
	public ProfileButton profileButton;
	public TextMesh message;
	public GameObject star;
	
	public void SetFeedItem(ChatFeedItem chatItem) {
		// Top-alliance messages show the star, shift the text right to make room, and wrap at 40
		// characters instead of 50.
		bool isTopAlliance = !string.IsNullOrEmpty(chatItem.icon) && chatItem.icon == "topAlliance";
		int maxLength = 50;
		if (isTopAlliance) {
			star.SetActive(true);
			message.transform.localPosition = new Vector3(0.798f, 0f, 0f);
			maxLength = 40;
		}
		// The marker text is stripped before wrapping, so it never shows and never counts toward
		// the line length.
		string wrapped = chatItem.message.Replace("[isTopAlliance]", string.Empty).Wrap(maxLength);
		string final = chatItem.user.ToString().SetGreen() + " " + wrapped;
		// Admin, moderator and advisor colors come from game settings with hex fallbacks, and they
		// tint the whole name-and-message string.
		if (chatItem.privilege == User.USER_PRIVILEGE_ADMIN) {
			final = final.SetHex(GameSettings.instance.definition.data.GetString("textColorAdmin", "4acbf7"));
		} else if (chatItem.privilege == User.USER_PRIVILEGE_MODERATOR) {
			final = final.SetHex(GameSettings.instance.definition.data.GetString("textColorModerator", "f7931d"));
		} else if (chatItem.privilege == User.USER_PRIVILEGE_ADVISOR) {
			final = final.SetHex(GameSettings.instance.definition.data.GetString("textColorAdvisor", "f9ed75"));
		}
		message.text = string.Format("{0:t}", SpaceClient.GetServerTime(chatItem.dateAdded)) + " " + final;
		profileButton.SetId(chatItem.user);
	}
}

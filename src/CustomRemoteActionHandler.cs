using UnityEngine;
using AssemblyCSharp;

public class CustomRemoteActionHandler : StaticScript {

	protected override void Awake ()
	{
		base.Awake ();
		gameObject.name = "CustomRemoteActionHandler";
	}

	void OnEnable () {
		RemoteActionManager.onRemoteAction += HandleRemoteActionManageronRemoteAction;
	}

	/// <summary>
	/// Only "internal" actions are handled. The payload, in lower case, picks the view to swap into
	/// the open GameWindow. Unknown payloads, and actions arriving while logged out, while loading
	/// or with no GameWindow, are dropped.
	/// </summary>
	void HandleRemoteActionManageronRemoteAction (RemoteAction action)
	{ 
		if (action.type.ToLower () == "internal") {
			if (SpaceClient.isLoggedIn && !WindowManager.defaultManager.isLoading) {
				GameWindow gw = WindowManager.defaultManager.getWindowOfType<GameWindow> ();
				if (gw != null) {
					// Each case passes the window type and its load name to SwapView with an empty
					// callback.
					switch (action.payload.ToLower ()) {
					case "shop":
						gw.SwapView<ShopWindow> ("ShopWindow", newWindow => { });
						break;
					case "leaderboard":
						gw.SwapView<LeaderboardWindow> ("LeaderboardWindow", newWindow => { });
						break;
					case "alliance":
						gw.SwapView<AllianceWindow> ("AllianceWindow", newWindow => { });
						break;
					case "mail":
						gw.SwapView<MailWindow> ("MailWindow", newWindow => { });
						break;
					case "chat":
						gw.SwapView<ChatWindow> ("ChatWindow", newWindow => { });
						break;
					case "mission":
						gw.SwapView<MissionWindow> ("MissionWindow", newWindow => { });
						break;
					case "feedback":
						gw.SwapView<FeedbackWindow> ("FeedbackWindow", newWindow => { });
						break;
					case "fleet":
						gw.SwapView<FleetWindow> ("FleetWindow", newWindow => { });
						break;
					case "profile":
						gw.SwapView<UserProfileWindow> ("UserProfileWindow", newWindow => { });
						break;
					}
				}
			}
		}
	}

	void OnDisable () {
		RemoteActionManager.onRemoteAction -= HandleRemoteActionManageronRemoteAction;
	}

}

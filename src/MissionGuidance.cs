/*
 * Drives an on-screen arrow, caption and one of three prompts that walk the player toward the next
 * step of the current mission. Update rebuilds everything each frame: it hides all of it, exits
 * while loading, logged out or without a mission, caches the GUI camera and the windows it
 * inspects, then runs a priority chain. The chain goes unread mail, battle report, tutorial stage
 * 5 help window, building speed-up, reward claiming once the tutorial is done, and finally help
 * for the mission type. Each Show*Help method places the arrow with the inherited MoveGUIPoint,
 * passing the camera that renders the target and the GUI camera.
 */
using UnityEngine;
using System;

public class MissionGuidance : WorldToGUI {
	public GameObject container;
	public GameObject arrow;
	public GuidanceText arrowText;

	/// <summary>
	/// Static and public, unlike hasSeenMail. Update reads it before trying the battle-report hint.
	/// </summary>
	public static DefaultedPlayerPrefBool hasSeenBattle = new DefaultedPlayerPrefBool("GuidanceHasSeenBattle", false);
	/// <summary>
	/// Becomes true once a mail or battle-report view window is open while mail exists. After that
	/// the mail hint is skipped for good.
	/// </summary>
	DefaultedPlayerPrefBool hasSeenMail = new DefaultedPlayerPrefBool("GuidanceHasSeenMail", false);

	/// <summary>
	/// Seconds left to point at the mission objective during the tutorial. It counts down only
	/// while the mission window is open and is reset to 5 only in the tutorial-completed branch.
	/// </summary>
	float missionArrowTextPointDuration = 5.0f;

	/// <summary>
	/// Window references are looked up lazily and looked up again each frame while still null.
	/// </summary>
	FleetWindow fleetWindow;
	MissionWindow missionWindow;
	BuildingInfoWindow buildingInfoWindow;
	GalaxyPlanetWindow galaxyPlanetWindow;
	MailWindow mailWindow;

	public GlobalCameraInputHandler guiCamera;
	public GameObject missionButton;
	public GameObject fleetButton;
	public GameObject galaxyButon;
	public GameObject mailButton;
	public GameObject planetButton;

	public GameObject missionCompletedPrompt;
	public GameObject newMissionPrompt;
	public GameObject buildShipsPrompt;

	/// <summary>
	/// Returns Vector3.zero when no object named CloseMenuButton exists, so callers aim at the
	/// origin instead of failing.
	/// </summary>
	public Vector3 backButtonLocation {
		get {
			if (GameObject.Find("CloseMenuButton") == null) {
				return Vector3.zero;
			}
			return GameObject.Find("CloseMenuButton").transform.position;
		}
	}

	/// <summary>
	/// Cached the first frame the matching view is active. The arrow moves to it only from the next
	/// frame on.
	/// </summary>
	MailItem mailItem;
	FleetPanel fleetItem;

	/// <summary>
	/// Activates at most one prompt, the one passed in; null hides all three. The caption is
	/// cleared whenever a prompt is shown.
	/// </summary>
	void ShowPrompt (GameObject prompt)
	{
		missionCompletedPrompt.SetActive (missionCompletedPrompt == prompt);
		newMissionPrompt.SetActive (newMissionPrompt == prompt);
		buildShipsPrompt.SetActive (buildShipsPrompt == prompt);
        if (prompt != null){
   			arrowText.SetText(string.Empty);       
        }
	}

	void Update ()
	{
		// Everything starts hidden each frame, so any branch that returns early leaves nothing
		// visible unless it activated the container itself.
		container.SetActive (false);
		ShowPrompt (null);
        arrowText.SetText(string.Empty);       
   
		if (WindowManager.defaultManager.isLoading) {
			return;
		}

		if (!SpaceClient.isLoggedIn || SpaceClient.user.mission == null) {
			return;
		}

		// Try to get our camera object
		if (guiCamera == null) {
			// Found by tag and kept once found. Guidance stays off until a GameWindow-tagged
			// camera exists.
			guiCamera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("GameWindow"));
		}
		if (guiCamera == null) {
			return;
		}

		// try to find our window
		if (missionWindow == null) {
			missionWindow = WindowManager.defaultManager.getWindowOfType<MissionWindow> ();
		}
		if (fleetWindow == null) {
			fleetWindow = WindowManager.defaultManager.getWindowOfType<FleetWindow> ();
		}
		if (buildingInfoWindow == null) {
			buildingInfoWindow = WindowManager.defaultManager.getWindowOfType<BuildingInfoWindow> ();
		}
		if (galaxyPlanetWindow == null) {
			galaxyPlanetWindow = WindowManager.defaultManager.getWindowOfType<GalaxyPlanetWindow> ();
		}
		if (mailWindow == null) {
			mailWindow = WindowManager.defaultManager.getWindowOfType<MailWindow> ();
		}
 
		// Mail help outranks everything else while at least one mail exists and hasSeenMail is
		// false. It returns before any mission logic runs.
		if (!hasSeenMail.current && SpaceClient.user.mailBox.totalMail >= 1) {
			if (WindowManager.defaultManager.getWindowOfType<ViewMailWindow> () != null || WindowManager.defaultManager.getWindowOfType<ViewBattleReportWindow> () != null) {
				hasSeenMail.current = true;
			} else {
			  	ShowMailHelp ();
			  	return;
			}
		}
		// ShowBattleReportHelp positions the arrow itself and returns true only when the
		// view-battle button is visible. The container is shown here because that method does not
		// show it.
		if (!hasSeenBattle.current && ShowBattleReportHelp ()) {
			container.SetActive(true);
			return;
		}
		if (!SpaceClient.user.tutorialCompleted) {
			// On tutorial stage 5, when HelpWindow.Show returns true, the rest of the guidance is
			// skipped this frame.
			if (SpaceClient.user.tutorialStage == 5 && HelpWindow.Show("Mission5Captain")) {
				return;
			}
		}
		// Missions whose help flag is false get no guidance past this point.
		if (!SpaceClient.user.mission.help) {
			return;
		}

		// The speed-up hint needs all of these: a building mission, an enabled info window whose
		// busy view shows the mission's building, and enough nanites to speed it up. It wins
		// whether or not the tutorial is done.
		if (SpaceClient.user.mission.type == Mission.MissionType.Building &&
		    buildingInfoWindow != null && 
		    buildingInfoWindow.enabled &&
		    buildingInfoWindow.busyView.view != null &&
		    buildingInfoWindow.busyView.type == SpaceClient.user.mission.building &&
		    buildingInfoWindow.busyView.view.gameObject.activeInHierarchy &&
		    buildingInfoWindow.busyView.view.hasEnoughNanitesToSpeed) {
			var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("BuildingInfoWindow"));
			MoveGUIPoint (arrow.transform, buildingInfoWindow.transform.FindChild("SpeedUpArrowTarget").position, camera, guiCamera, false, Vector3.zero);
			arrowText.SetText ("Lets speed this up");
			container.SetActive(true);
		} else if (SpaceClient.user.tutorialCompleted) {
			// Refilled every frame here, so after completing the tutorial the countdown would
			// restart at 5 seconds.
			missionArrowTextPointDuration = 5.0f;

			// show arrow at mission window
			container.SetActive(true);
			// Inside a window: aim at the mission window's redeem button if it is open, otherwise
			// at the back button. No window and no planet window: aim at the planet button.
			// Otherwise: aim at the mission button with the completion prompt.
			if (GameWindow.gameWindow.IsViewingWindow()) {
				if (missionWindow != null && missionWindow.enabled) {
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("MissionWindow"));
					MoveGUIPoint (arrow.transform, missionWindow.redeemButton.transform.position, camera, guiCamera, false, Vector3.zero);
				} else {
					MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
					arrowText.SetText ("Claim your reward");
				}
			}
			else if (GameWindow.gameWindow.planetWindow == null) {
				MoveGUIPoint(arrow.transform, planetButton.transform.position, guiCamera, guiCamera, false, Vector3.zero);
			} else {
				MoveGUIPoint(arrow.transform, missionButton.transform.position, guiCamera, guiCamera, false, Vector3.zero);
				ShowPrompt(missionCompletedPrompt);
			}
		} else {
			if (missionWindow != null && missionWindow.enabled) {
				// Example at 60 fps: about 0.0167 s per frame, so the objective is pointed at for
				// roughly 300 frames. After that the arrow moves to the back button. Past tutorial
				// stage 5 it goes there at once.
				missionArrowTextPointDuration -=  Time.deltaTime;
				if (missionArrowTextPointDuration > 0 && SpaceClient.user.tutorialStage <= 5) {
					container.SetActive(true);
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("MissionWindow"));
					MoveGUIPoint (arrow.transform, missionWindow.transform.FindChild("HelpTextTarget").transform.position, camera, guiCamera, true, Vector3.right);
					arrowText.SetText("Mission Objective");
				} else {
					container.SetActive(true);
					MoveGUIPoint (arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
				}
				return;
			}
			// A mission the player hasn't seen yet is advertised through the mission button and
			// new-mission prompt, but only when no window is open.
			if (!MissionWindow.HasSeenMission() && !GameWindow.gameWindow.IsViewingWindow()) {
				// show arrow at mission window
				container.SetActive(true);
				MoveGUIPoint(arrow.transform, missionButton.transform.position, guiCamera, guiCamera, false, Vector3.zero);
				ShowPrompt(newMissionPrompt);
				return;
			}
			// Other mission types get no help, and the container stays hidden from the reset
			// above.
			if (SpaceClient.user.mission.type == Mission.MissionType.Attack) {
				ShowAttackHelp();
			} else if (SpaceClient.user.mission.type == Mission.MissionType.Building) {
				ShowBuildingHelp();
			} else if (SpaceClient.user.mission.type == Mission.MissionType.Ships) {
				ShowShipHelp();
			}
		}
	}

	/// <summary>
	/// Returns true only when the arrow was placed on the battle report's view option button, using
	/// the camera child named GUICamera of that window.
	/// </summary>
	bool ShowBattleReportHelp() {
		if (GameWindow.gameWindow.IsViewingWindow()) {
			ViewBattleReportWindow battleReportWindow = WindowManager.defaultManager.getWindowOfType<ViewBattleReportWindow> ();
			if (battleReportWindow != null && battleReportWindow.enabled) {
				InputElement element = battleReportWindow.viewBattleOptionButton;
				if (element != null && element.gameObject.activeInHierarchy) {
					CameraInputHandler camera = battleReportWindow.transform.FindChild("GUICamera").GetComponent<CameraInputHandler>();
					MoveGUIPoint(arrow.transform, element.transform.position, camera, guiCamera, false, Vector3.zero);
					arrowText.SetText("View the result of the battle");
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Inside the mail window's mailbox the arrow aims at the first MailItem's view button. Inside
	/// any other window it aims at the back button, and outside windows at the mail button.
	/// </summary>
	void ShowMailHelp ()
	{
		container.SetActive (true);
 		if (GameWindow.gameWindow.IsViewingWindow()) {
			if (mailWindow != null && mailWindow.enabled) {
				var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("MailWindow"));
				// When the mailbox view is inactive, the container is shown but the arrow isn't
				// moved this frame.
				if (mailWindow.mailboxView.gameObject.activeSelf) {
					if (mailItem == null) {
						mailItem = mailWindow.mailboxView.gameObject.GetComponentInChildren<MailItem>();
					} else {
						MoveGUIPoint(arrow.transform, mailItem.viewButton.transform.position, camera, guiCamera, false, Vector3.zero);
						arrowText.SetText("View your mail");
					}
				}
			} else {
				MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
			}
		} else {
			arrowText.SetText ("We have new mail");
			MoveGUIPoint(arrow.transform, mailButton.transform.position, guiCamera, guiCamera, false, Vector3.zero);
		}
	}

	/// <summary>
	/// Chooses the target by progress. A fleet of the user's already heading to the mission target
	/// is shown first. Otherwise it leads through the galaxy view, the mission planet's attack
	/// button, the shipyard and the dispatch view.
	/// </summary>
	void ShowAttackHelp ()
	{
		container.SetActive (true);
		// List.Find returns null when no fleet matches both the owner and the mission target.
		if (SpaceClient.planet.fleets.Find (obj=>obj.owner == SpaceClient.user._id && obj.target == User.USER_MISSION) != null) {
			if (GameWindow.gameWindow.IsViewingWindow()) {
				if (fleetWindow != null && fleetWindow.enabled) {
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("FleetWindow"));
					if (fleetWindow.flightView.gameObject.activeSelf) {
						if (fleetItem == null) {
							fleetItem = fleetWindow.flightView.GetComponentInChildren<FleetPanel>();
						} else {
							MoveGUIPoint(arrow.transform, fleetItem.transform.position, camera, guiCamera, false, Vector3.zero);
							arrowText.SetText ("Our fleet is on it's way...");
						}
					} else {
						// Flight view not active: aim at the menu entry named Active, through the
						// FleetWindow camera.
						MoveGUIPoint(arrow.transform, GameWindow.gameWindow.menu.GetPosition("Active"), camera, guiCamera, false, Vector3.zero);
					}
				} else {
					MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
				}
			} else {
				MoveGUIPoint(arrow.transform, fleetButton.transform.position, guiCamera, guiCamera, false, Vector3.zero);
			}
		} else if (GameWindow.gameWindow.planetWindow != null) {
			// With a planet window present, the player is first sent back out of any window, then
			// to the galaxy button.
			if (GameWindow.gameWindow.IsViewingWindow()) {
				MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
			} else {
				MoveGUIPoint(arrow.transform, galaxyButon.transform.position, guiCamera, guiCamera, false, Vector3.zero);
				arrowText.SetText ("View the Galaxy");
			}
		} else if (GameWindow.gameWindow.IsViewingWindow()) {
			// Aims at the attack button of the first planet panel owned by the mission user. With
			// none in view it falls back to the back button.
			if (galaxyPlanetWindow != null && galaxyPlanetWindow.enabled) {
				bool foundMissionPlanet = false;
				PlanetPanel[] allPlanetUI = galaxyPlanetWindow.GetComponentsInChildren<PlanetPanel>();
				foreach (PlanetPanel ui in allPlanetUI) {
					if (ui.planet.owner == User.USER_MISSION) {
						foundMissionPlanet = true;
						var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("GalaxyPlanetWindow"));
						MoveGUIPoint (arrow.transform, ui.attackButton.transform.position, camera, guiCamera, false, Vector3.zero);
						break;
					}
				}
				if (!foundMissionPlanet) {
					MoveGUIPoint (arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
				}
			} else if (fleetWindow != null && SpaceClient.planet.GetBuilding(Building.Type.ShipYard).status != null &&
			           SpaceClient.planet.GetBuilding(Building.Type.ShipYard).status.ship != Ship.Type.None) {
				// Reached when the shipyard status names a ship type. If the busy view is hidden,
				// aim at the Build menu entry; otherwise aim near its speed button.
				if (!fleetWindow.shipyardBusyView.view.gameObject.activeSelf) {
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("FleetWindow"));
					MoveGUIPoint (arrow.transform, GameWindow.gameWindow.menu.GetPosition("Build"), camera, guiCamera, false, Vector3.zero);
					arrowText.SetText ("Our ships are still building");
				} else {	
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("FleetWindow"));
					// Subtracting (1,-0.5,0) moves the target 1 left and 0.5 up. A button at
					// (4,2,0) gives (3,2.5,0).
					MoveGUIPoint (arrow.transform, fleetWindow.shipyardBusyView.view.speedButton.transform.position -
					              new Vector3(1,-0.5f,0), camera, guiCamera, false, Vector3.zero);
					arrowText.SetText ("Let's speed this up");
				}
			} else if (fleetWindow != null && fleetWindow.enabled  && fleetWindow.dispatchView.gameObject.activeSelf) {
				// Only the first dispatch panel whose ship type exists on the planet is used,
				// because of the break below.
				var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("FleetWindow"));
				ShipDispatchPanel[] allShipDispatcherUI = fleetWindow.GetComponentsInChildren<ShipDispatchPanel>();
				foreach (ShipDispatchPanel ui in allShipDispatcherUI) {
					Ship ship = SpaceClient.planet.GetShip(ui.type);
					if (ship != null) {
						// Once the selected amount reaches the ships available, for example 12 of
						// 12, the arrow goes to dispatch. At 5 of 12 it goes to the increment
						// button with "Lets send 12 of them".
						if (ui.selectedAmount >= ship.amount) {
							// show arrow at dispatch
							arrowText.SetText ("Select dispatch to send your ships");
							MoveGUIPoint(arrow.transform, fleetWindow.dispatchView.dispatchButton.transform.position -
							              new Vector3(1,-1,0), camera, guiCamera, false, Vector3.zero);
						} else {
							arrowText.SetText ("Lets send " + ship.amount.ThousandSeperate() + " of them");
							MoveGUIPoint(arrow.transform, ui.incrementButton.transform.position, camera, guiCamera, false, Vector3.zero);
						}
						break;
					}
				}
			} else {
				MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
			}
		} else if (GameWindow.gameWindow.galaxyWindow != null) {
			// In the galaxy view the arrow aims at the label whose grid coordinates equal the x
			// and y filled in by HasMissionPosition. If no label matches, the arrow isn't moved.
			GalaxyLabel[] labels = GameWindow.gameWindow.galaxyWindow.GetComponentsInChildren<GalaxyLabel>();
			int x, y;
			MissionWindow.HasMissionPosition(out x, out y);
			foreach (GalaxyLabel label in labels) {
				if(label.x == x && label.y == y) {
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("World"));
					MoveGUIPoint(arrow.transform, label.transform.position, camera, guiCamera, false, Vector3.zero);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Outside windows: aim at the fleet button. In the fleet window's build view: aim at the panel
	/// for the mission's ship type. While the shipyard is busy: aim at its speed button.
	/// </summary>
	void ShowShipHelp ()
	{
		container.SetActive (true);
		if (GameWindow.gameWindow.IsViewingWindow()) {
			if (fleetWindow != null && fleetWindow.enabled) {
				if (fleetWindow.buildView.gameObject.activeSelf) {
					ShipBuildPanel[] allShipBuilderUI = fleetWindow.GetComponentsInChildren<ShipBuildPanel>();
					foreach (ShipBuildPanel ui in allShipBuilderUI) {
						if (ui.type == SpaceClient.user.mission.ship) {
							var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("FleetWindow"));
							Ship ship = SpaceClient.planet.GetShip(ui.type);
							int totalShipCount = ui.buildTotal + (ship != null ? ship.amount : 0);
							// Counts ships queued in the panel plus ships already on the planet.
							// With a goal of 10, 4 owned and 6 queued gives 10, so the arrow moves
							// to the build button.
							if(totalShipCount >= SpaceClient.user.mission.amount) {
								// show arrow at build button
								MoveGUIPoint(arrow.transform, ui.buildButton.transform.position - new Vector3(0,-0.5f,0), camera, guiCamera, false, Vector3.zero);
								arrowText.SetText ("Now build");
							} else {	// show arrow at increment button
								// Subtracting (0,-0.1,0) lifts the target 0.1 up. The build-button
								// branch above lifts it by 0.5.
								MoveGUIPoint(arrow.transform, ui.incrementButton.transform.position - new Vector3(0,-0.1f,0), camera, guiCamera, false, Vector3.zero);
								arrowText.SetText ("Lets build " + SpaceClient.user.mission.amount.ThousandSeperate());
							}
							break;
						}
					}
				} else if (fleetWindow.shipyardBusyView.view.gameObject.activeSelf) {
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("FleetWindow"));
					MoveGUIPoint (arrow.transform, fleetWindow.shipyardBusyView.view.speedButton.transform.position -
					              new Vector3(1,-0.5f,0), camera, guiCamera, false, Vector3.zero);
					arrowText.SetText ("Let's speed this up");
				} else {
					var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("FleetWindow"));
				}
			} else {
				MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
			}
		} else {
			MoveGUIPoint(arrow.transform, fleetButton.transform.position, guiCamera, guiCamera, false, Vector3.zero);
		}
	}

	/// <summary>
	/// Guides the player to the mission's building. It goes through the planet button, the world
	/// building selector and then the info window's upgrade button, or to the back button from any
	/// other window.
	/// </summary>
	void ShowBuildingHelp ()
	{
		container.SetActive (true);

        if (GameWindow.gameWindow.IsViewingWindow()) {
			if (buildingInfoWindow != null && buildingInfoWindow.enabled) {
				// When the building view is disabled, the container is shown but the arrow isn't
				// moved and no caption is set.
				if (buildingInfoWindow.buildingView.enabled) {
					if (buildingInfoWindow.buildingView.type == SpaceClient.user.mission.building) {
						var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("BuildingInfoWindow"));
						// Adding (-2,1,0) puts the target 2 left and 1 above the upgrade button.
						MoveGUIPoint(arrow.transform, buildingInfoWindow.buildingView.upgradeButton.transform.position + 
						             new Vector3(-2f,1,0) , camera, guiCamera, false, Vector3.zero);
					} else { // show arrow at building planet view
						MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
					}
				}
			} else {
				MoveGUIPoint(arrow.transform, backButtonLocation, guiCamera, guiCamera, false, Vector3.zero);
			}
		} else if (GameWindow.gameWindow.planetWindow == null) {
			MoveGUIPoint(arrow.transform, planetButton.transform.position, guiCamera, guiCamera, false, Vector3.zero);
		} else {
			// Scans every BuildingSelector in the scene for the mission's building type and stops
			// at the first match.
			BuildingSelector[] selectors = FindObjectsOfType(typeof(BuildingSelector)) as BuildingSelector[];
			BuildingSelector selector = null;
			foreach (BuildingSelector ui in selectors) {
				if (ui.type == SpaceClient.user.mission.building) {
					selector = ui;
					break;
				}
			}
			// Without a matching selector, the method returns with the container shown, an empty
			// caption and the arrow unmoved.
			if (selector == null) {
				return;
			}			
			var camera = GlobalCameraInputHandler.Find (obj => obj.HasTag ("World"));
			// MoveGUIPoint reports where the target fell relative to the screen. SetSwipeText uses
			// that to decide whether a scroll hint replaces the caption.
			ScreenPositionType screenPosition = MoveGUIPoint (arrow.transform, selector.transform.position, camera, guiCamera, false, Vector3.zero);
			arrowText.SetText("Select the building");
			SetSwipeText(screenPosition);
		}
	}
		
	/// <summary>
	/// The swipe hint overrides the text unless the target is reported on screen, left or right.
	/// </summary>
	void SetSwipeText (ScreenPositionType screenPosition)
	{
		// Only OnLeft and OnRight keep the caption set by the caller. Every other
		// ScreenPositionType value replaces it with the swipe hint.
		if (screenPosition == ScreenPositionType.OnLeft || screenPosition == ScreenPositionType.OnRight) {
		} else {
            arrowText.SetText ("SWIPE TO SCROLL");       
		}

	}
}

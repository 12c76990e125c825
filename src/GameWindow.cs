using System;
using UnityEngine;
using System.Collections.Generic;

public class GameWindow : Window {
	public Planet debug;
	public Button planetButton;
	public Button galaxyButton;
	public MenuButton fleetsButton;
	public MenuButton researchButton;
	public MenuButton mailButton;
	public MenuButton profileButton;
	public MenuButton shopButton;
	public MenuButton leaderboardButton;
	public MenuButton alllianceButton;
	public MenuButton flagShipButton;
	public MenuButton tutorialButton;
	public InputElement dailyRewardButton;
	public InputElement chatButton;
	public MenuButton feedbackButton;
	public MenuButton annoucementsButton;
	public InputElement eventButton;
	public GameObject planetMenu;
	public GameObject ratingDisplay;
	public GameObject smallMenu;
	public PanelMenu menu;
	public InputElement closeButton;
	public InputElement helpButton;
	public TextMesh helpButtonText;

	/// <summary>
	/// Keyed by window class, so each menu window is loaded once and then reused through Show on
	/// later opens.
	/// </summary>
	private Dictionary<Type, BaseWindow> windows = new Dictionary<Type, BaseWindow>();
	private RatingLevel level = null;
	private BaseWindow childWindow = null;
	private BaseWindow previousWindow = null;

	public PlanetWindow planetWindow = null;
	public GalaxyWindow galaxyWindow = null;
	public BattleWindow battleWindow = null;

	private bool isLoadingView = false;

	public static event Action<Building.Type> OnBuildingUpdated;
	public static event Action<Ship.Type> OnShipUpdated;
	public static event Action<Research.Type> OnResearchUpdated;
	public static event Action OnPlanetUpdated;

	// Get a reference to the game window
	public static GameWindow gameWindow {
		get {
			return WindowManager.defaultManager.getWindowOfType<GameWindow>();
		}
	}

	// Raise static update events
	public static void RaiseUpdateEvent(Building.Type type) {
		if(OnBuildingUpdated != null) {
			OnBuildingUpdated(type);
		}
	}

	public static void RaiseUpdateEvent(Research.Type type) {
		if(OnResearchUpdated != null) {
			OnResearchUpdated(type);
		}
	}

	public static void RaiseUpdateEvent(Ship.Type type) {
		if(OnShipUpdated != null) {
			OnShipUpdated(type);
		}
	}
	
	public static void RaisePlanetUpdated() {
		if(OnPlanetUpdated != null) {
			OnPlanetUpdated();
		}
	}

	// Set a pending level popup
	public void SetPendingLevelPopup(RatingLevel level) {
		this.level = level;
	}

	// Show a new window
	private void OpenWindow<T>(string window, WindowManager.onWindowLoadComplete<T> onloaded) where T : BaseWindow {
		Rawplot.FindAndTrack(window);
		// The tween is added only when none is on this object, so rapid repeated opens do not
		// stack tweens or fire the alert twice.
		if(gameObject.GetComponent<DMoveTween>() == null) {
			// Tween and trigger the window's alert when complete
			DMoveTween moveTween = this.gameObject.AddComponent<DMoveTween>();
			moveTween.duration = 0.5f;
			moveTween.onComplete += () => {
				TryTriggerAlert(window);
			};
			// A relative move of zero leaves the window in place; the tween serves only as a
			// half-second timer before the window's alert is tried.
			moveTween.moveToRelative(Vector3.zero);
		}

		// Show window if found
		BaseWindow bw = windows.ContainsKey(typeof(T)) ? windows[typeof(T)] : null;
		// A cached window is shown and handed to the callback at once, even when logged out; only
		// first-time loads need a login.
		if(bw != null) {
			childWindow = bw;
			bw.Show();
			onloaded(bw as T);
			return;
		}

		// Not logged in, don't show any windows
		if (!SpaceClient.isLoggedIn) {
			return;
		}

		// Load window if we ddin't find any
		myManager.LoadWindow<T>(window, delegate(T newWindow) {
			childWindow = newWindow;
			// Guards against a second load of the same type finishing later and throwing on a
			// duplicate key.
			if (!windows.ContainsKey(typeof(T))) {
				windows.Add(typeof(T), newWindow);
			}
			onloaded(newWindow);
		});
	}

	// Show's the players planet view
	public void ShowPlanetView() {
		// Blocks a second view request while one load is in flight, which would otherwise leave
		// two views open at once.
		if (isLoadingView) {
			return;
		}

		// Already viewing
		if(planetWindow != null) {
			// Only one world view exists at a time; a repeat request keeps the current one and
			// skips the reload.
			return;
		}

		// Destroy other views
		if(galaxyWindow != null) {
			galaxyWindow.Close();
			galaxyWindow = null;
		}

		if(battleWindow != null) {
			battleWindow.Close();
			battleWindow = null;
		}

		// Cleared only inside the load callback, so a load that never completes blocks every later
		// view switch.
		isLoadingView = true;
		LoadWindow<PlanetWindow>("PlanetWindow", delegate(PlanetWindow newWindow) {
			planetWindow = newWindow;
			HelpWindow.Show(newWindow);
			isLoadingView = false;
		});
	}

	// Shows galaxy view with a given planets system
	public void ShowGalaxyView(StringID planet) {
		// Same in-flight guard as the planet view; the galaxy and planet loads share one flag.
		if (isLoadingView) {
			return;
		}

		// Already viewing
		if(galaxyWindow != null) {
			// A galaxy view that is already open is kept as is, so the planet argument is ignored
			// in that case.
			return;
		}

		// Destroy other views
		if(planetWindow != null) {
			planetWindow.Close();
			planetWindow = null;
		}
		
		if(battleWindow != null) {
			battleWindow.Close();
			battleWindow = null;
		}

		isLoadingView = true;
		LoadWindow<GalaxyWindow>("GalaxyWindow", delegate(GalaxyWindow newWindow) {
			galaxyWindow = newWindow;
			galaxyWindow.ShowPlanet(planet);
			HelpWindow.Show(newWindow);
			isLoadingView = false;
		});
	}

	// Is the user viewing a child window
	public bool IsViewingWindow() {
		// Counts as busy while any window is loading or camera input is off, not only while a menu
		// window is open.
		return childWindow != null || WindowManager.defaultManager.isLoading || !GlobalCameraInputHandler.isEnabled();
	}

	/// <summary>
	/// Alerts are suppressed whenever a more important or tutorial window is up; each check below
	/// names the window that takes priority.
	/// </summary>
	public static bool CanOpenAlertWindows() {
		// Bad game window
		if (gameWindow == null) {
			return false;
		}

		if (!SpaceClient.isLoggedIn) {
			return false;
		}
		
		// Something is loading
		if(gameWindow.myManager.isLoading) {
			return false;
		}
		
		// There is a loading window not attached to the manager
		if(gameWindow.myManager.getWindowOfType<LoadingWindow>() != null) {
			return false;
		}

		// Help window, never show alerts over this guy
		if(gameWindow.myManager.getWindowOfType<HelpWindow>() != null) {
			return false;
		}
		
		// Alert window, this is the most important alert display
		if(gameWindow.myManager.getWindowOfType<AlertWindow>() != null) {
			return false;
		}
		
		// Not enough resources, this is also important
		if(gameWindow.myManager.getWindowOfType<NotEnoughResourcesWindow>() != null) {
			return false;
		}
		
		// Used for tutorial
		if(gameWindow.myManager.getWindowOfType<ScanWindow>() != null) {
			return false;
		}
		
		// Don't show tutorial over username
		if(gameWindow.myManager.getWindowOfType<UsernameWindow>() != null) {
			return false;
		}
		
		if(gameWindow.myManager.getWindowOfType<AlertItemWindow>() != null) {
			return false;
		}
		
		return true;
	}
	
	// Wrapper function to try an trigger an Alert
	public static void TryTriggerAlert(string name) {
        if (!CanOpenAlertWindows()) {
			return;
		}
		AlertGroupDefinition alertGroup = new AlertGroupDefinition();
		// GetAlert fills alertGroup by reference and returns false when no alert is defined for
		// this name, so most windows trigger nothing.
		if(GameSettings.instance.definition.GetAlert(ref alertGroup, name)) {
			Alerts.TryTriggerAlert(alertGroup);
		}
	}

	// Cleanup button visibility
	private void UpdateButtonStates() {
		// Animate planet menu appearing
		if (!planetMenu.gameObject.activeSelf && childWindow == null) {
			DMoveTween tween = planetMenu.gameObject.GetComponent<DMoveTween>();
			if (tween == null) {
				tween = planetMenu.gameObject.AddComponent<DMoveTween>();
				tween.moveFrom(new Vector3(0, -1.5f, 0));
				tween.duration = 0.5f;
				tween.easing = DTween.Easing.EASEOUTSINE;
			}
		}

		// Toggles
		planetMenu.gameObject.SetActive(childWindow == null);
		ratingDisplay.gameObject.SetActive(childWindow == null);
		smallMenu.gameObject.SetActive(childWindow == null);
		menu.gameObject.SetActive(childWindow != null);
	}

	// Close and despawn the last window
	public void CloseView(bool returnToPrevious) {
		// If Window is open, close it
		if (childWindow != null) {
			// Hides rather than destroys, so the cached instance in windows can be shown again
			// later.
			childWindow.Hide();
			childWindow = null;
		}

		// Restore previous window
		if(previousWindow != null && returnToPrevious) {
			childWindow = previousWindow;
			previousWindow.Show();
			previousWindow = null;
		}
	}

	// Close and return to the previous window
	public void CloseView() {
		CloseView(true);
	}

	// Close and open a new window without returning to the last window
	public void SwapView<T>(string window, WindowManager.onWindowLoadComplete<T> onloaded) where T : BaseWindow {
		SwapView(window, onloaded, false);
	}

	// Close and open a new window
	public void SwapView<T>(string window, WindowManager.onWindowLoadComplete<T> onloaded, bool returnToPrevious) where T : BaseWindow {
		//Another window is loading, ignore the request
		if(myManager.isLoading) {
			return;
		}

		// Captured before CloseView clears childWindow; passing false to CloseView keeps this
		// value from being restored right away.
		previousWindow = returnToPrevious ? childWindow : null;

		// Clear inputs on game view
		GlobalCameraInputHandler.FindAll(obj => true).ForEach(obj => obj.ClearInputs());

		CloseView(false);
		OpenWindow(window, onloaded);
	}

	// Game window started, show the planet screen
	protected override void Start() {
		base.Start();
		ShowPlanetView();

		// Create username notifcation, this actually needs to load the Window
		if (!SpaceClient.isLoggedIn) {
			// Loaded through the default manager with an empty callback; the window is expected to
			// handle itself.
			WindowManager.defaultManager.LoadWindow<UsernameWindow>("UsernameWindow", delegate (UsernameWindow window) {
			});
		}

		// Update GameSettings related visuals
		HandleGameSettingsUpdated();
	}

	// Enable or disable a world camera and pause its rendering
	private void ToggleWorldCameras(CameraInputHandler inputCamera, bool on) {
		inputCamera.enabled = on;
		// Rendering is not paused while a window loads, so the world stays visible behind the
		// loading screen.
		inputCamera.PauseRendering(!on && !myManager.isLoading);
	}

	// Has the feedback window been seen
	private bool hasSeenFeedback {
		get {
			// This key name differs from the property name; renaming it would reset the flag for
			// existing players.
			return PlayerPrefs.GetInt("HasSeenRookieWelcome", 0) == 1;
		}
		set {
			PlayerPrefs.SetInt("HasSeenRookieWelcome", value ? 1 : 0);
		}
	}

	// Update
	private void Update() {
		UpdateButtonStates();
		// Runs every frame, so the planet state is refreshed before the resource check below reads
		// capped values.
		SpaceClient.planet.Update();
		bool panelsEnabled = !IsViewingWindow();
		bool isShowingHelp = myManager.getWindowOfType<HelpWindow>() != null;

		// Toggle world cameras on and off
		GlobalCameraInputHandler.FindAll(obj => obj.HasTag("World")).ForEach(obj =>  {
			// World cameras run only on the main view with no help overlay, so touches do not
			// reach the world behind windows.
			ToggleWorldCameras(obj, panelsEnabled && !isShowingHelp);
		});

		// Update the alert state
		mailButton.SetAlert(MailBoxView.hasNewMail);

		// Update the alert state
		fleetsButton.SetAlert(!FlightView.hasSeenIncoming);

		// Show feedback needed button when nothing is being displayed
		feedbackButton.SetAlert(!hasSeenFeedback && !(SpaceClient.user.tutorialStage < 5));

		// Show or hide daily reward with scale animations if needed
		bool canShow = panelsEnabled && SpaceClient.user.dailyReward && Codex.instance.GetDailyReward(SpaceClient.user.consecutiveDays) != null && !(SpaceClient.user.tutorialStage < 5);
		dailyRewardButton.gameObject.SetActive(canShow);
		if(canShow) {
			// The grow tween starts only while the button is still under half size and no tween is
			// running, so it plays once per appearance: 1.5 s delay, then 2 s to full size.
			if(dailyRewardButton.transform.localScale.x < 0.5f) {
				if(dailyRewardButton.gameObject.GetComponent<DScaleTween>() == null) {
					dailyRewardButton.transform.localScale = Vector3.zero;
					DScaleTween tween = dailyRewardButton.gameObject.AddComponent<DScaleTween>();
					tween.easing = DTween.Easing.EASEOUTBACK;
					tween.delay = 1.5f;
					tween.duration = 2.0f;
					tween.scaleTo(Vector3.one);
				}
			}
		} else if(!canShow) {
			// Reset to zero so the next appearance starts the grow animation again.
			dailyRewardButton.transform.localScale = Vector3.zero;
		}

		// Update the rating display
		ratingDisplay.gameObject.SetActive(panelsEnabled);

		// Tutorial related buttons
		tutorialButton.SetAlert(SpaceClient.user.tutorialCompleted);

		annoucementsButton.SetAlert(!AnnouncementsWindow.HasSeen);

		// Show pending level popup
		if(panelsEnabled && level != null && CanOpenAlertWindows()) {
			GameObject popup = GameObject.Instantiate(ResourceCache.Load<GameObject>("LevelUpPopup"));
			popup.transform.parent = transform;
			popup.GetComponent<LevelUpPopup>().levelText.text = level.name;
			level = null;
		}

		// Show help by default on planet views
		if(!IsViewingWindow() && CanOpenAlertWindows() && planetWindow != null) {
			// Called every frame on the main planet view; showing help once is left to HelpWindow.
			HelpWindow.Show(planetWindow);
		}

		// Current capped planet resources
		ResourceCollection planetResources = SpaceClient.planet.GetCappedResources();

		// See if resource notice has been seen
		bool hasSeenResourceNotice = PlayerPrefs.GetInt("HasSeenResourceNotice", 0) == 1;

		// See if each resource is maxed
		if(!hasSeenResourceNotice) {
			Building.Type building = Building.Type.None;
			// Checked in order crystal, gas, metal, nanites; only the first full resource is
			// named.
			if(planetResources.crystal.Approximately(SpaceClient.planet.maxCrystal)) {
				building = Building.Type.PlasmaGenerator;
			} else if(planetResources.gas.Approximately(SpaceClient.planet.maxGas)) {
				building = Building.Type.PowerPlant;
			} else if(planetResources.metal.Approximately(SpaceClient.planet.maxMetal)) {
				building = Building.Type.TitaniumMine;
			} else if(planetResources.nanites.Approximately(SpaceClient.planet.maxNanites)) {
				building = Building.Type.NaniteFacility;
			}

			// Trigger alert if a resource is maxed
			if(building != Building.Type.None && !IsViewingWindow() && CanOpenAlertWindows()) {
				// Saved before the alert shows, so the notice is not repeated even if the alert is
				// dismissed at once.
				PlayerPrefs.SetInt("HasSeenResourceNotice", 1);	
                string message = string.Format("Your {0} is full, you can gain more by sending your fleets to explore", building.ToString().Wordify());
				AlertWindow.Show(message);
			}
		}

		// Update the help button
		if(childWindow != null && CanOpenAlertWindows()) {
            // The button text turns white when help exists.
            bool hasHelp = HelpWindow.HasHelp(childWindow.CurrentView) || HelpWindow.HasHelp(childWindow);
			helpButtonText.color = hasHelp ? Color.white : Color.gray;
		}
	}

	// Attach to menu buttons
	private void OnEnable() {
		planetButton.input.inputAction += HandleMenuButtonAction;
		galaxyButton.input.inputAction += HandleMenuButtonAction;
		fleetsButton.input.inputAction += HandleMenuButtonAction;
		researchButton.input.inputAction += HandleMenuButtonAction;
		mailButton.input.inputAction += HandleMenuButtonAction;
		profileButton.input.inputAction += HandleMenuButtonAction;
		shopButton.input.inputAction += HandleMenuButtonAction;
		leaderboardButton.input.inputAction += HandleMenuButtonAction;
		alllianceButton.input.inputAction += HandleMenuButtonAction;
		tutorialButton.input.inputAction += HandleMenuButtonAction;
		dailyRewardButton.inputAction += HandleMenuButtonAction;
		flagShipButton.input.inputAction += HandleMenuButtonAction;
		chatButton.inputAction += HandleMenuButtonAction;
		feedbackButton.input.inputAction += HandleMenuButtonAction;
		annoucementsButton.input.inputAction += HandleMenuButtonAction;
		eventButton.inputAction += HandleMenuButtonAction;
		closeButton.inputAction += HandleCloseButtonAction;
		helpButton.inputAction += HandleHelpButtonAction;
		// Each subscription here has a matching removal in OnDisable; keep the two lists the same
		// to avoid duplicate or leaked handlers.
		GameSettings.gameSettingsUpdated += HandleGameSettingsUpdated;
	}

	// Detach from menu buttons
	private void OnDisable() {
		planetButton.input.inputAction -= HandleMenuButtonAction;
		galaxyButton.input.inputAction -= HandleMenuButtonAction;
		fleetsButton.input.inputAction -= HandleMenuButtonAction;
		researchButton.input.inputAction -= HandleMenuButtonAction;
		mailButton.input.inputAction -= HandleMenuButtonAction;
		profileButton.input.inputAction -= HandleMenuButtonAction;
		shopButton.input.inputAction -= HandleMenuButtonAction;
		leaderboardButton.input.inputAction -= HandleMenuButtonAction;
		alllianceButton.input.inputAction -= HandleMenuButtonAction;
		tutorialButton.input.inputAction -= HandleMenuButtonAction;
		dailyRewardButton.inputAction -= HandleMenuButtonAction;
		flagShipButton.input.inputAction -= HandleMenuButtonAction;
		chatButton.inputAction -= HandleMenuButtonAction;
		feedbackButton.input.inputAction -= HandleMenuButtonAction;
		annoucementsButton.input.inputAction -= HandleMenuButtonAction;
		eventButton.inputAction -= HandleMenuButtonAction;
		closeButton.inputAction -= HandleCloseButtonAction;
		helpButton.inputAction -= HandleHelpButtonAction;
		GameSettings.gameSettingsUpdated -= HandleGameSettingsUpdated;
	}

	// Handle Help Input Actions
	void HandleHelpButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
		if (action != InputElement.InputAction.Release) {
			return;
		}
		
		if (!input.IsConsideredClick()) {
			return;
		}
		
		if(childWindow != null && CanOpenAlertWindows()) {
			// Help for the current view inside the window takes precedence; help for the window
			// itself is the fallback.
			if(!HelpWindow.Show(childWindow.CurrentView, true)) {
				HelpWindow.Show(childWindow, true);
			}
		}
	}


	// Handle Close Input Actions
	void HandleCloseButtonAction (InputElement element, InputElement.InputAction action, IInput input) {
		if (action != InputElement.InputAction.Release) {
			return;
		}
		
		if (!input.IsConsideredClick()) {
			return;
		}
		
		if (childWindow != null) {
			childWindow.CloseButtonPressed();
		}
	}

	// Updates related to GameSettings
	private void HandleGameSettingsUpdated() {
	}

	// Button action triggered, respond
	private void HandleMenuButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
		if (action != InputElement.InputAction.Release) {
			return;
		}

		if (!input.IsConsideredClick()) {
			return;
		}

		// Not logged in
		if (!SpaceClient.isLoggedIn) {
			return;
		}

		// Menu buttons are matched by their input element, while the reward, chat and event
		// buttons are input elements themselves.
		if (element == planetButton.input) {
			ShowPlanetView();
			// CloseView runs after the view switch starts; the view loads asynchronously, so the
			// menu window closes first.
			CloseView();
		} else if (element == galaxyButton.input) {
			ShowGalaxyView(SpaceClient.planet._id);
			CloseView();
		} else if (element == fleetsButton.input) {
			SwapView<FleetWindow>("FleetWindow", delegate(FleetWindow fleetWindow) {});
		} else if (element == researchButton.input) {
			SwapView<ResearchWindow>("ResearchWindow", delegate(ResearchWindow researchWindow) {});
		} else if (element == mailButton.input) {
			SwapView<MailWindow>("MailWindow", delegate(MailWindow mailWindow) {});
		} else if (element == flagShipButton.input) {
			SwapView<FlagShipWindow>("FlagShipWindow", delegate(FlagShipWindow flagShipWindow) {});
		} else if (element == profileButton.input) {
			SwapView<ProfileWindow>("ProfileWindow", delegate(ProfileWindow profileWindow) {});
		} else if (element == shopButton.input) {
			SwapView<ShopWindow>("ShopWindow", delegate(ShopWindow shopWindow) {});
		} else if (element == leaderboardButton.input) {
			SwapView<LeaderboardWindow>("LeaderboardWindow", delegate(LeaderboardWindow leaderboardWindow) {});
		} else if (element == alllianceButton.input) {
			SwapView<AllianceWindow>("AllianceWindow", delegate(AllianceWindow allianceWindow) {
				allianceWindow.ViewMyAlliance();
			});
		} else if (element == tutorialButton.input) {
			SwapView<MissionWindow>("MissionWindow", delegate(MissionWindow missionWindow) {});
		} else if (element == dailyRewardButton) {
			SwapView<DailyRewardWindow>("DailyRewardWindow", delegate(DailyRewardWindow dailyRewardWindow) {});
		} else if (element == chatButton) {
			SwapView<ChatWindow>("ChatWindow", delegate(ChatWindow newWindow) {});
		} else if (element == feedbackButton.input) {
			SwapView<FeedbackWindow>("FeedbackWindow", delegate(FeedbackWindow newWindow) {});
			// Marked seen on press, even if the window does not finish loading.
			hasSeenFeedback = true;
		} else if(element == annoucementsButton.input) {
			SwapView<AnnouncementsWindow>("AnnouncementsWindow", delegate(AnnouncementsWindow newWindow) {});
			AnnouncementsWindow.HasSeen = true;
		} else if(element == eventButton) {
			ShowEventWindow();
		}
	}

	public void ShowEventWindow() {
		SwapView<EventWindow>("EventWindow", delegate (EventWindow newWindow) { });
	}
}

/*
 * Shows another player's profile: stats, medals, league, alliance, and buttons to mail, view the
 * planet, report, scan or block. LoadUser hides the content and shows a loader. It then takes the
 * planet from the shared static cache or sends UserPlanetRequest, and both paths end in OnLoaded,
 * which fills every field. Failed requests show the "no such user" container. The action handlers
 * use the planet field from the last load.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UserProfileWindow : BaseWindow {
	public const double CACHE_TTL = 120;
	/// <summary>
	/// Shared by all instances. Entries are stored under the planet owner's string and looked up
	/// under the requested id's string, so a lookup finds an entry only when the two strings match.
	/// </summary>
	public static TTLCollection<Planet> cache = new TTLCollection<Planet>(true);
	public Button sendMailButton;
	public Button viewPlanetButton;
	public Button reportButton;
	public Button scanButton;
	public Button blockButton;
	public TextMesh usernameText;
	public TextMesh timeActiveText;
	public TextMesh leagueText;
	public TextMesh eliteText;
	public TextMesh honourText;
	public TextMesh allianceText;
	public ProfileButton allianceProfile;
	public TextMesh ratingText;
	public PlanetPanel planetPanel;
	public GameObject smallLoader;
	public GameObject container;
	public GameObject noSuchUserContainer;
	StringID _id;
	Planet planet;
	public GeekSprite icon;
	public GeekSprite elite;
	public GeekSprite medalOfHonour;
	public GeekSprite galacicHeart;
	public GeekSprite leagueIcon;

	public List<TextMesh> medalCounts;
	public List<GeekSprite> medalSprites;
	public GameObject commsContainer;

	public RookieIcon rookieIcon;

	public void LoadUser(StringID _id) {
		this._id = _id;
		container.SetActive(false);
		noSuchUserContainer.SetActive(false);
		smallLoader.SetActive(true);

		var cached = cache.Get(_id.ToString());
		if (cached == null) {
			SpaceClient.Send(new UserPlanetRequest(_id), HandleUserLoaded);
		} else {
			OnLoaded(cached.data);
		}
	}

	void OnLoaded(Planet planet) {
		this.planet = planet;
		planetPanel.SetPlanet(planet);
		// Also runs on a cache hit, so each viewing stores the planet again with a new CACHE_TTL.
		cache.Set(planet.owner.ToString(), new TTLData<Planet>(planet, CACHE_TTL));

		smallLoader.SetActive(false);
		container.SetActive(true);
		noSuchUserContainer.SetActive(false);

		// Stats
		timeActiveText.text = Math.Round((-(System.DateTime.UtcNow - System.DateTime.UtcNow.AddSeconds(-SpaceClient.GetSecondsBetween(planet.dateAdded)))).TotalDays) + " days";
		var leaguePage = planet.rank.GetLeaguePage();
		// A page of -1 means the player is in no league.
		if(leaguePage == -1) {
			leagueText.text = "No League";
		} else {
			leagueText.text = Leagues.PageToLeagueName(leaguePage) + " " + Leagues.PageToDivision(leaguePage);
		}
		// Ten or more honour medals show the heart label; the same threshold swaps the medal
		// sprite for the heart sprite below.
		honourText.text = (planet.GetMedalCount(Medal.HONOUR) >= 10 ? "CA Heart" : "CA Medal x" + planet.GetMedalCount(Medal.HONOUR));
		if (planet.alliance != null && !planet.alliance.pending) {
			allianceText.gameObject.SetActive(true);
			allianceText.text = planet.alliance.name.ToString();
			allianceProfile.SetId(planet.alliance.name);
			
		} else {
			allianceText.gameObject.SetActive(false);
		}
		ratingText.text = planet.rank.currentRating.ThousandSeperate();
		eliteText.text = planet.IsPremium() ? "Elite" : "No Elite";
		icon.SwapSprite(UserRatingChart.GetSpriteForLevel(planet.ownerLevel));
		// White marks a feature or medal the player has, black one they lack.
		elite.config.color = planet.IsPremium() ? Color.white : Color.black;
		elite.UpdateColors();
		medalOfHonour.config.color = planet.GetMedalCount(Medal.HONOUR) > 0 ? Color.white : Color.black;
		medalOfHonour.UpdateColors();
		galacicHeart.gameObject.SetActive(planet.GetMedalCount(Medal.HONOUR) >= 10);
		medalOfHonour.gameObject.SetActive(!galacicHeart.gameObject.activeSelf);
		planetPanel.gameObject.SetActive(true);
		// Block and report are disabled after use and the window can be reused for another user,
		// so both are reset to Up on each load.
		blockButton.Set(Button.State.Up, false);
		reportButton.Set(Button.State.Up, false);

		var leaguePg = planet.rank.GetLeaguePage();
		// The league icon also needs leagues enabled, while the league text above only needs a
		// page.
		if (leaguePg != -1 && Leagues.AreLeaguesEnabled()) {
			leagueIcon.config.color = Color.white;
			leagueIcon.SwapSprite(Leagues.PageToLeagueSprite(leaguePg));
		} else {
			leagueIcon.config.color = Color.black;
		}
		leagueIcon.UpdateColors();

		// The index i is used as the medal id, so medalSprites needs at least as many entries as
		// medalCounts.
		for (int i = 0; i < medalCounts.Count; i++) {
			medalCounts[i].text = planet.GetMedalCount(i).ThousandSeperate();
			medalSprites[i].config.color = planet.GetMedalCount(i) > 0 ? Color.white : Color.black;
			medalSprites[i].UpdateColors();
		}

		// Show/hide mail button based on whether the profile planet belongs to the player
		commsContainer.SetActive(!(planet.owner == SpaceClient.planet.owner));

		rookieIcon.gameObject.SetActive(planet.IsRookie());
		rookieIcon.SetPoints(planet.rookiePoints);
	}

	void HandleUserLoaded(UserPlanetRequest request, ClientError error) {
		// Unity's overloaded == makes a destroyed window compare equal to null.
		if(this == null) {
			//We've closed the window
			return;
		}

		if(error == null) {
			OnLoaded(request.planet);
		} else {
			smallLoader.SetActive(false);
			container.SetActive(false);
			noSuchUserContainer.SetActive(true);
		}
	}
	
	protected override void OnEnable() {
		base.OnEnable();
		sendMailButton.input.inputAction += HandleSendMailButtonAction;
		viewPlanetButton.input.inputAction += HandleViewPlanetButtonAction;
		reportButton.input.inputAction += HandleReportButtonAction;
		scanButton.input.inputAction += HandleScanButtonAction;
		blockButton.input.inputAction += HandleBlockButtonAction;
	}

	void HandleBlockButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click || myManager.isLoading) {
			return;
		}

		AlertWindow.ShowYesNo("Block " + (string)planet.owner + "?\nThis is permanent, you will no longer get any mail from them.", delegate() {
			//No
		}, BlockUser);
	}

	void BlockUser() {
		if(myManager.isLoading) {
			return;
		}

		// Stays disabled until the next OnLoaded resets it.
		blockButton.Set(Button.State.Disabled);
		// The request is sent from LoadingWindow's callback; on error the loading window stays
		// with the message, on success it is hidden.
		LoadingWindow.Show("Blocking..", delegate() {
			SpaceClient.Send(new BlockUserRequest(planet.owner), delegate(BlockUserRequest request, ClientError error) {
				if(error != null) {
					LoadingWindow.SetCloseMessage(error.description);
				} else {
					LoadingWindow.Hide();
				}
			});
		});
	}

	void ReportUser() {
		if(myManager.isLoading) {
			return;
		}

		reportButton.Set(Button.State.Disabled);
		LoadingWindow.Show("Reporting..", delegate() {
			SpaceClient.Send(new ReportUserRequest(planet.owner), delegate(ReportUserRequest request, ClientError error) {
				if(error != null) {
					LoadingWindow.SetCloseMessage(error.description);
				} else {
					LoadingWindow.Hide();
				}
			});
		});
	}

	void HandleReportButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click || myManager.isLoading) {
			return;
		}

		AlertWindow.ShowYesNo("Are you sure?", delegate() {
			//No
		}, ReportUser);
	}

	void HandleScanButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
		if(action != InputElement.InputAction.Click || myManager.isLoading) {
			return;
		}
		ScanWindow.Show(planet._id, ScanWindow.ScanType.Planet);
	}

	void HandleViewPlanetButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
		if(action != InputElement.InputAction.Click || myManager.isLoading) {
			return;
		}

		WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView<FleetWindow>("FleetWindow", delegate(FleetWindow newWindow) {
			DispatchView dispatchView = newWindow.ViewDispatchView();
			// The boolean is true only for real players. The tag becomes "Attack:pvp" for them,
			// and "Attack:" followed by the owner string for NPC or resource owners.
			dispatchView.SetTarget(planet._id, !User.IsNPC(planet.owner) && !User.IsResource(planet.owner), "Attack:" + (!User.IsNPC(planet.owner) && !User.IsResource(planet.owner) ? "pvp" : (string)planet.owner));
		});
	}

	protected override void OnDisable() {
		base.OnDisable();
		sendMailButton.input.inputAction -= HandleSendMailButtonAction;
		viewPlanetButton.input.inputAction -= HandleViewPlanetButtonAction;
		reportButton.input.inputAction -= HandleReportButtonAction;
		scanButton.input.inputAction -= HandleScanButtonAction;
		blockButton.input.inputAction -= HandleBlockButtonAction;
	}

	void HandleSendMailButtonAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Click || myManager.isLoading) {
			return;
		}

		myManager.getWindowOfType<GameWindow>().SwapView<MailWindow>("MailWindow", delegate(MailWindow newWindow) {
			newWindow.ShowSendToUser(planet.owner);
		});
	}
}

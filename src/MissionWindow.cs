/*
 * Shows the current mission's rewards, title, description and rookie points, or a completion panel
 * when the user has no mission, and lets the player redeem the mission through a complete-mission
 * request. A static flag records whether the current mission has been viewed; it is reset whenever
 * the mission id changes. HasMissionPosition supplies a map cell near the player's planet for
 * attack missions.
 */
using UnityEngine;

public class MissionWindow : BaseWindow {
	public Button redeemButton;
	public TextMesh metalText;
	public TextMesh gasText;
	public TextMesh nanitesText;
	public TextMesh crystalText;
	public TextMesh missionDescriptionText;
	public TextMesh missionTitleText;
	public TextMesh missionText;
	static bool hasSeenMissionPage;
	public GameObject completeContainer;
	public GameObject missionContainer;
	public TextMesh rookieText;
	static int lastMission = -1;
	/// <summary>
	/// Returns true when there is no mission. When the mission id differs from the last one
	/// recorded, it stores the new id and clears the seen flag, so a new mission counts as unseen
	/// until Refresh runs.
	/// </summary>
	public static bool HasSeenMission(){
		if(SpaceClient.user.mission == null){
			return true;
		}
		if(lastMission != SpaceClient.user.mission.id){
			lastMission = SpaceClient.user.mission.id;
			hasSeenMissionPage = false;
		}
		return hasSeenMissionPage;
	}

	public override void Refresh ()
	{
		base.Refresh ();

		if(SpaceClient.user.tutorialStage == 8){
			TapjoyAction.CompleteMission7();
		}

		var mission = SpaceClient.user.mission;
		// Called for its side effect: it syncs lastMission first, so marking the mission as seen
		// on the next line applies to the current mission and isn't cleared by a later id check.
		HasSeenMission();
		hasSeenMissionPage = true;
		if(mission == null){
			completeContainer.SetActive(true);
			missionContainer.SetActive(false);
			return;
		}
		completeContainer.SetActive(false);
		missionContainer.SetActive(true);
		metalText.text = mission.reward.metal.ThousandSeperate();
		gasText.text = mission.reward.gas.ThousandSeperate();
		nanitesText.text = mission.reward.nanites.ThousandSeperate();
		crystalText.text = mission.reward.crystal.ThousandSeperate();
		// The mission number is the tutorial stage plus one; stage 3 shows "Mission: 4".
		missionText.text = "Mission: " + (SpaceClient.user.tutorialStage + 1).ThousandSeperate();
		missionTitleText.text = mission.title; 
		missionDescriptionText.text = mission.description.Wrap(55); 
		// Redeem is enabled only when tutorialCompleted is set; HandleRedeemButtonAction checks
		// the same flag.
		redeemButton.Set(SpaceClient.user.tutorialCompleted ? Button.State.Up : Button.State.Disabled, false);
		// Picks the singular or plural form; zero or negative points show nothing.
		if(mission.rookiePoints > 1){
			rookieText.text = "+" + mission.rookiePoints + " Rookie points";
		}
		else if(mission.rookiePoints == 1){
			rookieText.text = "+" + mission.rookiePoints + " Rookie point";
		}
		else{
			rookieText.text = string.Empty;
		}
	}

	/// <summary>
	/// For attack missions, x and y are each moved two cells: back when the coordinate is above 4,
	/// otherwise forward if it is below the galaxy size minus 4. For example, planet (10, 3) in a
	/// large galaxy gives (8, 5). Otherwise the method returns false, and x and y hold the planet's
	/// own position.
	/// </summary>
	public static bool HasMissionPosition(out int x, out int y){
		x = SpaceClient.planet.x;
		y = SpaceClient.planet.y;
		if(SpaceClient.user.mission != null && SpaceClient.user.mission.type == Mission.MissionType.Attack){
			if(x > 4){
				x -= 2;
			}
			else if(x < Codex.instance.GALAXY_WIDTH - 4){
				x += 2;
			}
			if(y > 4){
				y -= 2;
			}
			else if(y < Codex.instance.GALAXY_HEIGHT - 4){
				y += 2;
			}
			return true;
		}
		return false;
	}

	protected override void OnEnable(){
		base.OnEnable();
		redeemButton.input.inputAction += HandleRedeemButtonAction;
	}

	void HandleRedeemButtonAction(InputElement element, InputElement.InputAction action, IInput input){
		if(action != InputElement.InputAction.Up){
			return;
		}
		if(!SpaceClient.user.tutorialCompleted){
			return;
		}
		// The button stays disabled until Refresh re-evaluates it after the reply.
		redeemButton.Set(Button.State.Disabled);
		LoadingWindow.Show("Completing...", () => {
			// The reply's error is not inspected; the loading window is hidden and the view
			// refreshed from whatever user state now exists.
			SpaceClient.Send<CompleteMissionRequest>(new CompleteMissionRequest(SpaceClient.planet._id), (request, error) => {
				LoadingWindow.Hide();
				Refresh();
			});
		});
	}

	protected override void OnDisable(){
		base.OnDisable();
		redeemButton.input.inputAction -= HandleRedeemButtonAction;
	}
}

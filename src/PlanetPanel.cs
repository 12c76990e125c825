using UnityEngine;

/// <summary>
/// Shows one planet's owner; the attack button opens the fleet dispatch view aimed at the planet.
/// </summary>
public class PlanetPanel : MonoBehaviour {
	public TextMesh nameText;
	public InputElement attackButton;

	public Planet planet { get; private set; }

	void OnEnable() {
		attackButton.inputAction += HandleAttackButtonAction;
	}

	void OnDisable() {
		attackButton.inputAction -= HandleAttackButtonAction;
	}

	public void SetPlanet(Planet planet) {
		this.planet = planet;
		nameText.text = planet.owner;
		// The player's own planet cannot be attacked.
		attackButton.gameObject.SetActive(planet.owner != SpaceClient.planet.owner);
	}

	void HandleAttackButtonAction(InputElement element, InputElement.InputAction action, IInput input) {
		if(action != InputElement.InputAction.Click || WindowManager.defaultManager.isLoading) {
			return;
		}

		GameWindow.gameWindow.SwapView<FleetWindow>("FleetWindow", delegate(FleetWindow newWindow) {
			// Same target and tag as the attack from a player's profile.
			bool pvp = !User.IsNPC(planet.owner) && !User.IsResource(planet.owner);
			newWindow.ViewDispatchView().SetTarget(planet._id, pvp, "Attack:" + (pvp ? "pvp" : (string)planet.owner));
		});
	}
}

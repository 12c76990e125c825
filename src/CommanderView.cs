/*
 * Shows the planet's attack and defense commanders and lets the player put experience into either
 * one or choose which one is active. CommanderView attaches its four button handlers in OnEnable
 * and removes them in OnDisable. Each handler passes a finished click straight on to SpaceClient.
 * Refresh reads SpaceClient.planet.commanders and gives each experience total to a
 * CommanderExpBar. The bar uses the Commander helpers to work out its fill, the current and next
 * bonus, and an exp-over-target label.
 */
using UnityEngine;

public class CommanderExpBar : MonoBehaviour {
	public GeekSprite bar;
	
	public TextMesh bonusNow;
	public TextMesh bonusNext;
	
	public TextMesh expProgress;
	
	public void Set(int exp) {
		// The fill comes from cropping the sprite's right edge to the progress value.
		// RegenerateMesh has to run after the crop, or the change never appears on screen.
		bar.config.crop.xMax = Commander.GetProgressForExp(exp);
		bar.RegenerateMesh();
		
		// The bonus shown is the level read as a percentage, so a level 3 commander shows "3%" now
		// and "4%" next.
		int level = Commander.GetLevelFromExp(exp);
		
		bonusNow.text = level + "%";
		bonusNext.text = (level + 1) + "%";
		
		// The target is the experience needed for the next level, not for the current one.
		expProgress.text = exp + "/" + Commander.GetExpForLevel(level + 1);
	}
}

public class CommanderView : SubWindow {
	public InputElement giveAttackButton;
	public InputElement giveDefenseButton;
	
	public TextMesh availableAmount;
	
	public TextMesh attackLevel;
	public TextMesh defenseLevel;
	
	public InputElement useAttackButton;
	public InputElement useDefenseButton;
	
	public GeekSprite attackSprite;
	public GeekSprite defenseSprite;
	
	public CommanderExpBar attackerInfo;
	public CommanderExpBar defenderInfo;
	
	public TextMesh attackInfoText;
	public TextMesh defenseInfoText;
	
	public TextMesh attackButtonText;
	public TextMesh defenseButtonText;
	
	
	void OnEnable () {
		giveAttackButton.inputAction += HandleGiveAttackButton;
		giveDefenseButton.inputAction += HandleGiveDefenseButton;
		
		useAttackButton.inputAction += HandleUseAttackButton;
		useDefenseButton.inputAction += HandleUseDefenseButton;
	}
	
	
	
	void OnDisable () {
		giveAttackButton.inputAction -= HandleGiveAttackButton;
		giveDefenseButton.inputAction -= HandleGiveDefenseButton;
		
		useAttackButton.inputAction -= HandleUseAttackButton;
		useDefenseButton.inputAction -= HandleUseDefenseButton;
	}
	
	void HandleUseDefenseButton (InputElement element, InputElement.InputAction action, IInput input)
	{
		// A handler acts only at the end of an input that counts as a click; other phases and
		// non-click inputs return early. All four handlers use this same guard.
		if(action != InputElement.InputAction.End || !input.IsConsideredClick())
			return;
		
		SpaceClient.SetDefenseCommander();
	}
	
	void HandleUseAttackButton (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End || !input.IsConsideredClick())
			return;
		
		SpaceClient.SetAttackCommander();
	}
	
	void HandleGiveDefenseButton (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End || !input.IsConsideredClick())
			return;
		
		// Each press adds a single unit of spent experience to the defense commander. The attack
		// handler below does the same for attack.
		SpaceClient.IncrementSpendExpDefense(1);
	}
	
	void HandleGiveAttackButton (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.End || !input.IsConsideredClick())
			return;
		
		SpaceClient.IncrementSpendExpAttack(1);
		
	}
	
	public override void Refresh ()
	{
		base.Refresh ();
		
		availableAmount.text = SpaceClient.planet.commanders.availiableExp.ThousandSeperate();
		
		attackerInfo.Set(SpaceClient.planet.commanders.attackExp);
		defenderInfo.Set(SpaceClient.planet.commanders.defenseExp);
		
		// The active commander is drawn white and the other grey. UpdateColors must follow, or the
		// new colour is not applied.
		attackSprite.config.color = SpaceClient.planet.commanders.active == (int)SpaceClient.AttackCommanderType.Attack ? Color.white : Color.gray;
		defenseSprite.config.color = SpaceClient.planet.commanders.active == (int)SpaceClient.AttackCommanderType.Defense ? Color.white : Color.gray;
		
		attackSprite.UpdateColors();
		defenseSprite.UpdateColors();
		
		// These labels show the same level-as-percent value that the exp bars show as "bonus now".
		attackInfoText.text = Commander.GetLevelFromExp(SpaceClient.planet.commanders.attackExp) + "%";
		defenseInfoText.text = Commander.GetLevelFromExp(SpaceClient.planet.commanders.defenseExp) + "%";
		
		// The button of the active commander reads "ACTIVE" and the other reads "USE", matching
		// the sprite colours above.
		attackButtonText.text = SpaceClient.planet.commanders.active == (int)SpaceClient.AttackCommanderType.Attack ? "ACTIVE" : "USE";
		defenseButtonText.text = SpaceClient.planet.commanders.active == (int)SpaceClient.AttackCommanderType.Defense ? "ACTIVE" : "USE";
		
	}
	
}

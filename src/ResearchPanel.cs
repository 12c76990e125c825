/*
 * Shows one research type's level, next cost, time and bonus, and lets the player start the next
 * level. UpdateType recomputes all of it from the planet and the Codex, and runs at Start, on each
 * enable once a type is set, and whenever GameWindow reports a research or building change. The
 * select button leads to AttemptPurchase, which goes through NotEnoughResourcesWindow toward a
 * nanite purchase when resources fall short; when requirements are unmet, the requirements button
 * replaces it and opens a RequirementsWindow.
 */
using UnityEngine;
using System;
using SPACE;
using SPACE.Networking;

public class ResearchPanel : MonoBehaviour 
{
	public Research.Type type;

	public Button selectButton;
	public Button requirementsButton;

	public TextMesh titleText;
	public TextMesh levelText;
	public TextMesh timeText;
	public TextMesh gasText;
	public TextMesh crystalText;
	public TextMesh bonusText;

	private void Start()
	{
		UpdateType();
	}

	private void OnEnable()
	{
		selectButton.input.inputAction += HandleSelectButtonAction;
		GameWindow.OnResearchUpdated += HandleResearchUpdated;
		GameWindow.OnBuildingUpdated += HandleBuildingUpdated;
		requirementsButton.input.inputAction += HandleRequirementsButtonAction;

		// Refreshes on every enable so planet data that changed while the panel was hidden is
		// shown again; a new copy is enabled before ResearchView gives it a type, and Start shows it.
		if (type != Research.Type.None) UpdateType();
	}
	//Opens the views listing the requirements for this research
	private void HandleRequirementsButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		//do not accept input if any transitions are occuring
		if (WindowManager.defaultManager.isLoading)
			return;
		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;
		if (input.IsConsideredClick() == false)
			return;
		
		// The window is swapped in first and filled in its callback, so it reads the planet's
		// research as it stands at that moment.
		WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView<RequirementsWindow>("RequirementsWindow", delegate(RequirementsWindow window)
		{
			Research planetResearch = SpaceClient.planet.GetResearch(type);
			// Stored levels are zero-based, so the next level's index is level + 1, and a planet
			// without the research starts at index 0; stored level 2 gives index 3, titled "level
			// 4".
			int researchLevel = (planetResearch == null ? 0 : (planetResearch.level + 1));

			window.ShowRequirements(Codex.instance.Get(type).levels[researchLevel].requirements, type.ToString() + " level " + (researchLevel + 1), RequirementsWindow.ReturnType.Research);
		});
	}

	//update the type if a building is updated
	private void HandleBuildingUpdated(Building.Type obj)
	{
		UpdateType();
	}

	private void OnDisable()
	{
		selectButton.input.inputAction -= HandleSelectButtonAction;
		GameWindow.OnResearchUpdated -= HandleResearchUpdated;
		GameWindow.OnBuildingUpdated -= HandleBuildingUpdated;
		requirementsButton.input.inputAction -= HandleRequirementsButtonAction;
	}

	//the research has been updated, update the data for it
	private void HandleResearchUpdated(Research.Type t)
	{
		UpdateType();
	}

	private void UpdateType()
	{
		bonusText.text = string.Empty;
		titleText.text = type.ToString().Wordify();

		Research research = SpaceClient.planet.GetResearch(type);
		// Displayed levels are one-based on both sides, so stored level 2 with maxLevel 9 reads
		// "Level: 3/10".
		levelText.text = "Level: " + (research == null ? "0" : (research.level + 1).ThousandSeperate());
		levelText.text += "/" + (Codex.instance.Get(type).maxLevel + 1).ThousandSeperate();

		// A missing research counts as -1, so planetLevel + 1 indexes the first level.
		int planetLevel = (research == null ? -1 : (research.level == -1 ? -1 : research.level));

		crystalText.gameObject.SetActive(true);
		gasText.gameObject.SetActive(true);
		timeText.gameObject.SetActive(true);

		// The bonus is filled only once level 0 or above is reached; otherwise it stays empty from
		// the top of the method.
		if (research != null && research.level >= 0) bonusText.text = research.levelInfo.ReadableString().Wrap(17);

		// At max level there is no next level, so costs and time are cleared and hidden instead of
		// reading past the levels array.
		if(planetLevel >= Codex.instance.Get(type).maxLevel)
		{
			crystalText.text = gasText.text = timeText.text = string.Empty;
			crystalText.gameObject.SetActive(false);
			gasText.gameObject.SetActive(false);
			timeText.gameObject.SetActive(false);
		}
		else
		{
			Level level = Codex.instance.Get(type).levels[planetLevel + 1];
			
			// The level's base time goes through the planet's research speed, and SetError marks
			// each cost that exceeds the planet's current stock.
			float time = SpaceClient.planet.GetResearchSpeed(level.time);
			
			timeText.text = TimeSpan.FromSeconds(time).NiceFormat();
			gasText.text = level.resources.gas.ThousandSeperate().SetError(level.resources.gas > SpaceClient.planet.resources.gas);
			crystalText.text = level.resources.crystal.ThousandSeperate().SetError(level.resources.crystal > SpaceClient.planet.resources.crystal);
		}

		// Unmet requirements for the next level show only the requirements button, a reachable
		// next level shows only select, and max level shows neither; the maxLevel test comes
		// first, so levels[planetLevel + 1] is never read at max level.
		if(planetLevel < Codex.instance.Get(type).maxLevel && !SpaceClient.planet.HasRequirements(Codex.instance.Get(type).levels[planetLevel + 1].requirements))
		{
			selectButton.gameObject.SetActive(false);
			requirementsButton.gameObject.SetActive(true);
		}
		else if(planetLevel < Codex.instance.Get(type).maxLevel)
		{
			selectButton.gameObject.SetActive(true);
			requirementsButton.gameObject.SetActive(false);
		}
		else
		{
			selectButton.gameObject.SetActive(false);
			requirementsButton.gameObject.SetActive(false);
		}
	}

	private void AttemptPurchaseWithResources()
	{
		AttemptPurchase(false);
	}

	private void AttemptPurchaseWithNanites()
	{
		AttemptPurchase(true);
	}

	private void AttemptPurchase(bool nanites)
	{
		Research research = SpaceClient.planet.GetResearch(type);
		// The cost is the research's next level, or the Codex's level 0 when the planet has not
		// started this research.
		ResourceCollection levelResources = (research != null ? research.nextLevelInfo.resources : Codex.instance.Get(type).levels[0].resources);

		//no nanites are used and can't afford with resources
		if (!(SpaceClient.planet.resources >= levelResources) && nanites == false)
		{
			// The nanite variant passed here calls AttemptPurchase(true), which skips this check
			// and sends the request with the nanites flag set.
			NotEnoughResourcesWindow.Show(levelResources, AttemptPurchaseWithNanites);
			return;
		}

		LoadingWindow.Show(delegate
		{
			SpaceClient.Send(new ResearchRequest(SpaceClient.planet._id, type, nanites), delegate(ResearchRequest request, ClientError error)
			{
				if (error != null)
				{
					LoadingWindow.SetCloseMessage(error.description);
					return;
				}
				
				LoadingWindow.Hide();
				// After a successful request the research window is refreshed so every panel shows
				// the new state.
				WindowManager.defaultManager.getWindowOfType<ResearchWindow>().Refresh();
			});
		});
	}

	private void HandleSelectButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		//only selecting so force input is up
		if (action != InputElement.InputAction.Up)
			return;
		if (input.IsConsideredClick() == false)
			return;
		//do not accept input if any transitions are occuring
		if (WindowManager.defaultManager.isLoading)
			return;

		// A select click always tries resources first; nanites come only through the shortfall
		// path.
		AttemptPurchaseWithResources();
	}
}

/*
 * Detail panel for one building type, showing title, level, description, current and next bonus,
 * build time, cost and the upgrade or requirements buttons. HandleBuildingUpdated does all the
 * drawing. Show calls it directly, and GameWindow.OnBuildingUpdated calls it whenever a building
 * changes, with updates for other types ignored. Button presses lead to AttemptPurchase, which
 * checks requirements and resources via UpgradeRequirements and UpgradeCost before sending a
 * BuildRequest. When resources fall short, it offers a nanite purchase instead. Handlers are
 * attached in OnEnable and detached in OnDisable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BuildingView : SubWindow
{
    public TextMesh titleText;
    public TextMesh levelText;
    public TextMesh nextLevelText;
    public TextMesh descriptionText;
    public TextMesh timeText;
    public TextMesh bonusText;
    public TextMesh nextBonusText;
    public TextMesh metalCostText;
    public TextMesh powerCostText;
    public TextMesh upgradeButtonText;
    public Button extraButton;  
    public Button upgradeButton; 
    public Button requirementsButton;
    public GameObject upgradeContainer;

    private Building.Type _type = Building.Type.Armory;

    /// <summary>
    /// Null when the planet has no building of this type yet; every display step below branches on
    /// that.
    /// </summary>
    public Building building { get { return SpaceClient.planet.GetBuilding(type); }}
    
    public Building.Type type { get { return _type; } set 
        { 
            _type = value; 
        }
    }


    void OnEnable()
    {
        upgradeButton.input.inputAction += HandleUpgradeButtonAction;
        GameWindow.OnBuildingUpdated += HandleBuildingUpdated;

        extraButton.input.inputAction += HandleExtraButtonAction;
        requirementsButton.input.inputAction += HandleRequirementsButtonAction;
    }


    void OnDisable()
    {
        upgradeButton.input.inputAction -= HandleUpgradeButtonAction;
        // Each removal mirrors an addition in OnEnable. The building event is reached through the
        // GameWindow type rather than an instance, so without removal it would keep calling this
        // handler after the view is disabled.
        GameWindow.OnBuildingUpdated -= HandleBuildingUpdated;  

        extraButton.input.inputAction -= HandleExtraButtonAction;

        requirementsButton.input.inputAction -= HandleRequirementsButtonAction;
    }


    void HandleRequirementsButtonAction (InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.Release) return;

        // Swaps the game window to the requirements window and fills it from the codex entry of
        // the level that would be built next.
        WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView<RequirementsWindow>("RequirementsWindow", (RequirementsWindow window) => 
        {
            Building building = SpaceClient.planet.GetBuilding(type);
            // Levels are zero-based, and an unbuilt building targets level 0. For a building at
            // level 2, levelToUpgradeTo is 3 and the title reads "... level 4", matching the
            // 1-based numbers shown to the player.
            int levelToUpgradeTo = building == null ? 0 : building.level + 1;

            window.ShowRequirements(Codex.instance.Get(type).levels[levelToUpgradeTo].requirements, type.ToString() + " level " + (levelToUpgradeTo + 1), RequirementsWindow.ReturnType.Building);
        });
    }


    void HandleExtraButtonAction (InputElement element, InputElement.InputAction action, IInput input)
    {
        if (action != InputElement.InputAction.Release) return;

        // Only the ship yard reacts here, by swapping the game window to the fleet window;
        // HandleBuildingUpdated keeps the extra button hidden.
        if (type == Building.Type.ShipYard)
        {
            WindowManager.defaultManager.getWindowOfType<GameWindow>().SwapView<FleetWindow>("FleetWindow", (FleetWindow newWindow) => 
            {

            });
        }
    }


    void HandleBuildingUpdated (Building.Type updatedType)
    {
        // The event fires for every building type, so updates for other types are dropped.
        if ( type != updatedType )
        {
            return;
        }
        
        BuildingInfo info = Codex.instance.Get(this.type);

        if ( info == null ) return;

        // Activates the view itself, so an update or Show brings it on screen even if it was
        // inactive.
        this.gameObject.SetActive(true);

        titleText.text = type.ToString().Wordify();
        // A level of -1 means the first construction is still running. Levels display 1-based, so
        // level 4 reads "Level: 5" and a max level of 9 adds "/10".
        levelText.text = building == null ? "Not yet built" : building.level == -1 ? "Building.." : "Level: " + (building.level + 1).ThousandSeperate();
        levelText.text += building == null ? string.Empty : "/" + (info.maxLevel + 1).ThousandSeperate();
        descriptionText.text = info.description.Wrap(45);

        // Both come from the codex entry for the next level, or level 0 for an unbuilt building.
        // At max level both are null, and only the last branch below reads them.
        List<Requirement> requirements = UpgradeRequirements();
        ResourceCollection cost = UpgradeCost();   

        // Button state
        requirementsButton.Set(Button.State.Up, false);
        upgradeButton.Set(Button.State.Up, false);
        upgradeButton.gameObject.SetActive(true);

        extraButton.gameObject.SetActive(false);

        requirementsButton.gameObject.SetActive(true);

        // Display stuff
        bonusText.text = building == null || building.level == -1 ? "None" : building.levelInfo.ReadableString();

        // A building still on its first construction (level -1) has no bonus yet.
        upgradeContainer.SetActive(true);

        upgradeButtonText.text = building == null ? "BUILD" : "UPGRADE";
         
        // There are three cases. A building with a status keeps the defaults set above, and one at
        // its max level hides the whole upgrade section. Otherwise costs, time and the next bonus
        // are filled in, and the upgrade or requirements button is shown depending on whether
        // requirements are met.
        if ( building != null && building.status != null )
        {
        }
        else if ( building != null && building.level == info.maxLevel )
        {
            upgradeContainer.SetActive(false);
        }
        else
        {
            if (!SpaceClient.planet.HasRequirements(requirements))
            {
                requirementsButton.gameObject.SetActive(true);
                upgradeButton.gameObject.SetActive(false);
            }
            else
            {
                requirementsButton.gameObject.SetActive(false);
                upgradeButton.gameObject.SetActive(true);
            }

            // Build time uses level 0's base time for an unbuilt building and the next level's
            // time otherwise, adjusted by the planet's build speed; the result is read as seconds.
            float buildSpeed = SpaceClient.planet.GetBuildSpeed(info.levels[0].time);

            if ( building != null )
            {
                buildSpeed = SpaceClient.planet.GetBuildSpeed(building.nextLevelInfo.time);
            }

            timeText.text = TimeSpan.FromSeconds(buildSpeed).NiceFormat();
            // Each cost is marked as an error when the planet holds less of that resource than it
            // needs.
            metalCostText.text = cost.metal.ThousandSeperate().SetError(SpaceClient.planet.resources.metal < cost.metal);
            powerCostText.text = cost.gas.ThousandSeperate().SetError(SpaceClient.planet.resources.gas < cost.gas);
            
            nextBonusText.text = building == null ? info.levels[0].ReadableString() : building.nextLevelInfo.ReadableString();

            // level + 2 is the 1-based number of the next level, so a building at level 2 (shown
            // as Level 3) offers "UPGRADE LEVEL 4".
            nextLevelText.text = building == null ? "BUILD" : "UPGRADE LEVEL " + (building.level + 2);
        } 
        
    }


    void PurchaseWithNanites()
    {
        AttemptPurchase(true);
    }


    void PurchaseWithResources()
    {
        AttemptPurchase(false);
    }


    List<Requirement> UpgradeRequirements()
    {
        Building existingBuilding = SpaceClient.planet.GetBuilding(type);

        if (existingBuilding == null)
        {
            return Codex.instance.Get(type).levels[0].requirements;
        }

        // Null at max level, since there is no next level to read.
        return existingBuilding.level == existingBuilding.info.maxLevel ? null : existingBuilding.nextLevelInfo.requirements;
    } 


    ResourceCollection UpgradeCost()
    {
        Building existingBuilding = SpaceClient.planet.GetBuilding(type);

        if (existingBuilding == null)
        {
            return Codex.instance.Get(type).levels[0].resources;
        }

        return existingBuilding.level == existingBuilding.info.maxLevel ? null : existingBuilding.nextLevelInfo.resources;
    }   


    /// <summary>
    /// Requirements are checked first, then resources unless paying with nanites. When resources
    /// fall short, NotEnoughResourcesWindow is given PurchaseWithNanites, which calls back here
    /// with nanites set and so skips the resource check. A request is only sent while the building
    /// is absent or has no status.
    /// </summary>
    void AttemptPurchase(bool nanites)
    {
        Building existingBuilding = SpaceClient.planet.GetBuilding(type);
        List<Requirement> requirements = UpgradeRequirements();
        ResourceCollection cost = UpgradeCost();

        if ( !SpaceClient.planet.HasRequirements(requirements) )
        {
            AlertWindow.Show("Requirements not met");
            return;
        }
        
        if ( !(SpaceClient.planet.resources >= cost) && !nanites )
        {
            NotEnoughResourcesWindow.Show(cost, new NotEnoughResourcesWindow.Convert(PurchaseWithNanites));
        }        
        else if (existingBuilding == null || existingBuilding.status == null)
        {
            LoadingWindow.Show(delegate 
            {
                // The request carries the planet id, the building type and whether nanites pay for
                // it. On error the loading window stays up with the error text. On success a
                // construction sound plays if the clip loads, and the loading window closes.
                SpaceClient.Send<BuildRequest>(new BuildRequest(SpaceClient.planet._id, type, nanites), delegate(BuildRequest request, ClientError error)
                { 
                    if (error != null)
                    {
                        LoadingWindow.SetCloseMessage(error.description);
                        return;
                    }

                    AudioClip sound = ResourceCache.Load<AudioClip>("constructionSite");

                    if (sound != null)
                    {
                        AudioSource.PlayClipAtPoint(sound, Vector3.zero);
                    }

                    LoadingWindow.Hide();
                });    
            });  
        }
    }   


    void HandleUpgradeButtonAction (InputElement element, InputElement.InputAction action, IInput input)
    {
        if ( action != InputElement.InputAction.Release ) return;

        // The upgrade button always tries resources first; nanites are only reached through the
        // not-enough-resources prompt.
        PurchaseWithResources();
    } 


    void Update()
    {
    }


    public override void Show ()
    {
        base.Show();

        enabled = true;

        // Draws the current type right away instead of waiting for a building event.
        HandleBuildingUpdated(type);
    }
}

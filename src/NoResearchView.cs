using UnityEngine;

public class NoResearchView : SubWindow
{

    void OnEnable()
    {                
        GameWindow.OnBuildingUpdated += HandleShipyardUpdated;
    }

    void OnDisable()
    {
        GameWindow.OnBuildingUpdated -= HandleShipyardUpdated;
    }

    /// <summary>
    /// When a research center appears, the owning window is refreshed so it can leave this view.
    /// </summary>
    void HandleShipyardUpdated(Building.Type type)
    {
        if (type != Building.Type.ResearchCenter) return;

        Building shipyard = SpaceClient.planet.GetBuilding(Building.Type.ResearchCenter);

        if (shipyard != null)
        {
            WindowManager.defaultManager.getWindowOfType<ResearchWindow>().Refresh();
        }
    }
}

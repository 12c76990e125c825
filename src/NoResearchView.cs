/*
 * Shown when the planet has no research center; while enabled it watches building updates, and
 * once a research center update arrives and that building exists it refreshes ResearchWindow,
 * which then picks a different view.
 */
using UnityEngine;

public class NoResearchView : SubWindow
{

    void OnEnable()
    {                
        GameWindow.OnBuildingUpdated += HandleResearchCenterUpdated;
    }

    void OnDisable()
    {
        GameWindow.OnBuildingUpdated -= HandleResearchCenterUpdated;
    }

    void HandleResearchCenterUpdated(Building.Type type)
    {
        if (type != Building.Type.ResearchCenter) return;

        Building researchCenter = SpaceClient.planet.GetBuilding(Building.Type.ResearchCenter);

        if (researchCenter != null)
        {
            WindowManager.defaultManager.getWindowOfType<ResearchWindow>().Refresh();
        }
    }
}

/*
 * Picks the research screen's sub-view on each Refresh: the research view when the planet's
 * research center exists with a null status, the no-research view when it is missing, and the busy
 * view when it exists with a status set.
 */
using UnityEngine;
public class ResearchWindow : BaseWindow
{
    public LoadBuildingBusyView busyView;
    public ResearchView researchView;
    public NoResearchView noResearchView;

    public override void Refresh()
    {
        base.Refresh();

        Building researchCenter = SpaceClient.planet.GetBuilding(Building.Type.ResearchCenter);

        if (researchCenter != null && researchCenter.status == null)
        {
            views.View(researchView);
        }
        else if (researchCenter == null)
        {
            views.View(noResearchView);
        }
        else
        {
            views.View(busyView);
        }
    }
}

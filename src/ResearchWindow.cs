using UnityEngine;
public class ResearchWindow : BaseWindow
{
    public LoadBuildingBusyView busyView;
    public ResearchView researchView;
    public NoResearchView noResearchView;

    public override void Refresh()
    {
        base.Refresh();

        Building research = SpaceClient.planet.GetBuilding(Building.Type.ResearchCenter);

        // With a research center and no status, the research view opens. With no building, the
        // no-research view opens. With a status set (the building is busy), the busy view opens.
        if (research != null && research.status == null)
        {
            views.View(researchView);
        }
        else if (research == null)
        {
            views.View(noResearchView);
        }
        else
        {
            views.View(busyView);
        }
    }
}

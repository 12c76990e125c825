/*
 * Window for a single building type that switches between the building detail view and the busy
 * view, depending on whether the planet's building of that type has a status set.
 */
using System;

public class BuildingInfoWindow : BaseWindow
{
    public BuildingView buildingView;
    public LoadBuildingBusyView busyView;

    private Building.Type _type = Building.Type.Armory;

    public Building building { get { return SpaceClient.planet.GetBuilding(type); }}

    /// <summary>
    /// The type is passed to both subviews before Refresh, so whichever view gets shown already
    /// reads the new building.
    /// </summary>
    public Building.Type type { get { return _type; } set 
    { 
        _type = value;

        this.buildingView.type = value;
        this.busyView.type = value;

        Refresh();    
    }}


    public override void Refresh()
    {
        base.Refresh();

        if ( building == null || building.status == null)
        {
            // An already current view is shown again rather than re-selected, so it repopulates
            // for the new type.
            if (views.currentView == buildingView)
            {
                views.currentView.Show();
            }
            else
            {
                views.View(buildingView); 
            }
        }
        else
        {
            if (views.currentView == busyView)
            {
                views.currentView.Show();
            }
            else
            {
                views.View(busyView);
            }
        }
    }
}

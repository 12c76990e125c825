using UnityEngine;

/// <summary>
/// This class contains methods to automate the 
/// selection of appropriate help windows based on
/// players mission state
/// </summary>
public static class MissionGuide {

    /// <summary>
    /// Swaps window for a mission help key when it names PlanetWindow. When logged out or without a
    /// mission, window is left as passed.
    /// </summary>
    public static void GetCurrentHelpForWindow(ref string window) {
        if (!SpaceClient.isLoggedIn || SpaceClient.user.mission == null) {
            return;
        }
        
    
        if (window == typeof(PlanetWindow).ToString()) {

            if (!MissionWindow.HasSeenMission()) {   
                window = "ViewMission";                
            } else if (SpaceClient.user.tutorialCompleted) {
                window = "CompleteMission";
            } 
        }
    }

}

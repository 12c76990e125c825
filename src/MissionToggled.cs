/*
 * Every frame, shows or hides this object's first child as a mission hint. It is hidden when no
 * one is logged in or the user has no mission. Otherwise it shows only when the mission id matches
 * and the game window is not showing another window. The tutorial-completed flag must also equal
 * onceComplete, and the last condition depends on whether the mission page has been seen.
 */
using UnityEngine;

public class MissionToggled : MonoBehaviour {

    public int missionID;
    public bool onceComplete = false;
    public bool hasSeenMissionPage = false;

    private GameObject child;

    private void Awake() {
        // Needs at least one child, or GetChild throws.
        child = transform.GetChild(0).gameObject;
    }

    // Update is called once per frame
	void Update () {

        if (!SpaceClient.isLoggedIn || SpaceClient.user.mission == null)
        {
            child.SetActive(false);
            return;
        }

        bool shown = true;        
        shown = shown ? SpaceClient.isLoggedIn : shown;
        shown = shown ? SpaceClient.user.mission.id == missionID : shown;
        shown = shown ? !WindowManager.defaultManager.getWindowOfType<GameWindow>().IsViewingWindow() : shown;
	    // The seen clause reduces to hasSeenMissionPage OR the mission page not yet seen, so
	    // hasSeenMissionPage true accepts either case.
	    shown = shown ? onceComplete == SpaceClient.user.tutorialCompleted && ((!hasSeenMissionPage && !MissionWindow.HasSeenMission()) || hasSeenMissionPage) : shown;


	    child.SetActive(shown);

	
	}
}

/*
 * Shows help panels loaded from resources named "Help/<window type name>Help", normally once per
 * player. Show skips a panel that is flagged in PlayerPrefs as already shown or was the last one
 * shown in this run, unless forced, and it skips when the resource is missing or the window is
 * still loading. Otherwise it turns camera input off, clears pending camera inputs and places a
 * copy of the panel in the HelpWindow, loading that window first if it does not exist. Hide turns
 * camera input back on and closes the window.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class HelpWindow : Window {

    /// <summary>
    /// Blocks any second Show while the window loads, even a forced one.
    /// </summary>
    static bool isLoading = false;

    /// <summary>
    /// Kept only in memory, so the last panel seen is remembered just for the current run.
    /// </summary>
    static string lastHelpSeen = string.Empty;

    public static bool HasShown(string helpName) {
        // A key that was never set reads as 0, which counts as not shown.
        return PlayerPrefs.GetInt("Help_" + helpName) == 1;
    }

    static void SetShown(string helpName, bool shown) {
        PlayerPrefs.SetInt("Help_" + helpName, shown ? 1 : 0);
    }

    public static bool Show(MonoBehaviour window) {
        return Show(window, false);
    }

    public static bool HasHelp(MonoBehaviour window) {
        if(window == null) {
            return false;
        }
        string windowName = window.GetType().Name;
        string helpName = "Help/"+windowName+"Help";
        return ResourceCache.Load<GameObject>(helpName) != null;
    }
    public static bool Show(string windowName, bool force = false) {
        string helpName = "Help/"+windowName+"Help";
        if(helpName == lastHelpSeen && !force) {
            return false;
        }
        // helpName already holds the "Help/" prefix, so the pref key has the form
        // "Help_Help/<name>Help".
        if(HasShown(helpName) && !force) {
            return false;
        }
        if(isLoading) {
            return false;
        }
        GameObject panel = ResourceCache.Load<GameObject>(helpName);
        if (panel == null) {
            return false;
        }
        lastHelpSeen = helpName;
        GlobalCameraInputHandler.SetEnabled(false);
        GlobalCameraInputHandler.FindAll(obj => true).ForEach(obj => obj.ClearInputs());
        HelpWindow window = WindowManager.defaultManager.getWindowOfType<HelpWindow>();
        if(window != null) {
            window.ShowHelp(helpName, panel);
        } else {
            isLoading = true;
            WindowManager.defaultManager.LoadWindow<HelpWindow>("HelpWindow", (helpWindow) => {
                // Input is turned off again once the window exists, and isLoading is cleared so
                // later calls can go ahead.
                GlobalCameraInputHandler.SetEnabled (false);
                isLoading = false;
                helpWindow.ShowHelp(helpName, panel);
            });
        }
        // True means a panel is on its way, possibly only after the window finishes loading.
        return true;
    }

    public static bool Show(MonoBehaviour window, bool force) {
        if(window == null) {
            return false;
        }
        string windowName = window.GetType().Name;
        return Show(windowName, force);
    }

    public static void Hide() {
        GlobalCameraInputHandler.SetEnabled(true);
        HelpWindow window = WindowManager.defaultManager.getWindowOfType<HelpWindow>();
        if(window != null) {
            window.Close();
        }
    }

    public void ShowHelp(string helpName, GameObject panel) {
        // The panel is flagged as shown when it is displayed, so later unforced calls skip it.
        SetShown(helpName, true);
        GameObject panelCopy = Instantiate(panel);
        panelCopy.transform.parent = transform;
        panelCopy.transform.localPosition = Vector3.zero;
    }
}

using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Shows a blocking wait message while a request is in flight, or a bot-ban message with a
/// countdown. While visible it disables global camera input and clears pending inputs every frame.
/// A finished request hides it unless the planet is bot banned; the static isBotBan flag selects
/// the live ban text in Update.
/// </summary>
public class WaitingWindow : Window {

    public TextMesh messageText;
    
    private void OnEnable() {
        SpaceClient.OnRequestComplete += HandleRequestComplete;
    }

    /// <summary>
    /// Stays open while the planet is bot banned; otherwise re-enables input and closes.
    /// </summary>
    private void HandleRequestComplete() {
        if (SpaceClient.planet != null && SpaceClient.planet.IsBotBanned()) {
            return;
        }

        Hide();
    }

    /// <summary>
    /// Runs every frame so inputs that arrive while waiting are cleared at once.
    /// </summary>
    void Update() {

        //Disable input all the effected objects
        GlobalCameraInputHandler.SetEnabled(false);
        GlobalCameraInputHandler.FindAll(obj => true).ForEach(obj => obj.ClearInputs());

        // Rebuilding the text each frame keeps the ban countdown current.
        if (isBotBan && SpaceClient.planet != null && SpaceClient.planet.IsBotBanned()) {
            messageText.text = GetBanMessage(SpaceClient.planet.botBan);
        }
    }

    /// <summary>
    /// Static, so it is shared by every instance; Show(string) clears it and Show(BotBan) sets it
    /// afterwards.
    /// </summary>
    private static bool isBotBan = false;
    public static void Show(BotBan ban) {
        Show(GetBanMessage(ban));
        isBotBan = true;
    }

    public static void Show(string message) {
        isBotBan = false;
        // While windows are loading nothing is shown, but isBotBan has already been reset.
        if (WindowManager.defaultManager.isLoading) {
            return;
        }

        //Disable input all the effected objects
        GlobalCameraInputHandler.SetEnabled(false);
        GlobalCameraInputHandler.FindAll(obj => true).ForEach(obj => obj.ClearInputs());

        // An open waiting window is reused, only its text is replaced.
        WaitingWindow view = WindowManager.defaultManager.getWindowOfType<WaitingWindow>();
        if (view != null) {
            view.messageText.text = message;
            return;
        }

        WindowManager.defaultManager.LoadWindow<WaitingWindow>("WaitingWindow", window => {
            window.messageText.text = message.Wrap(32);
        });
    }

    private static string GetBanMessage(BotBan ban) {
        var messageText = new StringBuilder();

        // Time since the ban date in seconds, turned into a TimeSpan for formatting.
        TimeSpan t = TimeSpan.FromSeconds(SpaceClient.GetSecondsBetween(ban.banDate));
        messageText.Append("Warning: Wrong answers increase penalty times and this effects your ability to protect your planet\n");
        messageText.Append("Account locked for ");
        messageText.Append(t.NiceFormat());

        return messageText.ToString().Wrap(30);
    }

    private void OnDisable() {
        SpaceClient.OnRequestComplete -= HandleRequestComplete;
    }

    /// <summary>
    /// Input is enabled again even when no waiting window is open.
    /// </summary>
    private static void Hide() {

        //Enable input for all global camera controlled input handlers
        GlobalCameraInputHandler.SetEnabled(true);

        //Close the waiting window
        WaitingWindow view = WindowManager.defaultManager.getWindowOfType<WaitingWindow>();
        if (view != null) {
            view.Close();
        }
    }


    public delegate void OnLoaded();
}

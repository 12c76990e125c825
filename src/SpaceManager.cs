/*
 * Keeps six local reminder notifications scheduled relative to the player's latest visit, and
 * controls when incoming local notifications are shown. Start, each new session and each login all
 * lead to HandleLogin, which removes the reminders and adds them again timed from now. Handlers
 * are attached in OnEnable and detached in OnDisable, so nothing reacts while the object is
 * disabled. The sound setting is stored in PlayerPrefs and pushed to AudioListener.volume both
 * when it is set and at Start.
 */
using System;
using UnityEngine;

public class SpaceManager : StaticScript
{
	private const string DAILY_1_REMINDER_NOTIFICATION_ID = "Daily1";

	private const string DAILY_2_REMINDER_NOTIFICATION_ID = "Daily2";

	private const string DAILY_3_REMINDER_NOTIFICATION_ID = "Daily3";

	private const string DAILY_4_REMINDER_NOTIFICATION_ID = "Daily4";

	private const string WEEKLY_1_REMINDER_NOTIFICATION_ID = "Weekly1";

	private const string WEEKLY_2_REMINDER_NOTIFICATION_ID = "Weekly2";

	/// <summary>
	/// A missing key reads as 1, so sound defaults to on; the setter applies the volume at once as
	/// well as storing it.
	/// </summary>
	public static bool soundOn
	{
		get
		{
			return PlayerPrefs.GetInt("GameSettings_SoundOn", 1) == 1;
		}
		set
		{
			AudioListener.volume = (value ? 1f : 0f);
			PlayerPrefs.SetInt("GameSettings_SoundOn", value ? 1 : 0);
		}
	}

	private void Start()
	{
		base.gameObject.name = "SpaceManager";
		HandleNewSession();
		// The getter only reads the preference, so the stored choice has to be applied to the
		// listener here.
		AudioListener.volume = (soundOn ? 1f : 0f);
	}

	private void OnEnable()
	{
		SessionHandler.onNewSession += HandleNewSession;
		SpaceClient.OnLogin += HandleLogin;
		LocalNotifications.OnNotification += HandleLocalNotification;
		Notifications.OnNotification += HandleRemoteNotification;
	}

	private void HandleRemoteNotification(string id, string messageBody, JSONWrapper payload)
	{
		if (!(SessionHandler.sessionAge < 5.0) && !WindowManager.defaultManager.isLoading && !WindowManager.defaultManager.getWindowOfType<LoadingWindow>())
		{
		}
	}

	private void HandleLocalNotification(string id, string messageBody, JSONWrapper payload)
	{
		// The alert is shown only once the session is at least five seconds old and no loading
		// state or LoadingWindow is active; otherwise this message is not shown.
		if (!(SessionHandler.sessionAge < 5.0) && !WindowManager.defaultManager.isLoading && !WindowManager.defaultManager.getWindowOfType<LoadingWindow>())
		{
			AlertWindow.Show(messageBody);
		}
	}

	private void OnDisable()
	{
		SessionHandler.onNewSession -= HandleNewSession;
		SpaceClient.OnLogin -= HandleLogin;
		LocalNotifications.OnNotification -= HandleLocalNotification;
		Notifications.OnNotification -= HandleRemoteNotification;
	}

	private void HandleNewSession()
	{
		HandleLogin();
	}

	private void HandleLogin()
	{
		// Removing every id before adding them means each call restarts the whole schedule from
		// the current time.
		LocalNotifications.Remove(DAILY_1_REMINDER_NOTIFICATION_ID);
		LocalNotifications.Remove(DAILY_2_REMINDER_NOTIFICATION_ID);
		LocalNotifications.Remove(DAILY_3_REMINDER_NOTIFICATION_ID);
		LocalNotifications.Remove(DAILY_4_REMINDER_NOTIFICATION_ID);
		LocalNotifications.Remove(WEEKLY_1_REMINDER_NOTIFICATION_ID);
		LocalNotifications.Remove(WEEKLY_2_REMINDER_NOTIFICATION_ID);
		// Reminders fall 1, 2, 3, 5, 7 and 14 days after this call.
		LocalNotifications.AddNotification(DAILY_1_REMINDER_NOTIFICATION_ID, "Don't forget to check back for your daily reward!", DateTime.Now.AddDays(1.0));
		LocalNotifications.AddNotification(DAILY_2_REMINDER_NOTIFICATION_ID, "You have resources waiting at your planet", DateTime.Now.AddDays(2.0));
		LocalNotifications.AddNotification(DAILY_3_REMINDER_NOTIFICATION_ID, "You have a reward waiting!", DateTime.Now.AddDays(3.0));
		LocalNotifications.AddNotification(DAILY_4_REMINDER_NOTIFICATION_ID, "You have resources waiting at your planet, build your fleet", DateTime.Now.AddDays(5.0));
		LocalNotifications.AddNotification(WEEKLY_1_REMINDER_NOTIFICATION_ID, "Your planet is full of resources, build your fleet!", DateTime.Now.AddDays(7.0));
		LocalNotifications.AddNotification(WEEKLY_2_REMINDER_NOTIFICATION_ID, "Check on your planet before your fleet is destroyed", DateTime.Now.AddDays(14.0));
	}
}

using System;
using System.IO;

using UnityEngine;

/// <summary>
/// An unhandled exception is written to crash.log in the persistent data folder; the next start
/// logs it and posts it to the game definition's crashLogURL, then deletes the file.
/// </summary>
public static class CrashLogger {
	private static string crashFile;

	public static void ReportCrashes() {
		if (crashFile == null) {
			crashFile = Path.Combine(Application.persistentDataPath, "crash.log");
			AppDomain.CurrentDomain.UnhandledException += HandleUnhandledException;
		}
		if (!File.Exists(crashFile)) {
			return;
		}
		string log = File.ReadAllText(crashFile);
		File.Delete(crashFile);
		Debug.LogWarning("CrashLogger: crash from the last run:\n" + log);

		string url = GameSettings.instance.definition.crashLogURL;
		if (!string.IsNullOrEmpty(url)) {
			AuthWWW www = new AuthWWW(url, GameSettings.instance.buildSettings.projectKey);
			www.form.Add("cmd", "crashLog");
			www.form.Add("log", log);
			www.form.Add("clientVersion", GameSettings.instance.buildSettings.version);
			www.Send(null);
		}
	}

	private static void HandleUnhandledException(object sender, UnhandledExceptionEventArgs e) {
		try {
			File.AppendAllText(crashFile, DateTime.UtcNow.ToString("u") + " " + e.ExceptionObject + "\n");
		} catch (IOException) {
		}
	}
}

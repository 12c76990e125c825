/*
 * Gates play on an outdated client: releasing the download button saves preferences, opens the
 * store URL from the game settings, and quits the application.
 */
using UnityEngine;
using System.Collections;

public class OldVersionWindow : MonoBehaviour {
	public InputElement downloadButton;

	void OnEnable(){
		downloadButton.inputAction += HandleDownloadAction;
	}

	void OnDisable(){
		downloadButton.inputAction -= HandleDownloadAction;
	}

	void HandleDownloadAction (InputElement element, InputElement.InputAction action, IInput input)
	{
		if(action != InputElement.InputAction.Up){
			return;
		}
		// Preferences are written to disk before the app quits, so pending changes persist.
		PlayerPrefs.Save();
		Application.OpenURL(GameSettings.instance.definition.data.GetString("storeURL", string.Empty));
		Application.Quit();
	}

	IEnumerator QuitSoon(){
		yield return new WaitForSeconds(1f);
		Application.Quit();
	}
}

/*
 * Animates scroll-hint chevrons for a ScrollArea during the first few sessions, counted per
 * displayName in PlayerPrefs. It shows on enable while the count is 2 or less. It hides without
 * counting when the content fits the bounds. When the area reports isAnchored, it increments the
 * count and hides.
 */
using UnityEngine;

public class ScollHelper : MonoBehaviour {

    public GameObject chevrons;
    public ScrollArea scrollArea;
    public string displayName;

    private bool activated = true;

    public int displayCount {
        // The key is the prefix plus displayName, and it defaults to 0 for names never stored.
        get { return PlayerPrefs.GetInt("ScrollShown_" + displayName, 0); }
        set { PlayerPrefs.SetInt("ScrollShown_" + displayName, value); }
    }

    private void OnEnable() {
        // Counts 0, 1 and 2 show the hint, so at most three counted showings happen per
        // displayName.
        SetVisible(displayCount <= 2);
    }



    private void Update() {

        if (!activated) {
            return;
        }

        if (Mathf.Abs(scrollArea.contentExtents.height) <= Mathf.Abs(scrollArea.boundExtents.height)) {
            SetVisible(false);
            return;
        }

        // The chevrons bob up and down by 0.1 units following sin(time).
        chevrons.transform.localPosition = new Vector3(0f, Mathf.Sin(Time.time)*0.1f, 0f);

        if (scrollArea.isAnchored) {
            displayCount++;
            SetVisible(false);
        }
	
	}

    private void SetVisible(bool visible) {
        // Update checks activated, so once hidden the hint stays off until the next OnEnable.
        activated = visible;
        var renderers = GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers) {
            renderer.enabled = visible;
        }

    }
}

/*
 * On each Refresh shows the offline text from Leagues, keeping the current text when none is
 * returned.
 */
using UnityEngine;

public class LeaguesOfflineView : SubWindow 
{
	public TextMesh offlineText;

	public override void Refresh()
	{
		base.Refresh();

		var text = Leagues.GetOfflineText();
		offlineText.text = string.IsNullOrEmpty(text) ? offlineText.text : text;
	}
}

/*
 * Writes each medal's count and its XP value into index-matched text lists, taking counts from the
 * planet and XP from Codex.
 */
using System.Collections.Generic;
using UnityEngine;

public class MedalView : SubWindow { 
	public List<TextMesh> medalCounts;
	public List<TextMesh> medalExp;

	public override void Refresh ()
	{
		base.Refresh ();

		for(int i =0; i < medalCounts.Count; i++){
			medalCounts[i].text = StringExtensions.ThousandSeperate(SpaceClient.planet.GetMedalCount(i));
		}

		for(int i =0; i < medalExp.Count; i++){
			medalExp[i].text = "XP: "+StringExtensions.ThousandSeperate(Codex.instance.MedalExp(i));
		}
		
	}
}

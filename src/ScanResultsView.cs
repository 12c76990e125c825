/*
 * Sends a planet or fleet scan for ScanWindow's static target and renders the reply as coloured
 * text: accuracy, then each detected ship type with its count, or the error description.
 */
using UnityEngine;
using System;
using SPACE;
using SPACE.Networking;

public class ScanResultsView : SubWindow
{
	public TextMesh resultsText;
	public GameObject loader;
	public GameObject content;

	public override void Show()
	{
		base.Show();
		loader.SetActive(true);
		content.SetActive(false);
	}

	/// <summary>
	/// The loader stays up until OnScanResult replaces it with the content.
	/// </summary>
	public void Scan()
	{
		loader.SetActive(true);
		content.SetActive(false);
		
		if(ScanWindow.type == ScanWindow.ScanType.Planet)
		{
			SpaceClient.Send(new ScanPlanetRequest(SpaceClient.planet._id, ScanWindow.id), OnScanResult);
		}
		else
		{
			SpaceClient.Send(new ScanFleetRequest(SpaceClient.planet._id, ScanWindow.id), OnScanResult);
		}
	}

	private void OnScanResult(ScanRequest request, ClientError error)
	{
		// hack: to avoid accidental null reference exception if Close was called before we got response
		if (this == null)
		{
			// Unity's == reports a destroyed component as null, so a reply that arrives after the
			// window is gone ends here.
			return;
		}

		loader.SetActive(false);
		content.SetActive(true);

		// A failed scan shows why, in place of the results.
		if (error != null)
		{
			resultsText.text = error.description;
			return;
		}
		
		string message = "Results: ".SetOrange() + "\n\n";
		// Accuracy is a fraction rounded to a whole percent; 0.734 shows as "73%".
		message += "Accuracy: " + (Mathf.Round(request.result.accuracy * 100) + "%").SetOrange() + "\n\n";
		
		message += "Ships: \n\n".SetOrange();
		if (request.result.ships.Count == 0)
		{
			message += "No Ships detected".SetRed();
		}
		else
		{
			// One line per ship entry, in the order the reply lists them.
			request.result.ships.ForEach(delegate(Ship obj)
			{
				message += (obj.type.ToString().Wordify() + ": " + obj.amount.ThousandSeperate().SetOrange() + "\n");
			});
		}
		
		message += "\n\n";
		resultsText.text = message;
	}
}

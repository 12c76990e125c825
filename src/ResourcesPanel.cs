/*
 * Shows the planet's metal, gas, crystal and nanite amounts with fill bars. It checks every tenth
 * frame and redraws a resource only when its amount has changed.
 */
using UnityEngine;

public class ResourcesPanel : MonoBehaviour {
	public TextMesh metalText, gasText, crystalText, nanitesText;
	public GeekSprite metalProgress, gasProgress, crystalProgress, naniteProgress;
	
	/// <summary>
	/// -1 differs from any non-negative amount, so the first check draws every resource.
	/// </summary>
	private float lastMetal = -1f, lastGas = -1f, lastCrystal = -1f, lastNanites = -1f;

	private int tick = 1;
	
	/// <summary>
	/// Above a billion, shows tenths of a billion: 1,234,567,890 floors to 12, shown as 1.20
	/// Billion. Above ten million, shows tenths of a million: 12,345,678 floors to 123, shown as
	/// 12.30 Million. Otherwise the amount is thousands-separated.
	/// </summary>
	private string GetPresentableAmount(float amount) {
		if (amount > 1000000000) {
			return string.Format ("{0:0.00}", Mathf.FloorToInt(amount / 100000000f) * 0.1f)  + " Billion";
		}
		if (amount > 10000000) {
			return string.Format ("{0:0.00}", Mathf.FloorToInt(amount / 100000f) * 0.1f) + " Million";
		}
		return amount.ThousandSeperate();
	}
	
	private void UpdateBar(GeekSprite bar, float fraction) {
		// Clamped so a bar never disappears entirely and never draws past full.
		fraction = Mathf.Clamp(fraction, 0.01f, 1f);
		bar.config.crop.width = fraction;
		bar.RegenerateMesh();
	}
	
	void Update() {
		tick++;
		// Skips nine frames out of every ten.
		if (tick % 10 != 0) {
			return;
		}

		if(SpaceClient.planet == null)
			return;

		ResourceCollection res = SpaceClient.planet.resources;
		
		if (res.metal != lastMetal) {
			lastMetal = res.metal;
			metalText.text = GetPresentableAmount(res.metal);
			UpdateBar(metalProgress, res.metal / SpaceClient.planet.maxMetal);
		}
		if (res.gas != lastGas) {
			lastGas = res.gas;
			gasText.text = GetPresentableAmount(res.gas);
			UpdateBar(gasProgress, res.gas / SpaceClient.planet.maxGas);
		}
		if (res.crystal != lastCrystal) {
			lastCrystal = res.crystal;
			crystalText.text = GetPresentableAmount(res.crystal);
			UpdateBar(crystalProgress, res.crystal / SpaceClient.planet.maxCrystal);
		}
		if (res.nanites != lastNanites) {
			lastNanites = res.nanites;
			nanitesText.text = GetPresentableAmount(res.nanites);
			UpdateBar(naniteProgress, res.nanites / SpaceClient.planet.maxNanites);
		}
	}
}

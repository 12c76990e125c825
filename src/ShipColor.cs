/*
 * Tints the ship's material with the planet colour for player ships or the stored colour
 * otherwise. It reapplies on awake, on enable and on each planet update while enabled.
 */
using UnityEngine;

public class ShipColor : MonoBehaviour
{
    public bool player = true;
	public Color color = Color.red;

	void Awake()
	{
		UpdateMaterial();
	}

	void OnEnable()
	{
		GameWindow.OnPlanetUpdated += UpdateMaterial;
		UpdateMaterial();
	}

	void OnDisable()
	{
		GameWindow.OnPlanetUpdated -= UpdateMaterial;
	}

	public void UpdateMaterial()
	{
		GetComponent<Renderer>().material.SetColor("_Tint", player ? SpaceClient.planet.colour : color);
		GetComponent<Renderer>().material.SetFloat("_Brightness", 0.58f);
	}
}

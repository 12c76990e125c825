using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Galaxy map around the player's planet: one label per system (galaxy position) that holds
/// planets. Picking a label lists that system's planets in the GalaxyPlanetWindow.
/// </summary>
public class GalaxyWindow : Window {
	/// <summary>
	/// The player's map labels, kept as the string saved to and loaded from the server.
	/// </summary>
	public static InterestPoints interestPoints = new InterestPoints();

	public GalaxyLabel labelPrefab;
	public float spacing = 1f;

	private List<GalaxyLabel> labels = new List<GalaxyLabel>();
	private List<Planet> planets = new List<Planet>();
	private Planet centre;

	/// <summary>
	/// Loads the systems around the player's planet and centres the map on the given planet when it
	/// is among them, otherwise on the player's planet.
	/// </summary>
	public void ShowPlanet(StringID planet) {
		SpaceClient.Send(new GalaxyRequest(SpaceClient.planet.x, SpaceClient.planet.y), delegate(GalaxyRequest request, ClientError error) {
			planets = request.planets;
			centre = planets.Find(obj => obj._id == planet) ?? SpaceClient.planet;
			ClearAll();
		});
	}

	/// <summary>
	/// Removes every label from the map and lays out the loaded systems again.
	/// </summary>
	public void ClearAll() {
		labels.ForEach(obj => Destroy(obj.gameObject));
		labels.Clear();

		foreach(Planet item in planets) {
			if(labels.Exists(obj => obj.x == item.x && obj.y == item.y)) {
				continue;
			}

			GameObject go = Instantiate(labelPrefab.gameObject);
			go.SetActive(true);
			go.transform.parent = labelPrefab.transform.parent;
			go.transform.localPosition = labelPrefab.transform.localPosition + new Vector3(item.x - centre.x, item.y - centre.y, 0) * spacing;

			GalaxyLabel label = go.GetComponent<GalaxyLabel>();
			label.x = item.x;
			label.y = item.y;
			label.text.text = "X:" + item.x + " Y:" + item.y;
			go.GetComponent<InputElement>().inputAction += HandleLabelAction;
			labels.Add(label);
		}
	}

	void HandleLabelAction(InputElement element, InputElement.InputAction action, IInput input) {
		if(action != InputElement.InputAction.Up || !input.IsConsideredClick() || myManager.isLoading) {
			return;
		}

		GalaxyLabel label = element.GetComponent<GalaxyLabel>();
		List<Planet> system = planets.FindAll(obj => obj.x == label.x && obj.y == label.y);
		myManager.getWindowOfType<GameWindow>().SwapView<GalaxyPlanetWindow>("GalaxyPlanetWindow", delegate(GalaxyPlanetWindow newWindow) {
			newWindow.LoadPlanets(label.x, label.y, system);
		});
	}
}

/// <summary>
/// The player's galaxy map labels in the string form the server stores.
/// </summary>
public class InterestPoints {
	private string data = string.Empty;

	public void LoadAll(string data) {
		this.data = data;
	}

	public string ParseAll() {
		return data;
	}
}

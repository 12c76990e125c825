/*
 * Shows the planets found at one galaxy coordinate as a horizontal row of panels cloned from a
 * template panel. Each LoadPlanets call destroys the previous row, sorts the new list so planets
 * owned by NPC or resource users come first, and lays out one panel per planet. The scroll area is
 * widened as panels are added.
 */
using System.Collections.Generic;
using UnityEngine;

public class GalaxyPlanetWindow : BaseWindow
{
	public ScrollArea scrollArea;
	public PlanetPanel planetPrefab;
	
	public TextMesh locationText;
	
	private List<PlanetPanel> panels = new List<PlanetPanel>();
	
	void HandleCloseButtonAction(InputElement element, InputElement.InputAction action, IInput input)
	{
		if (action != InputElement.InputAction.EndInput) return;
		
		base.enabled = false;
	}
	
	public void LoadPlanets(int x, int y, List<Planet> planets)
	{
		locationText.text = "X:"+x+"\nY:"+y;
		
		// Panels from the previous load are destroyed before the list is cleared, so panel
		// positions restart at offset zero.
		panels.ForEach(delegate(PlanetPanel obj)
		{
			Destroy(obj.gameObject);
		});
		
		panels.Clear();
		base.enabled = true;
		
		// A true key compares greater than false, and the keys are compared in reverse. For a with
		// an NPC owner and b with a player owner, false.CompareTo(true) is -1, so a sorts first.
		planets.Sort(delegate(Planet a, Planet b)
		{
			bool aFirst = User.IsNPC(a.owner) || User.IsResource(a.owner);
			bool bFirst = User.IsNPC(b.owner) || User.IsResource(b.owner);
			
			return bFirst.CompareTo(aFirst);
		});
		
		foreach (Planet planet in planets)
		{
			GameObject obj = Instantiate(planetPrefab.gameObject);
			obj.SetActive(true);
			
			obj.transform.parent = planetPrefab.transform.parent;
			// panels.Count is read before the Add, so the first panel sits on the template and
			// each later one is 5.5 units further right.
			obj.transform.position = planetPrefab.transform.position + new Vector3(panels.Count * 5.5f, 0, 0);
			
			PlanetPanel panel = obj.GetComponent<PlanetPanel>();
			panel.SetPlanet(planet);
			
			panels.Add(panel);
			// Width leaves room for one extra slot. After three panels it is (3 + 1) * 5.5 = 22.
			scrollArea.contentExtents.width = (panels.Count + 1) * 5.5f;
		}
	}
}

using System;

/// <summary>
/// Fleet timings used by the FleetPlanet test scene.
/// </summary>
[Serializable]
public class TestFleet {
	public int end;
	public int returnTime;
}

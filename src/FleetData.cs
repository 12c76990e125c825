/*
 * Copies a TestFleet's end and returnTime on construction; time and isReturn keep their default
 * values.
 */
using System;

[Serializable]
public class FleetData
{
	public TestFleet fleet;

	public int end;

	public int returnTime;

	public int time;

	public bool isReturn;

	public FleetData(TestFleet fleet)
	{
		this.fleet = fleet;
		end = fleet.end;
		returnTime = fleet.returnTime;
	}
}

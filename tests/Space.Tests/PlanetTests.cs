using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The planet view, building upgrades, research and the shipyard, played by taps from the start.</summary>
public class PlanetTests {
	static void Boot (string commander) {
		Game.Boot(commander);
		Game.Settle();
	}

	/// <summary>
	/// Settling after each tap closes any help panel or server alert the tap brought up, before the
	/// next path is looked up.
	/// </summary>
	static void Tap (string path) {
		Game.Tap(path);
		Game.Settle();
	}

	// The models a building site shows, by asset name.
	static string Models (string building) {
		Transform model = Game.Find("PlanetWindow/" + building + "/model").transform;
		List<string> names = new List<string>();
		for (int i = 0; i < model.childCount; i++) names.Add(model.GetChild(i).name);
		return string.Join(" ", names);
	}

	[Fact]
	public void PlanetShowsBuildingsAndGrowingResources () {
		Boot("JbPlanet");
		Assert.Equal("Buildings/ShipYard_02", Models("ShipYard"));
		Assert.Equal("Buildings/PlasmaGenerator_01", Models("PlasmaGenerator"));
		// A site still under construction shows both a construction-site model and an animation
		// model, joined here by a space.
		Assert.Equal("ConstructionSites/Armory_-2 BuildingAnimations/Armory_00", Models("Armory"));
		Assert.Equal("800", Game.Text("GameWindow/ResourcesPanel/crystalText"));
		// Commas are stripped because the panel groups thousands, as the 29,999 read later shows.
		float metal = float.Parse(Game.Text("GameWindow/ResourcesPanel/metalText").Replace(",", ""));
		// A real 1.2 s sleep and a second of game time both pass before the figure is read again
		// and compared.
		Thread.Sleep(1200);
		Game.Wait(1f);
		Assert.True(float.Parse(Game.Text("GameWindow/ResourcesPanel/metalText").Replace(",", "")) > metal);
		// A store at its cap brings the full-storage notice.
		Game.Send(new Ask("test.storageFull"));
		Game.Wait(1f);
		Assert.Equal("29,999", Game.Text("GameWindow/ResourcesPanel/crystalText"));
		Assert.Contains("Your Plasma Generator is full", Game.Screen());
	}

	[Fact]
	public void UpgradeABuildingAndSpeedItUp () {
		Boot("JbBuild");
		Tap("PlanetWindow/TitaniumMine");
		Assert.Contains("Titanium Mine\nLevel: 2/3\nMines titanium.\nTitanium income +20%\nUPGRADE LEVEL 3", Game.Screen());
		Tap("BuildingInfoWindow/buildingView/upgradeContainer/upgradeButton");
		Assert.True(Game.ServerSaw("cmd=build planetId=planet-jbbuild buildingType=TitaniumMine useNanites=false"));
		// The 5 shown here is the same figure as speedCostText. The next tap pays it and finishes
		// the upgrade at once.
		Assert.Contains("Level 3\n5\nTitanium Mine\nUpgrading. Please wait", Game.Screen());
		Assert.Equal("5", Game.Text("BuildingInfoWindow/busyView/BuildingBusyView(Clone)/speedCostText"));
		Assert.Contains("BuildingAnimations/TitaniumMine_02", Models("TitaniumMine"));
		Tap("BuildingInfoWindow/busyView/BuildingBusyView(Clone)/speedButton");
		Assert.True(Game.ServerSaw("cmd=speed.construction planetId=planet-jbbuild buildingType=TitaniumMine"));
		Assert.Contains("Titanium Mine\nLevel: 3/3", Game.Screen());
		Assert.False(Game.Find("BuildingInfoWindow/buildingView/upgradeContainer/upgradeButton").activeInHierarchy);
		Assert.Equal(45f, SpaceClient.planet.resources.nanites);
		// Short of the cost, the upgrade offers the nanite conversion instead.
		Game.Send(new Ask("test.lowResources"));
		Tap("GameWindow/closeButton");
		Tap("PlanetWindow/PowerPlant");
		Tap("BuildingInfoWindow/buildingView/upgradeContainer/upgradeButton");
		// With test.lowResources applied, the shortfall is shown as 1 nanite. Converting resends
		// build with useNanites=true.
		Assert.Equal("1", Game.Text("NotEnoughResourcesWindow/nanitesRequiredText"));
		Tap("NotEnoughResourcesWindow/convertButton");
		Assert.True(Game.ServerSaw("cmd=build planetId=planet-jbbuild buildingType=PowerPlant useNanites=true"));
		// A building whose requirements are not met offers them instead of the upgrade.
		Tap("GameWindow/closeButton");
		Tap("PlanetWindow/SensorArray");
		Tap("BuildingInfoWindow/buildingView/upgradeContainer/requirementsButton");
		Assert.Contains("Requirements for: Sensor Array Level 1\nShip Yard\nLevel: 3", Game.Screen());
	}

	[Fact]
	public void ResearchAndSpeedItUp () {
		Boot("JbResearch");
		Assert.DoesNotContain("Exception", Game.Logged(() => Tap("GameWindow/researchButton")));
		Assert.Contains("Weapons\nLevel: 1/3", Game.Screen());
		Tap("ResearchWindow/researchView/prefab(Clone)/selectButton");
		Assert.True(Game.ServerSaw("cmd=research planetId=planet-jbresearch researchType=Weapons useNanites=false"));
		Assert.Contains("Weapons level 2\n4\nResearch Center\nResearching.", Game.Screen());
		Tap("ResearchWindow/busyView/BuildingBusyView(Clone)/speedButton");
		Assert.True(Game.ServerSaw("cmd=speed.research planetId=planet-jbresearch"));
		Assert.Contains("Weapons\nLevel: 2/3", Game.Screen());
	}

	[Fact]
	public void BuildShipsThenSpeedOrCancel () {
		Boot("JbShips");
		Tap("GameWindow/fleetsButton");
		Game.Type("FleetWindow/buildView/prefab(Clone)/buildAmountInput", "1");
		// Typing 1 and then tapping plus, plus, minus leaves 2. The screen shows 5 Corvettes owned
		// and 2 to build, followed by the time 00:01:21 and the figures 1,200 and 600.
		Tap("FleetWindow/buildView/prefab(Clone)/incrementButton");
		Tap("FleetWindow/buildView/prefab(Clone)/incrementButton");
		Tap("FleetWindow/buildView/prefab(Clone)/deincrementButton");
		Assert.Contains("Corvette\n5\n2\n00:01:21\n1,200\n600", Game.Screen());
		Tap("FleetWindow/buildView/prefab(Clone)/buildButton");
		Assert.True(Game.ServerSaw("cmd=create planetId=planet-jbships shipType=Corvette amount=2 useNanites=false"));
		Assert.Contains("2 Corvette\n1\nShip Yard\nConstructing.", Game.Screen());
		Tap("FleetWindow/shipyardBusyView/BuildingBusyView(Clone)/speedButton");
		Assert.True(Game.ServerSaw("cmd=speed.create planetId=planet-jbships"));
		// The 5 Corvettes already owned plus the 2 finished by the speed-up make 7.
		Assert.Contains("Corvette\n7", Game.Screen());
		Game.Type("FleetWindow/buildView/prefab(Clone)/buildAmountInput", "1");
		Tap("FleetWindow/buildView/prefab(Clone)/buildButton");
		// Cancel asks for confirmation first. Only the alert's yes sends cancelProduction, after
		// which the shipyard has no status.
		Tap("FleetWindow/shipyardBusyView/BuildingBusyView(Clone)/cancelButton");
		Tap("AlertWindow/yesButton");
		Assert.True(Game.ServerSaw("cmd=cancelProduction planetId=planet-jbships buildingType=ShipYard"));
		Assert.Null(SpaceClient.planet.GetBuilding(Building.Type.ShipYard).status);
	}
}

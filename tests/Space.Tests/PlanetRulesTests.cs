/*
 * Loads a small codex and a one-planet JSON, then checks how Planet reads research levels, summed
 * bonuses and requirements. LoadPlanet resets the game and fills Codex.instance before it builds
 * the planet, whose level and bonus info the asserts read from that codex. Requirements wraps a
 * JSON array under "rq" so that JSONWrapper.Get can fill a requirement list.
 */
using System.Collections.Generic;
using Xunit;

/// <summary>Bonuses, requirements and research as a planet reads them from the codex.</summary>
public class PlanetRulesTests {
	static Planet LoadPlanet () {
		Game.Start();
		Codex.instance.PopulateFromJSON(new JSONWrapper(@"{
			""research"": [{""_id"": ""Weapons"", ""l"": [{""t"": 10, ""bs"": [{""t"": ""sdb"", ""a"": 0.1}]}, {""t"": 20, ""bs"": [{""t"": ""sdb"", ""a"": 0.2}]}]}],
			""buildings"": [{""_id"": ""ResearchCenter"", ""l"": [{""t"": 1, ""bs"": [{""t"": ""sdb"", ""a"": 0.05}, {""t"": ""rb"", ""a"": 0.5}]}]}]}"));
		Planet planet = new Planet();
		planet.PopulateFromJSON(new JSONWrapper(@"{""_id"": ""p1"", ""o"": ""me"",
			""b"": {""ResearchCenter"": {""t"": ""ResearchCenter"", ""l"": 0}},
			""re"": {""Weapons"": {""t"": ""Weapons"", ""l"": 1}}}"));
		return planet;
	}

	static List<Requirement> Requirements (string json) {
		List<Requirement> list = new List<Requirement>();
		new JSONWrapper("{\"rq\": " + json + "}").Get("rq", ref list);
		return list;
	}

	[Fact]
	public void ResearchLevelAndBonusesComeFromTheCodex () {
		Planet planet = LoadPlanet();
		Research weapons = planet.GetResearch(Research.Type.Weapons);
		Assert.Equal(1, weapons.level);
		// Levels count from 0, so level 1 is the second codex entry. Its bonus is 0.2, and no
		// third entry means no next level.
		Assert.Equal(0.2f, weapons.levelInfo.bonus[0].amount);
		Assert.Null(weapons.nextLevelInfo);
		Assert.Null(planet.GetResearch(Research.Type.Armor));
		// Bonuses of one code add up over buildings and research; other codes count nothing.
		Assert.Equal(0.25f, planet.GetBonus("sdb"), 5);
		Assert.Equal(0.5f, planet.GetBonus("rb"), 5);
		Assert.Equal(0f, planet.GetBonus("ssb"));
		// A planet read without "botBan" is not banned.
		Assert.False(planet.IsBotBanned());
	}

	[Fact]
	public void RequirementsCheckResearchBuildingsAndElite () {
		Planet planet = LoadPlanet();
		Assert.True(planet.HasRequirements(Requirements(@"[{""t"": ""r"", ""id"": ""Weapons"", ""l"": 1}, {""t"": ""u"", ""id"": ""ResearchCenter"", ""l"": 0}]")));
		Assert.False(planet.HasRequirements(Requirements(@"[{""t"": ""r"", ""id"": ""Weapons"", ""l"": 2}]")));
		Assert.False(planet.HasRequirements(Requirements(@"[{""t"": ""r"", ""id"": ""Armor"", ""l"": 0}]")));
		Assert.False(planet.HasRequirements(Requirements(@"[{""t"": ""u"", ""id"": ""ResearchCenter"", ""l"": 1}]")));
		// The planet JSON gives no elite status, so an "e" requirement fails whatever its id and
		// level.
		Assert.False(planet.HasRequirements(Requirements(@"[{""t"": ""e"", ""id"": """", ""l"": 0}]")));
		Assert.Equal("Weapons", Requirements(@"[{""t"": ""r"", ""id"": ""Weapons"", ""l"": 1}]")[0].target);
	}
}

/*
 * Drives the client through the Game and EngineHost helpers and checks client rules by reading its
 * state and the shared server log. PlanetRequests counts planet commands in that log, and PingsAt
 * uses it to measure the pings sent during one simulated second at a chosen server time. Most
 * tests boot a named player first. The codex and storage tests instead start the engine bare and
 * feed the client their own requests or JSON.
 */
using System;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The client's rules: pings, commander exp, replies, the stored planet and storage caps.</summary>
public class RulesTests {
	static int PlanetRequests () {
		// The trailing space in "cmd=planet " keeps longer command names that begin with "planet"
		// out of the count. The lock is taken on the log list itself while it is searched.
		lock (Game.serverLog) { return Game.serverLog.FindAll(line => line.Contains("cmd=planet ")).Count; }
	}

	/// <summary>Sets the client's server clock to that date, runs a second of frames and counts the pings sent.</summary>
	static int PingsAt (int sec) {
		// Only the difference between the counts before and after the wait is returned, so
		// requests from earlier frames never count.
		int before = PlanetRequests();
		SpaceClient.serverTime = new MongoDate(sec);
		SpaceClient.localTime = DateTime.Now;
		Game.Wait(1f);
		return PlanetRequests() - before;
	}

	[Fact]
	public void ScheduledPingsCloserThanTwoSecondsMergeIntoTheLaterAndPastOnesAreDropped () {
		Game.Boot("JrPings");
		int now = SpaceClient.serverTime.sec;
		SpaceClientManager.SchedulePing(new MongoDate(now - 5));
		SpaceClientManager.SchedulePing(new MongoDate(now + 100));
		SpaceClientManager.SchedulePing(new MongoDate(now + 101));
		SpaceClientManager.SchedulePing(new MongoDate(now + 103));
		Assert.Equal(0, PingsAt(now + 100));
		Assert.Equal(1, PingsAt(now + 101));
		Assert.Equal(0, PingsAt(now + 102));
		Assert.Equal(1, PingsAt(now + 103));
	}

	[Fact]
	public void DefenseExpSpendingStaysWithinAvailableAndConfirmedAndOutlivesAReply () {
		Game.Boot("JrCommander");
		Game.Open("flagShipButton", "FlagShipWindow");
		Game.TapTab("Captain");
		Game.Settle();
		Commander commanders = SpaceClient.planet.commanders;
		// Both counters start at 5 for this player, so at most five of the six taps below can take
		// effect.
		Assert.Equal(5, commanders.defenseExp);
		Assert.Equal(5, commanders.availiableExp);
		// The sixth point is not there to spend.
		for (int i = 0; i < 6; i++) {
			Game.Tap("FlagShipWindow/commanderView/giveDefenseButton");
		}
		Assert.Equal(10, commanders.defenseExp);
		Assert.Equal(0, commanders.availiableExp);
		// The reply still has the server's 5 and 5; the pending spending is laid on it again.
		Assert.Null(Game.Send(new PlanetRequest()));
		Assert.True(Game.ServerSaw("updateExpSpendDefense=10"));
		// The reply may put a new Commander on the planet, so the reference is read again before
		// checking it.
		commanders = SpaceClient.planet.commanders;
		Assert.Equal(10, commanders.defenseExp);
		Assert.Equal(0, commanders.availiableExp);
		// Taking points back stops at what the server confirmed.
		SpaceClient.IncrementSpendExpDefense(-7);
		Assert.Equal(5, commanders.defenseExp);
		Assert.Equal(5, commanders.availiableExp);
	}

	[Fact]
	public void ReplyToTheSignOutRequestDoesNotBringThePlanetBack () {
		Game.Boot("JrLogout");
		// A commander and a colour are chosen before signing out so the test can check later that
		// neither is sent with the next sign-in.
		SpaceClient.SetDefenseCommander();
		SpaceClient.UpdatePlayerColour(Color.red);
		int before = PlanetRequests();
		SpaceClient.Logout();
		Game.Wait(1f);
		// Exactly one planet request goes out in the second after Logout, and the asserts after it
		// check that its reply does not restore the player.
		Assert.Equal(before + 1, PlanetRequests());
		Assert.False(SpaceClient.isLoggedIn);
		Assert.Null(SpaceClient.planet.owner);
		Assert.Null(SpaceClient.user._id);
		Assert.Equal("", PlayerPrefs.GetString("SpaceClient_lastPlanetJson", ""));
		// The commander and colour picked before signing out are not sent for the next sign-in.
		lock (Game.serverLog) { Game.serverLog.Clear(); }
		Assert.Null(Game.Send(new LoginRequest("JrLogout", "pw-JrLogout")));
		Assert.False(Game.ServerSaw("updateCommander") || Game.ServerSaw("updateColour"));
		Assert.Equal(0, SpaceClient.planet.commanders.active);
	}

	[Fact]
	public void CodexIsReadOnlyFromAReplyWithANewerVersion () {
		// The engine is started without a signed-in player, so the codex comes only from these two
		// replies.
		Game.Start();
		SpaceClient.Init();
		int updates = 0, replies = 0;
		Action counted = () => updates++;
		// The handler is removed in the finally block so later tests do not keep counting updates.
		Codex.OnUpdate += counted;
		try {
			// Both requests go out with a fresh install's version 1, so both replies carry the codex.
			SpaceClient.Send(new PlanetRequest(), (request, error) => replies++);
			SpaceClient.Send(new PlanetRequest(), (request, error) => replies++);
			// Both requests are sent before either reply arrives. RunUntil gives up after 30 s and
			// returns false if both replies have not come back by then.
			Assert.True(EngineHost.RunUntil(() => replies == 2, 30f));
		} finally {
			Codex.OnUpdate -= counted;
		}
		// Both replies carry version 3, but only the first one is read, so OnUpdate fires once.
		Assert.Equal(3, SpaceClient.codexVersion);
		Assert.Equal(1, updates);
	}

	[Fact]
	public void StoredPlanetIsReadBackOnTheNextStart () {
		// The non-ASCII name checks that the stored planet survives a round trip through storage.
		Game.Boot("JrZoë");
		Planet planet = SpaceClient.planet;
		Game.Relaunch();
		SpaceClient.Init();
		// NotSame proves that Init built a new Planet from storage rather than keeping the old
		// object.
		Assert.NotSame(planet, SpaceClient.planet);
		// The owner is stored in lower case, while the user's name keeps its original case.
		Assert.Equal("jrzoë", (string)SpaceClient.planet.owner);
		Assert.Equal("JrZoë", SpaceClient.user.username);
		Assert.Equal(planet.fleets[0].end.sec, SpaceClient.planet.fleets[0].end.sec);
		Assert.Equal(planet.shield.sec, SpaceClient.planet.shield.sec);
		Assert.Equal(planet.colour, SpaceClient.planet.colour);
		Assert.Equal(planet.GetBuilding(Building.Type.TitaniumMine).level, SpaceClient.planet.GetBuilding(Building.Type.TitaniumMine).level);
		Assert.Equal(planet.commanders.attackExp, SpaceClient.planet.commanders.attackExp);
	}

	[Fact]
	public void ResourcesGrowUpToTheCapAndAStoreOverItKeepsItsAmount () {
		Game.Start();
		// The caps are 1000 for metal and gas and 2000 for crystal. Metal and gas each produce
		// 1000, and crystal produces nothing.
		Codex.instance.PopulateFromJSON(new JSONWrapper(@"{""STORAGE_BASE_METAL"": 1000, ""STORAGE_BASE_GAS"": 1000, ""STORAGE_BASE_CRYSTAL"": 2000,
			""DEFAULT_METAL_PRODUCTION"": 1000, ""DEFAULT_GAS_PRODUCTION"": 1000, ""DEFAULT_CRYSTAL_PRODUCTION"": 0}"));
		Planet planet = new Planet();
		// Metal starts 10 below its cap, gas starts 200 above its cap, and crystal starts at 5.
		planet.PopulateFromJSON(new JSONWrapper(@"{""_id"": ""p1"", ""o"": ""me"", ""r"": {""m"": 990, ""g"": 1200, ""c"": 5}}"));
		// Real time has to pass before resources are read so that production can add to them.
		Thread.Sleep(100);
		ResourceCollection resources = planet.resources;
		// Metal grows from 990 and is expected at 999. Gas keeps its 1200 even though that is over
		// the cap. Crystal has no production and stays at 5.
		Assert.Equal(999f, resources.metal);
		Assert.Equal(1200f, resources.gas);
		Assert.Equal(5f, resources.crystal);
	}
}

/*
 * Checks what starting up shows: with no player, the game and planet views open under the sign-in
 * window; with a named player, the client fetches that player's planet.
 */
using UnityEngine;
using Xunit;

public class StartTests {
	[Fact]
	public void FirstStartOpensPlanetViewAndSignIn () {
		Game.Boot();
		string screen = Game.Screen();
		Assert.Contains("== GameWindow", screen);
		Assert.Contains("== PlanetWindow", screen);
		Assert.Contains("== UsernameWindow", screen);
		// The start-up window is gone once booting ends.
		Assert.Null(Game.Find("InitWindow"));
	}

	[Fact]
	public void SignedInStartReconnectsAndFetchesPlanet () {
		Game.Boot("Rigel");
		Assert.True(Game.ServerSaw("cmd=planet username=rigel"));
		Assert.Null(Game.Find("UsernameWindow"));
		Assert.Equal("rigel", (string)SpaceClient.planet.owner);
	}
}

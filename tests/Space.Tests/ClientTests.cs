/*
 * Registers a commander and checks that the signed-in user owns the starter planet, which has
 * buildings. It then stores a wrong user key, so the next planet request fails with no-such-user
 * and signs the client out.
 */
using System;
using UnityEngine;
using Xunit;

public class ClientTests {
	[Fact]
	public void RegisterGetsPlanetAndWrongKeySignsOut () {
		Game.Start();
		SpaceClient.Init();
		Assert.Null(Game.Send(new RegisterRequest("Vega", "secret")));
		Assert.True(SpaceClient.isLoggedIn);
		// The id is the commander name in lower case, so "Vega" is stored as "vega".
		Assert.Equal("vega", (string)SpaceClient.user._id);
		Assert.Equal((string)SpaceClient.user._id, (string)SpaceClient.planet.owner);
		Assert.NotEmpty(SpaceClient.planet.buildings);

		PlayerPrefs.SetString("SpaceClient_userKey", "wrong");
		bool loggedOut = false;
		Action onLogout = () => loggedOut = true;
		SpaceClient.OnLogout += onLogout;
		try {
			ClientError error = Game.Send(new PlanetRequest());
			Assert.Equal(SpaceClient.ERROR_CODE_NO_SUCH_USER, error.code);
			Assert.True(loggedOut);
			Assert.False(SpaceClient.isLoggedIn);
		} finally {
			// Removing the handler in finally stops the static OnLogout event from keeping this
			// test's handler after a failed assert.
			SpaceClient.OnLogout -= onLogout;
		}
	}
}

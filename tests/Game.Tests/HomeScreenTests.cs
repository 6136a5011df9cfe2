using System;
using Xunit;

[Collection("Game")]
public class HomeScreenTests
{
	[Fact]
	public void TheStartLogsInAGuestCreatesTheProfileOnceAndShowsTheDashboard()
	{
		TestGame.NewServer();
		string device = "home-" + Guid.NewGuid();
		TestGame.Start(device);
		string shown = TestGame.Shown();
		Assert.Contains("panel home_panel", shown);
		Assert.Contains("NO ACTIVE CHALLENGES", shown.ToUpper());
		Assert.Equal("guest", PlayblazerManager.USER_LOGIN_MODE);
		Assert.True(PlayblazerManager.GetInstance().IsNewUser());

		TestGame.Start(device);
		Assert.False(PlayblazerManager.GetInstance().IsNewUser());
	}
}

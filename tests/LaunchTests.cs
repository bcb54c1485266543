/*
 * Checks the first frames after launch without StartGame: screen size, the logged AppsFlyer id,
 * looping crowd music, the login prompt and three of three claims, then that starting hides the
 * play panel. A launch that goes offline first shows the connectivity error page and no play
 * panel.
 */
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void LaunchShowsTheLoginTheClaimsAndTheHudThatStays()
	{
		string log = Do("wait 0.1");
		Assert.Equal((800, 1280), (Screen.width, Screen.height));
		Assert.Contains("AppsFlyerId = " + AppsFlyer.getAppsFlyerId(), log);
		Assert.NotEqual(string.Empty, AppsFlyer.getAppsFlyerId());
		AudioSource music = scene.Get<Sounds>().GetComponent<AudioSource>();
		Assert.Equal(("AudienceBackground", true), (music.clip.name, music.loop));
		Assert.Equal("Login / Sign In", GM.MailIDShown.text);
		Assert.Equal("Claims Left 3 / 3", GM.ClaimLabel.text);

		Do("GameManager.StartGame", "wait 1");
		Assert.False(GM.PlayPanel.activeSelf);
		Assert.True(GM.HUD.activeInHierarchy);
		Assert.True(GM.AllButtons[0].enabled);
	}

	[Fact]
	public void OfflineLaunchShowsTheConnectivityErrorAndNoPlayPanel()
	{
		// "offline" comes before the first wait, so the launch check already sees no connection.
		Do("offline", "wait 0.1");
		Assert.Equal("Internet Connectivity Error", API.ErrorMsg.text);
		Assert.True(API.InternetErrorPage.activeSelf);
		Assert.False(GM.PlayPanel.activeSelf);
	}
}

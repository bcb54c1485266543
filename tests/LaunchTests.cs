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
		Do("offline", "wait 0.1");
		Assert.Equal("Internet Connectivity Error", API.ErrorMsg.text);
		Assert.True(API.InternetErrorPage.activeSelf);
		Assert.False(GM.PlayPanel.activeSelf);
	}

	[Fact]
	public void DataStorageRestoresTheLoginIntoEmptySettings()
	{
		Do("wait 0.1");
		Assert.False(GM.DS.Load());
		PlayerPrefs.SetInt("LoggedUser", 1);
		PlayerPrefs.SetInt("Claims", 2);
		PlayerPrefs.SetString("Email", "keeper@example.com");
		GM.DS.Save();
		PlayerPrefs.DeleteAll();

		Assert.True(GM.DS.Load());
		Assert.Equal((1, 2, "keeper@example.com"), (PlayerPrefs.GetInt("LoggedUser"), PlayerPrefs.GetInt("Claims"), PlayerPrefs.GetString("Email")));
	}
}

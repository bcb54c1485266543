/*
 * xUnit scenarios that drive a started match through scripted steps and check the win panel, the
 * double-or-nothing flow, the ad offers, the share panel and the outbound links. Each step list
 * goes to Do and the returned log text is searched, while UI fields and PlayerPrefs are read
 * directly. Goal, Save and waits are chained so that timing rules can be pinned with concrete
 * delays.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
	public GameplayTests()
	{
		StartGame();
	}

	/// <summary>
	/// Picks the upper-left dive, then fakes the ball touching the net, and joins both logs so a
	/// caller can search either part.
	/// </summary>
	string Goal() => Do("GoalieStrategy.UpperLeft") + Log(() => scene.ball.SendMessage("OnCollisionEnter", new Collision(scene.net)));

	[Fact]
	public void AGoalGivesTheCornersBackWhenTheBallResetsAndASaveWins()
	{
		Assert.Contains("plays Missed", Goal());
		// At 3.3 seconds after the goal a corner still refuses taps; 0.2 seconds later, at 3.5,
		// the first button is enabled again.
		Assert.Contains("can't be tapped", Do("wait 3.3", "GoalieStrategy.UpperLeft"));
		Do("wait 0.2");
		Assert.True(GM.AllButtons[0].enabled);
		// The score stays empty after a goal and shows "1" only after the first save.
		Assert.Equal(string.Empty, GM.Score.text);

		Save();
		Assert.True(GM.WinPanel.activeSelf);
		Assert.Equal(("You Win 15 Bits", "1"), (GM.WinLabel.text, GM.Score.text));
		Assert.False(GM.AllButtons[0].enabled);
	}

	[Fact]
	public void DoubleOrNothingDoublesOnASaveAndAGoalClearsItAndTheStreak()
	{
		// The first save and DoubleRetry open the double-or-nothing panel, so the next save pays
		// 15 doubled to 30 and shows "x 2".
		Save();
		Do("GameManager.DoubleRetry");
		Assert.True(GM.DoubleORNothingPanel.activeSelf);
		Save();
		Assert.Equal(("You Win 30 Bits", "x 2", "3"), (GM.WinLabel.text, GM.multiplyer.text, GM.Score.text));
		Assert.False(GM.ClaimAgainBtn.activeSelf);

		Do("GameManager.DoubleRetry");
		Goal();
		// A goal while doubling resets the DoubleORNothing pref to 0 and closes the panel; after
		// the 3.6 second wait, the next save pays the plain 15 with no multiplier.
		Assert.Equal(0, PlayerPrefs.GetInt("DoubleORNothing"));
		Assert.False(GM.DoubleORNothingPanel.activeSelf);
		Do("wait 3.6");
		Save();
		Assert.Equal(("You Win 15 Bits", string.Empty, "4"), (GM.WinLabel.text, GM.multiplyer.text, GM.Score.text));
	}

	[Fact]
	public void AWinShowsAnInterstitialThenAVideoOfferAndAdStartSaves()
	{
		// Only the first win logs an interstitial; the win after DoubleRetry offers the video
		// object instead and hides both claim buttons.
		Assert.Contains("interstitial", Save());
		Do("GameManager.DoubleRetry");
		Assert.DoesNotContain("interstitial", Save());
		Assert.True(GM.VidObj.activeSelf);
		Assert.False(GM.ClaimBtn.activeSelf || GM.ClaimAgainBtn.activeSelf);
		Do("GameManager.ActiveClaimBtns");
		Assert.False(GM.VidObj.activeSelf);
		Assert.True(GM.ClaimBtn.activeSelf);

		// AdStart stores today's UTC day, a time of day within the 86400 seconds of a day and an
		// in-game timer of 0, and writes both data files under persistentDataPath.
		Do("GameManager.AdStart true");
		Assert.Equal(DateTime.UtcNow.Day, PlayerPrefs.GetInt("lastDay"));
		Assert.InRange(PlayerPrefs.GetFloat("lastTime", -1), 0, 86400);
		Assert.Equal(0, PlayerPrefs.GetFloat("lastInGameTimer", -1));
		Assert.True(File.Exists(Application.persistentDataPath + "/ClaimsData.dat"));
		Assert.True(File.Exists(Application.persistentDataPath + "/TimerData.dat"));
	}

	[Fact]
	public void WithNoVideoEveryWinShowsAnInterstitial()
	{
		// With no rewarded video, none of the three wins can offer one, so the log holds exactly
		// three interstitials.
		Supersonic.Agent.rewardedVideoAvailable = false;
		string log = Save() + Do("GameManager.DoubleRetry") + Save() + Do("GameManager.DoubleRetry") + Save();
		Assert.Equal(3, Regex.Matches(log, "interstitial").Count);
		Assert.False(GM.VidObj.activeSelf);
	}

	[Fact]
	public void SharingOpensFromTheHudOrTheRanksAndGoesBack()
	{
		Do("GameManager.ShareWithFriends");
		Assert.True(GM.SharePanel.activeSelf);
		Assert.False(GM.HUD.activeInHierarchy);
		Assert.Contains("Facebook app request", Do("GameManager.AppRequest"));
		// The 0.1 second wait is part of the same call, so the Twitter post line lands in the
		// returned log.
		Assert.Matches("Twitter post: .* with Icon", Do("GameManager.PostScreehShot", "wait 0.1"));
		Do("GameManager.CloseShareWithFriends");
		Assert.False(GM.SharePanel.activeSelf);
		Assert.True(GM.HUD.activeInHierarchy);

		// When opened from the ranks, closing the share panel brings the ranking back and keeps
		// the HUD hidden.
		Do("GameManager.OpenRanks", "GameManager.ShareWithFriends_FromRanks");
		Assert.False(GM.WorldRankingPanel.activeSelf);
		Do("GameManager.CloseShareWithFriends");
		Assert.True(GM.WorldRankingPanel.activeSelf);
		Assert.False(GM.HUD.activeInHierarchy);
	}

	[Fact]
	public void TheLinksOpenTheLatestVersionAndTheBitsShop()
	{
		// Both links must log an https open, which makes two matches.
		Assert.Equal(2, Regex.Matches(Do("GameManager.OpenLatestVersionOFGame", "GameManager.BuyWithBits"), "Application opens https://").Count);
	}
}

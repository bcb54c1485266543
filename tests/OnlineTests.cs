/*
 * Exercises login, claims, the claim cooldown, the world ranking, pause and resume, restarts and
 * server refusals against the server fixture. Each test sets fields on server (cooldown,
 * blacklist, maintenance, version) before acting. Login runs the whole mail dialog, and Claim
 * presses ClaimNow; both wait 0.5 seconds so the server reply is handled before asserts run.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
	const string Mail = "keeper@example.com";

	public OnlineTests()
	{
		StartGame();
	}

	string Login(string mail = Mail) => Do("APIs_WorkFlow.LoginUser_NoPay", "type " + mail, "APIs_WorkFlow.CheckID", "APIs_WorkFlow.Ok", "wait 0.5");

	string Claim() => Do("GameManager.ClaimNow", "wait 0.5");

	[Fact]
	public void LoginWithoutAClaimChecksTheMailAndShowsIt()
	{
		// A mail with no dot after the @ gets the cross texture, a disabled OK button and "Invalid
		// Details".
		Do("APIs_WorkFlow.LoginUser_NoPay", "type keeper@example", "APIs_WorkFlow.CheckID");
		Assert.Equal((API.cross, false, "Invalid Details"), (API.Check.mainTexture, API.OKBtn.enabled, API.ErrorMsg.text));
		Do("APIs_WorkFlow.Cancel");
		Assert.False(API.InputPanel.activeSelf);
		Assert.True(GM.HUD.activeInHierarchy);

		Do("APIs_WorkFlow.LoginUser_NoPay", "type " + Mail, "APIs_WorkFlow.CheckID");
		Assert.Equal((API.tick, true), (API.Check.mainTexture, API.OKBtn.enabled));
		Do("APIs_WorkFlow.Ok", "wait 0.5");
		Assert.Equal((Mail, 1), (GM.MailIDShown.text, PlayerPrefs.GetInt("LoggedUser")));
		Assert.True(GM.NumberLogo.activeSelf);
		Assert.True(GM.HUD.activeInHierarchy);
	}

	[Fact]
	public void AWinIsClaimedThroughTheLoginThenLoggedIn()
	{
		// Claiming a win while logged out opens the mail input first; after OK the 15 Bits go to
		// that mail and the claims drop from 3 to 2.
		Save();
		Do("GameManager.ClaimNow");
		Assert.True(API.InputPanel.activeSelf);
		Do("type " + Mail, "APIs_WorkFlow.CheckID", "APIs_WorkFlow.Ok", "wait 0.5");
		Assert.True(GM.ClaimedPanel.activeSelf);
		Assert.Equal("15 Bits trasnfered to \n" + Mail, API.MessagemailID.text);
		Do("GameManager.ClaimOK");
		Assert.Equal(("Claims Left 2 / 3", Mail), (GM.ClaimLabel.text, GM.MailIDShown.text));

		// The 3.2 second wait lets the ball reset before the next save.
		Do("wait 3.2");
		Save();
		Claim();
		Assert.Equal("15 Bits trasnfered to \n" + Mail, API.MessagemailID.text);
		Do("GameManager.ClaimOK");
		Assert.Equal("Claims Left 1 / 3", GM.ClaimLabel.text);
	}

	[Fact]
	public void OutOfClaimsTheComeBackTimerRunsAndTheClaimsComeBack()
	{
		// With a 3 second cooldown, three claims use up all 3, and the timer text reads between 00
		// : 01 and 00 : 03 depending on how much of it has passed.
		server.cooldown = 3;
		Login();
		Save();
		Claim();
		Claim();
		Claim();
		Do("GameManager.ClaimOK");
		Assert.True(GM.ComeBackPanel.activeInHierarchy);
		Assert.False(GM.HUD.activeInHierarchy);
		Assert.Matches("^ 00 : 0[1-3]$", GM.BackEndtimer.text);

		// A pause and resume schedules exactly one notification, due in 1 to 3 seconds, and the
		// come-back panel stays up.
		Do("pause", "resume", "wait 0.5");
		var notification = Assert.Single(SA_Singleton<AndroidNotificationManager>.Instance.scheduled);
		Assert.InRange(notification.seconds, 1, 3);
		Assert.True(GM.ComeBackPanel.activeInHierarchy);

		// After 3 more seconds the cooldown has run out, so the HUD returns with between 1 and 3
		// claims left.
		Do("wait 3");
		Assert.False(GM.ComeBackPanel.activeInHierarchy);
		Assert.True(GM.HUD.activeInHierarchy);
		Assert.Matches("^Claims Left [1-3] / 3$", GM.ClaimLabel.text);
	}

	[Fact]
	public void TheWorldRankingShowsThePlayersFiguresOrTheServersError()
	{
		// Without a login, the ranking request shows the server's "Unknown user" message on the
		// claimed panel.
		Do("APIs_WorkFlow.RunAPI_Ranking", "wait 0.5");
		Assert.True(GM.ClaimedPanel.activeSelf);
		Assert.Contains("Unknown user", API.MessagemailID.text);

		Do("GameManager.ClaimOK");
		// The striker claims 15 Bits and then the keeper logs in, so the keeper reads 0 today, 0
		// all time and position 2, behind the striker's 15.
		Login("striker+1@example.com");
		Save();
		Claim();
		Login("keeper+1@example.com");
		Do("GameManager.ClaimOK", "APIs_WorkFlow.RunAPI_Ranking", "wait 0.5");
		Assert.True(GM.WorldRankingPanel.activeSelf);
		Assert.Equal(("0", "0", "2"), (API.earnedToday.text, API.earnedAllTime.text, API.PlayerPosition.text));
		Assert.Equal(("1", "striker+1@example.com", "15"), (API.OtherPlayersNumb[0].text, API.OtherPlayersName[0].text, API.OtherPlayersAmount[0].text));
		Assert.Equal("keeper+1@example.com", API.OtherPlayersName[1].text);

		Do("GameManager.CloseRanks");
		Assert.False(GM.WorldRankingPanel.activeSelf);
		Assert.True(GM.HUD.activeInHierarchy);
	}

	[Fact]
	public void OnResumeTheVersionIsCheckedAndTheLoginReloaded()
	{
		Login();
		Assert.Contains("Supersonic paused", Do("pause"));
		Assert.True(File.Exists(Application.persistentDataPath + "/ClaimsData.dat"));
		// The Email pref is cleared before resuming, so the mail shown after resume cannot come
		// from that pref.
		PlayerPrefs.SetString("Email", string.Empty);
		Assert.Contains("Version WWW OK", Do("resume", "wait 0.5"));
		Assert.Equal(Mail, GM.MailIDShown.text);
		Assert.False(API.NewVersion.activeSelf);

		// A server version of "2" makes the next resume show the new-version panel.
		server.version = "2";
		Do("pause", "resume", "wait 0.5");
		Assert.True(API.NewVersion.activeSelf);

		// Quitting writes ClaimsData.dat again after it has been deleted.
		File.Delete(Application.persistentDataPath + "/ClaimsData.dat");
		Do("quit");
		Assert.True(File.Exists(Application.persistentDataPath + "/ClaimsData.dat"));
	}

	[Fact]
	public void TheLoginIsKeptAcrossARestart()
	{
		Login();
		Save();
		Claim();
		Do("GameManager.ClaimOK", "quit");
		// All prefs are wiped and a new scene is built, so LoggedUser 1, Claims 1 and the mail
		// must be restored at startup, and the label then reads 2 of 3.
		PlayerPrefs.DeleteAll();

		scene = new Scene(server.BaseAPI);
		Do("wait 0.5");
		Assert.Equal((1, 1, Mail), (PlayerPrefs.GetInt("LoggedUser"), PlayerPrefs.GetInt("Claims"), PlayerPrefs.GetString("Email")));
		Assert.Equal(Mail, GM.MailIDShown.text);
		Assert.Equal("Claims Left 2 / 3", GM.ClaimLabel.text);
	}

	[Fact]
	public void TheServerRefusesABlacklistedUserAndLoginsDuringMaintenance()
	{
		// A blacklisted mail is refused at login with "Payments Disbaled!" and stays logged out;
		// maintenance then refuses a different mail as well.
		server.blacklist.Add(Mail);
		Login();
		Assert.Equal("Payments Disbaled!", API.ErrorMsg.text);
		Assert.Equal(0, PlayerPrefs.GetInt("LoggedUser"));

		server.maintenance = true;
		Login("striker@example.com");
		Assert.Equal("System Under Maintenance!", API.ErrorMsg.text);
		Assert.Equal(0, PlayerPrefs.GetInt("LoggedUser"));
	}

	[Fact]
	public void ARefusedPaymentShowsTheServersError()
	{
		Login();
		// The mail is blacklisted only after login, so the refusal arrives at the claim instead.
		server.blacklist.Add(Mail);
		Save();
		Claim();
		Assert.True(GM.ClaimedPanel.activeSelf);
		Assert.Equal("Payments are disabled for this user", API.MessagemailID.text);
	}

	[Fact]
	public void ANetworkFailureFailsTheLogin()
	{
		// Disposing the server makes the login request fail, and the claimed panel shows the
		// failure prefix.
		server.Dispose();
		Login();
		Assert.True(GM.ClaimedPanel.activeSelf);
		Assert.StartsWith("Failed to Process! \n", API.MessagemailID.text);
		Assert.Equal(0, PlayerPrefs.GetInt("LoggedUser"));
	}

	[Fact]
	public void AWinIsFifteenBitsUntilTheServersSpecArrives()
	{
		// A win is worth 15 until the random-values reply arrives; after that it is one of 10, 50
		// or 100.
		Assert.Equal(15, APIs_WorkFlow.getWinValue());
		Do("APIs_WorkFlow.RunAPI_RandomValues", "wait 0.5");
		Assert.Contains(APIs_WorkFlow.getWinValue(), new[] { 10, 50, 100 });
	}

	[Theory]
	[InlineData("", false)]
	[InlineData("keeper @example.com", false)]
	[InlineData("keeper.example.com", false)]
	[InlineData("@example.com", false)]
	[InlineData("keeper@.com", false)]
	[InlineData("keeper@example.c", false)]
	[InlineData("k@e.co", true)]
	public void TheMailRules(string mail, bool valid)
	{
		Do("APIs_WorkFlow.LoginUser_NoPay", "type " + mail, "APIs_WorkFlow.CheckID");
		Assert.Equal(valid, API.OKBtn.enabled);
		Assert.Equal(valid ? string.Empty : "Invalid Details", API.ErrorMsg.text);
	}
}

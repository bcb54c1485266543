/*
 * Runs the penalty game's screen flow: which panel shows, the score, a three-claim limit, a
 * come-back countdown and when ads appear. PlayerPrefs keys act as shared state: "Claims" (0 to
 * 3), "NotifSent", "TimeRemaining", "DoubleORNothing" and "LoggedUser". Start and
 * OnApplicationPause start API requests, and ResumeStartProcedure, FixedUpdateReturn and
 * AfterResume_VersionInfo continue those flows. LastActivePanel records the panel to bring back
 * after a resume. Three claims hide the HUD behind ComeBackPanel, start its countdown and schedule
 * a local notification. Fewer than three claims keep the HUD live and show the claim markers.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	
	public UILabel Score;
	public UILabel multiplyer;
	public UIButton[] AllButtons;
	public GameObject HUD,PlayPanel, HighestPriorityPanel, WinPanel, SharePanel, ComeBackPanel, ClaimedPanel;
	public UITexture[] ClaimTexts;
	public UILabel ClaimLabel;
	int score;
    public UILabel WinLabel;
	public GameObject ClaimAgainBtn, DoubleORNothingPanel;
	public UILabel BackEndtimer;
	float TimerStart;
	/// <summary>
	/// The wait in seconds: 1800 is 30 minutes. FixedUpdate counts it down, and it is overwritten
	/// from the stored "TimeRemaining".
	/// </summary>
	float TotalComeBackTime = 1800;
	/// <summary>
	/// Static flag that FixedUpdate consumes once, on its next tick, to record a timestamp and
	/// save.
	/// </summary>
	public static bool AdStart = false;
	public AndroidAdMobBannerInterstitial Admob_INT;
	public ShowRewardedVideoScript Video;
	public GameObject VidObj;
	public GoalieStrategy GS;
	public bool GoToStart = false;
	public UILabel MailIDShown;
	public bool ReturnToUpdate = false;
	public GameObject NumberLogo;
	public UIButton OfferButton;
	/// <summary>
	/// Counters read only by AdsStrategy to space interstitials and rewarded videos.
	/// </summary>
	int INT_kickCounter, Vid_kickCounter;
	public GameObject ClaimBtn;
	/// <summary>
	/// True while a rewarded video is offered. ResetHud checks it so the buttons stay off during
	/// the offer.
	/// </summary>
	bool VideoTime;
	public GameObject InputPanel;
	public APIs_WorkFlow API;
	public bool Losed;
	public GameObject WorldRankingPanel;
	public Texture2D Icon;

	int r;
	public DataStorage DS;
	public bool UpdatedFromAPI;
	public bool RunResume = true;
	public bool FromResume = false;
	public GameObject LastActivePanel;

	void Start() { 
		HighestPriorityPanel.SetActive(false);//will activate by function
		HUD.SetActive(false);//will be activate by function)
		// When online with saved data, the check-user request starts, but execution still falls
		// through to UserDetails below. When offline, the play panel hides and the method returns
		// before UserDetails.
		if (API.InternetAccess () && DS.Load()) {
			#region ReloadTimer
			UpdatedFromAPI = false;
			GoToStart = true;
			API.RunAPI_CheckUser ();
			#endregion
		} 
		else if(!API.InternetAccess()){
			PlayPanel.SetActive(false);
			return;
		}

		LastActivePanel = PlayPanel;
		UserDetails ();
		}

	/// <summary>
	/// Rebuilds the screen after start-up checks. At three claims it opens ComeBackPanel and seeds
	/// the countdown from the cached "TimeRemaining", but a cached value of zero or less brings
	/// back PlayPanel instead.
	/// </summary>
	public void ResumeStartProcedure()
	{
		GoToStart = false;
		LastActivePanel = PlayPanel;
		UserDetails();
		if(PlayerPrefs.GetInt( "Claims" ,0)==3)
		{
			ComeBackPanel.SetActive(true);
			// Expects "TimeRemaining" to hold a numeric string.
			float CachedTime = float.Parse(PlayerPrefs.GetString("TimeRemaining"));
			if(CachedTime <= 0)
				PlayPanel.SetActive(true);
			else{
				TotalComeBackTime = CachedTime;
				Debug.Log("ComeBackNow.."+TotalComeBackTime);}
		}
		CheckClaims(PlayerPrefs.GetInt( "Claims" ,0));
	}
	
	void FixedUpdate () { 
		
		if(AdStart)
		{
			AdStart = false;
			// Seconds since UTC midnight, e.g. 13:05:20 gives 13*3600 + 5*60 + 20 = 47120; only
			// the day of the month is stored alongside it.
			float curTime = System.DateTime.UtcNow.Hour *3600 + System.DateTime.UtcNow.Minute*60 + System.DateTime.UtcNow.Second;
			int curDay = System.DateTime.UtcNow.Day;
			
			PlayerPrefs.SetFloat ("lastTime", curTime);
			PlayerPrefs.SetInt ("lastDay", curDay);
			
			// Elapsed part of the 30-minute wait, e.g. 600 seconds left gives 1200.
			float timePassed = 30*60 - TotalComeBackTime;
			PlayerPrefs.SetFloat("lastInGameTimer", timePassed);
            DS.Save ();
		}
		
		// The countdown runs only while a notification is pending and the data has been refreshed
		// from the API; Time.deltaTime inside FixedUpdate is the fixed timestep.
		if (PlayerPrefs.GetInt ("NotifSent", 0)>0 && UpdatedFromAPI) {
			TotalComeBackTime -= Time.deltaTime;
			// The cast happens before the division, e.g. 125.7 becomes 125, giving 2 minutes and 5
			// seconds, shown as " 02 : 05".
			int minu = (int)TotalComeBackTime/60;
			int sec = (int)TotalComeBackTime%60;
			
			BackEndtimer.text = " "+ minu.ToString("00") +" : "+  sec.ToString("00");

			// Clearing UpdatedFromAPI stops this branch, so the waiting text shows each tick until
			// a new check-user result arrives.
			if(TotalComeBackTime<=0)
			{
				BackEndtimer.text = "Please Wait! Connecting to Server!";
				UpdatedFromAPI = false;
				ReturnToUpdate = true;
				API.RunAPI_CheckUser();
			}
		}
		else if(!UpdatedFromAPI) { BackEndtimer.text = "Please Wait! Connecting to Server!"; }//timer request for update is not sent
	}

	/// <summary>
	/// A stored "0" ends the wait: the pending-notification flag clears and the HUD and claims are
	/// re-evaluated. Any other value restarts the countdown from it.
	/// </summary>
	public void FixedUpdateReturn()
	{
		ReturnToUpdate = false;

		if(PlayerPrefs.GetString("TimeRemaining")!="0"){
			TotalComeBackTime = float.Parse(PlayerPrefs.GetString("TimeRemaining"));
		}
		else if(PlayerPrefs.GetString("TimeRemaining")=="0")		
			{
				PlayerPrefs.SetInt("NotifSent",0);
				TotalComeBackTime = 0;
				HighestPriorityPanel.SetActive(true);
				ResetHud();
				HUD.SetActive(true);
				CheckClaims(PlayerPrefs.GetInt( "Claims" ,0));
			}
	}

	/// <summary>
	/// Sets the login label and offer button from "LoggedUser", then chooses a panel. Outside a
	/// resume, under three claims opens the HUD. At three claims, CheckClaims re-runs unless a
	/// payment flow is in progress.
	/// </summary>
	public void UserDetails () {
				if (PlayerPrefs.GetInt ("LoggedUser", 0) == 0) {
					MailIDShown.text = "Login / Sign In";
					NumberLogo.SetActive (false);
					OfferButton.enabled = false;
					OfferButton.tweenTarget.GetComponent<UITexture> ().color = Color.grey;
				} else {
					MailIDShown.text = PlayerPrefs.GetString ("Email");
					NumberLogo.SetActive (true);
					OfferButton.enabled = true;
					OfferButton.tweenTarget.GetComponent<UITexture> ().color = Color.white;
				}
				if (FromResume == false) {

					if (PlayerPrefs.GetInt ("Claims", 0) < 3) {
						HighestPriorityPanel.SetActive (true);
						ResetHud ();
						HUD.SetActive (true);
						CheckClaims (PlayerPrefs.GetInt ("Claims", 0));
						LastActivePanel = HUD;
					} 
					else if (API.FromPayment == false)
						CheckClaims (PlayerPrefs.GetInt ("Claims", 0));
				} else {
					// Resuming with the come-back panel still open drops the wait: the flag
					// clears, the timer zeroes and the HUD returns before claims are re-evaluated.
					if (ComeBackPanel.activeInHierarchy) {
						HighestPriorityPanel.SetActive (true);
						ResetHud ();
						HUD.SetActive (true);
						PlayerPrefs.SetInt ("NotifSent", 0);
						TotalComeBackTime = 0;
						CheckClaims (PlayerPrefs.GetInt ("Claims", 0));
				
					} else {
						CheckClaims (PlayerPrefs.GetInt ("Claims", 0));
						FromResume = false;
						// A logged-out user who resumes from anywhere but the input, win or share
						// panel has the buttons disabled and goes back to PlayPanel.
						if (PlayerPrefs.GetInt ("LoggedUser") == 0 && LastActivePanel != InputPanel && LastActivePanel != WinPanel && LastActivePanel != SharePanel) {
							Kicked ();//only when u go to share area from claim(without login and btn pressed)
							HighestPriorityPanel.SetActive (false);
							HUD.SetActive (false);
							PlayPanel.SetActive (true);
						} else {
							// Below three claims, a remembered HUD or priority panel reopens the
							// HUD, as does any panel outside input, win, share and ranking; those
							// four are reactivated directly.
							if (LastActivePanel == HUD || LastActivePanel == HighestPriorityPanel) {
								if (PlayerPrefs.GetInt ("Claims", 0) < 3) {
									HighestPriorityPanel.SetActive (true);
									ResetHud ();
									HUD.SetActive (true);
								}
							}
							else if (LastActivePanel != InputPanel && LastActivePanel != WinPanel && LastActivePanel != SharePanel && LastActivePanel != WorldRankingPanel && PlayerPrefs.GetInt ("Claims", 0) < 3) {
								HighestPriorityPanel.SetActive (true);
								ResetHud ();
								HUD.SetActive (true);
							} else if (PlayerPrefs.GetInt ("Claims", 0) < 3) {
								LastActivePanel.SetActive (true);
							} 
						}
					}
				}
			}

	public void OpenLatestVersionOFGame()
	{
		Application.OpenURL("https://world.xapo.com/product.php?product=3270");
	}

	#region functionCalls
	public void StartGame(){
        foreach (UIButton button in AllButtons) {
            button.gameObject.SetActive (true);
        }
        ResetHud();
        HUD.SetActive(true);
	    HighestPriorityPanel.SetActive(true);
        PlayPanel.SetActive(false);
    }
	
	/// <summary>
	/// Disables every button and its texture while the kick plays; the buttons' objects stay
	/// active.
	/// </summary>
	public void Kicked() {
		foreach (UIButton button in AllButtons) {
			button.enabled = false;
			button.tweenTarget.GetComponent<UITexture>().enabled = false;
		}
	}
	
	public void ResetHud() {
		// Re-enables the buttons unless claims have reached three while a video is offered.
		if (PlayerPrefs.GetInt ("Claims", 0) < 3 || VideoTime == false) {
			foreach (UIButton button in AllButtons) {
				button.enabled = true;
				button.tweenTarget.GetComponent<UITexture>().enabled = true;
				button.gameObject.SetActive(true);
			}
		}
	}
	#endregion	
	
	#region goalScoreFunctions
	public void WinPenalty(int streak){
		Losed = false;
		// The score rises by the streak when it exceeds one, else by one, e.g. streak 3 adds 3 and
		// shows "x 3", cleared after half a second.
		int incSc = 1;
		if(streak>1)
		{
			incSc = incSc * streak;
			Invoke("DisableMultiplyer",0.5f);
			multiplyer.text = "x "+streak;
		}
		score += incSc;
		Score.text = string.Empty+score;

		HighestPriorityPanel.SetActive(false);
		WinPanel.SetActive(true);
		LastActivePanel = WinPanel; //for share panel detection
		Kicked();
		// In double-or-nothing mode each win doubles the stored amount, e.g. 50 becomes 100, and
		// the claim-again option is withdrawn.
		if (PlayerPrefs.GetInt ("DoubleORNothing", 0) == 1) {
			APIs_WorkFlow.lastWinAmount = APIs_WorkFlow.lastWinAmount*2;
			WinLabel.text = "You Win "+ APIs_WorkFlow.lastWinAmount + " Bits";
			ClaimAgainBtn.SetActive(false);
			DoubleORNothingPanel.SetActive(false);
		}
		else
		{
		WinLabel.text = "You Win "+ APIs_WorkFlow.getWinValue() + " Bits"; 
		ClaimAgainBtn.SetActive(true);
		}
        AdsStrategy();
	}

	void AdsStrategy()
	{
		// With both counters at zero, wins alternate. The first, third and later odd wins show an
		// interstitial. Even wins offer a rewarded video if one is available, else an
		// interstitial.
		Vid_kickCounter++;
		if(Vid_kickCounter == 2){
			if(Supersonic.Agent.isRewardedVideoAvailable())
			{
				// The video path hides both claim buttons until ActiveClaimBtns restores them.
				VideoTime = true;
				VidObj.SetActive(true);
				ClaimAgainBtn.SetActive(false);
				ClaimBtn.SetActive(false);
				Vid_kickCounter = 0;
			}
			else
			{
				Vid_kickCounter = 0;
				Admob_INT.ShowINT();
			}
		}
		else
		{
			INT_kickCounter++;
			if(INT_kickCounter == 1){
				INT_kickCounter = 0;
				Admob_INT.ShowINT();
			}
		}
	}

	/// <summary>
	/// Ends the video offer and brings the claim buttons back; in double-or-nothing mode only
	/// ClaimBtn returns.
	/// </summary>
	public void ActiveClaimBtns()
	{
		VideoTime = false;
		ClaimBtn.SetActive(true);
		if (PlayerPrefs.GetInt ("DoubleORNothing", 0) == 1) {
			ClaimAgainBtn.SetActive(false);
			DoubleORNothingPanel.SetActive(false);
		}
		else
			ClaimAgainBtn.SetActive(true);
		VidObj.SetActive(false);
	}

	void DisableMultiplyer()
	{
		multiplyer.text = string.Empty;
	}
	
	public void LosePenalty(){
		// Losed makes RandomKick.resetBallPhysics re-enable the HUD once the ball is reset.
		Losed = true;
		if (PlayerPrefs.GetInt ("DoubleORNothing", 0) == 1) {
			PlayerPrefs.SetInt ("DoubleORNothing", 0);
			DoubleORNothingPanel.SetActive(false);
		}
	}

	public void DoubleRetry()
	{
		PlayerPrefs.SetInt ("DoubleORNothing", 1);
		DoubleORNothingPanel.SetActive(true);
		// Restart cancels the goalie's pending reset and re-arms the shot with the doubled stake
		// flag set.
		Restart ();

	}

	public void ClaimNow()
	{
		WinPanel.SetActive (false);
		// A logged-out player goes through the user check; a logged-in player goes straight to
		// payment.
		if (PlayerPrefs.GetInt ("LoggedUser") == 0) {
			API.CheckUser();
		} else
			API.RunAPI_Payments();
	}

	public void ClaimOK()
	{
		PlayerPrefs.SetInt("DoubleORNothing",0);
		ClaimedPanel.SetActive (false);
		CheckClaims(PlayerPrefs.GetInt("Claims",0));
		if(PlayerPrefs.GetInt("Claims")==3)
		{
			HUD.SetActive(false);
			Kicked();
			HighestPriorityPanel.SetActive(true);
			ComeBackPanel.SetActive(true);
		}
		else
		{
			HUD.SetActive(true);
			ResetHud();
			HighestPriorityPanel.SetActive(true);
		}
		// FromResume clears before UserDetails, so UserDetails takes its non-resume branch.
		// API.FromPayment still holds during that call, so at three claims it skips CheckClaims;
		// the API flags clear afterwards.
		if (API.FromLogin || API.FromPayment || FromResume)
		{
			FromResume = false;
			UserDetails();
			API.FromLogin = false;
			API.FromPayment = false;
			InputPanel.SetActive(false);
		}
	}
	#endregion

	#region panelCalls
	/// <summary>
	/// Expects claims from 0 to 3, and ClaimTexts needs at least three entries.
	/// </summary>
	void CheckClaims(int claims)
	{
		if(claims==3)
		{
			
			HUD.SetActive(false);
			PlayPanel.SetActive(false);
			Kicked();
			NumberLogo.SetActive(false);
			
			if(LastActivePanel == SharePanel){// to keep sharepanel from resume
				SharePanel.SetActive(true);
			}
			else
			{
				HighestPriorityPanel.SetActive(true);
				ComeBackPanel.SetActive(true);
				LastActivePanel = ComeBackPanel;
			}
			// The countdown takes the stored time only when the API data is fresh.
			if (UpdatedFromAPI){
				TotalComeBackTime = float.Parse(PlayerPrefs.GetString("TimeRemaining"));
			}
			// NotifSent limits this to once per lock. The user check is requested only outside
			// resume, login and payment flows.
			if(PlayerPrefs.GetInt("NotifSent",0) == 0)
			{
				if(FromResume==false && API.FromLogin==false && API.FromPayment == false)
				{
					UpdatedFromAPI = false;
					API.RunAPI_CheckUser();
				}
				
				PlayerPrefs.SetInt("NotifSent",1);
				
				// Here "TimeRemaining" must be a whole number; it becomes the notification delay.
				int AddRemainingTime = int.Parse(PlayerPrefs.GetString("TimeRemaining"));
				
				// Cancelling first leaves only one come-back notification pending.
				SA_Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications (); 
				SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification("Penalty hero", "More claims are available, come back and win more prizes!", AddRemainingTime);	
			}
		}
		else
		{
			ComeBackPanel.SetActive(false);
			if(PlayerPrefs.GetInt ("LoggedUser")!=0)
				NumberLogo.SetActive(true);
			// Clearing the flag lets the next lock schedule again. For example, claims 1 makes
			// marker 0 white and markers 1 and 2 grey, with the label "Claims Left 2 / 3".
			PlayerPrefs.SetInt("NotifSent",0);
			for(int i = 0; i<claims; i++)
			{
				ClaimTexts[i].color = Color.white;
			}
			for(int i = claims; i<3; i++)
			{
				ClaimTexts[i].color = Color.grey;
			}
			ClaimLabel.text = "Claims Left "+(3-PlayerPrefs.GetInt("Claims",0))+" / "+3;
		}
		
	}		
	#endregion
	#region socialCalls
	public void ShareWithFriends()
	{
		SharePanel.SetActive(true);
		// At three claims the remembered panel is left as it is.
		if(PlayerPrefs.GetInt("Claims",0) < 3){
			LastActivePanel = SharePanel;
		}
		HighestPriorityPanel.SetActive(false);
		HUD.SetActive(false);
		Kicked();
		WorldRankingPanel.SetActive(false);
	}
	public void ShareWithFriends_FromRanks()
	{
		LastActivePanel = WorldRankingPanel;
		SharePanel.SetActive(true);
		HighestPriorityPanel.SetActive(false);
		HUD.SetActive(false);
		Kicked();
		WorldRankingPanel.SetActive(false);
	}
	/// <summary>
	/// Closing returns to the come-back panel at three claims, to rankings if sharing started
	/// there, and otherwise to the HUD.
	/// </summary>
	public void CloseShareWithFriends()
	{
		SharePanel.SetActive(false);

		if(PlayerPrefs.GetInt("Claims",0) == 3)
		{
			ComeBackPanel.SetActive(true);
			HighestPriorityPanel.SetActive(true);
			LastActivePanel = ComeBackPanel;
		}
		else if(LastActivePanel == WorldRankingPanel)
		{
			WorldRankingPanel.SetActive(true);

			HighestPriorityPanel.SetActive(false);
			HUD.SetActive(false);
			Kicked();
		}
		else
		{

		HighestPriorityPanel.SetActive(true);
			LastActivePanel = HighestPriorityPanel;
		HUD.SetActive(true);
		ResetHud();}
	}

	public void OpenRanks(){
		SharePanel.SetActive(false);
		HighestPriorityPanel.SetActive(false);
		HUD.SetActive(false);
		WorldRankingPanel.SetActive(true);
		LastActivePanel = WorldRankingPanel;
		Kicked();
	}
	public void CloseRanks()
	{
		if(PlayerPrefs.GetInt("Claims",0)==3)
		{
			HUD.SetActive(false);
			Kicked();
			HighestPriorityPanel.SetActive(true);
			ComeBackPanel.SetActive(true);
		}
		else
		{
			HUD.SetActive(true);
			ResetHud();
			HighestPriorityPanel.SetActive(true);
		}WorldRankingPanel.SetActive(false);
		
	}

	public void BuyWithBits()
	{
		Application.OpenURL("https://world.xapo.com/?utm_source=wob&utm_medium=button&utm_campaign=wob");
	}


	public void AppRequest() {
		SA_Singleton<SPFacebook>.instance.AppRequest("Come play this great Soccer Penalty game!");
	}

	/// <summary>
	/// Waits for the frame to finish, then posts the Icon texture.
	/// </summary>
	IEnumerator PostScreenshot() {
		yield return new WaitForEndOfFrame();
		SA_Singleton<AndroidTwitterManager>.instance.Post("Penalty Hero!", Icon);
	}
	public void PostScreehShot() {
		StartCoroutine(PostScreenshot());
	}

	#endregion

	void Restart(){
		GS.DoubleRetryReset ();
		WinPanel.SetActive(false);
		HUD.SetActive(true);
		HighestPriorityPanel.SetActive(true);
		ResetHud();
	}

	void OnApplicationQuit() {
		UpdatedFromAPI = false;
		DS.Save ();
	}

	void OnApplicationPause (bool pause) {
		// Pausing saves for logged-in users only. It clears UpdatedFromAPI so the countdown halts
		// until the API confirms again.
		if (pause) {
			if(PlayerPrefs.GetInt	("LoggedUser")!=0)
			{
				DS.Save ();
			}
			UpdatedFromAPI = false;
			Supersonic.Agent.onPause();
		} else {
			if(!API.InternetAccess()){ //when resuming
				Kicked();
				HighestPriorityPanel.SetActive(false);
				HUD.SetActive(false);
				return;
			}
			Supersonic.Agent.onResume();
				
			// Below three claims, returning from rankings or share, or while RunResume is false,
			// skips the refresh once and re-arms RunResume.
			if(LastActivePanel == WorldRankingPanel || LastActivePanel == SharePanel || RunResume == false)
			{
				if(PlayerPrefs.GetInt("Claims",0)<3)
				{
					RunResume = true;
					return;
				}
			}
			FromResume = true;
			API.RunAPI_Version();
		}
	}

	public void AfterResume_VersionInfo()
	{
		// A required update blocks play. Saved data triggers a fresh user check, and otherwise the
		// screen rebuilds directly.
		if (API.NeedVersion == true) {
			Kicked ();
			HighestPriorityPanel.SetActive (false);
			HUD.SetActive (false);
			return;
		}
		if (DS.Load ()) {
			UpdatedFromAPI = false;
			API.RunAPI_CheckUser ();
			return;
		}
		UserDetails ();
	}
}

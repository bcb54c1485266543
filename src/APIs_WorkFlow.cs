/*
 * Handles the game's server calls: a login check for an email, a payout claim, a ranking fetch, a
 * version check and a download of the reward distribution. The public entry and button methods set
 * CurrentUserID and the shared flags Pay, FromLogin, FromPayment and TimerPanelON, then start
 * coroutines. Each coroutine builds a signed request, waits on WWW, and passes the body to
 * Processjson. Processjson picks its parsing branch from API_Result, updates PlayerPrefs and
 * labels, and returns whether the caller should go on. A successful interactive login can chain
 * into Payment, and Payment starts Version unless it came from login.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

public class APIs_WorkFlow : MonoBehaviour {
	public const string GAME_VERSION = "1";
	public GameObject InputPanel, WinPanel, ClaimResponsePanel;
	public UILabel label, T;
	public bool NeedVersion;
	/// <summary>
	/// When true, a successful login through Ok goes straight on to Payment. LoginUser_NoPay and
	/// RunAPI_CheckUser clear it, and so does Processjson when the device has no tickets remaining.
	/// </summary>
	bool Pay;
	/// <summary>
	/// Records that the come-back panel was open when a login or ranking flow began, so that Cancel
	/// reopens it instead of restarting the game.
	/// </summary>
	bool TimerPanelON;
	// Flag para saber si es el Login desde el inicio, para mostrar el panel de info correcto con los datos ya ingresados.
	public bool FromLogin;
	public GameManager GM;
	public UILabel MessagemailID;
	public bool FromPayment;
	public UITexture Check;
	public Texture2D tick, cross;
	public UIButton OKBtn;
	public UILabel ErrorMsg;
	public GameObject InternetErrorPage;
	public UILabel earnedToday,earnedAllTime,PlayerPosition,earnedbyrefToday,earnedbyRefAllTime;
	public UILabel[] OtherPlayersName,OtherPlayersNumb,OtherPlayersAmount;
	public GameObject NewVersion;

	public string Base_API = "HTTPS://api.xapoworld.com/faas/v1";
	string GameID = "&game_id=YOUR_GAME_ID";
	string GameSecret = "YOUR_GAME_SECRET";
	/// <summary>
	/// Query fragments that are concatenated to build URLs; every one except User carries its own
	/// leading '&amp;'.
	/// </summary>
	string User = "user=",DeviceID = "&device_id=",TimeStamp = "&timestamp=",Signature = "&signature=";

	public string CurrentUserID = string.Empty;
	/// <summary>
	/// Random per-session value set in Start; it is posted with each Payment and included in that
	/// request's signature.
	/// </summary>
	string UniqueID = string.Empty;
	/// <summary>
	/// Set by each coroutine just before it calls Processjson, and used there to choose the parsing
	/// branch, so it always names the most recent response.
	/// </summary>
	string API_Result = string.Empty;
	public static string refCode=string.Empty, curUserRefCode=string.Empty;
	/// <summary>
	/// Holds [probability, reward] pairs. RandomValues fills it and getWinValue reads it.
	/// </summary>
	public static ArrayList winValues = new ArrayList ();
	/// <summary>
	/// The amount drawn by getWinValue; Payment posts it and signs it, and the success message
	/// shows it.
	/// </summary>
	public static ObscuredInt lastWinAmount = 0;

	// Use this for initialization
	void Start ()
	{
		// Thirty-two random bytes become a 44-character Base64 string. Because it is posted as a
		// form field rather than placed in a URL, it is not escaped.
		System.Security.Cryptography.RNGCryptoServiceProvider provider = new System.Security.Cryptography.RNGCryptoServiceProvider();
		byte[] byteArray = new byte[32];
		provider.GetBytes(byteArray);
		UniqueID = Convert.ToBase64String(byteArray);

	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void RunAPI_Version(){
		StartCoroutine (Version ());

	}

	/// <summary>
	/// Silent re-check with the stored email. Since FromLogin is false, success is routed to
	/// GameManager's resume, update or details logic rather than the login UI, and the reward
	/// distribution is refreshed in parallel.
	/// </summary>
	public void RunAPI_CheckUser(){
		CurrentUserID = PlayerPrefs.GetString ("Email");
		Pay = false;
		FromLogin = false;
		StartCoroutine (Checkuser ());
		StartCoroutine (RandomValues ());
	}

	public void RunAPI_Payments(){
		CurrentUserID = PlayerPrefs.GetString ("Email");
		StartCoroutine (Payment ());
	}

	/// <summary>
	/// If the come-back panel is showing, it is hidden and remembered; otherwise the player is
	/// kicked and the HUD hidden before ranking is requested.
	/// </summary>
	public void RunAPI_Ranking(){

		if (GM.ComeBackPanel.activeInHierarchy) {
			TimerPanelON = true;
			GM.ComeBackPanel.SetActive (false);
			GM.HighestPriorityPanel.SetActive (false);
		} else {
			GM.HighestPriorityPanel.SetActive (false);
			GM.Kicked ();
			GM.HUD.SetActive (false);
		}

		FromPayment = false;
		FromLogin = false;
		CurrentUserID = PlayerPrefs.GetString ("Email");
		StartCoroutine(Ranking());
	}

	public void RunAPI_RandomValues ()
	{
		StartCoroutine (RandomValues ());
	}

	/// <summary>
	/// Pay path: opens the email input, and Ok then logs in and continues to Payment.
	/// </summary>
	public void CheckUser(){
		Pay = true;
		InputPanel.SetActive (true);
		GM.LastActivePanel = InputPanel;
	}

	// User tap "see your rank" from INFO panel
	public void LoginUser_NoPay(){

		if (GM.ComeBackPanel.activeInHierarchy) {
			TimerPanelON = true;
			GM.ComeBackPanel.SetActive (false);
			GM.HighestPriorityPanel.SetActive (false);
		} else {
			GM.HighestPriorityPanel.SetActive (false);
			GM.Kicked ();
			GM.HUD.SetActive (false);
		}

		Pay = false;
		InputPanel.SetActive (true);
		GM.LastActivePanel = InputPanel;
	}

	/// <summary>
	/// Saves the typed email to PlayerPrefs before the server has confirmed it.
	/// </summary>
	public void Ok(){
		CurrentUserID = label.text;
		FromLogin = true;
		PlayerPrefs.SetString ("Email", CurrentUserID);
		InputPanel.SetActive (false);
		StartCoroutine (Checkuser ());
	}

	/// <summary>
	/// Returns to the come-back panel if a flow hid it, otherwise restarts the game with the HUD as
	/// the last active panel.
	/// </summary>
	public void Cancel(){
		InputPanel.SetActive (false);
		if (TimerPanelON) {
			TimerPanelON = false;
			GM.ComeBackPanel.SetActive (true);
			GM.HighestPriorityPanel.SetActive (true);
			GM.LastActivePanel = GM.ComeBackPanel;
		} else {
			GM.StartGame();
			GM.LastActivePanel = GM.HUD;
		}

	}

	private IEnumerator Checkuser(){

		string devID = GetDeviceID();
		// Unix time in seconds, from the tick difference since 1970-01-01 divided by ticks per
		// second. For example, a difference of 10,000,000 ticks gives 1.
		long Timestamp = (System.DateTime.Now.ToUniversalTime ().Ticks-new System.DateTime(1970, 1, 1).Ticks)/TimeSpan.TicksPerSecond;
		// The signed string joins the parameter names and values with no separators, then appends
		// GameSecret. The ref and game_id parameters are sent but not signed.
		string Sig = ComputeHash("user" + CurrentUserID + "device_id" + devID + "timestamp" + Timestamp + GameSecret);
		string url = string.Empty;
		// refCode is static and only adds &ref= when it is non-empty.
		if (refCode == string.Empty) {
			url = Base_API + "/CheckUser?" + User + Uri.EscapeDataString (CurrentUserID) + DeviceID + devID + GameID + TimeStamp + Timestamp + Signature + Sig;
		} else {
			url = Base_API + "/CheckUser?" + User + Uri.EscapeDataString (CurrentUserID) + DeviceID + devID + "&ref=" + refCode + GameID + TimeStamp + Timestamp + Signature + Sig;
		}
		// The "Connecting" overlay appears only for an interactive login, not for the silent
		// check.
		if (FromLogin) {
			InternetErrorPage.SetActive (true);
			ErrorMsg.text = "Connecting to Server!";
		}
		WWW www = new WWW (url);
		yield return www;
		
		if (www.error == null)
		{
			Debug.Log("WWW Ok!: " + www.text);
			API_Result = "CheckUser";
			// If Processjson returns false because of a blacklist or an error_message, only the
			// input closes and the error page stays up with the message Processjson set.
			if(Processjson (www.text)){
				InputPanel.SetActive (false);
				PlayerPrefs.SetInt ("LoggedUser", 1);
				GM.UpdatedFromAPI = true;
				PlayerPrefs.SetString ("Email",CurrentUserID);
				if (FromLogin) {
					if (Pay) {
						StartCoroutine(Payment());
					} else {
						GM.FromResume = false;
						GM.UserDetails ();
						FromLogin = false;
						InternetErrorPage.SetActive (false);
						ErrorMsg.text = string.Empty;
					}
				} else {
					if(GM.ReturnToUpdate){
						GM.FixedUpdateReturn();
					}else{
						if(GM.GoToStart){
							GM.ResumeStartProcedure();
						}else{
							GM.UserDetails (); //Load Gmanager Userdetails
						}
					}
				}
			}else{
				InputPanel.SetActive (false);
			}
		}
		else
		{
			// On a network error, silent checks just clear the overlay and log; only an
			// interactive login shows the failure panel.
			InternetErrorPage.SetActive (false);
			ErrorMsg.text = string.Empty;
			Debug.Log("WWW Error: "+ www.error);
			if(FromLogin){
				InternetErrorPage.SetActive (false);
				ErrorMsg.text = string.Empty;
				ClaimResponsePanel.SetActive (true);
				GM.LastActivePanel = ClaimResponsePanel;
				InputPanel.SetActive (false);
				MessagemailID.text = "Failed to Process! \n" + www.error;
			}
		}
	}

	private IEnumerator Payment(){
		// A claim from the win panel also starts Version at the same time. FromPayment tells
		// Version not to hide the overlay, which Payment still owns.
		if(!FromLogin)
		{
			FromPayment = true;
			StartCoroutine(Version());
		}
		InternetErrorPage.SetActive (true);
		ErrorMsg.text = "Connecting to Server!";
		string devID = GetDeviceID();
		// Signs user, amount, device_id and unique_id in that order; game_id and version are
		// posted unsigned.
		string sig = ComputeHash ("user" + CurrentUserID + "amount" + lastWinAmount + "device_id" + devID + "unique_id" + UniqueID + GameSecret);
		string url = Base_API + "/Payment";
		WWWForm form = new WWWForm();
		form.AddField ("user", CurrentUserID);
		form.AddField ("amount", lastWinAmount);
		form.AddField ("device_id", devID);
		form.AddField ("unique_id", UniqueID);
		form.AddField ("game_id", "YOUR_GAME_ID");
		form.AddField ("signature", sig);
		form.AddField ("version", GAME_VERSION);
		var header = new Dictionary<string,string>();
		header.Add ("Content-Type", "application/x-www-form-urlencoded");

		WWW www = new WWW(url, form.data, header);

		yield return www;

		if (www.error == null)
		{
			InternetErrorPage.SetActive (false);
			ErrorMsg.text = string.Empty;
			API_Result = "Payment";
			// The return value is ignored because Processjson opens ClaimResponsePanel itself for
			// the success codes it handles.
			Processjson (www.text);
			WinPanel.SetActive (false);
			GM.UpdatedFromAPI = true;
			Debug.Log("WWW Ok!: " + www.text);
		}
		else
		{
			InternetErrorPage.SetActive (false);
			ErrorMsg.text = string.Empty;
			Debug.Log("WWW Error: "+ www.error);
			MessagemailID.text = "Failed to Process Payment! \n" + www.error;
			ClaimResponsePanel.SetActive (true);
			GM.LastActivePanel = ClaimResponsePanel;
			WinPanel.SetActive (false);
		}
	}

	/// <summary>
	/// On success, Processjson fills the rank labels and opens the ranks view through GM.OpenRanks.
	/// </summary>
	private IEnumerator Ranking(){
		long Timestamp = (System.DateTime.Now.ToUniversalTime ().Ticks-new System.DateTime(1970, 1, 1).Ticks)/TimeSpan.TicksPerSecond;
		string Sig = ComputeHash ("user" + CurrentUserID + "timestamp" + Timestamp + GameSecret);
		string url = Base_API + "/Ranking?user=" + Uri.EscapeDataString (CurrentUserID) + GameID + TimeStamp + Timestamp + Signature + Sig;
		InternetErrorPage.SetActive (true);
		ErrorMsg.text = "Connecting to Server!";
		WWW www = new WWW (url);
		yield return www;
		
		if (www.error == null)
		{
			Debug.Log("WWW OK: " + www.text);
			API_Result = "Ranking";
			Processjson (www.text);
			InternetErrorPage.SetActive (false);
			ErrorMsg.text = string.Empty;
		}
		else
		{
			InternetErrorPage.SetActive (false);
			ErrorMsg.text = string.Empty;
			ClaimResponsePanel.SetActive (true);
			GM.LastActivePanel = ClaimResponsePanel;
			MessagemailID.text = www.error;
			Debug.Log("WWW Error: "+ www.error);
		}
	}

	/// <summary>
	/// The signature covers only the timestamp; game_id is sent unsigned.
	/// </summary>
	private IEnumerator Version(){
		long Timestamp = (System.DateTime.Now.ToUniversalTime ().Ticks-new System.DateTime(1970, 1, 1).Ticks)/TimeSpan.TicksPerSecond;
		string Sig = ComputeHash ("timestamp" + Timestamp + GameSecret);
		string url = Base_API + "/Version?game_id=YOUR_GAME_ID" + TimeStamp + Timestamp + Signature + Sig;
		InternetErrorPage.SetActive (true);
		ErrorMsg.text = "Connecting to Server!";
		WWW www = new WWW (url);
		yield return www;  
		if (www.error == null) {
			API_Result = "Version";
			Debug.Log ("Version WWW OK: " + www.text);
			// Processjson returns false when the server version is newer and shows NewVersion; in
			// that case the overlay stays up.
			if(Processjson (www.text)){//Success
				if(FromPayment){//From Payment
					FromPayment = false;//turn this false and wait for response
				}
				else
				{//From Login
					InternetErrorPage.SetActive (false);
					ErrorMsg.text = string.Empty;
					if(GM.FromResume)
					{
						GM.AfterResume_VersionInfo();
					}					
				}
			}

		} else {
			InternetErrorPage.SetActive (false);
			ErrorMsg.text = string.Empty;
			ClaimResponsePanel.SetActive (true);
			GM.LastActivePanel = ClaimResponsePanel;
			MessagemailID.text = www.error;
			Debug.Log ("WWW Error: " + www.error);
		}
	}

	/// <summary>
	/// Expects a JSON array whose first element has a "values" list of {p, r} objects. winValues is
	/// cleared only after a successful download, so a failed request keeps the previous
	/// distribution.
	/// </summary>
	IEnumerator RandomValues ()
	{
		long Timestamp = (System.DateTime.Now.ToUniversalTime ().Ticks-new System.DateTime(1970, 1, 1).Ticks)/TimeSpan.TicksPerSecond;
		string Sig = ComputeHash ("timestamp" + Timestamp + GameSecret);
		string url = Base_API + "/RandomValueSpec?game_id=YOUR_GAME_ID" + TimeStamp + Timestamp + Signature + Sig;
		
		WWW www = new WWW (url);

		yield return www;
		
		if (www.error == null) {
			
			winValues.Clear ();
			
			JsonData jsonData = JsonMapper.ToObject (www.text);
			
			for (int i = 0; i < jsonData [0] ["values"].Count; i++) {
				JsonData dist = jsonData [0] ["values"] [i];
				ArrayList tuple = new ArrayList ();
				ObscuredDouble p = (double)dist ["p"];
				ObscuredInt r = (int)dist ["r"];
				
				tuple.Add (p);
				tuple.Add (r);
				winValues.Add (tuple);
			}
		}
	}

	/// <summary>
	/// Cumulative draw. With pairs (0.5,10), (0.3,20), (0.2,50) and a draw of 0.65, the running sum
	/// 0.5 does not exceed it but 0.8 does, so 20 is returned. An empty list, or a sum that never
	/// exceeds the draw, leaves the default of 15.
	/// </summary>
	public static int getWinValue(){
		lastWinAmount = 15;
		System.Random rnd = new System.Random ();
		double drawnVal = rnd.NextDouble ();
		double aggregator = 0;
		foreach (ArrayList tuple in winValues) {
			aggregator += (ObscuredDouble)tuple[0];
			
			if(aggregator > drawnVal){
				lastWinAmount = (ObscuredInt)tuple[1];
				break;
			}
		}
		return lastWinAmount;
	}

	/// <summary>
	/// OK is enabled only when the email passes the format check and the network is reachable.
	/// Because of short-circuiting, the reachability check and its message are skipped when the
	/// format fails.
	/// </summary>
	public void CheckID()
	{
		if (IsValidCheckPersonID (label.text) && InternetAccess ()) {
			Check.mainTexture = tick;
			OKBtn.enabled = true;
			OKBtn.tweenTarget.GetComponent<UITexture> ().color = Color.white;

		} else {
			Check.mainTexture = cross;
			OKBtn.enabled = false;
			OKBtn.tweenTarget.GetComponent<UITexture> ().color = Color.grey;
		}
	}

	private bool IsValidCheckPersonID (string mail)
	{
		if (mail == string.Empty) {
			ErrorMsg.text = "Invalid Details"; 
			return false;
		}
		int atIndex = 0;
		int pointIndex = 0;
		
		for (int i = 0; i < mail.Length; i++) {
			
			if (mail [i] == ' ') {
				ErrorMsg.text = "Invalid Details"; 
				return false;
			} else if (mail [i] == '@') {
				atIndex = i; 
				
			} else if (mail [i] == '.' && atIndex > 0) {
				pointIndex = i;
				
			}
		}
		
		if (atIndex < 1 || (pointIndex < atIndex + 2 || pointIndex + 2 >= mail.Length)) {
			ErrorMsg.text = "Invalid Details"; 
			return false;
		}
		ErrorMsg.text = string.Empty;
		return true;
	}

	/// <summary>
	/// Tests only whether a network is available, not whether the server answers, and keeps the
	/// error page in step with the result.
	/// </summary>
	public bool InternetAccess ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			ErrorMsg.text = string.Empty;
			InternetErrorPage.SetActive (false);
			return true;
		} else {
			ErrorMsg.text = "Internet Connectivity Error";
			InternetErrorPage.SetActive (true);
			return false;
		}
	}

	/// <summary>
	/// MD5 of the UTF-8 bytes, returned as 32 lowercase hex characters.
	/// </summary>
	public string ComputeHash (string s)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] bs = System.Text.Encoding.UTF8.GetBytes(s);
		bs = md5.ComputeHash(bs);
		System.Text.StringBuilder myString = new System.Text.StringBuilder();
		foreach (byte b in bs)
		{
			myString.Append(b.ToString("x2"));
		}
		return myString.ToString();
	}

	private bool Processjson(string jsonString){
		JsonData json = JsonMapper.ToObject (jsonString);
		Response R= new Response();
		switch (API_Result) {
		case "CheckUser":
			// A non-zero blacklist value stops the login before any other field is read.
			if(json["blacklist"].ToString() != "0"){
				InternetErrorPage.SetActive(true);
				ErrorMsg.text = "Payments Disbaled!";
				return false;
			}
			if(json["error_message"] != null){
				InternetErrorPage.SetActive(true);
				if (json["error_message"].ToString().Contains("maintenance")) {
					ErrorMsg.text = "System Under Maintenance!";
				}else{
					ErrorMsg.text = "ERROR: " + json["error_message"].ToString();
				}
				return false;
			}
			R.RefCode = json["ref_code"].ToString();
			curUserRefCode = json["ref_code"].ToString();
			R.FBLink = json["fb_link"].ToString();
			R.Ticket_Remaining_Device = json["tickets_remaining_device"].ToString();
			R.Time_remaining_device = json["time_remaining_device"].ToString();
			R.BlackList = json["blacklist"].ToString();
			R.payments = json["payments"].ToString();
			// Tickets used equal 3 minus those remaining. For example, 1 remaining stores
			// Claims=2, and 0 remaining gives 3, which also clears Pay.
			int tickets = 3-int.Parse(R.Ticket_Remaining_Device);
			if(tickets == 3){
				Pay = false;
			}
			PlayerPrefs.SetInt ("Claims", tickets);
			PlayerPrefs.SetString ("TimeRemaining", R.Time_remaining_device);
			break;
		case "Payment":
			R.Success = json["success"].ToString();
			ClaimResponsePanel.SetActive (true);
			GM.LastActivePanel = ClaimResponsePanel;
			// "1" means transferred and "2" pending; "0" shows the server error and returns false
			// before any ticket fields are read. Any other code skips the message and falls
			// through to the field parsing.
			if(R.Success == "1"){
				if (PlayerPrefs.GetInt("DoubleORNothing",0) == 1) {
					MessagemailID.text = lastWinAmount + " Bits trasnfered to \n" + CurrentUserID;
				}else{
					MessagemailID.text = lastWinAmount + " Bits trasnfered to \n" + CurrentUserID;
				}

			}else if(R.Success == "2"){
				MessagemailID.text = "Pending/Processing Bits to \n" + CurrentUserID;
			}else if(R.Success == "0"){
				R.error_message = json["error_message"].ToString();
				MessagemailID.text = R.error_message;
				R.BlackList = json["blacklist"].ToString();
				return false;
			}

			R.Referal = json["referal"].ToString();
			R.FBLink = json["fb_link"].ToString();
			R.Status = json["status"].ToString();
			R.RefCode = json["ref_code"].ToString();
			R.Ticket_Remaining_Device = json["tickets_remaining_device"].ToString();
			R.Time_remaining_device = json["time_remaining_device"].ToString();
			R.payments = json["payments"].ToString();
			tickets = 3-int.Parse(R.Ticket_Remaining_Device);
			PlayerPrefs.SetInt ("Claims", tickets );
			PlayerPrefs.SetString ("TimeRemaining", R.Time_remaining_device);
			// NotifSent stays 1 while the device still has a non-zero wait time.
			if(R.Time_remaining_device != "0"){
				PlayerPrefs.SetInt ("NotifSent",1);
			}
			else{
				PlayerPrefs.SetInt ("NotifSent",0);
			}
			break;
		case "Ranking":
			R.Success = json["success"].ToString();
			if(R.Success == "0"){
				R.error_message = json["error_message"].ToString();
				ClaimResponsePanel.SetActive (true);
				GM.LastActivePanel = ClaimResponsePanel;
				MessagemailID.text = R.error_message;
				return false;
			}
			
			R.Earned_today = json["earned_today"].ToString();
			earnedToday.text = R.Earned_today;
			R.Earned_all_time = json["earned_all_time"].ToString();
			earnedAllTime.text = R.Earned_all_time;
			R.Player_position = json["player_position"].ToString();
			PlayerPosition.text = R.Player_position;
			R.Earned_by_referrals_today = json["earned_by_referrals_today"].ToString();
			earnedbyrefToday.text = R.Earned_by_referrals_today;
			R.Earned_by_referrals_all_time = json["earned_by_referrals_all_time"].ToString();
			earnedbyRefAllTime.text = R.Earned_by_referrals_all_time;
			
			// The array is sized to the full list, but at most ten entries are filled and written
			// to the label rows.
			R.Ps = new Player[json["near_players"].Count];
			Player P;
			
			int conter = json["near_players"].Count;
			if(conter > 10){
				conter = 10;
			}
			
			for(int i=0;i < conter;i++){
				P = new Player();
				P.Position = json ["near_players"] [i] ["position"].ToString ();
				P.Username = json ["near_players"] [i] ["username"].ToString ();
				P.Amount = json ["near_players"] [i] ["amount"].ToString ();
				OtherPlayersName [i].text = P.Username;
				OtherPlayersNumb [i].text = P.Position;
				OtherPlayersAmount [i].text = P.Amount;
				R.Ps [i] = P;
			}
			GM.OpenRanks ();
			break;
		case "Version":
			// Both versions are parsed as invariant-culture doubles. A server "1.5" is greater
			// than the local 1, so NewVersion is shown.
			Double serverVal = Double.Parse (json["version"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			Double localVal = Double.Parse (GAME_VERSION, System.Globalization.CultureInfo.InvariantCulture);
			if(localVal >= serverVal){
				NeedVersion = false;
				return true;
			}else{
				NeedVersion = true;
				NewVersion.SetActive(true);
				return false;
			}
		}

		return true;
	}
	
	/// <summary>
	/// Reads Android's Settings.Secure android_id through JNI from the current activity's content
	/// resolver. The initial literal is replaced by the result of that call.
	/// </summary>
	private string GetDeviceID(){
		string deviceID = "8645870245041604";
		AndroidJavaClass actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject act = actClass.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject contentResolver = act.Call<AndroidJavaObject>("getContentResolver");
		AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
		deviceID = secure.CallStatic<string>("getString", contentResolver, "android_id"); 
		return deviceID;
	}
}
/// <summary>
/// One row of the ranking list, filled by Processjson from near_players.
/// </summary>
class Player{
	
	public string Position, Username, Amount;
	
}

/// <summary>
/// Parsed response fields. Processjson holds the instance only in a local variable, so nothing
/// reads it after parsing.
/// </summary>
class Response{
	
	// Answer for Check user
	public string RefCode;
	public string FBLink;
	public string Ticket_Remaining_Device;
	public string Time_remaining_device;
	public string BlackList;
	
	// Answer for Payment and maybe for CheckUser
	public string error_message, payments, Success, Referal, Status;
	
	// Answer for Ranking
	public string Earned_today,Earned_all_time,Near_players,Player_position,
	Earned_by_referrals_today,Earned_by_referrals_all_time;
	
	public Player[] Ps;
	
}

// The host's part: the game's scene built in code as the editor wires it (every public field of the
// scripts), the one physics event the game listens for, and the player's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Built once, then driven from outside: Do turns each command into a player-loop action or a
/// reflection call on a registered script, then runs one step, and Show reads back the panels and
/// labels registered here.
/// </summary>
public class Scene
{
	/// <summary>
	/// Circles and AllButtons are built in this order, and Call turns a GoalieStrategy member name
	/// into an index with it, so GoalieStrategy.LowerLeft checks AllButtons[1].
	/// </summary>
	static readonly string[] Corners = { "UpperLeft", "LowerLeft", "UpperRight", "LowerRight" };
	readonly List<GameObject> panels = new List<GameObject>();
	/// <summary>
	/// Each label is kept with the parent it was made under. Show prints a label only on exactly
	/// that parent's line, or on the [Screen] line when the parent is null.
	/// </summary>
	readonly List<(GameObject, UILabel)> labels = new List<(GameObject, UILabel)>();
	/// <summary>
	/// Holds every script made through Script, in creation order, for Get and Call. Labels and
	/// buttons are added with AddComponent directly, so they are not in this list.
	/// </summary>
	readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
	public readonly GameObject ball, net;

	public Scene(string baseAPI)
	{
		// AddComponent adds each behaviour to PlayerLoop's static list, so clearing it first stops
		// an earlier Scene's scripts from getting this scene's steps and messages.
		PlayerLoop.Clear();
		GameObject manager = new GameObject("GameManager");
		// No script's Awake or Start runs before the first PlayerLoop.Step, so every field wired
		// below is already set when they run.
		GameManager GM = Script<GameManager>(manager);
		APIs_WorkFlow API = Script<APIs_WorkFlow>(new GameObject("APIs"));
		GM.DS = Script<DataStorage>(manager);
		Script<StartUp>(manager);
		Script<ScreenAdjust>(manager);
		Script<NotificationHandler>(manager);
		GM.Admob_INT = Script<AndroidAdMobBannerInterstitial>(manager);
		GM.Video = Script<ShowRewardedVideoScript>(manager);

		GameObject sounds = new GameObject("Sounds");
		sounds.AddComponent<AudioSource>();
		Sounds S = Script<Sounds>(sounds);
		S.Levels = new[] { Clip("Level1"), Clip("Level2") };
		S.MatchCard = new[] { new Texture2D { name = "YellowCard" }, new Texture2D { name = "RedCard" } };
		S.MatchCardSound = new[] { Clip("YellowCardSound"), Clip("RedCardSound") };

		GameObject keeper = new GameObject("Keeper");
		keeper.AddComponent<Animation>();
		GoalieStrategy GS = GM.GS = Script<GoalieStrategy>(keeper);
		GS.MyCollider = keeper.AddComponent<CapsuleCollider>();
		GameObject spine = new GameObject("Spine", keeper);
		// One inactive circle for each corner, in Corners order. They have no parent and are not
		// in panels, so Show never lists them.
		GS.Circles = Corners.Select(c => Hidden(c + "Circle", null)).ToArray();
		GameObject kicker = new GameObject("Kicker");
		kicker.AddComponent<Animation>();
		RandomKick RK = GS.RK = Script<RandomKick>(kicker);
		ball = RK.footballMain = new GameObject("Football");
		ball.AddComponent<Rigidbody>();
		BallStrategy BS = GS.BS = Script<BallStrategy>(ball);
		BS.Blocker = Hidden("Blocker", null);
		BS.S = S;
		BS.GM = RK.GM = API.GM = GM;
		// Each public AudioClip field of Sounds and BallStrategy gets a clip named after the
		// field, so the stub AudioSource's log names the field that played. Array fields such as
		// Levels are skipped.
		foreach (object script in new object[] { S, BS })
			foreach (FieldInfo f in script.GetType().GetFields().Where(f => f.FieldType == typeof(AudioClip)))
				f.SetValue(script, Clip(f.Name));
		net = new GameObject("Net");
		BallPhysics physics = Script<BallPhysics>(new GameObject("Physics"));
		physics.ball = ball.GetComponent<Rigidbody>();
		physics.keeper = keeper.GetComponent<Animation>();
		physics.spine = spine;
		physics.net = net;

		GM.PlayPanel = GM.LastActivePanel = Panel("PlayPanel", null);
		GM.PlayPanel.SetActive(true);
		// Left inactive, so HUD and ComeBackPanel beneath it are not active in hierarchy, and not
		// shown, until it is activated, whatever their own flags say.
		GM.HighestPriorityPanel = Panel("HighestPriorityPanel", null);
		GM.HUD = Panel("HUD", GM.HighestPriorityPanel);
		// These buttons are children of HUD, so Call refuses corner taps whenever HUD or
		// HighestPriorityPanel is hidden.
		GM.AllButtons = Corners.Select(c => Button(c, GM.HUD)).ToArray();
		GM.Score = Label("Score", GM.HUD);
		GM.multiplyer = Label("multiplyer", GM.HUD);
		GM.ClaimTexts = Enumerable.Range(1, 3).Select(i => Script<UITexture>(new GameObject("Claim" + i, GM.HUD))).ToArray();
		GM.ClaimLabel = Label("ClaimLabel", GM.HUD);
		GM.ComeBackPanel = Panel("ComeBackPanel", GM.HighestPriorityPanel);
		GM.BackEndtimer = Label("BackEndtimer", GM.ComeBackPanel);
		GM.WinPanel = API.WinPanel = Panel("WinPanel", null);
		GM.WinLabel = Label("WinLabel", GM.WinPanel);
		// Registered as panels but left active, so each shows as a bare line such as [ClaimBtn]
		// whenever WinPanel is shown.
		GM.ClaimBtn = Shown("ClaimBtn", GM.WinPanel);
		GM.ClaimAgainBtn = Shown("ClaimAgainBtn", GM.WinPanel);
		GM.DoubleORNothingPanel = Panel("DoubleORNothingPanel", null);
		GM.VidObj = Panel("VidObj", null);
		GM.SharePanel = Panel("SharePanel", null);
		GM.ClaimedPanel = API.ClaimResponsePanel = Panel("ClaimedPanel", null);
		API.MessagemailID = Label("MessagemailID", GM.ClaimedPanel);
		GM.InputPanel = API.InputPanel = Panel("InputPanel", null);
		API.T = Label("T", GM.InputPanel);
		API.label = Label("label", GM.InputPanel);
		API.Check = Script<UITexture>(new GameObject("Check", GM.InputPanel));
		API.OKBtn = Button("OKBtn", GM.InputPanel);
		GM.WorldRankingPanel = Panel("WorldRankingPanel", null);
		API.earnedToday = Label("earnedToday", GM.WorldRankingPanel);
		API.earnedAllTime = Label("earnedAllTime", GM.WorldRankingPanel);
		API.PlayerPosition = Label("PlayerPosition", GM.WorldRankingPanel);
		API.earnedbyrefToday = Label("earnedbyrefToday", GM.WorldRankingPanel);
		API.earnedbyRefAllTime = Label("earnedbyRefAllTime", GM.WorldRankingPanel);
		API.OtherPlayersNumb = Rows("Position", GM.WorldRankingPanel);
		API.OtherPlayersName = Rows("Name", GM.WorldRankingPanel);
		API.OtherPlayersAmount = Rows("Amount", GM.WorldRankingPanel);
		API.InternetErrorPage = Panel("InternetErrorPage", null);
		API.NewVersion = Panel("NewVersion", null);
		API.ErrorMsg = Label("ErrorMsg", null);
		GM.MailIDShown = Label("MailIDShown", null);
		GM.NumberLogo = Panel("NumberLogo", null);
		GM.OfferButton = Button("OfferButton", null);
		GM.API = API;
		API.Base_API = baseAPI;
		GM.Icon = new Texture2D { name = "Icon" };
		API.tick = new Texture2D { name = "tick" };
		API.cross = new Texture2D { name = "cross" };
	}

	/// <summary>
	/// OfType also matches subclasses. First throws InvalidOperationException when no such script
	/// was made.
	/// </summary>
	public T Get<T>() where T : MonoBehaviour => scripts.OfType<T>().First();

	T Script<T>(GameObject o) where T : MonoBehaviour, new()
	{
		T script = o.AddComponent<T>();
		scripts.Add(script);
		return script;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	static GameObject Hidden(string name, GameObject parent)
	{
		GameObject o = new GameObject(name, parent);
		o.SetActive(false);
		return o;
	}

	GameObject Shown(string name, GameObject parent)
	{
		GameObject o = new GameObject(name, parent);
		panels.Add(o);
		return o;
	}

	GameObject Panel(string name, GameObject parent)
	{
		GameObject o = Shown(name, parent);
		o.SetActive(false);
		return o;
	}

	UILabel Label(string name, GameObject parent)
	{
		UILabel label = new GameObject(name, parent).AddComponent<UILabel>();
		labels.Add((parent, label));
		return label;
	}

	UILabel[] Rows(string name, GameObject parent) => Enumerable.Range(1, 10).Select(i => Label(name + i, parent)).ToArray();

	static UIButton Button(string name, GameObject parent)
	{
		UIButton button = new GameObject(name, parent).AddComponent<UIButton>();
		button.tweenTarget = button.gameObject;
		button.gameObject.AddComponent<UITexture>();
		return button;
	}

	/// <summary>Runs one command, then one step of the loop; false once the app quits.</summary>
	public bool Do(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case null: break;
			// Takes the trimmed line after its first five characters, so inner spaces are kept:
			// "type  ab" sets " ab", and a bare "type" sets an empty text.
			case "type": Get<APIs_WorkFlow>().label.text = line.Trim().Length > 4 ? line.Trim().Substring(5) : string.Empty; break;
			// The invariant culture reads 0.5 with a dot under any locale. A wait with no second
			// word makes words[1] throw out of Do.
			case "wait": PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			case "pause": PlayerLoop.Send("OnApplicationPause", true); break;
			case "resume": PlayerLoop.Send("OnApplicationPause", false); break;
			case "quit": PlayerLoop.Send("OnApplicationQuit"); return false;
			case "offline": Application.internetReachability = NetworkReachability.NotReachable; break;
			case "online": Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
			default: Call(words[0], words.Skip(1).ToArray()); break;
		}
		// Every command, wait included, ends with one more step. For "wait 0.1", Run takes five
		// steps (0.08 is the last t below 0.09), and this adds a sixth.
		PlayerLoop.Step();
		return true;
	}

	void Call(string name, string[] args)
	{
		int dot = name.LastIndexOf('.');
		// Searches, by simple name, every type in the assemblies of GameManager and PlayerPrefs. A
		// name with no dot, or one that starts with a dot, leaves type null.
		Type type = new[] { typeof(GameManager), typeof(PlayerPrefs) }.SelectMany(t => t.Assembly.GetTypes()).FirstOrDefault(t => dot > 0 && t.Name == name.Substring(0, dot));
		string member = name.Substring(dot + 1);
		int corner = type == typeof(GoalieStrategy) ? Array.IndexOf(Corners, member) : -1;
		if (corner >= 0)
		{
			UIButton button = Get<GameManager>().AllButtons[corner];
			if (!button.enabled || !button.gameObject.activeInHierarchy)
			{
				Console.WriteLine("The " + member + " button can't be tapped now");
				return;
			}
		}
		// The registered script of exactly that type. For static classes such as PlayerPrefs this
		// is null, which is what a static member's Invoke or SetValue takes.
		object target = scripts.FirstOrDefault(s => s.GetType() == type);
		// Overloads are told apart only by argument count, and default values don't count:
		// "PlayerPrefs.GetInt key" has one argument for two parameters, so it ends as an unknown
		// command. Return values are not printed.
		MethodInfo method = type?.GetMethods().FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length);
		FieldInfo field = type?.GetField(member);
		try
		{
			if (method != null)
				method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
			else if (field != null && args.Length == 1)
				field.SetValue(target, Convert.ChangeType(args[0], field.FieldType, CultureInfo.InvariantCulture));
			else
				Console.WriteLine("Unknown command: " + name);
		}
		catch (Exception e)
		{
			// Unwraps TargetInvocationException so the game's own exception is printed; conversion
			// errors are printed as they are.
			Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
		}
	}

	/// <summary>The panels that are active in hierarchy, each with the text of its labels.</summary>
	public string Show()
	{
		StringBuilder shown = new StringBuilder();
		// Prepending null adds a [Screen] line for parentless labels. Real panels follow in
		// creation order, and only while they are active in hierarchy.
		foreach (GameObject panel in panels.Prepend(null).Where(p => p == null || p.activeInHierarchy))
		{
			// Labels on a child panel count only for that child, and hidden or empty labels are
			// skipped. Newlines are written as backslash-n, so each panel stays on one line, such
			// as [HUD] Score "3".
			IEnumerable<string> texts = labels.Where(l => l.Item1 == panel && l.Item2.gameObject.activeInHierarchy && l.Item2.text != string.Empty).Select(l => l.Item2.name + " \"" + l.Item2.text.Replace("\n", "\\n") + "\"");
			if (panel != null || texts.Any())
				shown.AppendLine(("[" + (panel?.name ?? "Screen") + "] " + string.Join("  ", texts)).TrimEnd());
		}
		return shown.ToString();
	}
}

/// <summary>The host's physics: a kicked ball hits the keeper's spine if he dove to its corner, else the net.</summary>
public class BallPhysics : MonoBehaviour
{
	public Rigidbody ball;
	public Animation keeper;
	public GameObject spine, net;
	/// <summary>
	/// Whether the ball was moving at the last fixed step. A collision is sent only on the step the
	/// velocity turns non-zero, so each kick is reported once until all three components are zero
	/// again.
	/// </summary>
	bool flying;

	void FixedUpdate()
	{
		Vector3 v = ball.velocity;
		bool moving = v.x != 0 || v.y != 0 || v.z != 0;
		if (moving && !flying)
		{
			// Names the dive the keeper needed: y above 40 adds Top, and positive x gives L,
			// otherwise R. A velocity of (5, 50, 0) needs keeperDiveTopL; (-3, 10, 0) needs
			// keeperDiveR.
			string dive = "keeperDive" + (v.y > 40 ? "Top" : string.Empty) + (v.x > 0 ? "L" : "R");
			// The ball hits the spine only if the keeper's last cross-faded animation is that
			// dive; otherwise it hits the net. The ball's scripts then get OnCollisionEnter with
			// that object.
			ball.gameObject.SendMessage("OnCollisionEnter", new Collision(keeper.IsPlaying(dive) ? spine : net));
		}
		flying = moving;
	}
}

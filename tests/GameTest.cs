using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a fresh device (settings, data folder, network) and the example's scene, with its log.</summary>
public abstract class GameTest : IDisposable
{
	readonly StringWriter log = new StringWriter();
	protected Scene scene;
	protected RewardsServer server = new RewardsServer();

	protected GameTest()
	{
		// The game loop sleeps on a pool thread; enough threads keep the HTTP stand-ins from waiting on the pool to grow.
		System.Threading.ThreadPool.SetMinThreads(8, 8);
		PlayerPrefs.DeleteAll();
		APIs_WorkFlow.winValues.Clear();
		Supersonic.Agent.rewardedVideoAvailable = true;
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Console.SetOut(log);
		scene = new Scene(server.BaseAPI);
	}

	protected GameManager GM => scene.Get<GameManager>();
	protected APIs_WorkFlow API => scene.Get<APIs_WorkFlow>();

	/// <summary>Play, with every kick going to the corner the keeper dives to.</summary>
	protected void StartGame()
	{
		Do("wait 0.1", "GameManager.StartGame");
		scene.Get<GoalieStrategy>().HowOfternPlayerWins = 1;
	}

	protected string Save() => Do("GoalieStrategy.UpperLeft", "wait 0.3");

	/// <summary>Runs the commands, one a line as the example reads them, and returns what they logged.</summary>
	protected string Do(params string[] commands) => Log(() => { foreach (string command in commands) scene.Do(command); });

	protected string Log(Action act)
	{
		int start = log.GetStringBuilder().Length;
		act();
		return log.ToString().Substring(start);
	}

	public void Dispose()
	{
		server.Dispose();
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Directory.Delete(Application.persistentDataPath, true);
	}
}

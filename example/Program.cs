// Starts the game as its host would: starts the rewards API stand-in, loads the scene, then reads the
// player's commands, one a line, and after each prints the panels that are active and their labels.
using System;
using System.IO;
using UnityEngine;

using RewardsServer server = new RewardsServer();
string data = "GameData";
for (int i = 0; i + 1 < args.Length; i += 2)
	switch (args[i])
	{
		case "--cooldown": server.cooldown = int.Parse(args[i + 1]); break;
		case "--server-version": server.version = args[i + 1]; break;
		case "--data": data = args[i + 1]; break;
	}
Application.persistentDataPath = Path.GetFullPath(data);
Directory.CreateDirectory(Application.persistentDataPath);

Scene scene = new Scene(server.BaseAPI);
string line;
while ((line = Console.ReadLine()) != null && scene.Do(line))
	Console.Write(scene.Show());

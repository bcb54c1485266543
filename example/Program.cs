// Starts the game as its host would: loads the scene, then reads the player's commands, one a line,
// and after each prints the panels that are active and their labels.
using System;
using System.IO;
using UnityEngine;

string data = "PenaltyHeroData";
for (int i = 0; i + 1 < args.Length; i += 2)
	if (args[i] == "--data")
		data = args[i + 1];
Application.persistentDataPath = Path.GetFullPath(data);
Directory.CreateDirectory(Application.persistentDataPath);

Scene scene = new Scene();
string line;
while ((line = Console.ReadLine()) != null && scene.Do(line))
	Console.Write(scene.Show());

// The engine's part: sets the map variable scenarioFile and the players, creates the script, calls
// Main() and prints what the engine stand-in recorded.
// Arguments: the scenario file, the human's level, then the civ of each player from player 1
// (player 1 human, the rest AI).
using System;

RandomMap.ClearMap();
RandomMap.SetVariable("scenarioFile", args[0]);
for (int i = 2; i < args.Length; i++)
	RandomMap.AddPlayer(args[i], i == 2, false, i == 2 ? int.Parse(args[1]) : 0);

new RMScript().Main();

foreach (string line in RandomMap.Recorded)
	Console.WriteLine(line);

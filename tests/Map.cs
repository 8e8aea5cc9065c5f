using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The engine's part for the tests: a new map, a scenario, the script's Main() or one of its calls.
static class Map
{
	// Player 1 is human at the given level, the rest AI.
	public static void New(int level, params string[] civs)
	{
		RandomMap.ClearMap();
		for (int i = 0; i < civs.Length; i++)
			RandomMap.AddPlayer(civs[i], i == 0, false, i == 0 ? level : 0);
	}

	public static string Scenario(string body)
	{
		string path = Path.GetTempFileName();
		File.WriteAllText(path, "<scenario size=\"400\">" + body + "</scenario>");
		return path;
	}

	public static void Run(string scenarioFile)
	{
		RandomMap.SetVariable("scenarioFile", scenarioFile);
		new RMScript().Main();
	}

	public static object Call(RMScript script, string name, params object[] args)
	{
		return typeof(RMScript).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance)
			.Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(script, args);
	}

	public static string[] Lines(string start)
	{
		return RandomMap.Recorded.Where(line => line.StartsWith(start)).ToArray();
	}

	// Each line starts with one of the given beginnings, in that order.
	public static void AssertInOrder(params string[] starts)
	{
		int at = 0;
		foreach (string start in starts)
		{
			at = RandomMap.Recorded.FindIndex(at, line => line.StartsWith(start));
			Assert.True(at >= 0, "no line starting \"" + start + "\" in order");
		}
	}
}

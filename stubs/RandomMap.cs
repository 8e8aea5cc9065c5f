// Stand-in for the game engine's random-map API, not the engine: it records what a script asks for
// as readable lines (Recorded) and works out areas, unit ids and positions from its input.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

public abstract class RandomMap
{
	// A tile is this many metres on a side.
	const float TileMeters = 2f;

	public static readonly List<string> Recorded = new List<string>();
	public static readonly Dictionary<string, List<Constraint>> mQuestTargetConstraints = new Dictionary<string, List<Constraint>>();
	public static readonly Dictionary<string, bool> mQuestTargetPlaceAtCenter = new Dictionary<string, bool>();

	internal static readonly Dictionary<string, Area> s_Areas = new Dictionary<string, Area>();
	static readonly Dictionary<string, string> s_Variables = new Dictionary<string, string>();
	static readonly List<(string civ, bool human, bool spectator, int level)> s_Players = new List<(string, bool, bool, int)>();
	static readonly List<(float x, float z)> s_Units = new List<(float, float)>();
	static List<XElement> s_ExternalObjects = new List<XElement>();
	static float s_MapSize;
	static int s_ArmyCount;
	static int s_TriggerCount;
	internal static int s_ObjectDefCount;

	public abstract void Main();

	// The engine's part: a new empty map of 400 m with only Mother Nature (player 0), its variables
	// and players.
	public static void ClearMap()
	{
		Recorded.Clear();
		mQuestTargetConstraints.Clear();
		mQuestTargetPlaceAtCenter.Clear();
		s_Areas.Clear();
		s_Variables.Clear();
		s_Players.Clear();
		s_Players.Add(("Mother Nature", false, false, 0));
		s_Units.Clear();
		s_ExternalObjects.Clear();
		s_MapSize = 400f;
		s_ArmyCount = 0;
		s_TriggerCount = 0;
		s_ObjectDefCount = 0;
	}

	public static void SetVariable(string name, string value) { s_Variables[name] = value; }

	public static void AddPlayer(string civ, bool human, bool spectator, int level) { s_Players.Add((civ, human, spectator, level)); }

	internal static void Record(FormattableString line) { Recorded.Add(FormattableString.Invariant(line).TrimEnd()); }

	internal static int AddUnit(float x, float z)
	{
		s_Units.Add((x, z));
		return s_Units.Count - 1;
	}

	// The script's side
	public static int cNumberPlayers { get { return s_Players.Count; } }
	public static int cNumberExternalObjects { get { return s_ExternalObjects.Count; } }

	public static void SetStatusText(string text, float progress) { Record($"status {progress} {text}"); }
	public static string VariableGet(string name, string defaultValue) { return s_Variables.GetValueOrDefault(name, defaultValue); }
	public static void SetSkipBeautify(bool skip) { Record($"skip beautify {skip}"); }

	public static string GetPlayerCiv(int player) { return s_Players[player].civ; }
	public static int GetPlayerLevel(int player) { return s_Players[player].level; }
	public static bool IsPlayerHuman(int player) { return s_Players[player].human; }
	public static bool IsPlayerSpectator(int player) { return s_Players[player].spectator; }

	public static float XFractionToMeters(float fraction) { return fraction * s_MapSize; }
	public static float ZFractionToMeters(float fraction) { return fraction * s_MapSize; }
	public static float XMetersToFraction(float meters) { return meters / s_MapSize; }
	public static float ZMetersToFraction(float meters) { return meters / s_MapSize; }
	public static float AreaTilesToFraction(int tiles) { return tiles * TileMeters * TileMeters / (s_MapSize * s_MapSize); }

	// The scenario: <scenario size="metres"> with <area name x z size/> (map fractions) and
	// <object name type area team data count [forceToCenter questTargetIndicator rotation rotateUnitOrientations]/>.
	public static void InitializeFromScenario(string file)
	{
		XElement scenario = XElement.Load(file);
		s_MapSize = (float)scenario.Attribute("size");
		Record($"scenario {file} size {s_MapSize}");
		foreach (XElement element in scenario.Elements("area"))
		{
			Area area = new Area((string)element.Attribute("name"));
			area.SetLocation((float)element.Attribute("x"), (float)element.Attribute("z"));
			area.SetSize((float)element.Attribute("size"), (float)element.Attribute("size"));
			area.Build();
		}
		s_ExternalObjects = new List<XElement>(scenario.Elements("object"));
	}

	public static Area FindArea(string name) { return s_Areas.GetValueOrDefault(name); }

	public static void SetQuestTargetPlaceAtCenter(string areaName, bool atCenter) { mQuestTargetPlaceAtCenter[areaName] = atCenter; }

	static string ExternObjGet(int index, string attribute) { return (string)s_ExternalObjects[index].Attribute(attribute) ?? ""; }
	public static string ExternObjGetArea(int index) { return ExternObjGet(index, "area"); }
	public static int ExternObjGetTeam(int index) { return int.Parse(ExternObjGet(index, "team")); }
	public static string ExternObjGetData(int index) { return ExternObjGet(index, "data"); }
	public static bool ExternObjGetForceToCenter(int index) { return ExternObjGet(index, "forceToCenter") == "true"; }
	public static string ExternObjGetType(int index) { return ExternObjGet(index, "type"); }
	public static string ExternObjGetName(int index) { return ExternObjGet(index, "name"); }
	public static int ExternObjGetCount(int index) { return int.Parse(ExternObjGet(index, "count")); }
	public static bool ExternObjGetUseQuestTargetIndicator(int index) { return ExternObjGet(index, "questTargetIndicator") == "true"; }
	public static bool ExternObjGetGroupingRotateUnitOrientations(int index) { return ExternObjGet(index, "rotateUnitOrientations") == "true"; }
	public static GroupingRotationType ExternObjGetGroupingRotationType(int index)
	{
		Enum.TryParse(ExternObjGet(index, "rotation"), out GroupingRotationType rotation);
		return rotation;
	}

	public static void AddObjectReplacement(string proto, string replacement) { Record($"replace {proto} -> {replacement}"); }

	public static int CreateArmy(int player, string name)
	{
		Record($"army {s_ArmyCount} {name} player {player}");
		return s_ArmyCount++;
	}

	public static void AddUnitsToArmy(int player, int army, int objectDefID) { Record($"army {army} add def {objectDefID} player {player}"); }

	public static void GetUnitPosition(int unit, out float x, out float z) { (x, z) = s_Units[unit]; }

	public static string GetTriggerLocationString(float x, float z) { return FormattableString.Invariant($"{x:0.##},0,{z:0.##}"); }

	// Triggers: each call acts on the newest trigger.
	public static int AddTrigger(string name, bool active, bool runImmediately, bool loop)
	{
		Record($"trigger {s_TriggerCount} {name} active {active} run immediately {runImmediately} loop {loop}");
		return s_TriggerCount++;
	}

	public static void SetTriggerActive(bool active) { Record($"trigger {s_TriggerCount - 1} active {active}"); }
	public static void SetTriggerPriority(int priority) { Record($"trigger {s_TriggerCount - 1} priority {priority}"); }

	public static void AddTriggerCondition(string type, params (string name, object value)[] parameters) { AddTriggerPart("condition", type, parameters); }
	public static void AddTriggerEffect(string type, params (string name, object value)[] parameters) { AddTriggerPart("effect", type, parameters); }

	static void AddTriggerPart(string part, string type, (string name, object value)[] parameters)
	{
		string line = "trigger " + (s_TriggerCount - 1) + " " + part + " " + type;
		foreach ((string name, object value) in parameters)
			line += FormattableString.Invariant($" {name}:{value}");
		Recorded.Add(line);
	}
}

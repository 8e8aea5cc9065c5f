// Stand-in for the game engine's random-map API, not the engine: areas, object definitions,
// groupings, classes and constraints. Setters are recorded as settings; constraints are recorded,
// not solved.
using System;
using System.Collections.Generic;

public enum GroupingRotationType
{
	None,
	Random
}

public class Class
{
	internal readonly string m_Name;

	public Class(string name) { m_Name = name; }
}

public class Constraint
{
	readonly string m_Description;

	protected Constraint(string name, FormattableString rule) { m_Description = name + " (" + FormattableString.Invariant(rule) + ")"; }

	public override string ToString() { return m_Description; }
}

public class ClassDistanceConstraint : Constraint
{
	public ClassDistanceConstraint(string name, Class avoid, float distance) : base(name, $"class {avoid.m_Name} {distance}") { }
}

public class TypeDistanceConstraint : Constraint
{
	public TypeDistanceConstraint(string name, string type, float distance) : base(name, $"type {type} {distance}") { }
}

public class EdgeDistanceConstraint : Constraint
{
	public EdgeDistanceConstraint(string name, Area area, float distance) : base(name, $"edge of {area.m_Name} {distance}") { }
}

public abstract class MapItem
{
	internal readonly string m_Name;
	readonly List<string> m_Settings = new List<string>();

	protected MapItem(string name) { m_Name = name; }

	protected void Set(FormattableString setting) { m_Settings.Add(FormattableString.Invariant(setting)); }
	protected string Settings { get { return string.Join(", ", m_Settings); } }

	public void AddToClass(Class c) { Set($"class {c.m_Name}"); }
	public void AddConstraint(Constraint constraint) { Set($"constraint {constraint}"); }
}

public class Area : MapItem
{
	// Location as map fractions; the centre until set.
	internal float m_X = 0.5f;
	internal float m_Z = 0.5f;

	public Area(string name) : base(name) { }

	public void SetAsPlayersArea(int player) { Set($"player {player}"); }
	public void SetSize(float min, float max) { Set($"size {min}-{max}"); }
	public void SetCoherence(float coherence) { Set($"coherence {coherence}"); }
	public void SetTerrainType(string terrain) { Set($"terrain {terrain}"); }
	public void SetMix(string mix) { Set($"mix {mix}"); }
	public void SetMinBlobs(int blobs) { Set($"min blobs {blobs}"); }
	public void SetMaxBlobs(int blobs) { Set($"max blobs {blobs}"); }
	public void SetSmoothDistance(int distance) { Set($"smooth distance {distance}"); }
	public void SetWarnFailure(bool warn) { Set($"warn failure {warn}"); }
	public void SetQuest(bool quest) { Set($"quest {quest}"); }

	public void SetLocation(float x, float z)
	{
		m_X = x;
		m_Z = z;
	}

	// Players 1..n stand evenly on a circle around the centre.
	public void SetToPlayerLoc(int player)
	{
		double angle = 2 * Math.PI * (player - 1) / (RandomMap.cNumberPlayers - 1);
		SetLocation(0.5f + 0.35f * (float)Math.Cos(angle), 0.5f + 0.35f * (float)Math.Sin(angle));
	}

	public void Build()
	{
		RandomMap.s_Areas[m_Name] = this;
		RandomMap.Record($"area {m_Name} at ({RandomMap.XFractionToMeters(m_X):0.##}, {RandomMap.ZFractionToMeters(m_Z):0.##}) {Settings}");
	}
}

// What is placed: each placement records the item, owner, way and position in metres, and gives
// unit ids.
public abstract class PlacedItem : MapItem
{
	protected float m_MinDistance;
	protected readonly Dictionary<int, int> m_FirstUnitOfPlayer = new Dictionary<int, int>();

	protected PlacedItem(string name) : base(name) { }

	protected abstract string Contents { get; }

	public void PlaceAtAreaLoc(int player, Area area, int count) { Place(player, "at area " + area.m_Name, area.m_X, area.m_Z, count); }
	public void PlaceInArea(int player, Area area, int count) { Place(player, "in area " + area.m_Name, area.m_X, area.m_Z, count); }
	public void PlaceAtLoc(int player, float x, float z, int count) { Place(player, "at loc", x, z, count); }

	// At the given fractions, moved the min distance along x.
	void Place(int player, string how, float fractionX, float fractionZ, int count)
	{
		float x = RandomMap.XFractionToMeters(fractionX) + m_MinDistance;
		float z = RandomMap.ZFractionToMeters(fractionZ);
		for (int i = 0; i < count; i++)
			m_FirstUnitOfPlayer.TryAdd(player, RandomMap.AddUnit(x, z));
		RandomMap.Record($"place {m_Name} [{Contents}] player {player} {how} x{count} at ({x:0.##}, {z:0.##}) {Settings}");
	}
}

public class ObjectDef : PlacedItem
{
	public readonly int mID;
	readonly List<string> m_Items = new List<string>();

	public ObjectDef(string name) : base(name) { mID = RandomMap.s_ObjectDefCount++; }

	protected override string Contents { get { return "def " + mID + ": " + string.Join(" ", m_Items); } }

	public bool AddItem(string proto, int count, float clusterDistance)
	{
		if (String.IsNullOrEmpty(proto))
			return false;
		m_Items.Add(FormattableString.Invariant($"{proto} x{count} cluster {clusterDistance}"));
		return true;
	}

	public void SetQuestTargetIndicator(string effect) { Set($"indicator {effect}"); }

	public void SetMinDistance(float distance)
	{
		m_MinDistance = distance;
		Set($"min distance {distance}");
	}

	public void SetMaxDistance(float distance) { Set($"max distance {distance}"); }

	public int GetUnitPlacedOfPlayer(int player) { return m_FirstUnitOfPlayer.GetValueOrDefault(player, -1); }
}

public class Grouping : PlacedItem
{
	readonly string m_Grouping;

	public Grouping(string name, string grouping) : base(name) { m_Grouping = grouping; }

	protected override string Contents { get { return m_Grouping; } }

	public void SetGroupingPlaceOffMapOK(bool ok) { Set($"off map ok {ok}"); }
	public void SetRotationType(GroupingRotationType rotation) { Set($"rotation {rotation}"); }
	public void SetRotateUnitOrientations(bool rotate) { Set($"rotate unit orientations {rotate}"); }
}

/*
 * Gives RMScript the helpers that its setup and camp code build on. The trigger wrappers take no
 * trigger id, so each condition or effect goes to the most recently created trigger; a caller must
 * create the trigger first and then add its parts in order. UtilsGT_PreInit fills the civ name and
 * prefix tables and the per-civ military unit lists, and the CH helpers read them to turn a
 * player's civ into prefixed unit, wall and tech names. The rest sets a tier quest var from the
 * human's level, places groupings in the shared player-grouping class, picks the terrain mixes and
 * scatters nuggets away from the groupings.
 */
using System;
using System.Collections.Generic;

using ScenarioHelper;

public partial class RMScript : RandomMap
{
	public class ExternalObjectSet
	{
		public Dictionary<string, ObjectDef>	ObjectList;
		public Dictionary<string, Grouping>		GroupingList;
	}

	/// <summary>
	/// Because this is a struct, default(TechLevelSet) has WAL_TechLevel 0, and with 0
	/// UtilsCH_UpgradeTech adds no tech effects.
	/// </summary>
	public struct TechLevelSet
	{
		public int	WAL_TechLevel;
	}

	public enum TerrainPickerRegionType
	{
	}

	public class AnimalCollective
	{
	}

	/// <summary>
	/// GetTerrain sets these and FinishMapVisuals reads them, so GetTerrain has to run first.
	/// </summary>
	string baseMix;
	string forestMix;

	//////////////////////
	// TRIGGER FUNCTIONS
	//////////////////////

	private int CreateTrigger(string name, bool active, bool runImmediately)
	{
		return CreateTrigger(name, active, runImmediately, false);
	}

	private int CreateTrigger(string name, bool active, bool runImmediately, bool loop)
	{
		// With loop true the engine trigger repeats; the camp spawn and loop triggers pass true,
		// and the shorter overload passes false.
		return RandomMap.AddTrigger(name, active, runImmediately, loop);
	}

	private void TriggerCondition_Timer(float seconds)
	{
		RandomMap.AddTriggerCondition("Timer", ("Seconds", seconds));
	}

	private void TriggerCondition_ArmyDistanceToPoint(int playerID, int armyID, string location, string op, float distance)
	{
		RandomMap.AddTriggerCondition("ArmyDistanceToPoint", ("PlayerID", playerID), ("ArmyID", armyID), ("Location", location), ("Operator", op), ("Distance", distance));
	}

	private void TriggerCondition_PlayerUnitCount(int playerID, string protoUnit, string op, int count)
	{
		RandomMap.AddTriggerCondition("PlayerUnitCount", ("PlayerID", playerID), ("ProtoUnit", protoUnit), ("Operator", op), ("Count", count));
	}

	private void TriggerCondition_QuestVarCheck(string questVar, string op, int value)
	{
		RandomMap.AddTriggerCondition("QuestVarCheck", ("QuestVar", questVar), ("Operator", op), ("Value", value));
	}

	private void TriggerCondition_PlayerPopulation(int playerID, string op, int population)
	{
		RandomMap.AddTriggerCondition("PlayerPopulation", ("PlayerID", playerID), ("Operator", op), ("Population", population));
	}

	private void TriggerEffect_ArmyMove(int playerID, int armyID, string location, string attackMove)
	{
		RandomMap.AddTriggerEffect("ArmyMove", ("PlayerID", playerID), ("ArmyID", armyID), ("Location", location), ("AttackMove", attackMove));
	}

	// Also fires the given trigger, unless it is -1.
	private void TriggerEffect_ArmyMove(int playerID, int armyID, string location, string attackMove, int fireTriggerID)
	{
		TriggerEffect_ArmyMove(playerID, armyID, location, attackMove);
		// The camp builders leave -1 here when bForceArmy is false, so in that case only the move
		// is added.
		if (fireTriggerID != -1)
			TriggerEffect_FireEvent(fireTriggerID);
	}

	private void TriggerEffect_ArmyDeploy(int playerID, int armyID, string protoUnit, string location, int count, string unitsCount)
	{
		// unitsCount is a string, and the camp builders pass "true".
		RandomMap.AddTriggerEffect("ArmyDeploy", ("PlayerID", playerID), ("ArmyID", armyID), ("ProtoUnit", protoUnit), ("Location", location), ("Count", count), ("UnitsCount", unitsCount));
	}

	private void TriggerEffect_FireEvent(int triggerID)
	{
		RandomMap.AddTriggerEffect("FireEvent", ("TriggerID", triggerID));
	}

	//////////////////////
	// GT FUNCTIONS
	//////////////////////

	private void UtilsGT_PreInit()
	{
		// A repeated call keeps the tables from the first call.
		if (_gtPreInitComplete)
			return;
		_gtPreInitComplete = true;

		// The two arrays are matched by index, so civ i's prefix is m_CivPrefixArray[i]; Egyptian,
		// at index 1, gives "Eg".
		m_CivNameArray = new string[] { "Greek", "Egyptian", "Celt", "Persian", "Babylonian", "Norse" };
		m_CivPrefixArray = new string[] { "Gr", "Eg", "Ce", "Pe", "Ba", "No" };
		m_WALL_UNITS = new string[] { "Gr_Bldg_Wall", "Gr_Bldg_WallGate", "Gr_Bldg_WallTower" };

		// There is one list per prefix, indexed like the arrays. For example, index 3 holds
		// Pe_Inf_Spearman (INF01, age 2) and Pe_Arc_Archer (ARC01, age 3).
		m_MILITARY_UNITS = new List<UnitTechInfo>[m_CivPrefixArray.Length];
		for (int civ = 0; civ < m_CivPrefixArray.Length; civ++)
		{
			m_MILITARY_UNITS[civ] = new List<UnitTechInfo>
			{
				new UnitTechInfo { Name = m_CivPrefixArray[civ] + "_Inf_Spearman", Factory = "INF01", Age = 2 },
				new UnitTechInfo { Name = m_CivPrefixArray[civ] + "_Arc_Archer", Factory = "ARC01", Age = 3 }
			};
		}
	}

	// Sets the quest var of the player tier from the human's level at start.
	private void UtilsGT_Init()
	{
		if (_gtInitComplete)
			return;
		_gtInitComplete = true;

		// The level is clamped to 20..40 before the tier is taken. Level 33 gives (33 - 20) / 5 =
		// 2, level 10 counts as 20 and gives 0, and level 50 counts as 40 and gives 4, so the tier
		// is always 0 to 4.
		int level = Math.Clamp(RandomMap.GetPlayerLevel(m_HumanPlayerID), _gtStartingPlayerLevel, _gtMaxPlayerLevel);
		int tier = (level - _gtStartingPlayerLevel) / _gtLevelsPerTier;

		// The trigger is active and runs immediately; the QuestVarSet effect that follows goes to
		// it.
		CreateTrigger("UtilsGT_TRACKING_" + _gtCurrentTrackingIndex + "_TIER", true, true);
		_gtCurrentTrackingIndex++;
		RandomMap.AddTriggerEffect("QuestVarSet", ("QuestVar", _gtPlayerTier), ("Value", tier));
	}

	//////////////////////
	// CH FUNCTIONS
	//////////////////////

	private int UtilsCH_GetPlayerCivIndex(int playerID)
	{
		string civ = RandomMap.GetPlayerCiv(playerID);
		// The match ignores case, and a civ not in m_CivNameArray gives -1.
		return Array.FindIndex(m_CivNameArray, name => String.Compare(name, civ, true) == 0);
	}

	private string UtilsCH_GetPlayerCivUnitBySuffix(int playerID, string suffix)
	{
		// A civ not in the table gives index -1, so the array access throws. A Persian player with
		// "Bldg_House" gives "Pe_Bldg_House".
		return m_CivPrefixArray[UtilsCH_GetPlayerCivIndex(playerID)] + "_" + suffix;
	}

	// Replaces the unit by the one of the same name under the player's civ prefix.
	private void UtilsCH_ReplaceUnitToMatchPlayerCiv(string unit, int playerID)
	{
		// Everything after the first underscore is kept as the suffix: "Gr_Bldg_Farm" for an
		// Egyptian player gives "Eg_Bldg_Farm". A name with no underscore gives IndexOf -1, so the
		// whole name becomes the suffix.
		RandomMap.AddObjectReplacement(unit, UtilsCH_GetPlayerCivUnitBySuffix(playerID, unit.Substring(unit.IndexOf('_') + 1)));
	}

	private void UtilsCH_ForceWallsToMatchPlayerCiv(int playerID)
	{
		foreach (string wall in m_WALL_UNITS)
			UtilsCH_ReplaceUnitToMatchPlayerCiv(wall, playerID);
	}

	private string UtilsCH_GetCivUnitBuiltBy_INF01(int playerID, int minAge, int maxAge)
	{
		return UtilsCH_GetCivUnitBuiltBy(playerID, "INF01", minAge, maxAge);
	}

	private string UtilsCH_GetCivUnitBuiltBy_ARC01(int playerID, int minAge, int maxAge)
	{
		return UtilsCH_GetCivUnitBuiltBy(playerID, "ARC01", minAge, maxAge);
	}

	private string UtilsCH_GetCivUnitBuiltBy(int playerID, string factory, int minAge, int maxAge)
	{
		// Find returns the first unit from that factory within the age range. If none matches it
		// returns null, and reading .Name then throws. PreInitSetup's (INF01, 2, 2) picks the
		// spearman and (ARC01, 3, 3) picks the archer.
		return m_MILITARY_UNITS[UtilsCH_GetPlayerCivIndex(playerID)].Find(unit => unit.Factory == factory && unit.Age >= minAge && unit.Age <= maxAge).Name;
	}

	// After the delay, makes the player's wall techs up to the set level active.
	private void UtilsCH_UpgradeTech(int playerID, TechLevelSet techLevels, float delay)
	{
		// The counter gives each call its own trigger name, starting at UtilsCH_TECH_1001_UPGRADE.
		CreateTrigger("UtilsCH_TECH_" + m_CurrentCHTriggerIndex + "_UPGRADE", true, false);
		m_CurrentCHTriggerIndex++;
		TriggerCondition_Timer(delay);

		// One effect is added per level from 1 up to WAL_TechLevel. PostInitSetup's level 1 for a
		// Greek player sets "Gr_Tech_Wall1" to status 2, the active status.
		for (int level = 1; level <= techLevels.WAL_TechLevel; level++)
		{
			RandomMap.AddTriggerEffect("TechSetStatus", ("PlayerID", playerID), ("Tech", UtilsCH_GetPlayerCivUnitBySuffix(playerID, "Tech_Wall" + level)), ("Status", m_TechStatusActive));
		}
	}

	//////////////////////
	// AH FUNCTIONS
	//////////////////////

	// Places the grouping for the player at (posX, posZ) in metres.
	private void UtilsAH_AddGrouping(int playerID, string strGrouping, float posX, float posZ, string prefix, int index, bool bRotate)
	{
		// The name joins the caller's prefix and camp index with a separate group counter, e.g.
		// UtilsCA_CAMPA_1001_GROUPING_1001.
		Grouping group = new Grouping(prefix + index + "_GROUPING_" + m_CurrentGroupIndex, strGrouping);
		m_CurrentGroupIndex++;
		// GenerateNuggetsAwayFromPlayer keeps nuggets 20 m away from this class, so every grouping
		// placed here is avoided by nuggets.
		group.AddToClass(playerGroupingClass);

		if (bRotate)
			group.SetRotationType(GroupingRotationType.Random);

		// Callers pass positions in metres (unit positions plus offsets), but placement takes map
		// fractions, so they are converted back here.
		group.PlaceAtLoc(playerID, RandomMap.XMetersToFraction(posX), RandomMap.ZMetersToFraction(posZ), 1);
	}

	//////////////////////
	// MAP FUNCTIONS
	//////////////////////

	private void GetTerrain(string name)
	{
		// The table is filled only once, since Dictionary.Add throws on a repeated key. The lookup
		// below throws KeyNotFoundException for any name other than "Greek Coast".
		if (!isTerrainPickerInitialized)
		{
			terrainList.Add("Greek Coast", new TerrainData { terrain = "greek_coast_base", greekBlobMix = "greek_coast_forest" });
			isTerrainPickerInitialized = true;
		}

		selectedData = terrainList[name];
		baseMix = selectedData.terrain;
		forestMix = selectedData.greekBlobMix;
	}

	// One nugget a player, spread over the map from its centre, off the given classes and the
	// player groupings.
	private void GenerateNuggetsAwayFromPlayer(string size, Class avoidClassA, Class avoidClassB, Class cliffClass, bool legendary)
	{
		areNuggetsLegendary = legendary;

		// m_NextNuggetIndex gives each call its own definition name.
		ObjectDef nugget = new ObjectDef("Nugget" + m_NextNuggetIndex);
		m_NextNuggetIndex++;
		nugget.AddItem((legendary ? "Nugget_Legendary_" : "Nugget_") + size, 1, 0);
		nugget.AddConstraint(new ClassDistanceConstraint("Nugget avoid A", avoidClassA, 20f));
		nugget.AddConstraint(new ClassDistanceConstraint("Nugget avoid B", avoidClassB, 20f));
		nugget.AddConstraint(new ClassDistanceConstraint("Nugget avoid cliff", cliffClass, 10f));
		nugget.AddConstraint(new ClassDistanceConstraint("Nugget avoid player grouping", playerGroupingClass, 20f));
		// The limit is half the map's x size in metres, measured from the centre point used below.
		nugget.SetMaxDistance(RandomMap.XFractionToMeters(0.5f));
		// The nuggets are owned by player 0, start at the map centre, and number cNumberPlayers -
		// 1.
		nugget.PlaceAtLoc(0, 0.5f, 0.5f, cNumberPlayers - 1);
	}
}

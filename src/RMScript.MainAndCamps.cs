using System;
using System.Collections.Generic;

public partial class RMScript : RandomMap
{
	int						m_CurrentCampIndex = 1001;
	int						m_CurrentGroupIndex = 1001;
	int						m_CurrentForceCompleteIndex = 1;
	int						m_CurrentObjectIndex = 1;
	int						m_CurrentAreaIndex = 1;

	// Team/Player Checks
	private int				m_MaxPopAllowed = 180;
	private int				m_HumanPlayerID = 1;
	private int				m_EnemyPlayerID = 2;
	private int				m_AllyPlayerID = 3;
	private int				m_ExtrasPlayerID = 4;

	// Variables for Technologies
	int m_TechStatusActive = 2;
	int m_TechStatusObtainable = 1;
	private int m_CurrentCHTriggerIndex = 1001;
	int[] m_TechData_Start 		 = new int[8]  {74,  113, 780,  833,  1916, 1420, 1576, 2364};
	int[,] m_TechData_Age        = new int[8,3] {{0,    1,   2},   {110,  111,   112},   {773,  774,   775},   {830,  831,   832},   {1917, 1918, 1919},   {1483, 1418, 1419},   {1573, 1574, 1575},   {2365, 2366, 2367}};
	int[,] m_TechData_ChampionAge    = new int[8,3] {{0,    1498, 1179}, {110, 111, 112}, {1777, 1499, 1181}, {1757, 1500, 1180}, {1917, 1992, 1993}, {1483, 1501, 1505}, {1744, 1646, 1648}, {2365, 2467, 2468}};
	int[,] m_TechData_DummyAge = new int[8,3] {{-1,   -1,  -1},  {442, 443, 444}, {-1, -1, -1},     {-1, -1, -1},     {-1, -1, -1},     {1484, -1, -1},   {-1, -1, -1},     {-1, -1, -1}};
	private int m_CurrentCTTriggerIndex = 1001;

	// Variables for target locations and the external objects placement token
	public Dictionary<string, TerrainData> terrainList =
		new Dictionary<string, TerrainData>();
	public Dictionary<TerrainPickerRegionType, AnimalCollective> animalList =
		new Dictionary<TerrainPickerRegionType, AnimalCollective>();

	Class playerGroupingClass = new Class("player Grouping");

	string m_PopupTextResourceBonus = "{61954}";

	private readonly string	_gtPlayerTier = "GT_PlayerTier";
	private readonly int		_gtStartingPlayerLevel = 20;
	private readonly int		_gtLevelsPerTier = 5;
	private readonly int		_gtMaxPlayerLevel = 40;

	readonly float[] _gtNuggetHp = new float[] { 150, 180, 225, 450, 700 };
	readonly float[] _gtNuggetMeleeDps = new float[] { 0.18f, 0.18f, 0.27f, 0.55f, 0.70f };
	readonly float[] _gtNuggetRangedDps = new float[] { 0.15f, 0.15f, 0.27f, 0.55f, 0.70f };

	private int				_gtCurrentTrackingIndex = 1001;

	private String m_DefaultTerrain = "Greek Coast";

	public override void Main()
	{
		UtilsGT_PreInit();

		RandomMap.SetStatusText( "", 0.01f );

		/* load the scenario file checking it was a valid file */

		string scenarioFile = RandomMap.VariableGet( "scenarioFile", "" );
		if (String.IsNullOrEmpty(scenarioFile))
		{
			RandomMap.SetStatusText( "Failed to load. Invalid scenarioFile.", 1.0f );
			return;
		}

		PreInitSetup();

		GetTerrain(m_DefaultTerrain);

		RandomMap.InitializeFromScenario(scenarioFile);

		RandomMap.SetSkipBeautify( false );

		Class cQuestTargetClass = new Class("questTargets");
		Constraint questTargetConstraint = new ClassDistanceConstraint("quest target constraint", cQuestTargetClass, 30.0f);

		// spawn quest targets
		ExternalObjectSet ext = PlaceExternalObjects(cQuestTargetClass, 0);


		UtilsGT_Init();

		FinishMapVisuals();

		PostInitSetup(cQuestTargetClass, ext);

		RandomMap.SetStatusText( "Done.", 1.0f );
	}

	private void PreInitSetup()
	{
		// Egyptian enemies use the Badari buildings and units
		if (String.Compare(RandomMap.GetPlayerCiv(m_EnemyPlayerID), "Egyptian", true) == 0)
		{
			RandomMap.AddObjectReplacement("Gr_Cap_Hut", "Npc_Badari_House");
			RandomMap.AddObjectReplacement("Gr_Cap_StoreHouse", "Eg_Bldg_StoreHouse");
			RandomMap.AddObjectReplacement("Gr_Bldg_GuardTower", "Eg_Bldg_GuardTower");
			RandomMap.AddObjectReplacement("NPC_Bandit_LookoutTower", "Eg_Bldg_LookoutTower");
			RandomMap.AddObjectReplacement("Gr_Bldg_TownCenter", "Eg_Bldg_TownCenter");
			RandomMap.AddObjectReplacement("Gr_Bldg_WarHut", "Npc_Badari_Barracks");
			RandomMap.AddObjectReplacement("Gr_Civ_Villager", "Eg_Civ_Villager");
			RandomMap.AddObjectReplacement("Gr_Bldg_Farm", "Eg_Bldg_Farm");
			RandomMap.AddObjectReplacement("Gr_Inf_Clubman", "Npc_Badari_Axeman");
			RandomMap.AddObjectReplacement("Npc_Woodsman01", "Npc_Badari_Slinger");
			UtilsCH_ForceWallsToMatchPlayerCiv(m_EnemyPlayerID);
			return;
		}

		// Any other non-Greek enemy gets its own civ's buildings and units
		if (String.Compare(RandomMap.GetPlayerCiv(m_EnemyPlayerID), "Greek", true) != 0)
		{
			RandomMap.AddObjectReplacement("Gr_Cap_Hut", UtilsCH_GetPlayerCivUnitBySuffix(m_EnemyPlayerID, "Bldg_House"));
			RandomMap.AddObjectReplacement("Gr_Cap_StoreHouse", UtilsCH_GetPlayerCivUnitBySuffix(m_EnemyPlayerID, "Bldg_StoreHouse"));
			RandomMap.AddObjectReplacement("Gr_Bldg_GuardTower", UtilsCH_GetPlayerCivUnitBySuffix(m_EnemyPlayerID, "Bldg_GuardTower"));
			RandomMap.AddObjectReplacement("NPC_Bandit_LookoutTower", UtilsCH_GetPlayerCivUnitBySuffix(m_EnemyPlayerID, "Bldg_LookoutTower"));
			RandomMap.AddObjectReplacement("Gr_Bldg_TownCenter", UtilsCH_GetPlayerCivUnitBySuffix(m_EnemyPlayerID, "Bldg_TownCenter"));
			RandomMap.AddObjectReplacement("Gr_Bldg_WarHut", UtilsCH_GetPlayerCivUnitBySuffix(m_EnemyPlayerID, "Bldg_Barracks"));
			RandomMap.AddObjectReplacement("Gr_Inf_Clubman", UtilsCH_GetCivUnitBuiltBy_INF01(m_EnemyPlayerID, 2, 2));
			RandomMap.AddObjectReplacement("Npc_Woodsman01", UtilsCH_GetCivUnitBuiltBy_ARC01(m_EnemyPlayerID, 3, 3));
			UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Civ_Villager", m_EnemyPlayerID);
			UtilsCH_ReplaceUnitToMatchPlayerCiv("Gr_Bldg_Farm", m_EnemyPlayerID);
			UtilsCH_ForceWallsToMatchPlayerCiv(m_EnemyPlayerID);
		}
	}

	private void FinishMapVisuals()
	{
		Constraint avoidForest = new TypeDistanceConstraint("AvoidForest", "Tree", 6f);

		// Cover the whole map with the forest mix
		Area baseMap = new Area("BaseMap");
		baseMap.SetSize(1f, 1f);
		baseMap.SetLocation(0.5f, 0.5f);
		baseMap.SetMix(forestMix);
		baseMap.Build();

		// First grid of base mix patches
		for (int i = 1; i <= 5; i++)
		{
			for (int j = 1; j <= 5; j++)
			{
				float locX = 0.1f + (i - 1) * 0.2f;
				float locZ = 0.1f + (j - 1) * 0.2f;
				Area patch = new Area("OT_P1_" + i + "_" + j + "_Main");
				patch.SetSize(0f, 0.08f);
				patch.SetLocation(locX, locZ);
				patch.SetCoherence(0.3f);
				patch.SetSmoothDistance(1);
				patch.AddConstraint(avoidForest);
				patch.SetMix(baseMix);
				patch.Build();
			}
		}

		// Second grid of base mix patches, offset from the first
		for (int i = 0; i <= 5; i++)
		{
			for (int j = 0; j <= 5; j++)
			{
				float locX = i * 0.2f;
				float locZ = j * 0.2f;
				Area patch = new Area("OT_P2_" + i + "_" + j + "_Main");
				patch.SetSize(0f, 0.08f);
				patch.SetLocation(locX, locZ);
				patch.SetCoherence(0.3f);
				patch.SetSmoothDistance(1);
				patch.AddConstraint(avoidForest);
				patch.SetMix(baseMix);
				patch.Build();
			}
		}
	}

	private void PostInitSetup(Class cQuestTargetClass, ExternalObjectSet objSet)
	{
		TechLevelSet techLevels = default(TechLevelSet);
		techLevels.WAL_TechLevel = 1;
		UtilsCH_UpgradeTech(m_EnemyPlayerID, techLevels, 0f);

		Class cliffClass = new Class("cliff");
		GenerateNuggetsAwayFromPlayer("Small", cQuestTargetClass, cQuestTargetClass, cliffClass, false);
	}

	//////////////////////
	// CAMP FUNCTIONS
	//////////////////////

	private int Core_MakeCampInArea(
		int playerID,
		string strFactoryUnit,
		string strDeployUnit,
		float nStartDelay,
		float nSpawnInterval,
		string strTargetLoc,
		bool bForceArmy,
		Class cSpawnerClass,
		Area spawnArea,
		float nEdgeDist,
		float nClassDist,
		string strCampGrouping,
		float offsetX,
		float offsetZ,
		bool bRotate,
		string strReqQuestVar,
		int MaintainCount,
		int nPredefinedArmyID)
	{
		if ((spawnArea == null) || String.IsNullOrEmpty(strFactoryUnit))
			return -1;

		float posX = 0f, posZ = 0f;
		string campPrefix = "UtilsCA_CAMPA_";
		string unitsCount = "true";
		string objectiveLoc = null;
		int moveTriggerIndex = -1, spawnTriggerIndex = -1, spawnArmyIndex = -1, loopTriggerIndex = -1;

		int armyIndex = nPredefinedArmyID;
		if (armyIndex == -1)
		{
			armyIndex = RandomMap.CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_DEPLOY");
		}

		// Setup Spawn Factory Object Definition
		ObjectDef spawner = new ObjectDef(campPrefix + m_CurrentCampIndex + "_FACTORY");
		spawner.AddItem(strFactoryUnit, 1, 0);
		spawner.AddToClass(cSpawnerClass);

		// We don't want enemies spawning on the edge of the map, otherwise we'll have to fight them once they spawn.
		if (nEdgeDist > 0f)
		{
			Constraint edgeDistConstraint = new EdgeDistanceConstraint(campPrefix + m_CurrentCampIndex + "_EDGE", spawnArea, nEdgeDist);
			spawner.AddConstraint(edgeDistConstraint);
		}

		// We don't want the spawn buildings to be within a certain distance of other spawn buildings
		// at the beginning of the match (technically, everywhere!), otherwise it causes visual chaos.
		if (nClassDist > 0f)
		{
			Constraint classDistConstraint = new ClassDistanceConstraint(campPrefix + m_CurrentCampIndex + "_CLASS", cSpawnerClass, nClassDist);
			spawner.AddConstraint(classDistConstraint);
		}

		// Place the Spawn Factory Object & Grab location for later
		spawner.PlaceInArea(playerID, spawnArea, 1);
		RandomMap.GetUnitPosition(spawner.GetUnitPlacedOfPlayer(playerID), out posX, out posZ);
		objectiveLoc = RandomMap.GetTriggerLocationString(posX, posZ);

		// Create new army that contains spawner
		spawnArmyIndex = RandomMap.CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_SPAWN");
		RandomMap.AddUnitsToArmy(playerID, spawnArmyIndex, spawner.mID);

		// Place a grouping at the found location if requested by the call
		if (!String.IsNullOrEmpty(strCampGrouping))
		{
			UtilsAH_AddGrouping(playerID, strCampGrouping, posX + offsetX, posZ + offsetZ, campPrefix, m_CurrentCampIndex, bRotate);
		}

		// Create tasking if the task flag is set and we have a task location
		if (!String.IsNullOrEmpty(strTargetLoc))
		{
			if (bForceArmy)
			{
				loopTriggerIndex = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
				TriggerCondition_Timer(19f);
				TriggerEffect_ArmyMove(playerID, armyIndex, strTargetLoc, "true");
			}

			moveTriggerIndex = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);
			TriggerEffect_ArmyMove(playerID, armyIndex, strTargetLoc, "true", loopTriggerIndex);
		}

		// Create the main tasking
		spawnTriggerIndex = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true);
		TriggerCondition_Timer(nSpawnInterval);

		// Only spawn if there isn't already an army within 10 meters
		if (spawnArmyIndex > -1)
		{
			TriggerCondition_ArmyDistanceToPoint(playerID, spawnArmyIndex, objectiveLoc, "<", 10f);
		}

		// Max spawned quest units based on strDeployUnit count
		if (MaintainCount > 0)
		{
			TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
		}

		// Check requested quest var if we have one
		if (!String.IsNullOrEmpty(strReqQuestVar))
		{
			TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
		}

		// Do a max pop check
		TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
    	TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0);

		// On each iteration, spawn quest units
		TriggerEffect_ArmyDeploy(playerID, armyIndex, strDeployUnit, objectiveLoc, 1, unitsCount);

		// Activate the move trigger if it exists
		if (moveTriggerIndex > -1)
		{
			TriggerEffect_FireEvent(moveTriggerIndex);
		}

		// If we want to delay, create the start trigger and set it active
		if (nStartDelay > 0f)
		{
			RandomMap.SetTriggerActive(false);
			CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
			TriggerCondition_Timer(nStartDelay);
			TriggerEffect_FireEvent(spawnTriggerIndex);
		}

		m_CurrentCampIndex++;
		return spawnTriggerIndex;
	}


	private int Core_MakeCampAtLoc(
		int playerID,
		string strFactoryUnit,
		string strDeployUnit,
		float nStartDelay,
		float nSpawnInterval,
		string strTargetLoc,
		bool bForceArmy,
		Class cSpawnerClass,
		float locX,
		float locZ,
		string strCampGrouping,
		float offsetX,
		float offsetZ,
		bool bRotate,
		string strReqQuestVar,
		int MaintainCount,
		List<Constraint> factoryConstraints,
		float minFactoryDistance,
		float maxFactoryDistance,
		float nLoopDelay,
		int nPredefinedArmyID)
	{
		float posX = 0f, posZ = 0f;
		string campPrefix = "UtilsCA_CAMPL_";
		string unitsCount = "true";
		string objectiveLoc = null;
		int loopTriggerIndex = -1, moveTriggerIndex = -1, spawnTriggerIndex = -1, spawnArmyIndex = -1;

		int armyIndex = nPredefinedArmyID;
		if (armyIndex == -1)
		{
			armyIndex = RandomMap.CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_DEPLOY");
		}

		// Only setup the spawn factory if it exists
		if (!String.IsNullOrEmpty(strFactoryUnit))
		{
			// Setup Spawn Factory Object Definition
			ObjectDef spawner = new ObjectDef(campPrefix + m_CurrentCampIndex + "_FACTORY");
			spawner.AddItem(strFactoryUnit, 1, 0);
			spawner.SetMinDistance(minFactoryDistance);
			spawner.SetMaxDistance(maxFactoryDistance);
			spawner.AddToClass(cSpawnerClass);

			// Add any constraints passed in via the list for the factory
			if (factoryConstraints != null)
			{
				foreach(Constraint c in factoryConstraints)
				{
					spawner.AddConstraint(c);
				}
			}

			// Place Spawn Factory Object
			spawner.PlaceAtLoc(playerID, locX, locZ, 1);
			RandomMap.GetUnitPosition(spawner.GetUnitPlacedOfPlayer(playerID), out posX, out posZ);
			objectiveLoc = RandomMap.GetTriggerLocationString(posX, posZ);

			// Create new army that contains spawner
			spawnArmyIndex = RandomMap.CreateArmy(playerID, campPrefix + m_CurrentCampIndex + "_ARMY_SPAWN");
			RandomMap.AddUnitsToArmy(playerID, spawnArmyIndex, spawner.mID);
		}
		// Otherwise just use existing location
		else
		{
			posX = RandomMap.XFractionToMeters(locX);
			posZ = RandomMap.ZFractionToMeters(locZ);
			objectiveLoc = RandomMap.GetTriggerLocationString(posX, posZ);
		}

		// Place a grouping at the found location if requested by the call
		if (!String.IsNullOrEmpty(strCampGrouping))
		{
			UtilsAH_AddGrouping(playerID, strCampGrouping, posX + offsetX, posZ + offsetZ, campPrefix, m_CurrentCampIndex, bRotate);
		}


		// Create tasking if the task flag is set and we have a task location
		if (!String.IsNullOrEmpty(strTargetLoc))
		{
			if (bForceArmy)
			{
				loopTriggerIndex = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_LOOP", false, false, true);
				TriggerCondition_Timer(nLoopDelay);
				TriggerEffect_ArmyMove(playerID, armyIndex, strTargetLoc, "true");
			}

			moveTriggerIndex = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_MOVE", false, false);
			TriggerEffect_ArmyMove(playerID, armyIndex, strTargetLoc, "true", loopTriggerIndex);
		}


		// Create the main tasking
		spawnTriggerIndex = CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_SPAWN", true, false, true);
		if (nSpawnInterval <= 5f)
		{
			RandomMap.SetTriggerPriority(4);
		}
		TriggerCondition_Timer(nSpawnInterval);

		// Only spawn if there isn't already an army within 10 meters
		if (spawnArmyIndex > -1)
		{
			TriggerCondition_ArmyDistanceToPoint(playerID, spawnArmyIndex, objectiveLoc, "<", 10f);
		}

		// Max spawned quest units based on strDeployUnit count
		if (MaintainCount > 0)
		{
			TriggerCondition_PlayerUnitCount(playerID, strDeployUnit, "<", MaintainCount);
		}

		// Check requested quest var if we have one
		if (!String.IsNullOrEmpty(strReqQuestVar))
		{
			TriggerCondition_QuestVarCheck(strReqQuestVar, "==", 0);
		}

		// Do a max pop check
		TriggerCondition_PlayerPopulation(playerID, "<", m_MaxPopAllowed);
		TriggerCondition_QuestVarCheck("ATTACK_COMPLETE", "==", 0); 

		// On each loop, spawn quest units
		TriggerEffect_ArmyDeploy(playerID, armyIndex, strDeployUnit, objectiveLoc, 1, unitsCount);

		// Activate the move trigger if it exists
		if (moveTriggerIndex > -1)
		{
			TriggerEffect_FireEvent(moveTriggerIndex);
		}

		// If we want to delay, create the start trigger and set it active
		if (nStartDelay > 0f)
		{
			RandomMap.SetTriggerActive(false);
			CreateTrigger(campPrefix + m_CurrentCampIndex + "_TRIGGER_START", true, false);
			TriggerCondition_Timer(nStartDelay);
			TriggerEffect_FireEvent(spawnTriggerIndex);
		}

		m_CurrentCampIndex++;
		return spawnTriggerIndex;
	}
}

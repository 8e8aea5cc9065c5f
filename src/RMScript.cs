/*
 * Part of a random map script that keeps terrain settings and game state and places objects
 * defined outside the script. PlaceExternalObjects walks the external object list, resolves each
 * entry's area by name and places proto objects or groupings for the entry's team, using any quest
 * target constraints and center placement flags stored per area name. CreatePlayerAreas builds one
 * area per eligible player at that player's location, names them Player1, Player2 and so on, and
 * flags each name for center placement. An external object whose area name FindArea cannot resolve
 * is skipped, so the areas it names must be built before it is placed.
 */
using System.Collections.Generic;

using ScenarioHelper;

public partial class RMScript : RandomMap {
  bool isMapSkirmish = false;

  bool isTerrainPickerInitialized = false;

  public class TerrainData {
    public string terrain;
    public int greekBlobSize;
    public string greekBlobMix;
    public int starterLand;
    public int middleLand;
    public int e_BlobCommon;
    public int e_BlobScarce;
    public int d_BlobSize;
    public int d_BlobNumber;
    public int s_BlobSize;
    public int s_BlobNumber;
    public int b_BlobSize;
    public int b_BlobNumber;
    public int n_BlobSize;
    public int n_BlobNumber;
    public int ap_BlobSize;
    public int ap_BlobNumber;
    public int g_MinBlobSize;
    public int g_MaxBlobSize;
    public int g_Minore;
    public int g_Normal;
    public int g_Major;
    public int r_MinBlobSize;
    public int r_MaxBlobSize;
    public int s_BlobChance;
    public int r_BlobChance;
  }

  TerrainData selectedData;

  string region;

  string questMapSize;

  int m_NextNuggetIndex;
  bool areNuggetsLegendary;
  bool m_TODStarted;
  static Dictionary<string, int> dTechList;
  int m_TechStatusInactive;
  static string[] m_CivPrefixArray;
  static string[] m_CivNameArray;
  static Dictionary<string, int> m_COMMON_UNITS;
  static Dictionary<string, int>[] m_CUSTOM_UNITS;
  static List<FactoryTechInfo>[] m_MILITARY_FACTORIES;
  static List<UnitTechInfo>[] m_MILITARY_UNITS;
  static string[,] m_SKIRMISH_GUARD_UNITS;
  static string[] m_SKIRMISH_HIGH_RESOURCES_UNIT;
  static string[] m_CONVERTING_PRIEST_UNITS;
  static string[] m_CUSTOM_SURVIVAL_UNIT;
  static string[] m_CUSTOM_SIEGE_BUILDING;
  static string[] m_CUSTOM_SIEGE_UNIT;
  static List<Dictionary<string, int>> m_NODE_CAPTURE_UNITS;
  static string[] m_WALL_UNITS;
  static List<MiscTechInfo>[] m_MISC_TECH;
  static Dictionary<string, List<int>> dAdvisorList;
  static List<MilestoneTechInfo>[] m_MILESTONE_TECH;
  bool _gtInitComplete;
  bool _gtPreInitComplete;
  bool m_MaxTroopCountSet;
  bool m_AttackManagementSet;
  Area m_AreaA;
  Area m_AreaB;
  Area m_AreaC;
  Area m_AreaD;
  Area m_AreaE;

  #region External Game Functions
  /// <summary>
  /// Builds and returns the set of objects it creates; an entry whose area is missing, whose team
  /// is negative or whose data is empty is skipped entirely and leaves nothing in the set.
  /// </summary>
  ExternalObjectSet PlaceExternalObjects(Class questTargetClass, float clusterDistance) {

    ExternalObjectSet set = new ExternalObjectSet();
    set.ObjectList = new Dictionary<string, ObjectDef>();
    set.GroupingList = new Dictionary<string, Grouping>();

    for (int objIndex = 0; objIndex < cNumberExternalObjects; ++objIndex) {
      string areaName = ExternObjGetArea(objIndex);

      Area area = FindArea(areaName);
      if (area == null) {
        continue;
      }

      int team = ExternObjGetTeam(objIndex);
      if (team < 0) {
        continue;
      }

      string data = ExternObjGetData(objIndex);
      if (data == "") {
        continue;
      }

      List<Constraint> constraints = null;
      // TryGetValue leaves constraints null when the area has no entry, and the null checks below
      // then add no constraints.
      mQuestTargetConstraints.TryGetValue(areaName, out constraints);

      bool placeAtCenter = ExternObjGetForceToCenter(objIndex);

      // The entry's own force-to-center flag wins; only when it is false does the area's default
      // apply, and a missing area entry leaves it false.
      if (placeAtCenter == false) {
        mQuestTargetPlaceAtCenter.TryGetValue(areaName, out placeAtCenter);
      }
      
      string type = ExternObjGetType(objIndex);
      string name = ExternObjGetName(objIndex);

      // Parse Proto Objects
      if (type == "proto") {
        ObjectDef protoDef = new ObjectDef(name);

        // The definition joins the set before the count check, so it is returned even when nothing
        // is placed; a repeated name makes Add throw.
        set.ObjectList.Add(name, protoDef);

        int count = ExternObjGetCount(objIndex);
        if (count > 0) {
          if (ExternObjGetUseQuestTargetIndicator(objIndex)) {
            protoDef.SetQuestTargetIndicator(@"Effects\GamePlay\Highlight\Highlight.xml");
          }

          // The data is added as a single item, and the object is placed only if AddItem accepts
          // it.
          if (protoDef.AddItem(data, 1, clusterDistance)) {
            if (questTargetClass != null) {
              protoDef.AddToClass(questTargetClass);
            }

            if (constraints != null) {
              foreach (Constraint constraint in constraints) {
                protoDef.AddConstraint(constraint);
              }
            }

            // PlaceAtAreaLoc places at the area's location, while PlaceInArea places anywhere
            // within the area.
            if (placeAtCenter == true) {
              protoDef.PlaceAtAreaLoc(team, area, count);
            } else {
              protoDef.PlaceInArea(team, area, count);
            }
          }
        }
      } else if (type == "group") { // Parse Grouping Objects
        Grouping group = new Grouping(name, data);
        group.SetGroupingPlaceOffMapOK(true);
        // As with protos, the grouping is recorded before the count check, and a repeated name
        // makes Add throw.
        set.GroupingList.Add(name, group);

        int count = ExternObjGetCount(objIndex);
        if (count > 0) {
          if (questTargetClass != null) {
            group.AddToClass(questTargetClass);
          }

          GroupingRotationType rotationType = ExternObjGetGroupingRotationType(objIndex);
          group.SetRotationType(rotationType);

          bool rotateUnitOrientations = ExternObjGetGroupingRotateUnitOrientations(objIndex);
          group.SetRotateUnitOrientations(rotateUnitOrientations);

          if (constraints != null) {
            foreach (Constraint constraint in constraints) {
              group.AddConstraint(constraint);
            }
          }

          if (placeAtCenter == true) {
            group.PlaceAtAreaLoc(team, area, count);
          } else {
            group.PlaceInArea(team, area, count);
          }
        }
      }
    }

    return set;
  }
  #endregion

  /// <summary>
  /// Player 0 is never given an area because the loop starts at 1. areaNumber grows only when an
  /// area is built, so names stay consecutive: with ignoreAI set and players 1 human, 2 AI and 3
  /// human, player 1 gets Player1 and player 3 gets Player2.
  /// </summary>
  void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug, bool ignoreAI) {
    int areaNumber = 1;

    // The tile count becomes one map fraction, used as both the minimum and the maximum size.
    float areaFraction = AreaTilesToFraction(tiles);

    //create player areas, to be used for unit placement 
    for (int player = 1; player < cNumberPlayers; ++player) {
      if (ignoreAI && !IsPlayerHuman(player)) {
        continue;
      }

      if (IsPlayerSpectator(player)) {
        continue;
      }

      Area area = new Area("Player" + areaNumber);
      area.SetAsPlayersArea(player);

      area.SetSize(areaFraction, areaFraction);
      area.AddToClass(playerAreaClass);
      area.SetCoherence(1.0f);

      if (debug) {
        // In debug mode each area is painted with a visible terrain so its extent can be seen.
        area.SetTerrainType("greek\\citytile01_df");
      }

      // These persist past BeginGame(). Need to keep them
      // low to aid script performance.
      area.SetMinBlobs(1);
      area.SetMaxBlobs(1);

      area.SetToPlayerLoc(player);

      area.SetWarnFailure(false);

      area.SetQuest(true);

      area.Build();

      // Registers the new area's name so that external objects placed there go to its center
      // unless stated otherwise.
      SetQuestTargetPlaceAtCenter("Player" + areaNumber, true);
      areaNumber++;
    }
  }

  /// <summary>
  /// Same as the full form, with AI players left out.
  /// </summary>
  void CreatePlayerAreas(Class playerAreaClass, int tiles, bool debug) {
    CreatePlayerAreas(playerAreaClass, tiles, debug, true);
  }

  /// <summary>
  /// Same as the full form, without debug terrain and with AI players left out.
  /// </summary>
  void CreatePlayerAreas(Class playerAreaClass, int tiles) {
    CreatePlayerAreas(playerAreaClass, tiles, false);
  }
}

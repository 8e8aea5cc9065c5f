/*
 * Runs RMScript.Main on small temporary scenarios and checks what RandomMap recorded: the order of
 * the main stages, the failure on a missing scenario, civ replacements, placement rules for
 * scenario objects and the player tier.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

[Collection("Map")]
public class QuestMapTests
{
	[Fact]
	public void MainBuildsTheQuestMapInOrder()
	{
		Map.New(27, "Greek", "Persian", "Greek");
		// The village at x 0.3 and z 0.6 on a 400-unit map is expected at (120, 240), which the
		// order check below looks for.
		Map.Run(Map.Scenario("<area name='Village' x='0.3' z='0.6' size='0.05'/>" +
			"<object name='Shrine' type='proto' area='Village' team='2' data='Gr_Bldg_Temple' count='1'/>"));

		Map.AssertInOrder(
			"status 0.01",
			"replace Gr_Cap_Hut -> Pe_Bldg_House",
			"scenario ",
			"area Village at (120, 240) size 0.05-0.05",
			"skip beautify False",
			"place Shrine [def 0: Gr_Bldg_Temple x1 cluster 0] player 2 in area Village x1 at (120, 240) class questTargets",
			"trigger 0 effect QuestVarSet QuestVar:GT_PlayerTier Value:1",
			"area BaseMap at (200, 200) size 1-1, mix greek_coast_forest",
			"trigger 1 UtilsCH_TECH_1001_UPGRADE active True",
			"trigger 1 effect TechSetStatus PlayerID:2 Tech:Pe_Tech_Wall1 Status:2",
			"place Nugget0 [def 1: Nugget_Small x1 cluster 0] player 0 at loc x3 at (200, 200) constraint Nugget avoid A (class questTargets 20)",
			"status 1 Done.");
		// Main must record exactly 61 OT_P areas with the greek_coast_base mix.
		Assert.Equal(61, Map.Lines("area OT_P").Count(line => line.EndsWith("mix greek_coast_base")));
	}

	[Theory]
	[InlineData(null)]
	[InlineData("")]
	public void MainWithoutScenarioFailsAndBuildsNothing(string scenarioFile)
	{
		Map.New(27, "Greek", "Persian");
		// Null leaves the variable unset, while the empty string sets it. Both must fail after the
		// first status line.
		if (scenarioFile != null)
			RandomMap.SetVariable("scenarioFile", scenarioFile);
		new RMScript().Main();

		Assert.Equal(new[] { "status 0.01", "status 1 Failed to load. Invalid scenarioFile." }, RandomMap.Recorded);
	}

	[Theory]
	[InlineData("Egyptian", "Gr_Cap_Hut -> Npc_Badari_House", "Gr_Civ_Villager -> Eg_Civ_Villager", "Gr_Bldg_WallGate -> Eg_Bldg_WallGate")]
	[InlineData("norse", "Gr_Cap_Hut -> No_Bldg_House", "Gr_Inf_Clubman -> No_Inf_Spearman", "Npc_Woodsman01 -> No_Arc_Archer", "Gr_Bldg_Farm -> No_Bldg_Farm", "Gr_Bldg_WallGate -> No_Bldg_WallGate")]
	[InlineData("Greek")]
	public void EnemyGetsTheReplacementsOfItsCiv(string enemyCiv, params string[] replacements)
	{
		Map.New(27, "Greek", enemyCiv);
		Map.Run(Map.Scenario(""));

		string[] recorded = Map.Lines("replace ");
		// A civ with replacements records 13 replace lines. Greek records none.
		Assert.Equal(replacements.Length == 0 ? 0 : 13, recorded.Length);
		foreach (string replacement in replacements)
			Assert.Contains("replace " + replacement, recorded);
	}

	[Fact]
	public void ExternalObjectsArePlacedOrSkippedByTheirRules()
	{
		Map.New(27, "Greek", "Greek");
		// These two tables are filled before Main runs: Harbour objects go to the area centre, and
		// Village objects get the tree constraint.
		RandomMap.mQuestTargetPlaceAtCenter["Harbour"] = true;
		RandomMap.mQuestTargetConstraints["Village"] = new List<Constraint> { new TypeDistanceConstraint("Avoid trees", "Tree", 5f) };
		Map.Run(Map.Scenario("<area name='Village' x='0.25' z='0.5' size='0.05'/><area name='Harbour' x='0.75' z='0.5' size='0.05'/>" +
			"<object name='Shrine' type='proto' area='Village' team='1' data='Temple' count='2' questTargetIndicator='true'/>" +
			"<object name='Well' type='proto' area='Village' team='0' data='Well' count='1' forceToCenter='true'/>" +
			"<object name='Dock' type='proto' area='Harbour' team='0' data='Dock' count='1'/>" +
			"<object name='Camp' type='group' area='Harbour' team='2' data='Bandits' count='1' rotation='Random' rotateUnitOrientations='true'/>" +
			"<object name='Statue' type='proto' area='Village' team='0' data='Statue' count='0'/>" +
			"<object name='Relic' type='proto' area='Cave' team='0' data='Relic' count='1'/>" +
			"<object name='Ruins' type='proto' area='Village' team='-1' data='Ruins' count='1'/>" +
			"<object name='Empty' type='group' area='Village' team='0' data='' count='1'/>"));

		// Statue (count 0), Relic (unknown area Cave), Ruins (team -1) and Empty (no data) must
		// not be placed. Well uses at area because of forceToCenter, and Dock uses at area because
		// of the Harbour centre flag. Nugget lines are left out of the comparison.
		Assert.Equal(new[]
		{
			"place Shrine [def 0: Temple x1 cluster 0] player 1 in area Village x2 at (100, 200) indicator Effects\\GamePlay\\Highlight\\Highlight.xml, class questTargets, constraint Avoid trees (type Tree 5)",
			"place Well [def 1: Well x1 cluster 0] player 0 at area Village x1 at (100, 200) class questTargets, constraint Avoid trees (type Tree 5)",
			"place Dock [def 2: Dock x1 cluster 0] player 0 at area Harbour x1 at (300, 200) class questTargets",
			"place Camp [Bandits] player 2 at area Harbour x1 at (300, 200) off map ok True, class questTargets, rotation Random, rotate unit orientations True"
		}, Map.Lines("place ").Where(line => !line.StartsWith("place Nugget")));
	}

	[Theory]
	[InlineData(12, 0)]
	[InlineData(34, 2)]
	[InlineData(55, 4)]
	public void PlayerTierComesFromTheClampedLevel(int level, int tier)
	{
		Map.New(level, "Greek", "Greek");
		Map.Run(Map.Scenario(""));

		// Levels 12, 34 and 55 must give tiers 0, 2 and 4.
		Assert.Contains("trigger 0 effect QuestVarSet QuestVar:GT_PlayerTier Value:" + tier, RandomMap.Recorded);
	}
}

/*
 * Drives private RMScript methods by reflection through Map.Call and checks the exact lines
 * RandomMap.Recorded collects. The first test builds player areas and then places scenario objects
 * into them, so area numbering and banner placement are checked together. The camp tests compare
 * full recordings of armies, placements and triggers, so any change in trigger order, ids or
 * wording fails them.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

// CreatePlayerAreas and the spawn camps are calls that other parts of the script make; they are
// reached by reflection on a real RMScript.
[Collection("Map")]
public class PlayerAreaAndCampTests
{
	// Player 1 AI, 2 human, 3 a human spectator, 4 human.
	[Theory]
	[InlineData(new object[] { }, false, "2 4")]
	[InlineData(new object[] { true }, true, "2 4")]
	[InlineData(new object[] { true, false }, true, "1 2 4")]
	public void PlayerAreasAreNumberedInOrderAndPlaceAtTheirCentre(object[] debugAndIgnoreAI, bool debug, string players)
	{
		// Players are added by hand instead of through Map.New, because that helper only makes
		// player 1 human and this test needs an AI first and a human spectator in third place.
		RandomMap.ClearMap();
		RandomMap.AddPlayer("Greek", false, false, 0);
		RandomMap.AddPlayer("Greek", true, false, 20);
		RandomMap.AddPlayer("Greek", true, true, 20);
		RandomMap.AddPlayer("Greek", true, false, 20);
		// Three banners ask for Player1 to Player3. When only two areas are made, Banner3 has no
		// area and must not be placed, which is why placed.Length is compared with the player
		// count.
		RandomMap.InitializeFromScenario(Map.Scenario(
			"<object name='Banner1' type='proto' area='Player1' team='0' data='Flag' count='1'/>" +
			"<object name='Banner2' type='proto' area='Player2' team='0' data='Flag' count='1'/>" +
			"<object name='Banner3' type='proto' area='Player3' team='0' data='Flag' count='1'/>"));
		RMScript script = new RMScript();

		// The extra arguments fill the optional debug and AI flags. Leaving them out gives the
		// same players as passing true alone, and passing false as the second flag adds the AI
		// player 1.
		Map.Call(script, "CreatePlayerAreas", new object[] { new Class("players"), 100 }.Concat(debugAndIgnoreAI).ToArray());
		// PlaceExternalObjects runs after CreatePlayerAreas so that the banners find the Player
		// areas it recorded.
		Map.Call(script, "PlaceExternalObjects", null, 0f);

		string[] areaPlayers = players.Split(' ');
		string[] areas = Map.Lines("area Player");
		string[] placed = Map.Lines("place ");
		Assert.Equal(areaPlayers.Length, areas.Length);
		Assert.Equal(areaPlayers.Length, placed.Length);
		for (int i = 0; i < areas.Length; i++)
		{
			// Areas are numbered from 1 in order of creation, not by player number, so area
			// Player1 belongs to player 2 and area Player2 to player 4.
			Assert.StartsWith("area Player" + (i + 1) + " at (", areas[i]);
			Assert.Contains(") player " + areaPlayers[i] + ", size 0.0025-0.0025, class players, coherence 1,", areas[i]);
			// The city tile terrain appears only when the debug flag is set.
			Assert.Equal(debug, areas[i].Contains(", terrain greek\\citytile01_df,"));
			Assert.StartsWith("place Banner" + (i + 1) + " [def " + i + ": Flag x1 cluster 0] player 0 at area Player" + (i + 1) + " x1", placed[i]);
		}
	}

	/// <summary>
	/// Shared call with fixed values. The tests below change only the area and the factory name.
	/// </summary>
	static object MakeCampInArea(RMScript script, Area area, string factory)
	{
		return Map.Call(script, "Core_MakeCampInArea", 2, factory, "Gr_Inf_Hoplite", 30f, 20f, "100,0,100", true, new Class("spawners"),
			area, 10f, 40f, "CampGroup", 5f, -5f, true, "QV", 5, -1);
	}

	[Fact]
	public void CampInAreaNeedsAnAreaAndAFactory()
	{
		Map.New(20, "Greek", "Greek");
		RMScript script = new RMScript();

		Assert.Equal(-1, MakeCampInArea(script, null, "Gr_Bldg_Barracks"));
		Assert.Equal(-1, MakeCampInArea(script, new Area("Camp"), ""));
		// Neither rejected call may record anything, even an army or a trigger, before it returns
		// -1.
		Assert.Empty(RandomMap.Recorded);
	}

	[Fact]
	public void CampInAreaPlacesItsFactoryArmiesAndTriggers()
	{
		Map.New(20, "Greek", "Greek");
		Area area = new Area("Camp");
		area.SetLocation(0.25f, 0.75f);
		area.Build();

		// Area.Build records the area line first, so the comparison below skips it. The area at
		// (0.25, 0.75) on the 400-unit map gives the factory at (100, 300), and the grouping is
		// offset by 5 and -5 to (105, 295).
		Assert.Equal(2, MakeCampInArea(new RMScript(), area, "Gr_Bldg_Barracks"));
		// The timers trace back to the arguments: 30 gives the START trigger, 20 gives the SPAWN
		// timer, and the LOOP timer is 19. The unit count 5 and quest var QV each add a condition
		// to SPAWN.
		Assert.Equal(new[]
		{
			"army 0 UtilsCA_CAMPA_1001_ARMY_DEPLOY player 2",
			"place UtilsCA_CAMPA_1001_FACTORY [def 0: Gr_Bldg_Barracks x1 cluster 0] player 2 in area Camp x1 at (100, 300) class spawners, constraint UtilsCA_CAMPA_1001_EDGE (edge of Camp 10), constraint UtilsCA_CAMPA_1001_CLASS (class spawners 40)",
			"army 1 UtilsCA_CAMPA_1001_ARMY_SPAWN player 2",
			"army 1 add def 0 player 2",
			"place UtilsCA_CAMPA_1001_GROUPING_1001 [CampGroup] player 2 at loc x1 at (105, 295) class player Grouping, rotation Random",
			"trigger 0 UtilsCA_CAMPA_1001_TRIGGER_LOOP active False run immediately False loop True",
			"trigger 0 condition Timer Seconds:19",
			"trigger 0 effect ArmyMove PlayerID:2 ArmyID:0 Location:100,0,100 AttackMove:true",
			"trigger 1 UtilsCA_CAMPA_1001_TRIGGER_MOVE active False run immediately False loop False",
			"trigger 1 effect ArmyMove PlayerID:2 ArmyID:0 Location:100,0,100 AttackMove:true",
			"trigger 1 effect FireEvent TriggerID:0",
			"trigger 2 UtilsCA_CAMPA_1001_TRIGGER_SPAWN active True run immediately False loop True",
			"trigger 2 condition Timer Seconds:20",
			"trigger 2 condition ArmyDistanceToPoint PlayerID:2 ArmyID:1 Location:100,0,300 Operator:< Distance:10",
			"trigger 2 condition PlayerUnitCount PlayerID:2 ProtoUnit:Gr_Inf_Hoplite Operator:< Count:5",
			"trigger 2 condition QuestVarCheck QuestVar:QV Operator:== Value:0",
			"trigger 2 condition PlayerPopulation PlayerID:2 Operator:< Population:180",
			"trigger 2 condition QuestVarCheck QuestVar:ATTACK_COMPLETE Operator:== Value:0",
			"trigger 2 effect ArmyDeploy PlayerID:2 ArmyID:0 ProtoUnit:Gr_Inf_Hoplite Location:100,0,300 Count:1 UnitsCount:true",
			"trigger 2 effect FireEvent TriggerID:1",
			"trigger 2 active False",
			"trigger 3 UtilsCA_CAMPA_1001_TRIGGER_START active True run immediately False loop False",
			"trigger 3 condition Timer Seconds:30",
			"trigger 3 effect FireEvent TriggerID:2"
		}, RandomMap.Recorded.Skip(1));
	}

	[Fact]
	public void CampAtLocWithoutFactoryDeploysAtTheFractionLocation()
	{
		Map.New(20, "Greek", "Greek");

		// With no factory name and army id 7 passed in, no army or factory is recorded and the
		// triggers use army 7. The fractions 0.3 and 0.6 deploy at 120, 0, 240. Start time 0
		// leaves out the START trigger, so SPAWN is active from the beginning.
		Assert.Equal(1, Map.Call(new RMScript(), "Core_MakeCampAtLoc", 2, "", "Gr_Inf_Hoplite", 0f, 10f, "100,0,100", false, new Class("spawners"),
			0.3f, 0.6f, "", 0f, 0f, false, "", 0, null, 0f, 0f, 25f, 7));
		Assert.Equal(new[]
		{
			"trigger 0 UtilsCA_CAMPL_1001_TRIGGER_MOVE active False run immediately False loop False",
			"trigger 0 effect ArmyMove PlayerID:2 ArmyID:7 Location:100,0,100 AttackMove:true",
			"trigger 1 UtilsCA_CAMPL_1001_TRIGGER_SPAWN active True run immediately False loop True",
			"trigger 1 condition Timer Seconds:10",
			"trigger 1 condition PlayerPopulation PlayerID:2 Operator:< Population:180",
			"trigger 1 condition QuestVarCheck QuestVar:ATTACK_COMPLETE Operator:== Value:0",
			"trigger 1 effect ArmyDeploy PlayerID:2 ArmyID:7 ProtoUnit:Gr_Inf_Hoplite Location:120,0,240 Count:1 UnitsCount:true",
			"trigger 1 effect FireEvent TriggerID:0"
		}, RandomMap.Recorded);
	}

	[Fact]
	public void CampAtLocPlacesItsFactoryAndStartsItsLoopFromTheMove()
	{
		Map.New(20, "Greek", "Greek");

		// The constraint list, the distances 15 and 30 and the loop time 25 apply only to this
		// at-location form. The 25 becomes the LOOP timer, in place of the spawn time less one
		// seen in the area form.
		Assert.Equal(2, Map.Call(new RMScript(), "Core_MakeCampAtLoc", 2, "Gr_Bldg_Barracks", "Gr_Inf_Hoplite", 30f, 5f, "100,0,100", true, new Class("spawners"),
			0.5f, 0.25f, "CampGroup", 5f, -5f, false, "QV", 5, new List<Constraint> { new TypeDistanceConstraint("Avoid trees", "Tree", 3f) }, 15f, 30f, 25f, -1));
		// Unlike the area camp, this grouping has no random rotation and the SPAWN trigger gets
		// priority 4. The expected lists fix both of these differences.
		Assert.Equal(new[]
		{
			"army 0 UtilsCA_CAMPL_1001_ARMY_DEPLOY player 2",
			"place UtilsCA_CAMPL_1001_FACTORY [def 0: Gr_Bldg_Barracks x1 cluster 0] player 2 at loc x1 at (215, 100) min distance 15, max distance 30, class spawners, constraint Avoid trees (type Tree 3)",
			"army 1 UtilsCA_CAMPL_1001_ARMY_SPAWN player 2",
			"army 1 add def 0 player 2",
			"place UtilsCA_CAMPL_1001_GROUPING_1001 [CampGroup] player 2 at loc x1 at (220, 95) class player Grouping",
			"trigger 0 UtilsCA_CAMPL_1001_TRIGGER_LOOP active False run immediately False loop True",
			"trigger 0 condition Timer Seconds:25",
			"trigger 0 effect ArmyMove PlayerID:2 ArmyID:0 Location:100,0,100 AttackMove:true",
			"trigger 1 UtilsCA_CAMPL_1001_TRIGGER_MOVE active False run immediately False loop False",
			"trigger 1 effect ArmyMove PlayerID:2 ArmyID:0 Location:100,0,100 AttackMove:true",
			"trigger 1 effect FireEvent TriggerID:0",
			"trigger 2 UtilsCA_CAMPL_1001_TRIGGER_SPAWN active True run immediately False loop True",
			"trigger 2 priority 4",
			"trigger 2 condition Timer Seconds:5",
			"trigger 2 condition ArmyDistanceToPoint PlayerID:2 ArmyID:1 Location:215,0,100 Operator:< Distance:10",
			"trigger 2 condition PlayerUnitCount PlayerID:2 ProtoUnit:Gr_Inf_Hoplite Operator:< Count:5",
			"trigger 2 condition QuestVarCheck QuestVar:QV Operator:== Value:0",
			"trigger 2 condition PlayerPopulation PlayerID:2 Operator:< Population:180",
			"trigger 2 condition QuestVarCheck QuestVar:ATTACK_COMPLETE Operator:== Value:0",
			"trigger 2 effect ArmyDeploy PlayerID:2 ArmyID:0 ProtoUnit:Gr_Inf_Hoplite Location:215,0,100 Count:1 UnitsCount:true",
			"trigger 2 effect FireEvent TriggerID:1",
			"trigger 2 active False",
			"trigger 3 UtilsCA_CAMPL_1001_TRIGGER_START active True run immediately False loop False",
			"trigger 3 condition Timer Seconds:30",
			"trigger 3 effect FireEvent TriggerID:2"
		}, RandomMap.Recorded);
	}
}

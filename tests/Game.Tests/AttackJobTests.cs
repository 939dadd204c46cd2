using System;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ValtaNix;
using UnityEngine;
using Xunit;

/// <summary>
/// The attack as the program makes it: the attack button's enemy search (GS_PLUNDER_TARGET_SEARCH_REQ)
/// is answered by the game stand-in with the defender's buildings, and the answer moves to
/// SimBattleStage, which sets up the simulator through its own enter routine; the player's drop
/// starts the battle, it runs to its end, the result goes to the stand-in
/// (GS_PLUNDER_RESULT_SET_REQ) and its answer opens the result dialog.
/// </summary>
[Collection("Stages")]
public class AttackJobTests : IDisposable
{
	/// <summary>
	/// The territory of the test's login and the bullets of its battle (gone with the engine's next
	/// reset) are not left to the next test.
	/// </summary>
	public void Dispose()
	{
		NrTSingleton<CTerritory>.Instance.Initialize();
		typeof(NrTSingleton<BulletViewManager>).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// The tables the battle reads, before each test (another test's login may have dropped them), as DataLoadLoop loads them at login: the simulator tests'
	/// and those of the search and the stage.
	/// </summary>
	public AttackJobTests()
	{
		SimulatorBattleTests.LoadTables();
		string ndt = Path.Combine(EngineLoop.ResourcesPath, "ndt");
		NDataGenericLoader.Load(Path.Combine(ndt, "groundinfo.txt"), NrTSingleton<TableGroundInfo>.Instance, () => new NrGroundInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "pvp_uilevel.txt"), NrTSingleton<TablePvPUILevel>.Instance, () => new NrPvPUILevel(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "searchcost.txt"), NrTSingleton<TableSearchCostInfo>.Instance, () => new NrSearchCostInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "siegeupgradeinfo.txt"), NrTSingleton<TableSiegeUpgradeInfo>.Instance, () => new NrSiegeUpgradeInfo(), false);
	}

	/// <summary>
	/// The first scene and the territory the game server sends after the table load: a palace and
	/// six swordmen.
	/// </summary>
	internal static void Login()
	{
		EngineLoop.Reset();
		Program.BuildFirstScene();
		EngineLoop.Step();
		GS_TERRITORYINFO_NFY territory = new GS_TERRITORYINFO_NFY();
		territory.MapUniq = 1;
		territory.Rice = 1000;
		TerritoryTrainTests.Receive(ePACKET_ID.GS_TERRITORYINFO_NFY, territory);
		GS_ALL_OBJLIST_NFY objects = new GS_ALL_OBJLIST_NFY();
		objects.BuildCnt = 1;
		objects.UnitCnt = 1;
		BUILD_INFO palace = new BUILD_INFO();
		palace.i32BuildKind = GameDef.KIND_PALACE;
		palace.i64IDX = 1;
		palace.i32Level = 1;
		UNIT_INFO swordmen = new UNIT_INFO();
		swordmen.i32UnitKind = GameDef.KIND_SWORDMAN;
		swordmen.i32Cnt = 6;
		swordmen.i32UnitLevel = 1;
		TerritoryTrainTests.Receive(ePACKET_ID.GS_ALL_OBJLIST_NFY, objects, palace, swordmen);
	}

	static bool Run(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			EngineLoop.Step();
			Thread.Sleep(1);
		}
		return done();
	}

	/// <summary>
	/// Hands what the game stand-in sends to the game's handler of the packet named, until it has
	/// come (the link's other packets, the encrypt key that starts a login, are not part of it).
	/// </summary>
	static void Serve(ePACKET_ID handled)
	{
		bool done = false;
		for (int frame = 0; frame < 300 && !done; frame++)
		{
			Thread.Sleep(10);
			BaseNet_Game.GetInstance().Update((buffer, index, header) => (done |= (ePACKET_ID)header.type == handled) ? NrReceiveGame.Receive_GamePacket(buffer, index, header) : 0);
		}
		Assert.True(done);
	}

	[Fact]
	public void AnAttackSetsUpTheSimulatorRunsTheBattleToItsEndAndOpensTheResultDialog()
	{
		Login();

		if (BaseNet_Game.GetInstance().GetSocket() == null)
			Assert.True(BaseNet_Game.GetInstance().ConnectGameServer("127.0.0.1", StandInServers.GamePort));
		Simulator.Simulator before = SimBattleStage.simulator;
		GameObject.Find("UIEventAttackMain").SendMessage("OnClickFindEnemySimulator");
		Serve(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_ACK);
		Assert.True(Run(() => SimBattleStage.simulator != before && SimBattleStage.simulator.is1stSyncPassed, 600));
		Assert.True(UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5").Visible);
		Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Equal(2, room.GetDefensePlayer().GetUnitList().Count);

		for (int i = 0; i < 6; i++)
			GlobalFunc.GetCamera().BattleUnitDrop(GameDef.KIND_SWORDMAN, 1, 8 + i, 8, SimBattleStage.simulator.curSimFrame + 2);
		Assert.True(Run(() => room.IsEndGame, 7000));
		Assert.Equal(0, room.winTeam);

		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5") != null, 3000));
	}

	/// <summary>
	/// A battle's replay saved to a local file plays in SimReplayStage (as the result and GM dialogs
	/// start it) to its end, with the battle's outcome.
	/// </summary>
	[Fact]
	public void ABattlesReplayPlaysInSimReplayStageFromItsLocalFileToItsEnd()
	{
		AnAttackSetsUpTheSimulatorRunsTheBattleToItsEndAndOpensTheResultDialog();
		Simulator.Simulator battle = SimBattleStage.simulator;
		string path = Path.Combine(Path.GetTempPath(), "attack-test-replay.json");
		Assert.Equal(string.Empty, battle.SaveReplay(path));
		int winTeam = battle.battleRoom.winTeam;

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimReplayStage(path, true));
		Assert.True(Run(() => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.simulator != battle && SimBattleStage.battleRoom.IsEndGame, 7000));
		Assert.Equal(winTeam, SimBattleStage.battleRoom.winTeam);
	}

	/// <summary>
	/// The search costs the search cost table's rice of the palace's level (300 at level 1): with
	/// less, the attack button shows its message and starts no search.
	/// </summary>
	[Fact]
	public void WithLessRiceThanTheSearchCostTheAttackButtonStartsNoSearch()
	{
		Login();
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = false;
		NrTSingleton<CTerritory>.Instance.SetRice(299, null, false);

		TerritoryTrainTests.LoadTexts();
		Assert.Equal("Not enough rice to search for an enemy.", TerritoryTrainTests.SystemMessage(() => GameObject.Find("UIEventAttackMain").SendMessage("OnClickFindEnemySimulator")));
		Assert.False(NrTSingleton<CTerritory>.Instance.IsSimulatorBattle);
		Assert.Equal(300, NrTSingleton<CTerritory>.Instance.CostFindEnemy());
	}
}

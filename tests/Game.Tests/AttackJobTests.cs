using System;
using System.IO;
using System.Runtime.CompilerServices;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ValtaNix;
using ValtaNix.Net.Serialization;
using UnityEngine;
using Xunit;

/// <summary>
/// The attack as the program makes it: the enemy search's answer (GS_PLUNDER_TARGET_SEARCH_ACK with
/// the defender's buildings, as the game stand-in gives it) moves to SimBattleStage, which sets up
/// the simulator through its own enter routine; the player's drop starts the battle, it runs to its
/// end, and the result's answer (GS_PLUNDER_RESULT_SET_ACK) opens the result dialog.
/// </summary>
[Collection("Stages")]
public class AttackJobTests : IDisposable
{
	/// <summary>
	/// The territory of the test's login is not left to the next test.
	/// </summary>
	public void Dispose()
	{
		NrTSingleton<CTerritory>.Instance.Initialize();
	}

	/// <summary>
	/// The tables the battle reads, once, as DataLoadLoop loads them at login: the simulator tests'
	/// and those of the search and the stage.
	/// </summary>
	static AttackJobTests()
	{
		RuntimeHelpers.RunClassConstructor(typeof(SimulatorBattleTests).TypeHandle);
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
	static void Login()
	{
		EngineLoop.Reset();
		Program.BuildFirstScene();
		EngineLoop.Step();
		GS_TERRITORYINFO_NFY territory = new GS_TERRITORYINFO_NFY();
		territory.MapUniq = 1;
		territory.Rice = 1000;
		Receive(ePACKET_ID.GS_TERRITORYINFO_NFY, territory);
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
		Receive(ePACKET_ID.GS_ALL_OBJLIST_NFY, objects, palace, swordmen);
	}

	/// <summary>
	/// What the game server sends: the packet and the records after it, to the client's handler.
	/// </summary>
	static void Receive(ePACKET_ID id, params object[] parts)
	{
		MemoryStream body = new MemoryStream();
		foreach (object part in parts)
		{
			int size;
			new RawSerializer(part.GetType(), false).Serialize(part, body, out size);
		}
		PacketHeader header = new PacketHeader();
		header.size = (ushort)(PacketHeader.SIZE + body.Length);
		header.type = (ushort)id;
		NrReceiveGame.Receive_GamePacket(body.ToArray(), 0, header);
	}

	static bool Run(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			EngineLoop.Step();
		}
		return done();
	}

	[Fact]
	public void AnAttackSetsUpTheSimulatorRunsTheBattleToItsEndAndOpensTheResultDialog()
	{
		Login();

		GS_PLUNDER_TARGET_SEARCH_ACK found = new GS_PLUNDER_TARGET_SEARCH_ACK();
		found.MapUniq = 1;
		found.RandSeed = 1234;
		found.Rice = 500;
		found.SearchOwnerCostSub_TotalRice = 700;
		found.DefenseUID = 20001;
		found.DefensePalaceLevel = 1;
		found.ID = new char[21];
		found.BuildCnt = 2;
		TARGET_BUILD_INFO defenderPalace = new TARGET_BUILD_INFO();
		defenderPalace.i64IDX = 1;
		defenderPalace.i16Cell_X = 20;
		defenderPalace.i16Cell_Y = 20;
		defenderPalace.i32BuildKind = GameDef.KIND_PALACE;
		defenderPalace.i32Level = 1;
		TARGET_BUILD_INFO tower = new TARGET_BUILD_INFO();
		tower.i64IDX = 2;
		tower.i16Cell_X = 26;
		tower.i16Cell_Y = 20;
		tower.i32BuildKind = GameDef.KIND_TOWER01;
		tower.i32Level = 1;
		Receive(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_ACK, found, defenderPalace, tower);
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Equal(2, room.GetDefensePlayer().GetUnitList().Count);

		for (int i = 0; i < 6; i++)
			GlobalFunc.GetCamera().BattleUnitDrop(GameDef.KIND_SWORDMAN, 1, 8 + i, 8, SimBattleStage.simulator.curSimFrame + 2);
		Assert.True(Run(() => room.IsEndGame, 7000));
		Assert.Equal(1, room.winTeam);

		GS_PLUNDER_RESULT_SET_ACK result = new GS_PLUNDER_RESULT_SET_ACK();
		result.DestroyPercent = 0;
		Receive(ePACKET_ID.GS_PLUNDER_RESULT_SET_ACK, result);
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5") != null, 600));
	}

	/// <summary>
	/// A battle's replay saved to a local file plays in SimReplayStage (as the result and GM dialogs
	/// start it) to its end, on the same frames and hash as the battle.
	/// </summary>
	[Fact]
	public void ABattlesReplayPlaysInSimReplayStageFromItsLocalFileToItsEnd()
	{
		AnAttackSetsUpTheSimulatorRunsTheBattleToItsEndAndOpensTheResultDialog();
		Simulator.Simulator battle = SimBattleStage.simulator;
		string path = Path.Combine(Path.GetTempPath(), "attack-test-replay.json");
		Assert.Equal(string.Empty, battle.SaveReplay(path));
		int frame = battle.curSimFrame;
		int hash = battle.battleRoom.GetSimulatorHashValueLast();

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new SimReplayStage(path, true));
		Assert.True(Run(() => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.simulator != battle && SimBattleStage.battleRoom.IsEndGame, 7000));
		Assert.Equal(frame, SimBattleStage.battleRoom.simulator.curSimFrame);
		Assert.Equal(hash, SimBattleStage.battleRoom.GetSimulatorHashValueLast());
	}
}

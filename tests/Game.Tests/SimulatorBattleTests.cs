using System.IO;
using BaseTable;
using Simulator;
using ValtaNix;
using Xunit;

/// <summary>
/// A siege battle set up as SimBattleStage sets one up (init data, two players, the defender's
/// buildings, the attacker's reserve units and their drop), on a Simulator with the dummy viewers,
/// with the tables of Resources/ndt and the map Resources/Ndt/@server/tileinfo_1.
/// </summary>
public class SimulatorBattleTests
{
	const long Attacker = 100;
	const long Defender = -2;
	const float Step = 0.05f;

	/// <summary> Before each test: another test's login may have dropped the tables. </summary>
	public SimulatorBattleTests()
	{
		LoadTables();
	}

	internal static void LoadTables()
	{
		string ndt = Path.Combine(UnityEngine.EngineLoop.ResourcesPath, "ndt");
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
		NrTSingleton<TableDamageWeight>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);
		NrTSingleton<TableBattlePriority>.Instance.SetInfoType(GameDef.eBattleType.SIEGE);
		// The patch test's DataLoadLoop may have loaded the same files already; a table refuses its rows twice.
		if (NrTSingleton<TableHitInfo>.Instance.hitDic.Count > 0)
			return;
		NDataGenericLoader.Load(Path.Combine(ndt, "unitinfo.txt"), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "buildinginfo.txt"), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "damageweight.txt"), NrTSingleton<TableDamageWeight>.Instance, () => new NrDamageWeightInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "battlepriority.txt"), NrTSingleton<TableBattlePriority>.Instance, () => new NrBattlePriorityInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "charaniinfo.txt"), NrTSingleton<TableCharAniInfo>.Instance, () => new NrCharAniInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "hitdata.txt"), NrTSingleton<TableHitInfo>.Instance, () => new NrHitInfo(), false);
		NDataGenericLoader.Load(Path.Combine(ndt, "pvpfarm.txt"), NrTSingleton<TablePVPFarm>.Instance, () => new NrTablePVPFarm(), false);
		if (NrTSingleton<TableCampCapacity>.Instance.Get(9, 1) == null)
			NDataGenericLoader.Load(Path.Combine(ndt, "camp.txt"), NrTSingleton<TableCampCapacity>.Instance, () => new NrTableCampCapacityInfo(), false);
		if (NrTSingleton<TableItem>.Instance.Get(4) == null)
			NDataGenericLoader.Load(Path.Combine(ndt, "Iteminfo.txt"), NrTSingleton<TableItem>.Instance, () => new NrItemInfo(), false);
	}

	static Simulator.Simulator Battle(float playTime, float dropX, float dropY, bool camp = false, int dropFrame = 1, bool server = false)
	{
		NrTSingleton<TableUnitInfo>.Instance.ResetUnitDropLimit();
		Simulator.Simulator sim = new Simulator.Simulator(server, false);
		sim.SetInteropCallback(DummyUnitViewer.Creator, DummyBattleViewer.Creator, null, null);
		sim.EnqueSyncMessage(new SimInitData(GameDef.SIMULATOR_SYNC, Step, 1, 0, 0, 0, true, 1234, 1000, 0, Attacker, false, 0, playTime, 7, string.Empty, 10000, 1000, false));
		sim.skipSync = true;
		sim.EnqueSyncMessage(new SimInitScore(10, 5));
		sim.EnqueSyncMessage(new SimAddPlayer(Attacker, "attacker", 1, (int)BattlePlayer.eType.PC, (int)BattleTeam.eTeamType.Offense, 0, 1, string.Empty, -1, null, 0, 0));
		sim.EnqueSyncMessage(new SimAddPlayer(Defender, "defender", 1, (int)BattlePlayer.eType.NPC, (int)BattleTeam.eTeamType.Defense, 1, 1, string.Empty, -1, null, 0, 0));
		sim.EnqueSyncMessage(new SimMsgAfterSetting(-1));
		sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, Defender, 1, 20, 20, GameDef.KIND_PALACE, 1, 0, 0, 0, 1, false));
		sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, Defender, 2, 26, 20, GameDef.KIND_TOWER01, 1, 0, 0, 0, 1, false));
		sim.EnqueSyncMessage(new SimUnitInfo(Attacker, GameDef.KIND_SWORDMAN, 1, 4));
		sim.EnqueSyncMessage(new SimUnitInfo(Attacker, GameDef.KIND_ARCHER, 1, 2));
		if (camp)
		{
			sim.EnqueSyncMessage(new SimAddBuilding(-1, 0, Defender, 30, 14, 20, 9, 1, 0, 0, 0, 1, false));
			sim.EnqueSyncMessage(new SimUnitInfo(Defender, GameDef.KIND_SWORDMAN, 1, 3));
			// The camp's units and rate, as SimBattleStage sends them, by the camp's building id (its unit id is 3).
			CAMPUNIT_INFO campUnit = new CAMPUNIT_INFO { i64rBuildID = 30, i32rUnitKind = GameDef.KIND_SWORDMAN, i16rRate = 1 };
			sim.EnqueSyncMessage(new SimDeployDefenseUnit(new System.Collections.Generic.List<PROTOCOL.COMMON.BEACON_UNIT_INFO>(),
				new System.Collections.Generic.List<CAMPUNIT_INFO> { campUnit }, new System.Collections.Generic.List<CAMPGENERAL_INFO>()));
		}

		// The scene's map load of the client stage.
		sim.battleRoom.LoadMap4Server(1);
		sim.StartClientBattle();
		for (int i = 0; i < 4; i++)
			sim.EnqueSyncMessage(new SimMsgDrop(dropFrame, Attacker, (int)GameDef.eReserveUnitType.RUT_NORMAL, GameDef.KIND_SWORDMAN, 1, dropX + i, dropY, false));
		for (int i = 0; i < 2; i++)
			sim.EnqueSyncMessage(new SimMsgDrop(dropFrame + 1, Attacker, (int)GameDef.eReserveUnitType.RUT_NORMAL, GameDef.KIND_ARCHER, 1, dropX + i, dropY + 2, false));
		return sim;
	}

	static void RunToEnd(Simulator.Simulator sim)
	{
		for (int i = 0; i < 10000 && !sim.battleRoom.IsEndGame; i++)
			sim.Update(Step);
	}

	static Simulator.BattleUnit First(Simulator.Simulator sim, int kind)
	{
		return sim.battleRoom.GetAllUnitList().Find(u => u.Kind == kind);
	}

	[Fact]
	public void SiegeBattleEndsWithTheAttackersWinAndItsReplayGivesTheSameHashOnServerAndClient()
	{
		Simulator.Simulator sim = Battle(180f, 8, 8);
		RunToEnd(sim);

		Assert.True(sim.battleRoom.IsEndGame);
		Assert.Equal(0, sim.battleRoom.winTeam);
		Assert.Equal(100, sim.battleRoom.GetBreakPercent());
		int hash = sim.battleRoom.GetSimulatorHashValueLast();

		string path = Path.Combine(Path.GetTempPath(), "simulator_battle_test.json");
		Assert.Equal(string.Empty, sim.SaveReplay(path));

		Simulator.Simulator server = new Simulator.Simulator(true, true);
		server.SetInteropCallback(DummyUnitViewer.Creator, DummyBattleViewer.Creator, null, null);
		Assert.Equal(string.Empty, server.RunServerSimulation(File.ReadAllText(path)));
		Assert.Equal(hash, server.battleRoom.GetSimulatorHashValueLast());

		ReplayData rdata = new ReplayData();
		Assert.Equal(string.Empty, Simulator.Simulator.LoadReplay(false, path, ref rdata));
		Simulator.Simulator replay = new Simulator.Simulator(false, true);
		replay.SetInteropCallback(DummyUnitViewer.Creator, DummyBattleViewer.Creator, null, null);
		replay.InitBattleRoomWithReplayData(rdata);
		replay.InitReplayData(rdata);
		replay.battleRoom.LoadMap4Server(1);
		replay.StartClientReplay();
		RunToEnd(replay);
		Assert.Equal(sim.curSimFrame, replay.curSimFrame);
		Assert.Equal(hash, replay.battleRoom.GetSimulatorHashValueLast());
	}

	[Fact]
	public void HitDealsAttackPowerTimesTheDamageWeightAndKillsAtZero()
	{
		Simulator.Simulator sim = Battle(180f, 8, 8);
		for (int i = 0; i < 3; i++)
			sim.Update(Step);
		Simulator.BattleUnit swordman = First(sim, GameDef.KIND_SWORDMAN);
		Simulator.BattleUnit palace = First(sim, GameDef.KIND_PALACE);
		Simulator.BattleUnit tower = First(sim, GameDef.KIND_TOWER01);
		Simulator.BattleUnit archer = First(sim, GameDef.KIND_ARCHER);

		// damageweight.txt: swordman against palace 1.5, so 20 x 1.5.
		swordman.Hit(false, palace);
		Assert.Equal(400 - 30, palace.HP);
		// No row for the tower: weight 1.
		tower.Hit(false, archer);
		Assert.Equal(80 - 10, archer.HP);

		swordman.Hit(true, archer);
		Assert.True(archer.Dead);
		sim.Update(Step);
		Assert.DoesNotContain(archer, sim.battleRoom.GetAllUnitList());
	}

	/// <summary>
	/// An item dropped from the reserve bar is taken from the stock once and hits the enemies within
	/// its range where it lands (tower at 26,20 yes, palace at 20,20 no); a trigger's use needs no stock.
	/// The item is Iteminfo.txt's boulder: range 3, 50 damage.
	/// </summary>
	[Fact]
	public void AnItemIsTakenFromTheStockOnceAndHitsTheEnemiesWithinItsRangeWhereItLands()
	{
		const int stone = 4;
		Simulator.Simulator sim = Battle(180f, 0, 38);
		sim.EnqueSyncMessage(new SimOffenceItem(Attacker, new System.Collections.Generic.List<SimOffenceItem.OITEM> { new SimOffenceItem.OITEM(stone, 1, 2, false) }));
		for (int i = 0; i < 3; i++)
			sim.Update(Step);
		Simulator.BattleUnit tower = First(sim, GameDef.KIND_TOWER01);
		Simulator.BattleUnit palace = First(sim, GameDef.KIND_PALACE);
		int towerHP = tower.HP;

		sim.EnqueSyncMessage(new SimMsgDrop(sim.curSimFrame + 1, Attacker, 0, stone, 1, tower.CenterPos.x, tower.CenterPos.z, true));
		sim.EnqueSyncMessage(new SimMsgUseItemWithoutRealItem(sim.curSimFrame + 1, Attacker, tower.CenterPos.x, tower.CenterPos.z, stone, 1));
		for (int i = 0; i < 3; i++)
			sim.Update(Step);

		Assert.Equal(1, sim.battleRoom.GetPlayer(Attacker).get_itemworker().get_object(stone, 1, false).itemnum);
		Assert.Equal(towerHP - 100, tower.HP);
		Assert.Equal(palace.MaxHP, palace.HP);
	}

	/// <summary>
	/// A quest trigger's drop (Action_UnitDrop) takes a quest unit from the reserve; only with its
	/// ExDropLimit does the unit's room count against the drop limit.
	/// </summary>
	[Fact]
	public void AQuestDropCountsAgainstTheDropLimitOnlyWhenItsTriggerSaysSo()
	{
		Simulator.Simulator sim = Battle(180f, 0, 38);
		sim.EnqueSyncMessage(new SimQuestUnitInfo(-1, Attacker, GameDef.KIND_SWORDMAN, 1, 2));
		for (int i = 0; i < 3; i++)
			sim.Update(Step);
		BattlePlayer attacker = sim.battleRoom.GetPlayer(Attacker);
		float limit = attacker.dropLimit.Current;
		int swordmen = sim.battleRoom.GetUserUnitList(Attacker).FindAll(u => u.Kind == GameDef.KIND_SWORDMAN).Count;

		sim.EnqueSyncMessage(new SimMsgQuestDrop(sim.curSimFrame + 1, Attacker, GameDef.KIND_SWORDMAN, 0, 2, 38, false, false, true));
		sim.Update(Step);
		sim.Update(Step);
		Assert.Equal(limit, attacker.dropLimit.Current);
		sim.EnqueSyncMessage(new SimMsgQuestDrop(sim.curSimFrame + 1, Attacker, GameDef.KIND_SWORDMAN, 0, 2, 38, false, true, true));
		sim.Update(Step);
		sim.Update(Step);

		Assert.True(attacker.dropLimit.Current < limit);
		Assert.Equal(swordmen + 2, sim.battleRoom.GetUserUnitList(Attacker).FindAll(u => u.Kind == GameDef.KIND_SWORDMAN).Count);
	}

	[Fact]
	public void ADefendersCampDeploysItsReservedSoldiersUpToItsCapacity()
	{
		Simulator.Simulator sim = Battle(180f, 0, 38, true);
		for (int i = 0; i < 100; i++)
			sim.Update(Step);

		Assert.Equal(3, sim.battleRoom.GetAllUnitList().FindAll(u => u.Kind == GameDef.KIND_SWORDMAN && u.UID == Defender).Count);
	}

	[Fact]
	public void TheDefenceWinsWhenTheSiegeTimeRunsOut()
	{
		// Dropped in a far corner with a 2 s siege, the attackers cannot reach a building; the first drop
		// comes 5 s after the map's load, and the siege's time counts from it.
		Simulator.Simulator sim = Battle(2f, 0, 38, dropFrame: 100);
		RunToEnd(sim);

		Assert.True(sim.battleRoom.IsEndGame);
		Assert.InRange(sim.battleRoom.ElapsedTime, 100 * Step + 2f, 100 * Step + 2f + 2 * Step);
		Assert.Equal(1, sim.battleRoom.winTeam);
		Assert.Equal(0, sim.battleRoom.GetBreakPercent());
	}

	/// <summary>
	/// An attack speed upgrade of the swordmen, and one of all soldiers (key -1), reach the units
	/// dropped after it: the swordman's attack speed rises by its percentage once.
	/// </summary>
	[Fact]
	public void AnUpgradeRaisesTheAttackSpeedOfTheUnitsDroppedAfterItOnce()
	{
		Simulator.Simulator sim = Battle(180f, 8, 8, dropFrame: 5);
		sim.Update(Step);
		sim.battleRoom.GetPlayer(Attacker).UpgradeAction_Status(NrPvpTech.eParamType.STATUS_SPEED_ATTACK, GameDef.KIND_SWORDMAN + "/0.5+-1/0.5");
		for (int i = 0; i < 10; i++)
			sim.Update(Step);

		Simulator.BattleUnit swordman = First(sim, GameDef.KIND_SWORDMAN);
		float speed = swordman.Info.AttackSpeed;
		Assert.Equal(speed + speed * 0.5f, swordman.AttackSpeed);
		Assert.NotNull(First(sim, GameDef.KIND_ARCHER));
	}

	[Fact]
	public void DebugCommandsKillTheOtherTeamsUnitsAndGiveTheVictory()
	{
		Simulator.Simulator sim = Battle(180f, 8, 8);
		for (int i = 0; i < 3; i++)
			sim.Update(Step);

		// The attacker's units are not buildings of the defender: only the defender's own survive.
		sim.battleRoom.DbgKillOtherUnit(Defender);
		Assert.True(First(sim, GameDef.KIND_SWORDMAN).Dead);
		Assert.False(First(sim, GameDef.KIND_PALACE).Dead);

		sim.battleRoom.DbgVictory(Defender);
		Assert.True(sim.battleRoom.IsEndGame);
		Assert.Equal(1, sim.battleRoom.winTeam);
	}

	[Fact]
	public void TheClientDrawsASimulatedBulletWhereTheSimulatorPutsItUntilItIsRemoved()
	{
		Simulator.BattleBullet bullet = new Simulator.BattleBullet();
		bullet.startPosition = new UnityEngine.Vector3(1f, 0f, 1f);
		bullet.targetPosition = new UnityEngine.Vector3(9f, 0f, 1f);
		BulletSimulator view = new BulletSimulator(1, bullet);
		view.Init();
		UnityEngine.Transform root = UnityEngine.GameObject.Find("@Bullet").transform;
		UnityEngine.Transform drawn = null;
		for (int i = 0; i < root.childCount; i++)
		{
			if (root.GetChild(i).gameObject.activeSelf)
				drawn = root.GetChild(i);
		}
		Assert.Equal(bullet.startPosition, drawn.position);

		// More than 2 away, the drawing jumps to the simulator's position.
		bullet.bulletPosition = new UnityEngine.Vector3(5f, 0f, 1f);
		view.Update();
		Assert.Equal(bullet.bulletPosition, drawn.position);
		Assert.Equal(BulletViewer.BulletState.REUSE, view.bulletState);

		bullet.result = STATE_BULLET.REMOVE;
		view.Update();
		Assert.Equal(BulletViewer.BulletState.RELEASE, view.bulletState);
		Assert.False(drawn.gameObject.activeSelf);
	}

	/// <summary> A jump onto a landing point a few steps away (the last waypoint) ends on that point, not at the map's origin. </summary>
	[Fact]
	public void AJumpOntoANearLandingPointEndsOnIt()
	{
		Simulator.Simulator sim = Battle(180f, 8, 8);
		NavSimAgent agent = new NavSimAgent(sim.battleRoom.NavService, new UnityEngine.Vector3(8.5f, 0f, 12.5f), sim.FrameHashLogger);
		agent.speed = 2f;
		agent.State_Jump(new UnityEngine.Vector3(8.8f, 0f, 12.5f));
		for (int i = 0; i < 10; i++)
			agent.FixedUpdate(Step);
		Assert.Equal(8.8f, agent.Position.x, 2);
		Assert.Equal(12.5f, agent.Position.z, 2);
	}

	/// <summary> The server sends each input with the first key frame after it (the six drops at frame 0), not again with later ones. </summary>
	[Fact]
	public void TheServerSendsEachInputWithOneKeyFrameOnly()
	{
		Simulator.Simulator sim = Battle(180f, 8, 8, server: true);
		System.Collections.Generic.List<int> sent = new System.Collections.Generic.List<int>();
		sim.SetInteropCallback(DummyUnitViewer.Creator, DummyBattleViewer.Creator, null, (frame, msgs) => sent.Add(msgs.Length));
		sim.Update(Step);
		sim.RecvSyncKeyFrame(0, Attacker);
		for (int i = 0; i < 15; i++)
			sim.Update(Step);
		Assert.Equal(new[] { 6, 0 }, sent);
	}

	/// <summary>
	/// A server's hunt rerun runs until a side has no fighter left or to its end frame: here two
	/// natural swordmen, one a side, stand apart until frame 6000.
	/// </summary>
	[Fact]
	public void AServerHuntRerunRunsToItsEndFrame()
	{
		NrTSingleton<TableUnitInfo>.Instance.ResetUnitDropLimit();
		Simulator.Simulator sim = new Simulator.Simulator(true, true);
		sim.SetInteropCallback(DummyUnitViewer.Creator, DummyBattleViewer.Creator, null, null);
		sim.RunServerHuntSimulation(new System.Collections.Generic.List<ISimMessage>
		{
			new SimInitData(GameDef.SIMULATOR_SYNC, Step, 1, 0, 0, 0, true, 1234, 1000, 0, Attacker, false, 0, 1000f, 7, string.Empty, 10000, 1000, false),
			new SimAddPlayer(Attacker, "attacker", 1, (int)BattlePlayer.eType.NATURAL, (int)BattleTeam.eTeamType.Offense, 0, 1, string.Empty, -1, null, 0, 0),
			new SimAddPlayer(Defender, "defender", 1, (int)BattlePlayer.eType.NATURAL, (int)BattleTeam.eTeamType.Defense, 1, 1, string.Empty, -1, null, 0, 0),
			new SimMsgAfterSetting(-1),
			new SimAddBuilding(-1, 0, Defender, 1, 20, 20, GameDef.KIND_PALACE, 1, 0, 0, 0, 1, false),
			new SimUnitInfo(Attacker, GameDef.KIND_SWORDMAN, 1, 1),
			new SimUnitInfo(Defender, GameDef.KIND_SWORDMAN, 1, 1),
			new SimMsgDrop(0, Attacker, (int)GameDef.eReserveUnitType.RUT_NORMAL, GameDef.KIND_SWORDMAN, 1, 0, 38, false),
			new SimMsgDrop(0, Defender, (int)GameDef.eReserveUnitType.RUT_NORMAL, GameDef.KIND_SWORDMAN, 1, 38, 0, false),
			new SimMsgEndSimulate(6000),
		});
		Assert.Equal(6001, sim.curSimFrame);
	}
}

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
	/// The test's login (its link, territory and tables), its conquest and the bullets of its battle
	/// (gone with the engine's next reset) are not left to the next test.
	/// </summary>
	public void Dispose()
	{
		new LoginJobTests().Dispose();
		typeof(NrTSingleton<ConquestWorker>).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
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

	/// <summary>
	/// A finger's tap on the map at a world point, as the device reports it over two frames.
	/// </summary>
	internal static void Tap(Vector3 world)
	{
		Vector3 screen = MainCameraController.CamMain.WorldToScreenPoint(world);
		Input.Tap(new Vector2(screen.x, screen.y));
		EngineLoop.Step();
		EngineLoop.Step();
	}

	/// <summary>
	/// After the login (the server's quest states end the new player's tutorial), a tap on the map
	/// selects the market; the main screen's attack button opens the attack choice, which first
	/// plays its unlock (3.2 s). A game master's login (gm) has battles keep their hash log and replay.
	/// </summary>
	static SelectAttackDlg OpenTheAttackChoice(string account = "tester")
	{
		LoginJobTests.FirstStart(account, account == "gm" ? "gm" : "1111");
		if (account == "gm")
		{
			// The hash log's folder, which the log names once a process (a device's data folder never moves).
			Directory.CreateDirectory(Path.Combine(StandInServers.DataFolder, "SimDbgLog"));
		}
		TBuildingObj market = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(48).buildingObj;
		Tap(market.baseGO.transform.position);
		Assert.Same(market, NrTSingleton<TSelectBuildingManager>.Instance.SelectObj);
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").UIObject.transform, "Button_Attack").gameObject.SendMessage("OnClick");
		Run(() => false, 100);
		return UIFormManager.Instance.FindUIForm<SelectAttackDlg>("SelectAttack4");
	}

	/// <summary>
	/// The unit bar's slot (Unit01, Unit02: the kinds in their sort order) chosen, then taps on the
	/// map at the cells named.
	/// </summary>
	static void Drop(string slot, params Vector3[] cells)
	{
		Transform bar = NkUtil.GetChild(UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5").UIObject.transform, "UnitGrid");
		NkUtil.GetChild(bar, slot).gameObject.SendMessage("OnClick");
		foreach (Vector3 cell in cells)
			Tap(cell);
	}

	/// <summary>
	/// As a person plays it: the attack choice's plunder search finds the
	/// stand-in's target; the unit bar's swordmen and archers are dropped by taps on the map (one on
	/// the enemy palace refused), the battle is won and the result's answer brings the rice it leaves.
	/// Back in the territory, the next search, with fewer than 20 soldiers left, is refused with its message.
	/// </summary>
	[Fact]
	public void APlunderSearchedFromTheAttackButtonIsWonByTappedDropsOfTwoKindsAndBringsTheRice()
	{
		WinThePlunder("tester");
		UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5").GetControl<UIButton>("CloseButton").SendMessage("OnClick");
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6") != null && UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").Visible, 600));
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").UIObject.transform, "Button_Attack").gameObject.SendMessage("OnClick");
		Run(() => false, 100);
		SelectAttackDlg choice = UIFormManager.Instance.FindUIForm<SelectAttackDlg>("SelectAttack4");
		Assert.Equal("You need at least 20 soldiers to search for an enemy. Train more units.", TerritoryTrainTests.SystemMessage(() => choice.GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick")));
	}

	/// <summary>
	/// The unit bar's count label of the slot named.
	/// </summary>
	static string BarCount(string slot)
	{
		Transform bar = NkUtil.GetChild(UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5").UIObject.transform, "UnitGrid");
		return NkUtil.GetChild(NkUtil.GetChild(bar, slot), "Label_count").GetComponent<UILabel>().text;
	}

	/// <summary>
	/// The errors the game logs (a press's exception among them) while the action runs.
	/// </summary>
	internal static System.Collections.Generic.List<string> Errors(Action action)
	{
		System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
		Application.RegisterLogCallback((text, stack, type) => { if (text.Contains("Exception")) errors.Add(text); });
		action();
		Application.RegisterLogCallback(null);
		return errors;
	}

	static void WinThePlunder(string account)
	{
		OpenTheAttackChoice(account).GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
		Simulator.BattlePlayer player = room.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		Assert.Equal("6", BarCount("Unit01"));
		// The player looks at the map for 300 frames before the first drop: the countdown stands at 3:00.
		Run(() => false, 300);
		AttackMainDlg screen = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");
		UILabel label = screen.GetControl<UILabel>("Label_CountDown");
		System.Collections.Generic.List<string> countDown = new System.Collections.Generic.List<string> { label.text };
		Assert.Empty(Errors(() =>
		{
			Drop("Unit01", new Vector3(20.5f, 0f, 20.5f));
			Run(() => false, 5);
			Assert.Empty(player.GetUnitList());
			Drop("Unit01", new Vector3(8.5f, 0f, 8.5f), new Vector3(9.5f, 0f, 8.5f), new Vector3(10.5f, 0f, 8.5f));
			Drop("Unit02", new Vector3(8.5f, 0f, 10.5f), new Vector3(9.5f, 0f, 10.5f), new Vector3(10.5f, 0f, 10.5f));
			Assert.True(Run(() => player.GetUnitList().Count == 6, 20));
		}));
		Assert.Equal(3, player.GetDeployUnitCount(GameDef.KIND_SWORDMAN));
		// The bar counts down as the units are dropped, and they have left the territory.
		Assert.Equal("3", BarCount("Unit01"));
		Assert.Equal("11", BarCount("Unit02"));
		Assert.Equal(3, NrTSingleton<CTerritory>.Instance.GetUnitGroup(GameDef.KIND_SWORDMAN).Count);

		// The battle screen's countdown falls second by second from 3:00, its clock started by the first drop; its name label reads the defender's name, its loot and achievement numbers.
		Assert.True(Run(() => { if (!countDown.Contains(label.text)) countDown.Add(label.text); return room.IsEndGame; }, 7000));
		Assert.Equal(new[] { "3분 00초", "2분 59초", "2분 58초", "2분 57초" }, countDown.GetRange(0, 4));
		Transform topLeft = NkUtil.GetChild(screen.UIObject.transform, "01.TopLeft");
		Assert.Equal("neighbour 0 10", NkUtil.GetChild(topLeft, "Label_Name").GetComponent<UILabel>().text + " " + NkUtil.GetChild(topLeft, "Label_Resource1Qty").GetComponent<UILabel>().text + " " + NkUtil.GetChild(topLeft, "Label_Achievement").GetComponent<UILabel>().text);
		Assert.Equal(0, room.winTeam);
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5") != null, 3000));
		// The search cost 300 of the 1000; nothing of the target's (no storage) was looted.
		Assert.Equal(700, NrTSingleton<CTerritory>.Instance.GetRice());
	}

	/// <summary>
	/// A game master's (gm's) plunder from the attack button: the stand-in's search answer carries the
	/// hash of the map it names, which the battle's map gives too: no map warning shows.
	/// </summary>
	[Fact]
	public void AGameMastersPlunderShowsNoMapWarning()
	{
		OpenTheAttackChoice("gm").GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick");
		NoMapWarningIn600Frames();
	}

	/// <summary>
	/// The system message read every frame of the battle's first 600: the first sync passes and no
	/// map warning shows (it shows a moment after the sync and clears after about 3 s).
	/// </summary>
	static void NoMapWarningIn600Frames()
	{
		System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
		Run(() =>
		{
			SystemMessageDlg message = UIFormManager.Instance.FindUIForm<SystemMessageDlg>("SystemMessage_New3");
			shown.Add(message == null ? null : message.GetControl<UILabel>("Label_SystemMessage1").text);
			return false;
		}, 600);
		Assert.True(SimBattleStage.simulator.is1stSyncPassed);
		Assert.DoesNotContain("MAP hash value is different!", shown);
	}

	/// <summary>
	/// The battle screen's new search (Button_FindEnemy) before any drop: the game server's next
	/// target (GS_PLUNDER_TARGET_SEARCH_REQ) replaces the battle, whose units are all at hand.
	/// </summary>
	[Fact]
	public void TheBattlesNewSearchBringsTheNextTargetsBattle()
	{
		OpenTheAttackChoice().GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Empty(Errors(() =>
		{
			NkUtil.GetChild(UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5").UIObject.transform, "Button_FindEnemy").gameObject.SendMessage("OnClick");
			Assert.True(Run(() => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom != room && SimBattleStage.simulator.is1stSyncPassed, 900));
		}));
		Assert.Equal(400, NrTSingleton<CTerritory>.Instance.GetRice());
		Assert.Equal("6", BarCount("Unit01"));
	}

	/// <summary>
	/// A new player (newcomer) plays the tutorial from the Player's start: the shield time's info
	/// button and its dialog's close complete the first tutorial quest, whose result's close brings
	/// the territory back with the next one; its attack button starts the tutorial's quest battle,
	/// where the chosen swordmen tapped onto the map win it, and the quest's completion comes with
	/// the result (once: the battle's result after the quest's completion is refused as a quest done),
	/// its rice in the totals. Then the territory asks the player's name (the nickname box), whose OK
	/// sets the name that the game server takes.
	/// </summary>
	[Fact]
	public void ANewPlayerPlaysTheTutorialThroughItsQuestBattleToTheResult()
	{
		LoginJobTests.FirstStart("newcomer", "newcomer");
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		Assert.Equal("000.00.001", quests.SelectedQuest);
		int rice = NrTSingleton<CTerritory>.Instance.GetRice();

		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").UIObject.transform, "InfoButton").gameObject.SendMessage("OnClick");
		UIFormManager.Instance.FindUIForm<ShieldTimeInfoDlg>("ShieldTimeInfo").GetControl<UIButton>("CloseButton").SendMessage("OnClick");
		Assert.True(Run(() => quests.IsComplete(0, 0, 1) && UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto") != null, 300));
		UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto").GetControl<UIButton>("CloseButton").SendMessage("OnClick");
		Assert.True(Run(() => quests.SelectedQuest == "000.00.002", 600));

		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").UIObject.transform, "Button_Attack").gameObject.SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Equal("The first battle", room.DefNickName);
		Transform bar = NkUtil.GetChild(UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5").UIObject.transform, "TutoUnitGrid");
		NkUtil.GetChild(bar, "Unit01").gameObject.SendMessage("OnClick");
		Tap(new Vector3(8.5f, 0f, 8.5f));
		Tap(new Vector3(9.5f, 0f, 8.5f));
		Tap(new Vector3(10.5f, 0f, 8.5f));
		Assert.True(Run(() => room.IsEndGame, 7000));
		Assert.Equal(0, room.winTeam);
		Assert.True(Run(() => quests.IsComplete(0, 0, 2) && UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto") != null && UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto").Visible, 3000));
		Assert.Equal(rice + 200, NrTSingleton<CTerritory>.Instance.GetRice());

		// The territory after the tutorial asks the new player's name, which the game server takes.
		UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto").GetControl<UIButton>("CloseButton").SendMessage("OnClick");
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2") != null && UIFormManager.Instance.FindUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2").Visible, 600));
		// The result does not open again over it, after the second that a full destruction's result waits.
		Thread.Sleep(1100);
		Assert.False(Run(() => UIFormManager.Instance.FindUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto") != null, 30));
		CharacterNameInsertDlg box = UIFormManager.Instance.FindUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2");
		box.GetControl<CustomUIInput>("InputText").value = "Wanderer";
		box.GetControl<UIButton>("Button_OK").SendMessage("OnClick");
		Assert.True(Run(() => NrTSingleton<CUser>.Instance.CharName == "Wanderer", 300));
		Assert.False(box.Visible);

		// Its building takes the first free index of its own territory (a palace, a warehouse and a
		// camp), and the edit mode, entered and left with no exception, answers its own buildings where they stand.
		CTerritoryBuilding farm = TerritoryBuildTests.Place("Farm01", 12f, 12f);
		Assert.Equal(3L, farm.IDX);
		int[] cell = { farm.cell.X, farm.cell.Y };
		Assert.Empty(Errors(() =>
		{
			TerritoryMenuJobTests.Press(TerritoryMenuJobTests.Main, "Button_EditMode");
			TerritoryMenuJobTests.Press(UIFormManager.Instance.FindUIForm<EditModeDlg>("EditMode_New3"), "Button_Exit");
		}));
		Assert.Equal(cell, new[] { NrTSingleton<CTerritory>.Instance.GetBuilding(3L).cell.X, NrTSingleton<CTerritory>.Instance.GetBuilding(3L).cell.Y });
	}

	/// <summary>
	/// The battle of the type named, once its stage has set it up: three swordmen tapped onto the
	/// map win it for the attacker.
	/// </summary>
	static void WinWithThreeSwordmen(Simulator.SimBattleRoom.eType type)
	{
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
		Assert.Equal(type, room.Type);
		Drop("Unit01", new Vector3(8.5f, 0f, 8.5f), new Vector3(9.5f, 0f, 8.5f), new Vector3(10.5f, 0f, 8.5f));
		Assert.True(Run(() => room.IsEndGame, 7000));
		Assert.Equal(0, room.winTeam);
	}

	/// <summary>
	/// The attack choice's quest map, its first siege quest and that quest's battle start.
	/// </summary>
	static void StartTheFirstQuestsBattle(string account = "tester")
	{
		OpenTheAttackChoice(account).GetControl<UIButtonEx>("Button_Map").SendMessage("OnClick");
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<QuestSelectDlg>("QuestSelect_New7").UIObject.transform, "QuestState_Selected").gameObject.SendMessage("OnClick");
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<QuestSelectBattleStartDlg>("QuestSelect_BattleStart_New").UIObject.transform, "BattleStartButton").gameObject.SendMessage("OnClick");
	}

	/// <summary>
	/// The first siege quest's battle left by its finish button (and the box's yes) once a swordman
	/// is down: the quest is not complete, and the result's failure panel offers the quest's
	/// recorded replay (questreplay.txt), which plays in SimReplayStage to its end, a won battle.
	/// </summary>
	[Fact]
	public void ALeftQuestBattlesResultPlaysTheQuestsRecordedReplayToItsEnd()
	{
		StartTheFirstQuestsBattle();
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Simulator.SimBattleRoom room = SimBattleStage.battleRoom;
		Drop("Unit01", new Vector3(8.5f, 0f, 8.5f));
		Assert.True(Run(() => room.IsBattleRun, 20));
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5").UIObject.transform, "Button_finishbattle").gameObject.SendMessage("OnClick");
		UIFormManager.Instance.FindUIForm<MessageBoxDlg>("CommonPanel_New").GetControl<UIButton>("Button_Yes").SendMessage("OnClick");
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5") != null && UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5").Visible, 3000));
		Assert.False(NrTSingleton<QuestManager>.Instance.IsComplete(1, 1, 1));

		UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5").GetControl<UIButton>("ReplayButton").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom != room && SimBattleStage.battleRoom.IsEndGame, 7000));
		Assert.Equal(0, SimBattleStage.battleRoom.winTeam);
	}

	/// <summary>
	/// The quest's recorded replay, played to its end, plays again from its notice's play again
	/// button, to the same end.
	/// </summary>
	[Fact]
	public void TheQuestsRecordedReplayPlaysAgainToItsEnd()
	{
		ALeftQuestBattlesResultPlaysTheQuestsRecordedReplayToItsEnd();
		Simulator.SimBattleRoom first = SimBattleStage.battleRoom;
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<ReplayNoticeDlg>("ReplayNotice_New2").GetControl<UIButton>("Button_PlayAgain").gameObject.activeSelf, 100));
		UIFormManager.Instance.FindUIForm<ReplayNoticeDlg>("ReplayNotice_New2").GetControl<UIButton>("Button_PlayAgain").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom != first && SimBattleStage.battleRoom.IsEndGame, 7000));
		Assert.Equal(0, SimBattleStage.battleRoom.winTeam);
	}

	/// <summary>
	/// The attack choice's quest map, its first siege quest and that quest's battle start; swordmen
	/// tapped onto the map win the battle, and the quest's completion comes back with the result.
	/// A game master (gm) plays it: the battle's answer carries its map's hash, so no map warning shows.
	/// </summary>
	[Fact]
	public void AQuestBattleFromTheQuestMapIsWonByTappedDropsAndCompletesItsQuest()
	{
		StartTheFirstQuestsBattle("gm");
		NoMapWarningIn600Frames();
		WinWithThreeSwordmen(Simulator.SimBattleRoom.eType.SIEGE_QUEST);
		Assert.True(Run(() => NrTSingleton<QuestManager>.Instance.IsComplete(1, 1, 1) && UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5") != null, 600));
	}

	/// <summary>
	/// The attack choice's conquest start (no wait left, so free) asks the game server
	/// (GS_CONQUEST_START_REQ); its answer's seven targets start the conquest and open its dialog.
	/// The first target's map piece searches it (GS_CONQUEST_TARGET_SEARCH_REQ); tapped swordmen win
	/// its battle, whose result (GS_CONQUEST_RESULT_SET_REQ) is answered: the result dialog shows it
	/// and the target counts as conquered.
	/// </summary>
	[Fact]
	public void TheConquestStartsFromTheAttackChoiceAndItsFirstTargetsBattleIsWonWithItsResult()
	{
		SelectAttackDlg choice = OpenTheAttackChoice();
		Assert.False(NrTSingleton<ConquestWorker>.Instance.isConquestInProess());
		choice.GetControl<UIButtonEx>("Button_Conquest2").SendMessage("OnClick");
		Assert.True(Run(() => NrTSingleton<ConquestWorker>.Instance.isConquestInProess(), 300));
		ConquestDlg conquest = UIFormManager.Instance.FindUIForm<ConquestDlg>(ConquestDlg.UI_PREFAB_NAME);
		Assert.True(conquest.Visible);

		NkUtil.GetChild(NkUtil.GetChild(conquest.UIObject.transform, "Position01"), "MapPiece").gameObject.SendMessage("OnClick");
		WinWithThreeSwordmen(Simulator.SimBattleRoom.eType.CONQUEST);
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5") != null, 3000));
		Assert.Equal(1, NrTSingleton<ConquestWorker>.Instance.GetCompleteCount());
	}

	/// <summary>
	/// The main screen's battle record button asks the game server for the records
	/// (GS_PLUNDER_RESULT_GET_REQ); the list shows the stand-in's record with its defender.
	/// </summary>
	[Fact]
	public void TheBattleRecordButtonListsTheServersRecords()
	{
		LoginJobTests.FirstStart("tester", "1111");
		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").UIObject.transform, "Button_BattleRecord").gameObject.SendMessage("OnClick");
		BattleRecordDlg records = UIFormManager.Instance.FindUIForm<BattleRecordDlg>("BattleRecord_New");
		Assert.True(Run(() => Array.Exists(records.UIObject.GetComponentsInChildren<UILabel>(true), label => label.text == "neighbour"), 300));
	}

	/// <summary>
	/// A GM's (master level 100) won plunder: its result saves the battle's replay under the plunder's
	/// id (the stand-in's, 1), which the replay server stand-in serves; back in the territory, the GM
	/// list's replay (Event7) of the record's code (date_id) fetches it from RePlayDownURL
	/// (SIEGE/DATE/replay_ID.zip) and plays it in SimReplayStage to its end, with the battle's outcome.
	/// </summary>
	[Fact]
	public void TheGMListReplaysTheBattleItsResultSavedToItsEnd()
	{
		SelectAttackDlg choice = OpenTheAttackChoice("gm");
		NBuildSettings.Instance.GetApplier<BS_ProjectTT>().RePlayDownURL = StandInServers.ReplayUrl;
		choice.GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Simulator.Simulator battle = SimBattleStage.simulator;
		Drop("Unit01", new Vector3(8.5f, 0f, 8.5f), new Vector3(9.5f, 0f, 8.5f), new Vector3(10.5f, 0f, 8.5f));
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5") != null, 7000));
		int winTeam = battle.battleRoom.winTeam;
		UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5").GetControl<UIButton>("CloseButton").SendMessage("OnClick");
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<GMButtonDlg>("GMButton") != null, 600));

		UIFormManager.Instance.FindUIForm<GMButtonDlg>("GMButton").GetControl<UIButton>("Button_GM").SendMessage("OnClick");
		GMListDlg list = UIFormManager.Instance.FindUIForm<GMListDlg>("GMList");
		NkUtil.GetChild(NkUtil.GetChild(list.UIObject.transform, "Button_Event7"), "Input_Num").GetComponent<UIInput>().value = "20261213_1";
		list.GetControl<UIButtonEx>("Button_Event7").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.simulator != battle && SimBattleStage.battleRoom.IsEndGame, 7000));
		Assert.Equal(winTeam, SimBattleStage.battleRoom.winTeam);
	}

	/// <summary>
	/// A game master's won plunder keeps its replay where the client keeps it for upload
	/// (SimDbgLog/replay_ID.json, which the replay server stand-in serves); back in the territory, the
	/// battle record button's list, the record's detail and its replay button fetch it from
	/// RePlayDownURL (SIEGE/DATE/replay_ID.zip), and it plays in SimReplayStage to the battle's end.
	/// </summary>
	[Fact]
	public void AWonPlundersRecordReplaysItFromTheReplayServerToItsEnd()
	{
		WinThePlunder("gm");
		Simulator.Simulator battle = SimBattleStage.simulator;
		int winTeam = battle.battleRoom.winTeam;
		int hash = battle.battleRoom.GetSimulatorHashValueLast();
		float playTime = battle.battleRoom.GetLastSecPlayTime();
		NBuildSettings.Instance.GetApplier<BS_ProjectTT>().RePlayDownURL = StandInServers.ReplayUrl;
		UIFormManager.Instance.FindUIForm<BattleResultDlg>("BattleResultPanel_New5").GetControl<UIButton>("CloseButton").SendMessage("OnClick");
		Assert.True(Run(() => UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6") != null && UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").Visible, 600));

		NkUtil.GetChild(UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6").UIObject.transform, "Button_BattleRecord").gameObject.SendMessage("OnClick");
		BattleRecordDlg records = UIFormManager.Instance.FindUIForm<BattleRecordDlg>("BattleRecord_New");
		Assert.True(Run(() => Array.Exists(records.UIObject.GetComponentsInChildren<UILabel>(true), label => label.text == "neighbour"), 300));
		UILabel record = Array.Find(records.UIObject.GetComponentsInChildren<UILabel>(true), label => label.text == "neighbour");
		NkUtil.GetChild(record.transform.parent, "Btn_Detail").gameObject.SendMessage("OnClick");
		BattleRecordDetailDlg detail = UIFormManager.Instance.FindUIForm<BattleRecordDetailDlg>("BattleRecord_Detail");
		UIButtonEx replay = detail.GetControl<UIButtonEx>("Btn_Replay");
		Assert.True(Run(() => replay.data != null, 300));
		replay.SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.battleRoom != null && SimBattleStage.battleRoom.simulator != battle && SimBattleStage.battleRoom.IsEndGame, 7000));
		Assert.Equal(winTeam, SimBattleStage.battleRoom.winTeam);
		// It ends on the battle's last frame hash (of the frame and the units) after the same play time, counted from the first drop.
		Assert.Equal(hash, SimBattleStage.battleRoom.GetSimulatorHashValueLast());
		Assert.Equal(playTime, SimBattleStage.battleRoom.GetLastSecPlayTime());
	}

	/// <summary>
	/// The attack choice's search with less rice than it costs is refused with its message.
	/// </summary>
	[Fact]
	public void TheAttackChoicesSearchWithTooLittleRiceIsRefusedWithItsMessage()
	{
		SelectAttackDlg choice = OpenTheAttackChoice();
		NrTSingleton<CTerritory>.Instance.SetRice(299, null, false);
		Assert.Equal("You do not have enough rice to search for an enemy. Gather more rice and try again.", TerritoryTrainTests.SystemMessage(() => choice.GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick")));
		Assert.False(NrTSingleton<CTerritory>.Instance.IsSimulatorBattle);
	}

	/// <summary>
	/// The search costs the search cost table's rice of the palace's level (300 at level 1): with
	/// less, the attack button shows its message and starts no search. A search that the game
	/// server refuses (no player to attack) shows its own message.
	/// </summary>
	[Fact]
	public void WithLessRiceThanTheSearchCostTheAttackButtonStartsNoSearchAndARefusedSearchShowsItsMessage()
	{
		Login();
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = false;
		NrTSingleton<CTerritory>.Instance.SetRice(299, null, false);

		TerritoryTrainTests.LoadTexts();
		Assert.Equal("Not enough rice to search for an enemy.", TerritoryTrainTests.SystemMessage(() => GameObject.Find("UIEventAttackMain").SendMessage("OnClickFindEnemySimulator")));
		Assert.True(UIFormManager.Instance.FindUIForm<SystemMessageDlg>("SystemMessage_New3").Visible);
		Assert.False(NrTSingleton<CTerritory>.Instance.IsSimulatorBattle);
		Assert.Equal(300, NrTSingleton<CTerritory>.Instance.CostFindEnemy());

		GS_PLUNDER_TARGET_SEARCH_ACK refused = new GS_PLUNDER_TARGET_SEARCH_ACK();
		refused.Result = -12;
		Assert.Equal("No player to attack was found. Please try again later.", TerritoryTrainTests.SystemMessage(() => TerritoryTrainTests.Receive(ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_ACK, refused)));
	}

	/// <summary>
	/// A quest's support general reserved in the plunder's battle (first in the reserve list, off
	/// the unit bar) leaves the bar's archers shown with their count.
	/// </summary>
	[Fact]
	public void AQuestsSupportGeneralLeavesTheBarsArchersShown()
	{
		OpenTheAttackChoice().GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		Action_SupportUnitReserve support = new Action_SupportUnitReserve();
		support.Unit = "general001";
		support.OnActive();
		support.Init();
		Assert.True(Run(() => SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID).GetReserveUnit(GameDef.eReserveUnitType.RUT_QUEST).ContainsKey(1021), 20));
		Transform bar = NkUtil.GetChild(UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5").UIObject.transform, "UnitGrid");
		Assert.True(NkUtil.GetChild(bar, "Unit02").gameObject.activeSelf);
		Assert.Equal("14", BarCount("Unit02"));
	}

	/// <summary>
	/// The battle screen set to the hunt's layout hides its find-enemy button, and opens again in it.
	/// </summary>
	[Fact]
	public void TheBattleScreensHuntLayoutHidesTheFindEnemyButton()
	{
		OpenTheAttackChoice().GetControl<UIButton>("Button_RealAttack").SendMessage("OnClick");
		Assert.True(Run(() => SimBattleStage.simulator != null && SimBattleStage.simulator.is1stSyncPassed, 600));
		AttackMainDlg screen = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");
		screen.SetUI(AttackMainDlg.eType.HUNT);
		Assert.False(NkUtil.GetChild(screen.UIObject.transform, "Button_FindEnemy").gameObject.activeSelf);
		screen.OpenInitialize();
	}

	/// <summary>
	/// The conquest's rewards left today: two of five claimed since the day's reset leave three.
	/// </summary>
	[Fact]
	public void TheConquestsRewardsLeftCountTodaysClaims()
	{
		long now = PublicMethod.time();
		NrTSingleton<ConquestWorker>.Instance.Set(default(GameDef.eCONQUEST_STATE), 0, 0, 2, now - 60, 5, 0, now + 3600, new System.Collections.Generic.List<CONQUEST_TARGET_INFO>());
		Assert.Equal(3, NrTSingleton<ConquestWorker>.Instance.get_rewardCnt_remained());
	}
}

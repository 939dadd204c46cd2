/*
 * Drives the territory's receive handlers with serialized packets, as the server sends them, and
 * checks the state kept by CTerritory and its training worker. EnterTerritory must run first. It
 * registers the handlers, loads the tables once, builds the UI root, and receives the territory
 * info and a five-building list before the buildings' objects are created. The last two tests
 * build a training worker and a wait queue directly, without packets.
 */
using System.IO;
using BaseTable;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using ValtaNix;
using Teldetec.Framework.Stage;
using ValtaNix.Net.Serialization;
using Xunit;

[Collection( "Stages" )]
public class TerritoryTrainTests : System.IDisposable
{
	/// <summary> The stages' other tests start without this test's hidden camp. </summary>
	public void Dispose()
	{
		// xUnit disposes the test class instance after each test, so this runs after every test
		// here, not only the one that turns the camp off.
		NrTSingleton<CTerritory>.Instance.bAbleCampUnitObject = true;
	}

	/// <summary> Hands a packet to the game's receive handlers as the server's frame would. </summary>
	internal static void Receive( ePACKET_ID id, params object[] parts )
	{
		MemoryStream body = new MemoryStream();
		foreach ( object part in parts )
		{
			int size;
			// Each part is serialized back to back into one body, so a head is followed by the
			// records its counts announce.
			new RawSerializer( part.GetType(), false ).Serialize( part, body, out size );
		}
		PacketHeader header = new PacketHeader();
		// The header's size counts the header and the body together, and type selects the handler.
		header.size = (ushort)( PacketHeader.SIZE + body.Length );
		header.type = (ushort)id;
		NrReceiveGame.Receive_GamePacket( body.ToArray(), 0, header );
	}

	static BUILD_INFO Building( long idx, int kind, short x, short y )
	{
		BUILD_INFO info = new BUILD_INFO();
		info.i64IDX = idx;
		info.i32BuildKind = kind;
		info.i32Level = 1;
		info.i16Cell_X = x;
		info.i16Cell_Y = y;
		return info;
	}

	/// <summary>
	/// Static, so the tables load once per test run however many tests enter the territory.
	/// </summary>
	static bool loaded;

	/// <summary> The tables the patch step loads, once, as the program loads them. </summary>
	static void LoadTables()
	{
		if ( loaded )
			return;
		loaded = true;
		LoadTexts();
		// Each load stores its rows under the info type set just before it, so the RTS files and
		// the SIEGE files share these tables under their own types. Each type setting must stay
		// paired with its load.
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.RTS;
		NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "pvpbuildinginfo.txt" ), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo(), false );
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.RTS;
		NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "pvpunitinfo.txt" ), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo(), false );
		NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "unitinfo.txt" ), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo(), false );
		NrTSingleton<TableBuildingInfo>.Instance.useInfoType = NrBuildingInfoType.SIEGE;
		NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "buildinginfo.txt" ), NrTSingleton<TableBuildingInfo>.Instance, () => new NrBuildingInfo(), false );
		// These loads run only when a probe entry is missing, because other test classes may
		// already have loaded the same tables.
		if ( NrTSingleton<TableCampCapacity>.Instance.Get( 9, 1 ) == null )
			NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "camp.txt" ), NrTSingleton<TableCampCapacity>.Instance, () => new NrTableCampCapacityInfo(), false );
		if ( NrTSingleton<TablePvPUILevel>.Instance.GetList( 0, "MAIN" ) == null )
			NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "pvp_uilevel.txt" ), NrTSingleton<TablePvPUILevel>.Instance, () => new NrPvPUILevel(), false );
		if ( NrTSingleton<TableUILevel>.Instance.GetList( 1, "MAIN" ) == null )
			NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "uilevel.txt" ), NrTSingleton<TableUILevel>.Instance, () => new NrUILevel(), false );
		if ( NrTSingleton<TableGroundInfo>.Instance.Get( 1 ) == null )
			NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "groundinfo.txt" ), NrTSingleton<TableGroundInfo>.Instance, () => new NrGroundInfo(), false );
	}

	/// <summary> The text groups that the patch's table load reads (DataLoadLoop), from Resources. </summary>
	internal static void LoadTexts()
	{
		foreach ( string group in new[] { "System", "Interface" } )
			TableTextLoader.LoadFromResource( group, "text_" + group.ToLower(), TableTextLoader.TEXT_FOLDER );
	}

	/// <summary> The system message that the press shows: on a new message dialog, whose first update shows it. </summary>
	internal static string SystemMessage( System.Action press )
	{
		// Any open message dialog is deleted first, so the one found after press is the one press
		// opened. If press opens none, shown is null and the Update call throws.
		SystemMessageDlg shown = UIFormManager.Instance.FindUIForm<SystemMessageDlg>( "SystemMessage_New3" );
		if ( shown != null )
			shown.Delete();
		press();
		shown = UIFormManager.Instance.FindUIForm<SystemMessageDlg>( "SystemMessage_New3" );
		shown.Update();
		return shown.GetControl<UILabel>( "Label_SystemMessage1" ).text;
	}

	/// <summary> A territory of a palace, a barracks, a farm, a camp and a rice store, as GS_TERRITORYINFO_NFY and GS_ALL_OBJLIST_NFY bring it. </summary>
	static void EnterTerritory()
	{
		if ( NrReceiveGame.m_kDicReceivePacketFunction == null )
			NrReceiveGame.RegisterReceivePacketFunction();
		LoadTables();
		// The first scene's UI root, where a building's messages open.
		UIFormManagerTests.BuildUIRoot();
		GS_TERRITORYINFO_NFY territory = new GS_TERRITORYINFO_NFY();
		territory.MapUniq = 1;
		territory.Rice = 1000;
		territory.Tree = 1000;
		Receive( ePACKET_ID.GS_TERRITORYINFO_NFY, territory );
		GS_ALL_OBJLIST_NFY list = new GS_ALL_OBJLIST_NFY();
		// BuildCnt 5 tells the handler to read the five BUILD_INFO records sent after the list.
		// The tests use idx 2 as the barracks and idx 3 as the farm.
		list.BuildCnt = 5;
		// The main object the handler reports to; a stand-in without the framework, gone afterwards.
		GameObject main = GameObject.Find( "@MainFrameWork" ) ?? new GameObject( "@MainFrameWork" );
		Receive( ePACKET_ID.GS_ALL_OBJLIST_NFY, list, Building( 1, 15, 20, 20 ), Building( 2, 10, 10, 10 ), Building( 3, 0, 14, 10 ), Building( 4, 9, 10, 14 ), Building( 5, 4, 14, 14 ) );
		// Destroyed only when it is the bare object made here rather than a real framework object.
		if ( main.GetComponent<MainFramework>() == null )
			Object.DestroyImmediate( main );
		NrTSingleton<CTerritory>.Instance.CreateAllBuildingObject();
	}

	static int[] Slots( params int[] values )
	{
		// Thirty slots, with the given values first and the rest 0. More than 30 values would make
		// CopyTo throw.
		int[] slots = new int[30];
		values.CopyTo( slots, 0 );
		return slots;
	}

	[Fact]
	public void TheTrainingAnswersRebuildTheBarracksQueueUpToTheFirstEmptySlotPauseItAndAddTheFinishedUnits()
	{
		EnterTerritory();
		TerritoryUnitTrainingWorker worker = NrTSingleton<CTerritory>.Instance.GetBuilding( 2L ).getUnitTrainingWorker();

		GS_UNIT_TRAINING_START_ACK refused = new GS_UNIT_TRAINING_START_ACK();
		refused.result = 1;
		refused.buildID = 2;
		refused.gold = 10;
		refused.unitkind = Slots( 1004 );
		refused.unitnum = Slots( 3 );
		// A result of 1 is a refusal: nothing is queued, and the rice stays 1000 although the
		// answer carries gold 10.
		Receive( ePACKET_ID.GS_UNIT_TRAINING_START_ACK, refused );
		Assert.Equal( 0, worker.getTrainingUnitKindNum() );
		Assert.Equal( 1000, NrTSingleton<CTerritory>.Instance.GetRice() );

		GS_UNIT_TRAINING_START_ACK started = new GS_UNIT_TRAINING_START_ACK();
		started.buildID = 2;
		started.gold = 860;
		started.unitkind = Slots( 1004, 1005, 0, 1004 );
		started.unitnum = Slots( 3, 2, 0, 9 );
		// The queue is read up to the first empty slot, so 1004×3 and 1005×2 are kept and the
		// 1004×9 after the gap is dropped. The answer's gold becomes the territory's rice.
		Receive( ePACKET_ID.GS_UNIT_TRAINING_START_ACK, started );
		Assert.Equal( 860, NrTSingleton<CTerritory>.Instance.GetRice() );
		Assert.Equal( 2, worker.getTrainingUnitKindNum() );
		// In the loaded tables a 1004 takes 30 and costs 20, and a 1005 takes 60 and costs 40, so
		// the totals are 210 and 140.
		Assert.Equal( 3 * 30 + 2 * 60, worker.GetTotalTrainingTime() );
		int horse = 0;
		Assert.Equal( 3 * 20 + 2 * 40, worker.GetAllTrainingUnitCost( ref horse ) );

		GS_UNIT_TRAINING_STOP_ACK stopped = new GS_UNIT_TRAINING_STOP_ACK();
		stopped.buildID = 2;
		Receive( ePACKET_ID.GS_UNIT_TRAINING_STOP_ACK, stopped );
		Assert.True( worker.isStopped() );
		GS_UNIT_TRAINING_RESTART_ACK restarted = new GS_UNIT_TRAINING_RESTART_ACK();
		restarted.buildID = 2;
		Receive( ePACKET_ID.GS_UNIT_TRAINING_RESTART_ACK, restarted );
		Assert.False( worker.isStopped() );

		// Off screen (the territory stage not entered) the camp's units are counted without scene objects.
		NrTSingleton<CTerritory>.Instance.bAbleCampUnitObject = false;
		GS_UNIT_TRAINING_COMPLETED_NFY completed = new GS_UNIT_TRAINING_COMPLETED_NFY();
		completed.buildID = 2;
		completed.unitKind_training = Slots( 1005 );
		completed.unitNum_training = Slots( 2 );
		completed.unitNum = 1;
		UNIT_INFO swordmen = new UNIT_INFO();
		swordmen.i32UnitKind = 1004;
		swordmen.i32Cnt = 3;
		// The training slots now hold only 1005×2, so one kind remains. unitNum 1 says one
		// UNIT_INFO follows, and its three 1004 units join the camp count.
		Receive( ePACKET_ID.GS_UNIT_TRAINING_COMPLETED_NFY, completed, swordmen );
		Assert.Equal( 1, worker.getTrainingUnitKindNum() );
		Assert.Equal( 2, worker.GetTrainingUnitNum( 1005 ) );
		Assert.Equal( 3, NrTSingleton<CTerritory>.Instance.GetUnitCount( 1004 ) );
	}

	[Fact]
	public void AFarmGrowsByTheServersCountCollectsOnlyBelowTheRiceStoreAndOnlyASuccessfulAnswerSetsTheRice()
	{
		EnterTerritory();
		CTerritoryBuilding farm = NrTSingleton<CTerritory>.Instance.GetBuilding( 3L );
		Assert.True( farm.IsCollect() );
		GS_COLLECTINFO_NFY grown = new GS_COLLECTINFO_NFY();
		grown.BIDX = 3;
		grown.CollectCnt = 40;
		Receive( ePACKET_ID.GS_COLLECTINFO_NFY, grown );
		Assert.Equal( 40, farm.CollectCount );

		GS_PRODUCTION_ACK collected = new GS_PRODUCTION_ACK();
		collected.BIDX = 3;
		collected.TotalResourceCnt = 2000;
		Receive( ePACKET_ID.GS_PRODUCTION_ACK, collected );
		Assert.Equal( 2000, NrTSingleton<CTerritory>.Instance.GetRice() );
		// A successful answer (Result 0 by default) sets the rice to TotalResourceCnt and leaves
		// the farm with nothing to collect. Result 1 below leaves the rice at 2000.
		Assert.False( farm.IsCollect() );

		collected.Result = 1;
		collected.TotalResourceCnt = 10;
		Receive( ePACKET_ID.GS_PRODUCTION_ACK, collected );
		Assert.Equal( 2000, NrTSingleton<CTerritory>.Instance.GetRice() );
	}

	[Fact]
	public void TrainingAdvancesOnTheThreeMinuteGridAndCountsOnlyTheUnitsFinishedInQueueOrder()
	{
		long now = PublicMethod.time();
		TerritoryUnitTrainingWorker worker = new TerritoryUnitTrainingWorker();
		worker.Set( now - 100, now - 100 );
		worker.AddUnit( 1004, 3, 100 );
		worker.AddUnit( 1005, 4, 50 );

		// Set 100 before now, 3×100 + 4×50 ends at start + 500. The next point on the 180 grid
		// after now is start + 180, and by then only the first 1004, done at 100, is finished.
		Assert.Equal( now - 100 + 500, worker.finishTrainingTime() );
		Assert.Equal( now - 100 + 180, worker.nextTrainingTime() );
		Assert.Equal( 1, worker.nextTrainingUnitNum() );

		worker.Set( now - 1000, now - 1000 );
		// Set 1000 before now, past the end at start + 500, so the next time is that end itself,
		// all 3 + 4 = 7 units count, and nothing remains.
		Assert.Equal( now - 500, worker.nextTrainingTime() );
		Assert.Equal( 7, worker.nextTrainingUnitNum() );
		Assert.Equal( 0, worker.remainTrainingTime() );
	}

	[Fact]
	public void TheWaitQueueKeepsOneEntryAKindAndRanksKindsByTheirFirstRegistration()
	{
		CWaitQue que = new CWaitQue();
		que.AddQue( 1004, 2, 100 );
		que.AddQue( 1005, 3, 50 );
		que.AddQue( 1004, 5, 200 );
		// The second add of 1004 keeps one entry and sets its count to 5, not 7. 1005, first
		// registered at 50 before 1004's 100, ranks first, and the later add at 200 does not move
		// 1004.
		Assert.Equal( 2, que.waitQue.Count );
		Assert.Equal( 5, que.GetWaitCount( 1004 ) );
		Assert.Equal( 2, que.GetRankFirstRegTime( 1004 ) );
		Assert.Equal( 1, que.GetRankFirstRegTime( 1005 ) );

		que.RemoveQue( 1005, 1 );
		Assert.Equal( 2, que.GetWaitCount( 1005 ) );
		que.RemoveQue( 1005, 2 );
		// Removing 1 of 1005's 3 leaves 2, and removing those 2 drops the entry, so the total is
		// only 1004's 5.
		Assert.Null( que.GetWaitQue( 1005 ) );
		Assert.Equal( 5, que.GetTotalWaitCount() );
	}
}

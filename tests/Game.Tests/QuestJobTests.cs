using System;
using System.IO;
using System.Threading;
using EventTriggerSystem;
using PROTOCOL;
using PROTOCOL.GAME.ID;
using UnityEngine;
using ValtaNix;
using Xunit;

/// <summary>
/// The quest jobs: a quest's trigger file from the data folder run by its event, the tutorial steps
/// (the quest battle is played in AttackJobTests); then the rules under them. The data folder is a copy of
/// Resources/ndt, as the patch leaves it; the game server is the stand-in.
/// </summary>
[Collection( "Stages" )]
public class QuestJobTests : IDisposable
{
	const string Quest = "000.00.001";

	/// <summary>
	/// The program started for a test goes with it: its scene, its login's steps (left waiting when
	/// the stage moved on), its game-server link, its territory and the bullets of its battle.
	/// </summary>
	public void Dispose()
	{
		NrTSingleton<LoginStageWorker>.Instance.ClearSendMessageState();
		BaseNet_Game.GetInstance().Quit();
		EngineLoop.Reset();
		NrTSingleton<CTerritory>.Instance.Initialize();
		typeof( NrTSingleton<BulletViewManager> ).GetField( "instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static ).SetValue( null, null );
	}

	static QuestJobTests()
	{
		string data = Path.Combine( Path.GetTempPath(), "questjobs-" + Guid.NewGuid().ToString( "N" ) );
		foreach ( string file in Directory.GetFiles( Path.Combine( EngineLoop.ResourcesPath, "ndt" ), "*", SearchOption.AllDirectories ) )
		{
			string copy = Path.Combine( data, Path.GetRelativePath( EngineLoop.ResourcesPath, file ) );
			Directory.CreateDirectory( Path.GetDirectoryName( copy ) );
			File.Copy( file, copy );
		}
		EngineLoop.PersistentDataPath = data;
		TsLoader.localRoot = data;
		NrTSingleton<BaseTable.TableUnitInfo>.Instance.useInfoType = BaseTable.NrUnitInfoType.SIEGE;
		NDataGenericLoader.Load( TsLoader.GetDataFilePath( "ndt/unitinfo.txt" ), NrTSingleton<BaseTable.TableUnitInfo>.Instance, () => new BaseTable.NrUnitInfo(), true );
		NDataGenericLoader.Load( TsLoader.GetDataFilePath( "ndt/questtutorial.txt" ), NrTSingleton<TableQuestTutorial>.Instance, () => new NrQuestTutorialInfo(), true );
		NrTSingleton<TableQuest>.Instance.Load( "ndt/quest", true );
		NrReceiveGame.RegisterReceivePacketFunction();
	}

	/// <summary>
	/// Connects to the stand-in game server and takes its territory (the packets named), as the
	/// patch end brings it.
	/// </summary>
	static void Connect( params ePACKET_ID[] territory )
	{
		if ( GameObject.Find( "UIEventUnitInfo" ) == null )
		{
			Program.BuildFirstScene();
			EngineLoop.Step();
		}
		if ( BaseNet_Game.GetInstance().GetSocket() == null )
		{
			Assert.True( BaseNet_Game.GetInstance().ConnectGameServer( "127.0.0.1", StandInServers.GamePort ) );
		}
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PATCH_END_REQ, new PROTOCOL.GAME.GS_PATCH_END_REQ() );
		Serve( territory );
	}

	/// <summary>
	/// Hands what the stand-in game server sends to the game's own handlers of the packets named, as
	/// the main loop does, until the last of them has come.
	/// </summary>
	static void Serve( params ePACKET_ID[] handled )
	{
		bool done = false;
		for ( int frame = 0; frame < 300 && !done; frame++ )
		{
			Thread.Sleep( 10 );
			BaseNet_Game.GetInstance().Update( ( buffer, index, header ) =>
			{
				if ( Array.IndexOf( handled, (ePACKET_ID)header.type ) < 0 )
				{
					return 0;
				}
				done = (ePACKET_ID)header.type == handled[handled.Length - 1];
				return NrReceiveGame.Receive_GamePacket( buffer, index, header );
			} );
		}
		Assert.True( done );
	}

	[Fact]
	public void AQuestsTriggerFileFromTheDataFolderRunsItsActionsWhenItsEventComes()
	{
		Connect( ePACKET_ID.GS_TERRITORYINFO_NFY );
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		quests.SetComplete( 0, 0, 1, false );
		quests.SelectedQuest = Quest;
		quests.LoadEventTrigger( Quest );

		EventTriggerManager.Instance.OnEvent( typeof( Event_UnitTrainingComplete ), 1004 );
		Serve( ePACKET_ID.GS_QUEST_COMPLETE_ACK );

		Assert.True( quests.IsComplete( 0, 0, 1 ) );
		Assert.Equal( Quest, quests.PrevSelectedQuest );
		Assert.Equal( string.Empty, quests.SelectedQuest );
		Assert.False( EventTriggerManager.Instance.IsActiveGroup( Quest ) );
	}

	[Fact]
	public void TheTutorialsStepsRunInTurnAndTheStepThatItsDialogsButtonStartsSendsTheQuestsCompletion()
	{
		Connect( ePACKET_ID.GS_TERRITORYINFO_NFY );
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		quests.SetComplete( 0, 0, 1, false );
		quests.TutorialInfo.QuestStep = 0;
		ShieldTimeInfoDlg dialog = UIFormManager.Instance.OpenUIForm<ShieldTimeInfoDlg>( "ShieldTimeInfo", TsLoadRequest.LoadType.None );

		quests.TutorialInfo.DoTutorial();
		Assert.Equal( Quest, quests.SelectedQuest );
		Assert.True( quests.TutorialInfo.IsEnableArrow );
		NkUtil.GetChild( dialog.transform, "CloseButton" ).gameObject.SendMessage( "OnClick" );
		Assert.Equal( 2, quests.TutorialInfo.QuestStep );
		Serve( ePACKET_ID.GS_QUEST_COMPLETE_ACK );

		Assert.True( quests.IsComplete( 0, 0, 1 ) );
		Assert.Equal( 0, quests.TutorialInfo.QuestStep );
	}

	/// <summary>
	/// A trigger woken by any event whose states are given in the list form the trigger files use:
	/// D the quest is complete, N it is not, and/or, brackets.
	/// </summary>
	static bool Fires( string states )
	{
		EventTrigger trigger = ScriptableObject.CreateInstance<EventTrigger>();
		trigger.AddEvent( ScriptableObject.CreateInstance<Event_Loop>() );
		foreach ( string token in states.Split( ' ' ) )
		{
			State state = null;
			switch ( token )
			{
			case "D": state = ScriptableObject.CreateInstance<State_QuestCompleted>(); ( (State_QuestCompleted)state ).QuestKind = Quest; break;
			case "N": state = ScriptableObject.CreateInstance<State_QuestNotComplete>(); ( (State_QuestNotComplete)state ).QuestKind = Quest; break;
			case "and": state = ScriptableObject.CreateInstance<Operation_AND>(); break;
			case "or": state = ScriptableObject.CreateInstance<Operation_OR>(); break;
			case "(": state = ScriptableObject.CreateInstance<Operation_BracketOpen>(); break;
			case ")": state = ScriptableObject.CreateInstance<Operation_BracketClose>(); break;
			}
			trigger.AddState( state );
		}
		EventTriggerManager.Instance.RemoveAll( "rules" );
		EventTriggerManager.Instance.Add( "rules", trigger );
		EventTriggerManager.Instance.SetActive( "rules", true );
		EventTriggerManager.Instance.OnEvent( typeof( Event_Loop ) );
		bool fired = trigger.TriggerOn;
		EventTriggerManager.Instance.SetActive( "rules", false );
		return fired;
	}

	[Theory]
	[InlineData( "D", true )]
	[InlineData( "N", false )]
	[InlineData( "N and D", false )]
	[InlineData( "N or D", true )]
	[InlineData( "D and N or D", true )]
	[InlineData( "N and N or D", true )]
	[InlineData( "N and ( N or D )", false )]
	public void ATriggerFiresOnlyWhenItsStatesHoldReadLeftToRightWithBracketsFirst( string states, bool fires )
	{
		NrTSingleton<QuestManager>.Instance.SetComplete( 0, 0, 1, true );

		Assert.Equal( fires, Fires( states ) );
	}

	/// <summary>
	/// A trigger switched off and on again reads its states as it did the first time.
	/// </summary>
	[Fact]
	public void ATriggerSwitchedOnAgainReadsItsStatesAsTheFirstTime()
	{
		NrTSingleton<QuestManager>.Instance.SetComplete( 0, 0, 1, true );
		Assert.True( Fires( "D and ( N or D )" ) );

		EventTriggerManager.Instance.SetActive( "rules", true );
		EventTriggerManager.Instance.OnEvent( typeof( Event_Loop ) );

		Assert.True( EventTriggerManager.Instance.FindInfo( "rules" ).TriggerList[0].TriggerOn );
		EventTriggerManager.Instance.SetActive( "rules", false );
	}

	[Fact]
	public void ATriggersEventMustCarryItsValueAndItsStatesMustHoldAndItIsOffOnceItsActionsEnd()
	{
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		quests.SetComplete( 0, 0, 1, false );
		EventTriggerManager.Instance.RemoveAll( Quest );
		quests.LoadEventTrigger( Quest );
		EventTrigger trigger = EventTriggerManager.Instance.Find( Quest, "Complete" );

		EventTriggerManager.Instance.OnEvent( typeof( Event_UnitTrainingComplete ), 1005 );
		Assert.False( trigger.TriggerOn );

		quests.SetComplete( 0, 0, 1, true );
		EventTriggerManager.Instance.OnEvent( typeof( Event_UnitTrainingComplete ), 1004 );
		Assert.False( trigger.TriggerOn );

		quests.SetComplete( 0, 0, 1, false );
		EventTriggerManager.Instance.OnEvent( typeof( Event_UnitTrainingComplete ), 1004 );
		Assert.True( trigger.TriggerOn );
		EventTriggerManager.Instance.Update();
		Assert.False( EventTriggerManager.Instance.IsActiveGroup( Quest ) );
	}

	[Fact]
	public void ATutorialStepWaitsForItsOwnControlAndNoStepRunsOnceEveryTutorialIsComplete()
	{
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		quests.SetComplete( 0, 0, 1, false );
		quests.TutorialInfo.QuestStep = 1;

		quests.TutorialInfo.DoTutorial( "Button_Other" );
		Assert.Equal( 1, quests.TutorialInfo.QuestStep );

		quests.SetComplete( 0, 0, 1, true );
		quests.TutorialInfo.DoTutorial( "CloseButton" );
		Assert.Equal( 1, quests.TutorialInfo.QuestStep );
	}

	/// <summary>
	/// A quest's unit events pass for their own unit alone: a drop of another kind does not pass,
	/// and two kill counts kept at once count each its own kills.
	/// </summary>
	[Fact]
	public void AUnitEventPassesOnlyForItsOwnUnitAndCountsOnlyItsOwnKills()
	{
		Event_UnitDrop drop = ScriptableObject.CreateInstance<Event_UnitDrop>();
		drop.UnitCode = "archer";
		drop.OnActive();
		Assert.False( drop.Verify( new EventValue_UnitDrop { UnitKind = 1004 } ) );
		Assert.True( drop.Verify( new EventValue_UnitDrop { UnitKind = 1005 } ) );

		Event_UnitKilling swordmen = ScriptableObject.CreateInstance<Event_UnitKilling>();
		Event_UnitKilling archers = ScriptableObject.CreateInstance<Event_UnitKilling>();
		swordmen.UnitName = "swordman";
		archers.UnitName = "archer";
		swordmen.KillingCount = archers.KillingCount = 2;
		swordmen.OnActive();
		archers.OnActive();
		Assert.False( swordmen.Verify( new EventValue_UnitKilling { UnitKind = 1004 } ) );
		Assert.False( archers.Verify( new EventValue_UnitKilling { UnitKind = 1005 } ) );
		Assert.True( swordmen.Verify( new EventValue_UnitKilling { UnitKind = 1004 } ) );
	}

	/// <summary>
	/// A not-complete state that names no quest reads the selected one.
	/// </summary>
	[Fact]
	public void ANotCompleteStateThatNamesNoQuestReadsTheSelectedQuest()
	{
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		quests.SetComplete( 0, 0, 1, true );
		quests.SelectedQuest = Quest;
		State_QuestNotComplete state = ScriptableObject.CreateInstance<State_QuestNotComplete>();
		state.OnActive();

		Assert.False( state.Verify() );
		quests.SelectedQuest = string.Empty;
	}

	/// <summary>
	/// A talk line with no portrait, in a quest or on a PvP map, shows its speaker's name and its
	/// text.
	/// </summary>
	[Fact]
	public void ATalkLineWithNoPortraitShowsItsNameAndText()
	{
		if ( GameObject.Find( "UIEventUnitInfo" ) == null )
		{
			Program.BuildFirstScene();
			EngineLoop.Step();
		}
		NTextManager.Instance.AddText( "QuestTalk", "guide", "0^^Guide^Build a barracks first." );
		NTextManager.Instance.AddText( "PvPQuestTalk", "guide", "0^^Guide^Hold the gate." );
		Action_QuestTalk talk = ScriptableObject.CreateInstance<Action_QuestTalk>();
		PvPAction_QuestTalk pvpTalk = ScriptableObject.CreateInstance<PvPAction_QuestTalk>();
		talk.TextKey = pvpTalk.TextKey = "guide";
		string[] lines = { "Build a barracks first.", "Hold the gate." };
		EventTriggerSystem.Action[] actions = { talk, pvpTalk };
		for ( int i = 0; i < actions.Length; i++ )
		{
			actions[i].OnActive();
			actions[i].Init();
			QuestTalkDlg dialog = UIFormManager.Instance.FindUIForm<QuestTalkDlg>( "QuestTalk_Dialogue_New3" );
			Assert.Equal( "Guide", NkUtil.GetChild( dialog.transform, "Label_Name" ).GetComponent<UILabel>().text );
			Assert.Equal( lines[i], NkUtil.GetChild( dialog.transform, "Label_Dialogue" ).GetComponent<UILabel>().text );
			actions[i].OnDeActive();
		}
	}
}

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
/// The quest jobs: a quest's trigger file from the data folder run by its event, the quest battle's
/// start and completion, the tutorial steps; then the rules under them. The data folder is a copy of
/// Resources/ndt, as the patch leaves it; the game server is the stand-in.
/// </summary>
[Collection( "Stages" )]
public class QuestJobTests
{
	const string Quest = "000.00.001";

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
	/// Connects to the stand-in game server and takes its territory, as the patch end brings it.
	/// </summary>
	static void Connect()
	{
		if ( GameObject.Find( "UIEventUnitInfo" ) == null )
		{
			Program.BuildFirstScene();
		}
		if ( BaseNet_Game.GetInstance().GetSocket() == null )
		{
			Assert.True( BaseNet_Game.GetInstance().ConnectGameServer( "127.0.0.1", StandInServers.GamePort ) );
		}
		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_PATCH_END_REQ, new PROTOCOL.GAME.GS_PATCH_END_REQ() );
		Serve( ePACKET_ID.GS_TERRITORYINFO_NFY );
	}

	/// <summary>
	/// Hands what the stand-in game server sends to the game's own handler of the packet named, as
	/// the main loop does, until that packet has come.
	/// </summary>
	static void Serve( ePACKET_ID handled )
	{
		bool done = false;
		for ( int frame = 0; frame < 300 && !done; frame++ )
		{
			Thread.Sleep( 10 );
			BaseNet_Game.GetInstance().Update( ( buffer, index, header ) =>
			{
				if ( (ePACKET_ID)header.type != handled )
				{
					return 0;
				}
				done = true;
				return NrReceiveGame.Receive_GamePacket( buffer, index, header );
			} );
		}
		Assert.True( done );
	}

	[Fact]
	public void AQuestsTriggerFileFromTheDataFolderRunsItsActionsWhenItsEventComes()
	{
		Connect();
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
	public void AQuestBattleStartsFromItsDialogsButtonOnTheServersAnswer()
	{
		Connect();
		QuestManager quests = NrTSingleton<QuestManager>.Instance;
		quests.SelectedQuest = Quest;
		QuestSelectBattleStartDlg dialog = UIFormManager.Instance.OpenUIForm<QuestSelectBattleStartDlg>( "QuestSelect_BattleStart_New" );
		GlobalFunc.battle_mode = string.Empty;

		NkUtil.GetChild( dialog.transform, "BattleStartButton" ).gameObject.SendMessage( "OnClick" );
		Serve( ePACKET_ID.GS_QUEST_BATTLE_ENTER_ACK );

		Assert.Equal( "siege_quest", GlobalFunc.battle_mode );
		Assert.Equal( Quest, quests.SelectedQuest );
		Assert.Equal( 1, GlobalFunc.gs_quest_battle_enter_ack.QuestKind );
	}

	[Fact]
	public void TheTutorialsStepsRunInTurnAndTheStepThatItsDialogsButtonStartsSendsTheQuestsCompletion()
	{
		Connect();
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
}

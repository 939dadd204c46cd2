using System;
using System.IO;
using System.Linq;
using System.Threading;
using Teldetec.Framework.Stage;
using UnityEngine;
using Xunit;

[Collection( "Stages" )]
public class PlayerTests
{
	[Fact]
	public void StartedAsTheReadmeStartsItTheProgramEntersLoginStage()
	{
		string data = Path.Combine( Path.GetTempPath(), "player-test-" + System.Guid.NewGuid().ToString( "N" ) );
		// As in a new process: an earlier test's game gone.
		new LoginJobTests().Dispose();
		EngineLoop.Reset();

		Assert.Equal( 0, Program.Main( new[] { "--frames", "3", "--data", data, "--server", StandInServers.RootUrl } ) );

		Assert.Equal( Scene.Type.LOGIN, Scene.CurScene );
	}

	/// <summary>
	/// A --mode pvp start reaches the lobby though the game server's answer to the patch end, the player's
	/// quests among it, comes late (its log held the mode choice's first 15 frames): the player at the device
	/// presses the PvP side once the choice stands, the game knowing the tutorial's quest battle done.
	/// </summary>
	[Fact]
	public void AModePvpStartReachesTheLobbyThoughTheQuestsComeLate()
	{
		new PvpJobTests().Dispose();
		LoginJobTests.FirstStart( "tester", "1111", "pvp", 1 );
		LoginUser user = new LoginUser { Id = "tester", Password = "1111", Pvp = true };
		TextWriter console = Console.Out;
		TextWriter log = TextWriter.Synchronized( console );
		Console.SetOut( log );
		int held = 0;
		try
		{
			for ( int frame = 0; frame < 900 && !( PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible ); frame++ )
			{
				if ( held == 0 || held > 15 )
					Monitor.Enter( log );
				EngineLoop.Step();
				if ( NrTSingleton<MoviePlayer>.Instance.IsPlaying() )
					GameObject.Find( "@MainFrameWork" ).SendMessage( "AudioPlay", "0" );
				user.Tap();
				SelectModeDlg mode = UIFormManager.Instance.FindUIForm<SelectModeDlg>( "SelectMode_New" );
				held += ( held > 0 || ( mode != null && mode.gameObject.activeInHierarchy ) ) ? 1 : 0;
				if ( held == 0 || held > 15 )
					Monitor.Exit( log );
				Thread.Sleep( TimeSpan.FromSeconds( EngineLoop.FixedStep ) );
			}
		}
		finally
		{
			Console.SetOut( console );
			if ( Monitor.IsEntered( log ) )
				Monitor.Exit( log );
		}
		Assert.True( PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible );
	}

	/// <summary>
	/// A start where the player at the device waits while the mode choice stands, or presses it 13 frames after it
	/// stands (10 before the preload's end, too late for the choice to act): the preload's end puts the PvP lobby in
	/// its place, and the player takes the lobby's territory button.
	/// </summary>
	[Theory]
	[InlineData( 900 )]
	[InlineData( 13 )]
	public void AStartWhoseChoiceWentUnchosenOrLateReachesTheTerritoryByTheLobbysButton( int pressAfter )
	{
		new PvpJobTests().Dispose();
		LoginJobTests.FirstStart( "tester", "1111", "territory", 1 );
		LoginUser user = new LoginUser { Id = "tester", Password = "1111" };
		bool lobby = false;
		int stood = -1;
		for ( int frame = 0; frame < 900 && !( lobby && Scene.CurScene == Scene.Type.TERRITORY ); frame++ )
		{
			EngineLoop.Step();
			if ( NrTSingleton<MoviePlayer>.Instance.IsPlaying() )
				GameObject.Find( "@MainFrameWork" ).SendMessage( "AudioPlay", "0" );
			lobby |= PvpJobTests.Lobby() != null && PvpJobTests.Lobby().Visible;
			SelectModeDlg mode = UIFormManager.Instance.FindUIForm<SelectModeDlg>( "SelectMode_New" );
			stood = ( stood < 0 && mode != null && mode.gameObject.activeInHierarchy ) ? frame : stood;
			if ( mode == null || !mode.gameObject.activeInHierarchy || frame >= stood + pressAfter )
				user.Tap();
			Thread.Sleep( TimeSpan.FromSeconds( EngineLoop.FixedStep ) );
		}
		Assert.True( lobby );
		Assert.Equal( Scene.Type.TERRITORY, Scene.CurScene );
	}

	/// <summary>
	/// The first scene's keep-alive watch: three unanswered requests would cut the link at the
	/// timeout check; the game server's answer (GS_KEEP_ALIVE_ACK) clears them and the watch runs on.
	/// </summary>
	[Fact]
	public void TheGameServersKeepAliveAnswerKeepsTheFirstScenesWatchRunning()
	{
		EngineLoop.Reset();
		Program.BuildFirstScene();
		CheckNetAlive watch = CheckNetAlive.Instance;
		watch.runCheck = true;
		for ( int i = 0; i < 3; i++ )
			watch.ReqCheckAlive();

		PROTOCOL.NrReceiveGame.GS_KEEP_ALIVE_ACK( new PROTOCOL.NkDeserializePacket( new byte[ 0 ], 0 ) );
		watch.SendMessage( "CheckNetAliveTimeoutResponse" );

		Assert.True( watch.runCheck );
		EngineLoop.Reset();
	}

	/// <summary>
	/// The first start's installation help, kept playing past the patch's end by its loop switch (the tests'
	/// local patch ends within a frame): the loading screen shows its stage's title, and both players' units
	/// move on its map, its battle's frames running through (no simulator error logged).
	/// </summary>
	[Fact]
	public void TheFirstStartsInstallationHelpShowsItsStagesTitleAndItsUnitsMove()
	{
		GlobalFunc.GameHelperLoop = true;
		System.Collections.Generic.List<string> frameErrors = new System.Collections.Generic.List<string>();
		Application.RegisterLogCallback( ( text, stack, type ) => { if ( type == LogType.Error && text.StartsWith( "roomID:" ) ) lock ( frameErrors ) frameErrors.Add( text ); } );
		try
		{
			LoginJobTests.FirstStart( "tester", "1111", "territory", 60 );
			LoadingNew_FirstDlg loading = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>( "Loadingnew_First2" );
			Assert.Equal( "Soldiers in battle", loading.GetControl<UILabel>( "Label_Title" ).text );
			System.Collections.Generic.List<Simulator.BattleUnit> units = SimBattleStage.battleRoom.GetAllUnitList();
			Assert.Equal( new long[] { -2, -3 }, units.ConvertAll( u => u.CurPlayer.uid ).Distinct() );
			Vector3[] from = units.ConvertAll( u => u.Pos ).ToArray();
			for ( int frame = 0; frame < 30; frame++ )
				EngineLoop.Step();
			Assert.All( units, u => Assert.NotEqual( from[units.IndexOf( u )], u.Pos ) );
			Assert.Empty( frameErrors );
		}
		finally
		{
			Application.RegisterLogCallback( null );
			GlobalFunc.GameHelperLoop = false;
			NrTSingleton<LoginStageGameHelp>.Instance.Release();
			new LoginJobTests().Dispose();
		}
	}
}

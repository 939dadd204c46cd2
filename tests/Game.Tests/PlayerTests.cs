using System;
using System.IO;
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
}

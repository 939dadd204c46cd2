using System.IO;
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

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
		string data = Path.Combine( Path.GetTempPath(), "player-test-data" );

		Assert.Equal( 0, Program.Main( new[] { "--frames", "3", "--data", data, "--server", StandInServers.RootUrl } ) );

		Assert.Equal( Scene.Type.LOGIN, Scene.CurScene );
	}

	/// <summary>
	/// The game server's keep-alive answer (GS_KEEP_ALIVE_ACK) reaches the first scene's keep-alive
	/// watch.
	/// </summary>
	[Fact]
	public void TheGameServersKeepAliveAnswerReachesTheFirstScenesWatch()
	{
		EngineLoop.Reset();
		Program.BuildFirstScene();

		Assert.Null( Record.Exception( () => PROTOCOL.NrReceiveGame.GS_KEEP_ALIVE_ACK( new PROTOCOL.NkDeserializePacket( new byte[ 0 ], 0 ) ) ) );
		EngineLoop.Reset();
	}
}

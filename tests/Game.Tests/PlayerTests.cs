using System.IO;
using Teldetec.Framework.Stage;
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
}

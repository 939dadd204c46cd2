using Xunit;

public class NBuildSettingsTests
{
	[Fact]
	public void TheServerListIsFetchedFromThisMachine()
	{
		// The port is the settings file's, or the one a test's --server gave the Player.
		Assert.StartsWith( "http://127.0.0.1:", DEFINE.PatchDefine.GetRemoteRoot() );
	}
}

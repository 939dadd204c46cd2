using Xunit;

public class NBuildSettingsTests
{
	[Fact]
	public void TheServerListIsFetchedFromThisMachine()
	{
		Assert.Equal( "http://127.0.0.1:18080/patch", DEFINE.PatchDefine.GetRemoteRoot() );
	}
}

using System.Threading;
using ValtaNix.AuthServer;
using ValtaNix.AuthServer.PROTOCOL;
using Xunit;

[Collection( "Stages" )]
public class AuthServerLoginTests
{
	private class LoginHandler : AuthServerHandler
	{
		public SU_LOGIN_ACK? Answer;

		public override void OnLogin(SU_LOGIN_ACK packet)
		{
			Answer = packet;
		}
	}

	private static SU_LOGIN_ACK ManualLogin(LoginHandler handler, string password)
	{
		handler.Answer = null;
		Connector.Instance.Manual_Login("tester", password, (int)eAuthPlatformType.AUTH_PLATFORMTYPE_TELDETEC, (int)ePlayerPlatformType.PLAYER_PLATFORMTYPE_AND, "device", 1313, "header", "simulatordate");
		for (int wait = 0; wait < 200 && handler.Answer == null; wait++)
		{
			Thread.Sleep(10);
		}
		return handler.Answer.Value;
	}

	[Fact]
	public void AManualLoginIsRefusedForAWrongPasswordOnly()
	{
		LoginHandler handler = new LoginHandler();
		Connector.Start("AuthServer", "Auth", handler, string.Empty, StandInServers.RootUrl, true);

		SU_LOGIN_ACK refused = ManualLogin(handler, "wrong");
		SU_LOGIN_ACK accepted = ManualLogin(handler, "1111");
		Connector.Instance.AuthEnd();

		Assert.Equal(0L, refused.userSN);
		Assert.Equal(string.Empty, refused.authkey);
		Assert.Equal(10001L, accepted.userSN);
		Assert.Equal(36, accepted.authkey.Length);
	}
}

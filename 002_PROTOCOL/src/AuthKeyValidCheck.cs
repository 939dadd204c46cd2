/*
 * Decides whether a saved login can be reused. If a login ID and an auth key are stored and
 * auto-login is on, it moves to LoginProcess(true). Otherwise it moves to InputWaiting with no
 * platform chosen.
 */
using ValtaNix;

public class AuthKeyValidCheck : LoginActiveState
{
    private bool m_bAuthKeyValid;
	
	public AuthKeyValidCheck ()
	{
        bool bAutoLogin = true;
        // The test runs once, in the constructor, so values changed after this object is created
        // do not affect the choice.
        m_bAuthKeyValid = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() != string.Empty &&
                                    NrTSingleton<LoginStageWorker>.Instance.GetAuthKey() != string.Empty &&
                                    NrTSingleton<LoginStageWorker>.Instance.GetAutoLogin() == bAutoLogin;
	}
	
	public override bool Execute (WelmeVel.Framework.ActiveState.IActiveStateContainer asc)
	{
		return base.Execute (asc);
	}

	public override bool SendMessageFun_None ()
	{
		if (false == base.SendMessageFun_None ()) {
			return false;
		}
		
		if (!m_bAuthKeyValid) {
			OwnerEnqueue (new InputWaiting (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_NONE));

        } else {

			OwnerEnqueue (new LoginProcess (true));

		}
		return false;
	}
}

/*
 * Handles Teldetec login. The first pass enqueues LoginProcess(false) and ends. A success result
 * ends the state without enqueuing anything, and a failure returns to InputWaiting.
 */
using ValtaNix;

public class Login_Teldetec : LoginActiveState
{
	public Login_Teldetec ()
	{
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
		// No waiting state is set before moving on here.
		OwnerEnqueue (new LoginProcess (false));
		return false;
	}
	
	public override bool SendMessageFun_Receive_Success ()
	{
		//do nothing
		if (false == base.SendMessageFun_Receive_Success ()) {
			return false;
		}
		
		return false;
	}
	
	public override bool SendMessageFun_Receive_Failed ()
	{
		//returned the inputwaiting-state
		if (false == base.SendMessageFun_Receive_Failed ()) {
			return false;
		}
		
		OwnerEnqueue (new InputWaiting (ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_NONE));
		return false;
	}
}

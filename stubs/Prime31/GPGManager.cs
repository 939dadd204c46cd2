// Stand-in for Prime31's GPGManager: the events through which the Play Game Services plug-in
// reports the sign-in. PlayGameServices raises them.
using System;

public class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;

	internal static void raiseAuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null)
		{
			authenticationSucceededEvent(playerId);
		}
	}

	internal static void raiseAuthenticationFailed(string error)
	{
		if (authenticationFailedEvent != null)
		{
			authenticationFailedEvent(error);
		}
	}
}

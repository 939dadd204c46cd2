// Stand-in for Prime31's Play Game Services plug-in, PlayGameServices: there is no Play Games
// service here. The device's player is the one a test puts in devicePlayerId (none otherwise):
// authenticate signs that player in, or fails with none, and reports through GPGManager's events
// at once, as the plug-in's callbacks would. The other calls do nothing.
public class PlayGameServices
{
	public static string devicePlayerId;
	private static bool signedIn;

	public static void enableDebugLog(bool shouldEnable)
	{
	}

	public static void authenticate()
	{
		signedIn = devicePlayerId != null;
		if (signedIn)
		{
			GPGManager.raiseAuthenticationSucceeded(devicePlayerId);
		}
		else
		{
			GPGManager.raiseAuthenticationFailed("No player signed in");
		}
	}

	public static void signOut()
	{
		signedIn = false;
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		GPGPlayerInfo info = new GPGPlayerInfo();
		info.playerId = signedIn ? devicePlayerId : null;
		return info;
	}

	public static void loadProfileImageForUri(string uri)
	{
	}

	public static void showAchievements()
	{
	}

	public static void revealAchievement(string achievementId)
	{
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
	}

	public static void showLeaderboard(string leaderboardId)
	{
	}

	public static void showLeaderboards()
	{
	}

	public static void submitScore(string leaderboardId, long score)
	{
	}

	public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow)
	{
	}
}

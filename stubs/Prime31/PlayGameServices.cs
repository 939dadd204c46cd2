// Stand-in for Prime31's Play Game Services plug-in, PlayGameServices: there is no Play Games
// service here, so nobody signs in, the local player is blank and the other calls do nothing.
public class PlayGameServices
{
	public static void enableDebugLog(bool shouldEnable)
	{
	}

	public static void authenticate()
	{
	}

	public static void signOut()
	{
	}

	public static bool isSignedIn()
	{
		return false;
	}

	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		return new GPGPlayerInfo();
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

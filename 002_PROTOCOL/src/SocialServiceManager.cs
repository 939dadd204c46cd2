/*
 * Singleton that forwards social calls to one SocialServceAndroid created in its constructor,
 * whatever the platform. It keeps its own signed-in flag in PlayerPrefs, separate from the
 * plugin's state; the Android achievement and leaderboard calls check that flag, so they report
 * nothing until CustomSignedIn has been called. Auth and SignOut also call NPASDKManager.
 */
using UnityEngine;

/// <summary>
/// Singleton front for the platform social service, also driving the WELVIVIK SDK alongside it in
/// sign-in and sign-out.
/// </summary>
public class SocialServiceManager : NrTSingleton<SocialServiceManager>
{
	private const string IS_SIGNED_IN_FLAG = "IS_SIGNED_IN_FLAG";
	/// <summary>
	/// Assigned in the constructor, so every forwarding method has a target.
	/// </summary>
	private SocialServiceBase _socialSerivceBase = null;

	private SocialServiceManager()
	{
		CreateSocialService();
	}

	public void Auth()
	{
		_socialSerivceBase.Auth();

		// The WELVIVIK SDK is authenticated right after the game service starts, without waiting for
		// its result.
		NrTSingleton<NPASDKManager>.Instance.Auth();
	}

	public void SignOut()
	{
		_socialSerivceBase.SignOut();
		// The stored flag is cleared before the WELVIVIK SDK logs out.
		CustomSingedOut();

		NrTSingleton<NPASDKManager>.Instance.LogOut();
	}

	public bool IsSignedIn()
	{
		// Returns the service's own state, unlike CustomIsSingedIn.
		return _socialSerivceBase.IsSignedIn();
	}

	public void LoadPlayerInfo()
	{
		_socialSerivceBase.LoadPlayerInfo();
	}
	
	// Signed in Flag
	public bool CustomIsSingedIn()
	{
		// Reads the flag kept in PlayerPrefs.
		return GetIsSignedIn() == 1;
	}

	public void CustomSignedIn()
	{
		// Stored as 1 or 0 in PlayerPrefs, so it lasts across launches; a missing key reads as 0,
		// which means signed out.
		SetIsSignedIn(1);
	}

	public void CustomSingedOut()
	{
		SetIsSignedIn(0);
	}

	public void AchievementSetting(BaseTable.TableAchievement.eAchievementKind eKind, int i32Param)
	{
		_socialSerivceBase.AchievementSetting( eKind, i32Param );
	}

    public void LeaderboardSetting(BaseTable.TableLeaderboard.eLeaderboardKind eKind, int i32Score)
    {
        _socialSerivceBase.LeaderboardSetting(eKind, i32Score);
    }

    // Demos
	public void ShowAchievments()
	{
		_socialSerivceBase.ShowAchievments();
	}

	public void RevealAchievement( string achievementId )
	{
		_socialSerivceBase.RevealAchievement( achievementId );
	}

	public void ShowLeaderboard(string leaderboardId)
	{
		_socialSerivceBase.ShowLeaderboard(leaderboardId);
	}

	public void ShowLeaderboards()
	{
		_socialSerivceBase.ShowLeaderboards();
	}

	public void loadScoresForLeaderboard( string leaderboardId )
	{
		_socialSerivceBase.loadScoresForLeaderboard( leaderboardId );
	}

	private void CreateSocialService()
	{
		_socialSerivceBase = new SocialServceAndroid();
	}

	private int GetIsSignedIn()
	{
		// Reads the key twice, once for the log and once for the return value.
		Debug.Log(string.Format("Get Signed In Flag : {0}", PlayerPrefs.GetInt(IS_SIGNED_IN_FLAG, 0).ToString()) );

		return PlayerPrefs.GetInt(IS_SIGNED_IN_FLAG, 0);
	}
	
	private void SetIsSignedIn(int iSignedIn)
	{
		PlayerPrefs.SetInt(IS_SIGNED_IN_FLAG, iSignedIn);

		// Logs the value read back after writing it.
		Debug.Log(string.Format("Set Signed In Flag : {0}", PlayerPrefs.GetInt(IS_SIGNED_IN_FLAG, 0).ToString()));
	}
	
	private void SubmitScore( string leaderboardId, int score )
	{
		// Logs the call and passes it on to LeaderboardReportScore; IncrementAchievement below
		// does the same with AchievementReportProgress.
		Debug.Log(string.Format("SubmitScore - ID : {0} SCORE : {1}", leaderboardId, score));

		// Score 
		_socialSerivceBase.LeaderboardReportScore(leaderboardId, score);
	}
	
	private void UnlockAchievement(string achievementId)
	{
		_socialSerivceBase.UnlockAchievement(achievementId);
	}
	
	private void IncrementAchievement(string achievementId, int numStep)
	{
		Debug.Log(string.Format("IncrementAchievement - ID : {0} numStep : {1}", achievementId, numStep));

		_socialSerivceBase.AchievementReportProgress(achievementId, numStep);
	}
}

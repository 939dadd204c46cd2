/*
 * Android implementation of SocialServiceBase built on the Google Play Games plugin's static
 * PlayGameServices API. The constructor turns on plugin debug logging and creates a persistent
 * listener object for plugin events. The achievement and leaderboard Setting calls look up each
 * table entry of the given kind and send its Google key, but only while the manager's stored
 * signed-in flag is set. Several calls first check whether the Play Games app is installed and
 * enabled and show a toast if not, then carry on with the plugin call anyway.
 */
using UnityEngine;

public class SocialServceAndroid : SocialServiceBase
{
	GameObject _googlePlayServiceEventListener;
	/// <summary>
	/// Package checked by CheckGamePlayServiceAppInstalled; being readonly, it can only be set in
	/// the constructor.
	/// </summary>
	private readonly string _playGameServiceAppPackageName = string.Empty;

    public SocialServceAndroid()
	{
		PlayGameServices.enableDebugLog( true );
		
		CreateGPGEventListener();

		_playGameServiceAppPackageName = "com.google.android.play.games";
	}

	public override void Auth()
	{
		PlayGameServices.authenticate();
		// The check runs right after authentication starts, whatever the result turns out to be.
		CheckGamePlayServiceAppInstalled();
	}

	public override void SignOut()
	{
		PlayGameServices.signOut();
	}

	public override bool IsSignedIn()
	{
		return PlayGameServices.isSignedIn();
	}

	public override void LoadPlayerInfo()
	{
		// load information and avatar for the local player
		var info = PlayGameServices.getLocalPlayerInfo();
		
		// dump the info to the console
		Prime31.Utils.logObject( info );
		
		// The player id is used as both the login id and the password.
		NrTSingleton< LoginStageWorker > .Instance.SetUserLoginID( info.playerId );
        NrTSingleton< LoginStageWorker > .Instance.SetUserLoginPW( info.playerId );
		
		// load the avatar if its set
		if( Application.platform == RuntimePlatform.Android && info.avatarUri != null )
		{
		    PlayGameServices.loadProfileImageForUri(info.avatarUri);
	    }
	}
	
	public override void AchievementSetting(BaseTable.TableAchievement.eAchievementKind eKind, int i32Param)
	{
		Debug.Log("NORMAL, SocialServceAndroid.cs, AchievementSetting()");
		
        // Tests the flag stored in PlayerPrefs, not the plugin's IsSignedIn.
        if (false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn()) return;
        
        int i32CurKind = (int)eKind;
        var achievementList= BaseTable.TableAchievement.Instance.GetList(i32CurKind);
        for (int i = 0; i < achievementList.Count; ++i)
        {
			// Each entry is unlocked and then incremented by i32Param, so two entries make four
			// plugin calls.
			UnlockAchievement(achievementList[i].strGoogleKey);
			AchievementReportProgress(achievementList[i].strGoogleKey, i32Param);
        }
	}
	
	public override void LeaderboardSetting(BaseTable.TableLeaderboard.eLeaderboardKind eKind, int i32Score)
	{
		Debug.Log("NORMAL, SocialServceAndroid.cs, LeaderboardSetting()");
		
        if (false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn()) return;
        
        int i32CurKind = (int)eKind;
        var leaderboardList= BaseTable.TableLeaderboard.Instance.GetList(i32CurKind);
        for (int i = 0; i < leaderboardList.Count; ++i)
        {
			// Every leaderboard of this kind gets the same score.
			LeaderboardReportScore(leaderboardList[i].strGoogleKey, i32Score);
        }
	}
	
	// Demos
	public override void ShowAchievments()
	{
		CheckGamePlayServiceAppInstalled();
		PlayGameServices.showAchievements();
	}
	
	public override void RevealAchievement( string achievementId )
	{
		CheckGamePlayServiceAppInstalled();
		PlayGameServices.revealAchievement( achievementId );
	}
	
	public override void UnlockAchievement( string achievementId )
	{
		CheckGamePlayServiceAppInstalled();
		PlayGameServices.unlockAchievement(achievementId, true);
	}
	
	public override void AchievementReportProgress( string achievementId, int num )
	{
		CheckGamePlayServiceAppInstalled();

		PlayGameServices.incrementAchievement(achievementId, num);
	}

	public override void ShowLeaderboard(string leaderboardId)
	{
		// The leaderboard calls skip the app check.
		PlayGameServices.showLeaderboard( leaderboardId );
	}

	public override void ShowLeaderboards()
	{
		PlayGameServices.showLeaderboards();
	}

	public override void LeaderboardReportScore( string leaderboardId, int score )
	{
		PlayGameServices.submitScore( leaderboardId, score);
	}

	public override void loadScoresForLeaderboard( string leaderboardId )
	{
        // Loads scores over the all-time scope.
        PlayGameServices.loadScoresForLeaderboard(leaderboardId, GPGLeaderboardTimeScope.AllTime, false, false);
	}

	private void CheckGamePlayServiceAppInstalled()
	{
		bool appInstalled = NrTSingleton<TsDeviceInfoManager>.Instance.IsAppInstalled(_playGameServiceAppPackageName);
		bool appEnabled = NrTSingleton<TsDeviceInfoManager>.Instance.IsAppEnabled( _playGameServiceAppPackageName );
		
		// A missing or disabled app only shows a toast; the caller's plugin call still goes ahead.
		if ( false == appInstalled || false == appEnabled ) {
			NrTSingleton<NrUtilManager>.Instance.getNrUtil().ToastMessage("Google Game Service Not Enabled. \n Please Install Game Service", 5);
		}
		
		Debug.Log("CheckGamePlayServiceAppInstalled : " + appInstalled + ", appEnabled : " + appEnabled);
	}

	private void CreateGPGEventListener()
	{
		// GPGプラグインのイベントリスナーのゲームオブジェクトを作成
		_googlePlayServiceEventListener = new GameObject();
		// DontDestroyOnLoad keeps the listener across scene loads; each new instance of this class
		// creates another listener object.
		_googlePlayServiceEventListener.name = "@GooglePlayServiceEventListener";
		Object.DontDestroyOnLoad( _googlePlayServiceEventListener );
       
		_googlePlayServiceEventListener.AddComponent<GooglePlayserviceEventListener>();
	}
}

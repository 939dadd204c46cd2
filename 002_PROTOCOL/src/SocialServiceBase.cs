/*
 * Base class for social services in which every virtual member does nothing, except IsSignedIn,
 * which reports true. A platform with no overrides therefore acts as signed in while it ignores
 * every request. SocialServceAndroid overrides these members.
 */
using UnityEngine;

public class SocialServiceBase
{
    public SocialServiceBase()
	{
	}

	public virtual void Auth()
	{
		
	}
	
	public virtual void SignOut()
	{
		
	}
	
	public virtual bool IsSignedIn()
	{
		return true;
	}
	
	public virtual void LoadPlayerInfo()
	{
		
	}
	
	public virtual void AchievementSetting(BaseTable.TableAchievement.eAchievementKind eKind, int i32Param)
	{
	}
	
    public virtual void LeaderboardSetting(BaseTable.TableLeaderboard.eLeaderboardKind eKind, int i32Score)
    {
    }

	// Demos
	public virtual void ShowAchievments()
	{
	}
	
	public virtual void RevealAchievement( string achievementId )
	{
	}
	
	public virtual void UnlockAchievement( string achievementId )
	{
	}
	
	public virtual void AchievementReportProgress( string achievementId, int num )
	{
	}

	public virtual void ShowLeaderboard(string leaderboardId)
	{
	}

	public virtual void ShowLeaderboards()
	{
	}

	public virtual void LeaderboardReportScore( string leaderboardId, int score )
	{
		
	}

	public virtual void loadScoresForLeaderboard( string leaderboardId )
	{
		
	}
}

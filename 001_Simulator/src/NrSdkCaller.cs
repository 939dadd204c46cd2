/*
 * Plain data holders with public fields for achievement, leaderboard, event, quest, milestone and
 * player records. None carry behavior except the two stateEnum getters, which cast a stored
 * integer state to its enum. The System import supplies DateTime for the quest timestamps.
 */
using System;

public class GPGAchievementMetadata {

	public string formattedCompletedSteps;
	public string achievementId;
	public string achievementDescription;
	public int numberOfSteps; // -1 if standard (no step) achievement
	public int type;
	/// <summary>
	/// Stored as a double with no conversion here; only GPGQuest uses DateTime for its times.
	/// </summary>
	public double lastUpdatedTimestamp;
	public string formattedNumberOfSteps;
	public int state;
	public double progress;
	public string revealedIconUrl;
	public string unlockedIconUrl;
	public string name;
	public int completedSteps; // -1 if standard (no step) achievement
	public long xpValue;
};

public class GPGLeaderboardMetadata {

	public string title;
	public double order;
	public string leaderboardId;
	public string iconUrl;
};

public class GPGEvent {
	
	public long count;
	public string eventDescription;
	public string eventId;
	public string imageUrl;
	public string name;
	public bool visible;
};

public class GPGQuest {
	
    public string questId;
    public string name;
    public string questDescription;
    public string iconUrl;
    public string bannerUrl;
    public int state;
    public DateTime startTimestamp;
    public DateTime expirationTimestamp;
    public DateTime acceptedTimestamp;
    public GPGQuestMilestone currentMilestone;
	
	/// <summary>
	/// A plain cast: an integer with no matching member still converts, giving an unnamed enum
	/// value rather than an error.
	/// </summary>
	public GPGQuestState stateEnum {
		get {
			return (GPGQuestState) state;
		}
	}
	
}

/// <summary>
/// Members are listed out of numeric order; 0 to 4 are normal states and the failure codes start at
/// 10000.
/// </summary>
public enum GPGQuestState {
	
	Accepted = 1,
	Claimed = 4,
	Completed = 3,
	Expired = 2,
	FailAttemptsExhausted = 10006,
	FailInternal = 10000,
	FailLocked = 10001,
	FailNetwork = 10004,
	FailNotFound = 10003,
	FailTimedOut = 10007,
	FailUnsupported = 10002,
	FailVersion = 10005,
	Open = 0
};

public class GPGQuestMilestone {
	
    public string questMilestoneId;
    public string questId;
    public string eventId;
    public int state;
    public long currentCount;
    public long targetCount;
    public string rewardData;
	
	/// <summary>
	/// Same unchecked cast as GPGQuest.stateEnum, here onto the milestone states 0 to 4.
	/// </summary>
	public GPGQuestMilestoneState stateEnum {
		get {
			return (GPGQuestMilestoneState) state;
		}
	}
	
}

public enum GPGQuestMilestoneState {
	
	Claimed = 3,
	Claiming = 4,
	CompletedNotClaimed = 2,
	Locked = 0,
	Unlocked = 1
	
};

public class GPGPlayerInfo {

	public string avatarUri;
	public string avatarUrl;
	public string avatarUriHiRes;
	public string avatarUrlHiRes;
	public string name;
	public string playerId;
	public string title;
	public long currentExperiencePoints;
	public long lastLevelUpTimestamp;
	/// <summary>
	/// GPGPlayerInfo references level records of this type twice, once for currentLevel and once
	/// for nextLevel.
	/// </summary>
	public GPGPlayerLevel currentLevel;
	public GPGPlayerLevel nextLevel;

};

public class GPGPlayerLevel {

	public int level;
	public long minExperiencePoints;
	public long maxExperiencePoints;

};

/*
 * Holds the current player's profile as one shared object, which Set fills from the login
 * acknowledgement packet, SetGuestMode fills with fixed guest values and Initialize partly resets.
 * Several numeric stats are stored XOR-masked in their fields and unmasked by their properties, so
 * real values must be read and written through the properties. Observe mode, hash logging and
 * owner checks are derived from MasterLevel and ReplayMode. A per-action flag array, 72 entries by
 * default, records completed actions and refreshes the PVP main dialog. VIP figures are looked up
 * in the VIP table using the plain vipExp value.
 */
using UnityEngine;

using PROTOCOL.GAME;

using System.Timers;


class CUser : NrTSingleton<CUser>
{
	// 로딩씬에서 사용함. 로딩씬 진입 시, 로딩씬에서 체크해서 튕기는 현상을 방지하기 위해 공유 변수로 사용.
	public bool				Is_Daily_Attendence_Reward_Complete 	= false;
	public int 				Attandence_Reward_Count		= 0;

	public int				Attendance_Type				= 1;

    private long	uid							= 0;
    private string 	charname					= null;
	private int		level						= 0;
	private int		grade						= 0;
	private int		gradegroup					= 0;
    private short   userstatus					= 0;

	private	int		exp							= 0;
	private	int		cash						= 0;

	private int		historybuytotalcash			= 0;
	private int		historybuytotalmoney		= 0;

	private int		loginfailedresult			= 0;

	private int		m_i32Plunder_Grade			= 0;

    private long    playtIme					= 0;

	private int 	masterlevel					= 0;

	private byte	eventflag					= 0;

	/// <summary>
	/// One flag per action ID from 0 to 71; SetActionFlag replaces the whole array and
	/// AddActionFlag sets one entry at a time.
	/// </summary>
	bool[]			actionFlag					= new bool[72];

	private int 	dayplaytimeminute			= 0;

	private long	protectConnectStartTime		= 0;
	private int		protectReceivedCash			= 0;
	private long	protectTotalConnectTime		= 0;

	private bool	isdayplaytimeoverpopup		= false;

	private	bool	isnowbattlenotify			= false;

	// 메세지 알림 옵션
	private	bool	isattackalram				= false;

	// 대화창 펼치게
	private	bool	ischatopen					= false;

	private	bool	m_bObserveMode				= false;

	private long	loginstarttick				= 0;

	private int		leaguepoint					= 0;
	private int		getleaguepoint				= 0;

	private int		matchmarkingrating			= 0;

	private int		elevatetotalcnt				= 0;
	private int 	elevatewincnt				= 0;
	private int		elevatestatus				= 0;

	private int		exploit						= 0;

	// 공격 가능 활성 시간
	private long	siegeQuestCompleteTime		= 0;
	private long	pvpQuestCompleteTime		= 0;

	public enum eReplayMode
	{
		RM_NONE,
		RM_SIEGE,
		RM_RTS,
		RM_MAX
	}
	private eReplayMode	m_eReplayMode			= eReplayMode.RM_NONE;

	private bool	m_bVisit					= false;

	private bool	m_bCBTUser					= false;

	private int		totalrankbattleCnt			= 0;
	private int		winrankbattleCnt			= 0;

	private byte	TeamId						= 0;

	private double	longitude					= 0.0;
	private double	latitude					= 0.0;

	private int	    vipExp					    = 0;

	private string 	m_Introduction				= null;

	// Stat data
	private int 	bestteamworkpoint			= 0;
	private int 	besttacticspoint			= 0;
	private int 	bestenemypoint				= 0;

	private CUser()
	{
	}

	public int		BestTeamWorkPoint
	{
		get{ return bestteamworkpoint; }
		set{ bestteamworkpoint = value; }
	}
	
	public int		BestTacticsPoint
	{
		get{ return besttacticspoint; }
		set{ besttacticspoint = value; }
	}
	
	public int		BestEnemyPoint
	{
		get{ return bestenemypoint; }
		set{ bestenemypoint = value; }
	}



	/// <summary>
	/// Like the other masked counters, the field holds the value XORed with 305419896 and the
	/// getter applies the same XOR. Setting 7 stores 7 ^ 305419896 and reads back 7, while a field
	/// still at its default 0 reads back as 305419896.
	/// </summary>
	public int				TotalRankBattleCnt
	{
		get{ return totalrankbattleCnt ^ 305419896; }
		set{ totalrankbattleCnt = value ^ 305419896; }
	}

	public int				WinRankBattleCnt
	{
		get{ return winrankbattleCnt ^ 305419896; }
		set{ winrankbattleCnt = value ^ 305419896; }
	}

	public double			Longitude
	{
		get{ return longitude; }
		set{ longitude = value; }
	}

	public double			Latitude
	{
		get{ return latitude; }
		set{ latitude = value; }
	}

	public long				LoginStartTick
	{
		get{ return loginstarttick; }
		set{ loginstarttick = value; }
	}

	public bool 			IsChatOpen
	{
		get{ return ischatopen; }
		set{ ischatopen = value; }
	}

	public bool				IsAttackAlram
	{
		get{ return isattackalram; }
		set{ isattackalram = value; }
	}

	public int				HistoryBuyTotalCash
	{
		get{ return historybuytotalcash; }
		set{ historybuytotalcash = value; }
	}

	public int				HistoryBuyTotalMoney
	{
		get{ return historybuytotalmoney; }
		set{ historybuytotalmoney = value; }
	}

	public bool				isDayPlayTimeOverPopup
	{
		get{ return isdayplaytimeoverpopup; }
		set{ isdayplaytimeoverpopup = value; }
	}

	public bool				IsNowBattleNotify
	{
		get{ return isnowbattlenotify; }
		set{ isnowbattlenotify = value; }
	}

	public int				DayPlayTimeMinute
	{
		get{ return dayplaytimeminute; }
		set{ dayplaytimeminute = value; }
	}

	public long				ProtectConnectStartTime
	{
		get{ return protectConnectStartTime; }
		set{ protectConnectStartTime = value; }
	}

	public int				ProtectReceivedCash
	{
		get{ return protectReceivedCash; }
		set{ protectReceivedCash = value; }
	}

	public long				ProtectTotalConnectTime
	{
		get{ return protectTotalConnectTime; }
		set{ protectTotalConnectTime = value; }
	}
	
	public byte				EventFlag
	{
		get{ return eventflag; }
		set{ eventflag = value; }
	}

    public short            UserStatus
    {
        get { return userstatus; }
        set { userstatus = value; }
    }

	public int				MasterLevel
	{
		get{ return masterlevel ^ 305419896; }
		set{ masterlevel = value ^ 305419896; }
	}

	public bool				HashLogWrite
	{
		// Compares the unmasked MasterLevel, so it is true at 98 and above.
		get{return MasterLevel >= 98;}
	}

	/// <summary>
	/// Read-only; only Set and SetGuestMode write the backing field.
	/// </summary>
	public long				PlayTime
	{
		get{ return playtIme; }
	}

	/// <summary>
	/// Read-only; Initialize sets 0, SetGuestMode sets -10000 and Set copies the packet's UserID.
	/// </summary>
	public long				UID
	{
		get{ return uid; }
	}

	public string			CharName
	{
		get{ return charname; }
		set{ charname = value; }
	}

	public int				LoginFailedResult
	{
		get{ return loginfailedresult; }
		set{ loginfailedresult = value; }
	}

	public int				Level
	{
		get{ return level ^ 305419896; }
		set{ level = value ^ 305419896; }
	}

	public int				Grade
	{
		get{ return grade ^ 305419896; }
		set{ grade = value ^ 305419896; }
	}

	public int				GradeGroup
	{
		get{ return gradegroup; }
		set{ gradegroup = value; }
	}

	public int				ElevateTotalCnt
	{
		get{ return elevatetotalcnt; }
		set{ elevatetotalcnt = value; }
	}

	public int				ElevateWinCnt
	{
		get{ return elevatewincnt; }
		set{ elevatewincnt = value; }
	}

	public int				ElevateStatus
	{
		get{ return elevatestatus; }
		set{ elevatestatus = value; }
	}

	public int				Cash
	{
		get{ return cash ^ 305419896; }
		set{ cash = value ^ 305419896; }
	}

	public int				Exploit
	{
		get{ return exploit ^ 305419896; }
		set{ exploit = value ^ 305419896; }
	}

	public long				SiegeQuestCompleteTime
	{
		get{ return siegeQuestCompleteTime; }
		set{ siegeQuestCompleteTime = value; }
	}
	
	public long				PvpQuestCompleteTime
	{
		get{ return pvpQuestCompleteTime; }
		set{ pvpQuestCompleteTime = value; }
	}

	public int				Exp
	{
		get{ return exp ^ 305419896; }
		set{ exp = value ^ 305419896; }
	}

	public int				Plunder_Grade
	{
		get{ return m_i32Plunder_Grade;	}
		set{ m_i32Plunder_Grade = value; }
	}

	public int				LeaguePoint
	{
		get{ return leaguepoint ^ 305419896; }
		set{ leaguepoint = value ^ 305419896; }
	}

	public int				GetLeaguePoint
	{
		get{ return getleaguepoint ^ 305419896; }
		set{ getleaguepoint = value ^ 305419896; }
	}

	public int				MatchMarkingRating
	{
		get{ return matchmarkingrating ^ 305419896; }
		set{ matchmarkingrating = value ^ 305419896; }
	}

	public bool				IsVisit
	{
		get{ return m_bVisit; }
		set{ m_bVisit = value; }
	}

	public bool				IsCBTUser
	{
		get{ return m_bCBTUser; }
		set{ m_bCBTUser = value; }
	}

	/// <summary>
	/// The getter forces true when MasterLevel is exactly 90 or when an RTS replay is active, and
	/// otherwise returns the stored flag. The setter keeps the value only when MasterLevel is 100
	/// or more, or exactly 97, and stores false otherwise. For example, with MasterLevel 50,
	/// setting true stores false, so the getter returns false unless ReplayMode is RM_RTS.
	/// </summary>
	public bool				IsObserveMode
	{
		get{ if( MasterLevel == 90 ||
				 ReplayMode == eReplayMode.RM_RTS )
				return true;

			return m_bObserveMode;
		}
		set{
			if( MasterLevel >= 100 || MasterLevel == 97 )
				m_bObserveMode = value;
			else
				m_bObserveMode = false;
		}
	}

	public eReplayMode		ReplayMode
	{
		get{ return m_eReplayMode; }
		set{ m_eReplayMode = value; }
	}

	public byte				TeamID
	{
		get{ return TeamId; }
		set{ TeamId = value; }
	}

	public int              VipExp
    {
		get{return vipExp;}
		set{ vipExp = value;}
    }

	public string			Introduction
	{
		get { return m_Introduction; }
		set { m_Introduction = value; }
	}

	/// <summary>
	/// Assigns Level, Grade, Exp and Cash through their properties so they read back as 0. Masked
	/// fields not listed here, such as MasterLevel, the league points and the rank battle counts,
	/// keep their current values.
	/// </summary>
	public bool Initialize()
	{
		uid					= 0;
        charname			= string.Empty;
		Level				= 0;
		Grade				= 0;
		Exp					= 0;
		Cash				= 0;
		loginfailedresult	= 0;
		EventFlag			= 0;

		dayplaytimeminute	= 0;

		historybuytotalcash	= 0;
		historybuytotalmoney	= 0;

		isdayplaytimeoverpopup	= false;

		isnowbattlenotify	= false;

		IsAttackAlram		= false;

        vipExp              = 0;

		return true;
	}

	/// <summary>
	/// Level, Exp, Cash and MasterLevel go through their properties so the packet values are stored
	/// masked.
	/// </summary>
	public void Set(GS_LOGIN_ACK loginInfo)
	{
		uid				        = loginInfo.UserID;
        charname		        = TKString.NEWString( loginInfo.NickName );
		Level			        = loginInfo.Level;
		Exp				        = loginInfo.Exp;
		Cash			        = loginInfo.Cash;
		playtIme		        = loginInfo.PlayTime;
		MasterLevel		        = loginInfo.MasterLevel;

		// Records the tick at the moment the login data is applied.
		loginstarttick			= PublicMethod.GetTick();
		m_Introduction	        = TKString.NEWString( loginInfo.szIntroduction );
	}

	/// <summary>
	/// The caller's array becomes the live flag array, so it needs at least 72 entries because
	/// AddActionFlag and GetActionFlag index up to 71.
	/// </summary>
	public void SetActionFlag( bool[] bFlag )
	{
		actionFlag = bFlag;
	}

	/// <summary>
	/// Sets the flag only for IDs 0 to 71 and then refreshes the beginner achievement data of the
	/// PVP main dialog if that form is open. IDs outside the range change nothing and return false.
	/// </summary>
	public bool AddActionFlag( int actionID )
	{
		if( actionID >= 0 &&
			actionID < 72 )
		{
			actionFlag[ actionID ] = true;

			PVP_MainUIDlg dlg = UIFormManager.Instance.FindUIForm< PVP_MainUIDlg >( "PVP_MainUI6" );
			if( dlg != null )
				dlg.UpdateBeginnerAchievementData();

			return true;
		}

		return false;
	}

	public bool GetActionFlag( int actionID )
	{
		// ID 0 always reports as done, whatever the stored flag holds.
		if( actionID == 0 )
		{
			return true;
		}
		
		if( actionID >= 0 &&
			actionID < 72 )
		{
			return actionFlag[ actionID ];
		}

		return false;
	}

	public bool isTester_GSTAR()
	{
		return (MasterLevel == 99);
	}

	/// <summary>
	/// Initialize runs first so unlisted fields are cleared before the guest values are applied.
	/// </summary>
	public void SetGuestMode()
	{
		Initialize();

		// This value matches the -10000 that IsOwnerUserID accepts as the local player.
		uid = -10000;
		TeamID = 1;
		charname = "Player";
		Level = 1;
		Exp = 1;
		Cash = 0;

		m_i32Plunder_Grade = 0;
		playtIme = 0;
		MasterLevel = 0;
	}

	/// <summary>
	/// Always false during an RTS replay. Otherwise true for the logged-in UID or for the guest ID
	/// -10000.
	/// </summary>
	public bool IsOwnerUserID( long _uid )
	{
        return (ReplayMode != eReplayMode.RM_RTS && (_uid == UID || _uid == -10000));
	}

    /// <summary>
    /// Each VIP getter passes the unmasked vipExp to the matching TableVipInfo lookup.
    /// </summary>
    public int GetVipLevel()
    {
        return NrTSingleton<TableVipInfo>.Instance.GetVipLevel(vipExp);
    }

    public int GetVipLoginCash()
    {
        return NrTSingleton<TableVipInfo>.Instance.GetLoginCash(vipExp);
    }

    public int GetVipBattleReadyTime()
    {
        return NrTSingleton<TableVipInfo>.Instance.GetBattleReadyTime(vipExp);
    }

    public int GetVipGeneralUse()
    {
        return NrTSingleton<TableVipInfo>.Instance.GetGeneralUse(vipExp);
    }

    public int GetVipBattleTime()
    {
        return NrTSingleton<TableVipInfo>.Instance.GetBattleTime(vipExp);
    }

    public int GetVipBattlePopulation()
    {
        return NrTSingleton<TableVipInfo>.Instance.GetBattlePopulation(vipExp);
    }
}

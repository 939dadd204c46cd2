/*
 * Keeps the client-side state of the guild siege battle for the local user and turns it into what
 * the siege dialogs and reward notices show. Server notifications feed it through the Add,
 * SetState, SetReward, TakeReward and OnRecv methods, which fill four lists: matched defenders,
 * members who applied, battles in progress and battle results. The getters read these lists
 * together, mostly by defender or attacker UID, to find names, plunder IDs and gold rewards.
 * Results depend on the stored state, the guild-level join flag and NewGuildManager's daily score,
 * so state and score should arrive before rewards are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using SIEGE_GUILDBATTLE;

/// <summary>
/// Single scene-level instance; every other method here goes through Instance or the shared fields,
/// so there is one set of lists per client.
/// </summary>
public class SiegeGuildBattleManager : MonoBehaviourSingleTon<SiegeGuildBattleManager>
{
    /// <summary>
    /// The states of GS_SIEGEGUILDBATTLE_SET_NFY that start follow-up work: a new matching, the
    /// end of the battles (the results are asked for) and the start of the rewards.
    /// </summary>
    public enum eSTATE_TYPE : byte
    {
        STATE_TYPE_SET = (byte)SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_START,
        STATE_TYPE_REWARD = (byte)SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_BATTLE_END,
        STATE_TYPE_REWARD_START = (byte)SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_START,
    }

    /// <summary>
    /// Last state received from the server; starts at SGS_NONE and returns to it on the init
    /// notification.
    /// </summary>
    private SIEGE_GUILDBATTLE.DEFINE.eSTATE			m_eState = SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_NONE;
    /// <summary>
    /// Guild-level join flag, set from the guild apply acknowledgement; member requests from
    /// non-officers are only sent while it is true.
    /// </summary>
    private bool					m_bSiegeGuildBattleJoin = false;
    /// <summary>
    /// True while reward gold is still left to take; TakeReward sets it from whether m_i32Reward is
    /// non-zero.
    /// </summary>
    private bool					m_bRewardIng = false;
    
    /// <summary>
    /// Defenders this guild was matched against; list order gives the iIDX used by the index-based
    /// getters.
    /// </summary>
    private List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>			m_MatchingUserList = new List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();
    /// <summary>
    /// Guild members who applied for the battle, keyed by i64UID.
    /// </summary>
    private List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>			m_ApplyUserList	= new List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();
    /// <summary>
    /// Battles in progress, one per offenser and defender pair as sent by the server.
    /// </summary>
    private List<SIEGEGUILDBATTL_BATTLE_INFO>					m_BattleList = new List<SIEGEGUILDBATTL_BATTLE_INFO>();
    /// <summary>
    /// Finished battle results, searched by attacker or defender UID for names, plunder IDs and
    /// gold.
    /// </summary>
    private List<SIEGEGUILDBATTLE_RESULT_INFO>					m_ResultList = new List<SIEGEGUILDBATTLE_RESULT_INFO>();

    private long m_i64TargetGuildID								= 0;
	private string m_strTargetGuildName;
    private int m_i32TargetSiegeBattleScore						= 0;
    /// <summary>
    /// Reward amount the server reports as still to be taken; TakeReward lowers it by each amount
    /// taken.
    /// </summary>
    private int m_i32Reward										= 0;

    public bool IsSiegeGuildBattleJoin
    {
        get { return m_bSiegeGuildBattleJoin; }
        set { m_bSiegeGuildBattleJoin = value; }
    }

    public bool IsRewardIng
    {
        get { return m_bRewardIng; }
        set { m_bRewardIng = value; }
    }

    public void Update()
    {
        // Shows the notice that applications close in one hour only when the remaining span for
        // 14:00 reads exactly 1:00:00; any other second shows nothing.
        TimeSpan time = GlobalFunc.GetRemainTimeSpan(14, 0);

        if(time.Hours == 1 && time.Minutes == 0 && time.Seconds == 0)
            GlobalFunc.SetSystemMessage("1시간 뒤 공성대전 참가신청이 마감됩니다.");
    }

    public void Release()
    {
        // DestroyImmediate removes the root object at once rather than at the end of the frame.
        DestroyImmediate(RootGameObject);
    }

    public void AddMatchingUserList(long i64TargetGuildID, SIEGEGUILDBATTLE_MATHCING_TARGET_INFO info)
    {
        // Each added entry overwrites the target guild ID, so the last call decides it.
        m_i64TargetGuildID = i64TargetGuildID;
        m_MatchingUserList.Add(info);
        DEBUG_LOG("AddMatchingUserList GuildID : {0} NickName : {1}", i64TargetGuildID, TKString.NEWString(info.szNickName));
    }

    public void AddBattleList(SIEGEGUILDBATTL_BATTLE_INFO info)
    {
        m_BattleList.Add(info);

        // The rival dialog is only refreshed if it is open; the list is updated either way.
        Castle_GuildWar_RivalSelectDlg dlg = UIFormManager.Instance.FindUIForm(Castle_GuildWar_RivalSelectDlg.FORM_NAME) as Castle_GuildWar_RivalSelectDlg;
        if (dlg != null)
        {
            dlg.SetBattleInfo(info);
        }

        DEBUG_LOG("AddBattleList NickName : {0}", TKString.NEWString(info.szDefenserNickName));
    }

    public void AddResultList(SIEGEGUILDBATTLE_RESULT_INFO info)
    {
        m_ResultList.Add(info);

        Castle_GuildWar_RivalSelectDlg dlg = UIFormManager.Instance.FindUIForm(Castle_GuildWar_RivalSelectDlg.FORM_NAME) as Castle_GuildWar_RivalSelectDlg;
        if (dlg != null)
        {
            dlg.SetResultInfo(info);
        }

        DEBUG_LOG("AddResultList NickName : {0}", TKString.NEWString(info.szDefenserNickName));
		
    }

	/// <summary>
	/// Unlike AddResultList, this only updates the daily score and the dialog when the local guild
	/// was the attacker; other results are only stored.
	/// </summary>
	public void AddResult(SIEGEGUILDBATTLE_RESULT_INFO info)
    {
        m_ResultList.Add(info);

		if(NrTSingleton<NewGuildManager>.Instance.GetGuildID() == info.i64AttackerGuildID)
		{
			NrTSingleton<NewGuildManager>.Instance.SetDailySiegeBattleScore(info.i32DailySiegeGuildBattleScore);

			Castle_GuildWar_RivalSelectDlg dlg = UIFormManager.Instance.FindUIForm(Castle_GuildWar_RivalSelectDlg.FORM_NAME) as Castle_GuildWar_RivalSelectDlg;
			if (dlg != null)
			{
				dlg.SetResultInfo(info);
			}
		}

        DEBUG_LOG("AddResult NickName : {0}", TKString.NEWString(info.szDefenserNickName));
    }

    public void DeleteBattleList(long i64OffenserUID)
    {
        // Removes every battle whose offenser UID matches; the list is changed while the loop
        // runs.
        for (int i = 0; i < m_BattleList.Count; i++)
        {
            if (m_BattleList[i].i64OffenserUID == i64OffenserUID)
                m_BattleList.Remove(m_BattleList[i]);
        }
    }

    public List<SIEGEGUILDBATTLE_RESULT_INFO> GetResultList()
    {
        // Returns a new list holding the same entries, so callers can add or remove without
        // touching the stored results.
        List<SIEGEGUILDBATTLE_RESULT_INFO> list = new List<SIEGEGUILDBATTLE_RESULT_INFO>();
        list.InsertRange(0, m_ResultList);

        return list;
    }

    public long GetTargetGuildID()
    {
        return m_i64TargetGuildID;
    }

    /// <summary>
    /// Maps a matching-list index to its defender UID, then returns the first result for that
    /// defender. If the result list is empty the loop never reads the matching list, and a new
    /// empty info is returned.
    /// </summary>
    public SIEGEGUILDBATTLE_RESULT_INFO GetResultInfo(int iIDX)
    {
        for (int i = 0; i < m_ResultList.Count; i++)
        {
            long i64DefenseUID = GetDefenserUID(iIDX);

            if (i64DefenseUID == m_ResultList[i].i64DefenserUID)
            {
                return m_ResultList[i];
            }
        }

        return new SIEGEGUILDBATTLE_RESULT_INFO();
    }

    public SIEGEGUILDBATTL_BATTLE_INFO GetBattleInfo(int iIDX)
    {
        return m_BattleList[iIDX];
    }

    /// <summary>
    /// Returns the defender's index in the matching list. If the matching list has entries but none
    /// match, the result is its count; for example three entries and no match give 3. Only when the
    /// matching list is empty is the result list searched the same way.
    /// </summary>
    public int GetPositionIDX(long i64DefenserUID)
    {
        int iPositionIDX = 0;

        for (int i = 0; i < m_MatchingUserList.Count; i++)
        {
            if (m_MatchingUserList[i].i64UID == i64DefenserUID)
                return iPositionIDX;
            else
                iPositionIDX++;
        }

        if (iPositionIDX == 0)
        {
            for (int i = 0; i < m_ResultList.Count; i++)
            {
                if (m_ResultList[i].i64DefenserUID == i64DefenserUID)
                    return iPositionIDX;
                else
                    iPositionIDX++;
            }
        }

        return iPositionIDX;
    }

    public long GetDefenserUID(int iIDX)
    {
        return m_MatchingUserList[iIDX].i64UID;
    }

    public char[] GetDefenserName(int iIDX)
    {
        return m_MatchingUserList[iIDX].szNickName;
    }

    /// <summary>
    /// Chains index to defender UID, defender UID to result, result to attacker UID, then looks up
    /// the name and converts it to a char array.
    /// </summary>
    public char[] GetAttakerName(int iIDX)
    {
        long i64AttackerUID = 0;

        i64AttackerUID = GetResultInfo(iIDX).i64AttackerUID;

        string strAttackerName = GetAttackerNickName(i64AttackerUID);
        return TKString.StringChar(strAttackerName);
    }

    /// <summary>
    /// Returns 0 when no result exists for the defender at that index.
    /// </summary>
    public long GetPlunderID(int iIDX)
    {
        long i64ID = 0;

        for (int i = 0; i < m_ResultList.Count; i++)
        {
            if (m_ResultList[i].i64DefenserUID == GetDefenserUID(iIDX))
            {
                i64ID = m_ResultList[i].i64PlunderID;
                break;
            }
        }

        return i64ID;
    }

    public int GetDestroyPercent(long i64DefenseUID)
    {
        for (int i = 0; i < m_ResultList.Count; i++)
        {
            if (m_ResultList[i].i64DefenserUID == i64DefenseUID)
                return m_ResultList[i].i32DestroyPercent;
        }

        return 0;
    }

    /// <summary>
    /// Checks battle offensers first, then the local guild's members; returns an empty string when
    /// neither holds the UID.
    /// </summary>
    public string GetAttackerNickName(long i64AttackerUID)
    {
        for (int i = 0; i < m_BattleList.Count; i++)
        {
            if (m_BattleList[i].i64OffenserUID == i64AttackerUID)
                return TKString.NEWString(m_BattleList[i].szOffenserNickName);
        }

        for (int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); i++)
        {
            NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i);

            if (member.GetPersonID() == i64AttackerUID)
            {
                return member.GetCharName();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Uses the last result in which the local user is attacker and scales its gold by
    /// GetRewardPercent; for example 1000 gold at 0.1 gives 100. A negative product is clamped to
    /// 0.
    /// </summary>
    public int GetAttackReward()
    {
        int reward = 0;
        for (int i = 0; i < m_ResultList.Count; i++)
        {
            if (m_ResultList[i].i64AttackerUID == NrTSingleton<CUser>.Instance.UID)
                reward = (int)(m_ResultList[i].i32AttackerGold * GetRewardPercent());
        }

        if (reward < 0)
            reward = 0;

        return reward;
    }

    /// <summary>
    /// Same as GetAttackReward but for results where the local user is the defender.
    /// </summary>
    public int GetDefenseReward()
    {
        int reward = 0;
        for (int i = 0; i < m_ResultList.Count; i++)
        {
            if (m_ResultList[i].i64DefenserUID == NrTSingleton<CUser>.Instance.UID)
                reward = (int)(m_ResultList[i].i32DefenserGold * GetRewardPercent());
        }

        if (reward < 0)
            reward = 0;

        return reward;
    }

    /// <summary>
    /// Gives the part of the reward already taken: earned gold minus the amount still pending.
    /// Between SGS_BATTLE_END and SGS_REWARD_END, exclusive, it returns 0, so nothing counts as
    /// taken yet.
    /// </summary>
    private int CalculateTakeReward()
    {
        int iAttackReward       = 0;
        int iDefenseReward      = 0;

        if (GetState() > SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_BATTLE_END && GetState() < SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END)
            return 0;

        for (int i = 0; i < m_ResultList.Count; i++)
        {
            if (m_ResultList[i].i64AttackerUID == NrTSingleton<CUser>.Instance.UID)
                iAttackReward = (int)(m_ResultList[i].i32AttackerGold * GetRewardPercent());

            if (m_ResultList[i].i64DefenserUID == NrTSingleton<CUser>.Instance.UID)
                iDefenseReward = (int)(m_ResultList[i].i32DefenserGold * GetRewardPercent());
        }
                
        // These sums are not clamped, unlike the public reward getters.
        int iValue = iAttackReward + iDefenseReward;

        return iValue - m_i32Reward;
    }

    /// <summary>
    /// Outside the reward window this works out to the pending amount. For example attack 100,
    /// defense 50 and pending 150 give taken 0 and total 150; after TakeReward(150), pending is 0,
    /// taken is 150 and total is 0.
    /// </summary>
    public int GetTotalReward()
    {
        return GetAttackReward() + GetDefenseReward() - CalculateTakeReward();
    }

    /// <summary>
    /// Full rate 1.0 applies unless the state is SGS_REWARD_END or a reward is pending. Then the
    /// guild keeps 1.0 only if its daily score is strictly above the target guild's; a score of 30
    /// against 30 gives 0.1.
    /// </summary>
    float GetRewardPercent()
    {
        float fPercent = 1.0f;

        if (GetState() == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END || SiegeGuildBattleManager.Instance.IsRewardIng)
        {
            if (NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore() > SiegeGuildBattleManager.Instance.GetTargetSiegeBattleScore())
            {
                fPercent = 1.0f;
            }
            else if (NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore() < SiegeGuildBattleManager.Instance.GetTargetSiegeBattleScore())
            {
                fPercent = 0.1f;
            }
            else
            {
                fPercent = 0.1f;
            }
        }

        return fPercent;
    }

    /// <summary>
    /// Turns on the main and PvP notices when a reward is already flagged as pending; otherwise it
    /// only stores the amount.
    /// </summary>
    public void SetReward(int i32Reward)
    {
        m_i32Reward = i32Reward;

        if(IsRewardIng)    
            SetNoticeActive(true);
    }

    public void TakeReward(int i32TakeReward)
    {
        // The dialog refresh below runs before IsRewardIng is recomputed, and the sound plays only
        // when the dialog exists.
        m_i32Reward -= i32TakeReward;

        Castle_GuildWar_RivalSelectDlg dlg = UIFormManager.Instance.FindUIForm(Castle_GuildWar_RivalSelectDlg.FORM_NAME) as Castle_GuildWar_RivalSelectDlg;
        if (dlg != null)
            dlg.UIUpdate();

        // Taking the whole amount brings the pending value to 0 and ends the reward phase on the
        // client.
        SiegeGuildBattleManager.Instance.IsRewardIng = (m_i32Reward != 0);

        if (dlg != null)
            AudioManager.Instance.PlaySFX(dlg.UIObject, "ETC/UI_SFX_ALLIANCE_REWARD", false, AudioManager.ePlayType.OVERLAP);
    }

    public bool IsMatching()
    {
        return m_MatchingUserList.Count > 0;
    }

    /// <summary>
    /// True if any battle in progress has this defender.
    /// </summary>
    public bool CheckBattleIng(long i64DefenserUID)
    {
        bool bIng = false;

        for (int i = 0; i < m_BattleList.Count; i++)
        {
            if (i64DefenserUID == m_BattleList[i].i64DefenserUID)
                bIng = true;
        }

        return bIng;
    }

    public bool CheckResultInt(long i64DefenserUID)
    {
        bool bIn = false;

        for (int i = 0; i < m_ResultList.Count; i++)
        {
            if (m_ResultList[i].i64AttackerUID == NrTSingleton<CUser>.Instance.UID)
                bIn = true;
        }

        return bIn;
    }

    /// <summary>
    /// True once a result exists for the defender, meaning that battle has finished.
    /// </summary>
    public bool CheckFinishBattle(long i64DefenserUID)
    {
        bool bFinish = false;

        for (int i = 0; i < m_ResultList.Count; i++)
        {
            if (m_ResultList[i].i64DefenserUID == i64DefenserUID)
                bFinish = true;
        }

        return bFinish;
    }

    public List<SIEGEGUILDBATTL_BATTLE_INFO> GetBattleList()
    {
        List<SIEGEGUILDBATTL_BATTLE_INFO> list = new List<SIEGEGUILDBATTL_BATTLE_INFO>();
        list.InsertRange(0, m_BattleList);

        return list;
    }

    /// <summary>
    /// True when another offenser is already fighting this defender; the caller's own battle does
    /// not count.
    /// </summary>
    public bool IsBattleStart(long i64OffenserUID, long i64DefenserUID)
    {
        for (int i = 0; i < m_BattleList.Count; i++)
        {
            if (m_BattleList[i].i64DefenserUID == i64DefenserUID && m_BattleList[i].i64OffenserUID != i64OffenserUID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Count &lt; iIDX + 1 means iIDX is past the end; -1 is returned instead of reading the list.
    /// </summary>
    public long GetMatchingUID(int iIDX)
    {
		if(m_MatchingUserList.Count < iIDX + 1)
			return -1;

        return m_MatchingUserList[iIDX].i64UID;
    }

	public string GetMatchingUserName(int iIDX)
	{ 
		// Same index check as GetMatchingUID, returning an empty name instead.
		if(m_MatchingUserList.Count < iIDX + 1)
			return string.Empty;

		return TKString.NEWString(m_MatchingUserList[iIDX].szNickName); 
	}

    public List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> GetMatchingUserList()
    {
        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> list = new List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();
        list.InsertRange(0, m_MatchingUserList);

        return list;
    }

    public SIEGEGUILDBATTLE_MATHCING_TARGET_INFO GetMatchingTargetInfo(int iIDX)
    {        
        return m_MatchingUserList[iIDX];
    }

    public void AddApplyGuildMember(PROTOCOL.COMMON.SIEGEGUILDBATTLE_MATHCING_TARGET_INFO info)
    {        
        m_ApplyUserList.Add(info);
        DEBUG_LOG("AddApplyGuildMember NickName : {0}", TKString.NEWString(info.szNickName));
    }

    public void DeleteApplyGuildMemeber(long i64UID)
    {
        for (int i = 0; i < m_ApplyUserList.Count; i++)
        {
            if (m_ApplyUserList[i].i64UID == i64UID)
                m_ApplyUserList.Remove(m_ApplyUserList[i]);
        }
    }

    /// <summary>
    /// When the local user leaves, open siege dialogs are closed; when another member leaves, both
    /// dialogs are refreshed instead.
    /// </summary>
    public void LeaveGuild(long i64UID)
    {
        Castle_GuildWarDlg dlg = UIFormManager.Instance.FindUIForm(Castle_GuildWarDlg.FORM_NAME) as Castle_GuildWarDlg;
        Castle_GuildWar_RivalSelectDlg rivalDlg = UIFormManager.Instance.FindUIForm(Castle_GuildWar_RivalSelectDlg.FORM_NAME) as Castle_GuildWar_RivalSelectDlg;

        if (i64UID == NrTSingleton<CUser>.Instance.UID)
        {
            if (dlg != null && dlg.Visible)
                dlg.Close();
            if (rivalDlg != null && rivalDlg.Visible)
                rivalDlg.Close();
        }
        else
        {
            if (dlg != null)
                dlg.Update();
            if (rivalDlg != null)
                rivalDlg.Update();
        }
    }

    public bool IsApplyUser(long i64UID)
    {
        for (int i = 0; i < m_ApplyUserList.Count; i++)
        {
            if (m_ApplyUserList[i].i64UID == i64UID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The matching-complete message is skipped when the previous state is SGS_NONE, so the first
    /// state received after init or startup does not announce it.
    /// </summary>
    public void SetState(byte byState)
    {
        SIEGE_GUILDBATTLE.DEFINE.eSTATE eState = (SIEGE_GUILDBATTLE.DEFINE.eSTATE)byState;

        if (m_eState != SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_NONE && eState == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END)
            GlobalFunc.SetSystemMessage("공성대전 매칭이 완료되었습니다. 이제 전투가 시작됩니다.");

        m_eState = eState;
        DEBUG_LOG("SiegeGuildBattle SetState : {0}", m_eState);
    }

    public SIEGE_GUILDBATTLE.DEFINE.eSTATE GetState()
    {
        return m_eState;
    }

    void Send_GS_NEWGUILD_SB_APPLY_SET_REQ(byte byFlag)
    {
        GS_NEWGUILD_SB_APPLY_SET_REQ pktReq = new GS_NEWGUILD_SB_APPLY_SET_REQ();
        pktReq.byIsSiegeBattleApply = byFlag;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_SB_APPLY_SET_REQ, pktReq);
    }
    
    /// <summary>
    /// byFlag 1 means apply, any other value means withdraw. Officers and above always send the
    /// member request, and when they change their own entry while it differs from the guild join
    /// flag, the guild-level request goes first. Lower ranks may only send while the guild has
    /// joined; otherwise a PvP notice is shown and nothing is sent.
    /// </summary>
    public void Send_GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ(long i64UID, byte byFlag)
    {
        bool bApply = (byFlag == 1) ? true : false;

        if (NrTSingleton<NewGuildManager>.Instance.IsOverRank_Officer(NrTSingleton<CUser>.Instance.UID))
        {
            //장교 이상 조건 체크
            if (IsSiegeGuildBattleJoin != bApply && i64UID == NrTSingleton<CUser>.Instance.UID)
            {
                Send_GS_NEWGUILD_SB_APPLY_SET_REQ(byFlag);
            }

            GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ pktReq = new GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ();
            pktReq.i64UID = i64UID;
            pktReq.byIsSiegeBattleApply = byFlag;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ, pktReq);
        }
        else
        {
            if (IsSiegeGuildBattleJoin)
            {
                GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ pktReq = new GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ();
                pktReq.i64UID = i64UID;
                pktReq.byIsSiegeBattleApply = byFlag;

                PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_SB_APPLY_SET_REQ, pktReq);
            }
            else
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", 126));
                return;
            }
        }
    }

    /// <summary>
    /// Application counts down to 14:00 and matching-end to 21:00; other states give an empty
    /// string.
    /// </summary>
    public string GetRemainTime()
    {
        string strTime = string.Empty;

        switch (m_eState)
        {
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION:
                strTime = GlobalFunc.GetRemainTime(14, 0);
                break;
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END:
                strTime = GlobalFunc.GetRemainTime(21, 0);
                break;
            default:                
                break;
        }

        return strTime;
    }

    /// <summary>
    /// States not listed leave the text ID at 0, and that ID is still passed to the text lookup.
    /// </summary>
    public string GetStateName()
    {
        int iTextID = 0;
        switch(m_eState)
        {
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION:
                iTextID = 184;
                break;
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_START:
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_SAVE:
                iTextID = 186;
                break;
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END:
                iTextID = 188;
                break;
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_BATTLE_END:
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_START:
            case SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END:
                iTextID = 189;
                break;
        }

        return ValtaNix.NTextManager.Instance.GetText("PVP", iTextID);
    }
    /// <summary>
    /// Resets the lists and target data and sets the given state, but leaves the reward amount and
    /// the reward flag as they were.
    /// </summary>
    public void Clear(SIEGE_GUILDBATTLE.DEFINE.eSTATE eState)
    {
        m_eState = eState;

        ClearMathcingInfoList();
        ClearApplyUserList();
        ClearBattleInfoList();
        ClearResultList();

        m_bSiegeGuildBattleJoin = false;
        m_i64TargetGuildID = 0;
        m_strTargetGuildName = string.Empty;
        m_i32TargetSiegeBattleScore = 0;

        DEBUG_LOG("SiegeGuildBattle Clear");
    }

    /// <summary>
    /// Acknowledges the guild-level apply or withdraw. On apply, the old match data and daily score
    /// are reset only if NewGuildManager did not already flag the guild as applied; that flag is
    /// read before the last line updates it. On withdraw, the pending reward flag and every
    /// member's apply mark are cleared.
    /// </summary>
    public void OnRecv_GS_NEWGUILD_SB_APPLY_SET_ACK(bool bApply)
    {
		SiegeGuildBattleManager.Instance.IsSiegeGuildBattleJoin = bApply;

        if (bApply)
        {
            if (!NrTSingleton<NewGuildManager>.Instance.IsSiegeBattleApply())
            {
                ClearMathcingInfoList();
                ClearResultList();
                ClearBattleInfoList();

                NrTSingleton<NewGuildManager>.Instance.SetDailySiegeBattleScore(0);
                m_i64TargetGuildID = 0;
				m_strTargetGuildName = string.Empty;
                m_i32TargetSiegeBattleScore = 0; 
            }
        }
        else
        {
			SiegeGuildBattleManager.Instance.IsRewardIng = false;
			
			NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleAllMemberApply(false);
            ClearApplyUserList();

        }

        NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleApply(bApply);
    }
    
    /// <summary>
    /// Returns to SGS_NONE and clears applications and battles, but keeps the matching and result
    /// lists and the reward values.
    /// </summary>
    public void OnRecv_GS_SIEGEGUILDBATTLE_INIT_NFY()
    {
        m_eState = SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_NONE;
        NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleAllMemberApply(false);
        NrTSingleton<NewGuildManager>.Instance.SetSiegeBattleApply(false);
        ClearApplyUserList();
        ClearBattleInfoList();
        SiegeGuildBattleManager.Instance.IsSiegeGuildBattleJoin = false;
    }

    public int GetApplyListCnt()
    {
        return m_ApplyUserList.Count;
    }

    public List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> GetApplyList()
    {
        List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> list = new List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO>();
        list.InsertRange(0, m_ApplyUserList);

        return list;
    }

    /// <summary>
    /// Only the matching list is cleared; target ID, name and score stay set.
    /// </summary>
    public void DeleteTargetGuild()
    {
        ClearMathcingInfoList();
    }

    /// <summary>
    /// Removes every applicant with this UID, the same way DeleteApplyGuildMemeber does.
    /// </summary>
    public void LeaveUser(long i64UID)
    {
        for (int i = 0; i < m_ApplyUserList.Count; i++)
        {
            if (m_ApplyUserList[i].i64UID == i64UID)
                m_ApplyUserList.Remove(m_ApplyUserList[i]);
        }
    }

    public void SetTargetSiegeBattleScore(int i32Score)
    {
        m_i32TargetSiegeBattleScore = i32Score;
    }

    public int GetTargetSiegeBattleScore()
    {
        return m_i32TargetSiegeBattleScore;
    }

	public void SetTargetGuildName(string strName)
	{
		m_strTargetGuildName = strName;
	}

	public string GetTargetGuildName()
	{
		return m_strTargetGuildName;
	}

    /// <summary>
    /// Rounds the member count down to a multiple of 7, since groups are made of 7; for example 20
    /// members give 14, and 6 or fewer give 0.
    /// </summary>
    public int GetGroupMaxCnt(int iGuildMemberCnt)
    {
        int iMaxCount = 0;        

        if (iGuildMemberCnt == 0 || iGuildMemberCnt < 7)
            return iMaxCount;

        iMaxCount = iGuildMemberCnt / 7;
        iMaxCount = iMaxCount * 7;

        return iMaxCount;
    }

    /// <summary>
    /// Fails with notice 284 when the guild has fewer than 7 members, or with notice 286 when
    /// applicants exceed the group limit; for example 15 members allow 14, so 15 applicants fail.
    /// </summary>
    public bool IsApplyCheck()
    {
        bool bCorrect = true;
       
        if (GetGroupMaxCnt(NrTSingleton<NewGuildManager>.Instance.GetMemberCount()) == 0)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", "284"));
            bCorrect = false;
        }
        else if(GetGroupMaxCnt(NrTSingleton<NewGuildManager>.Instance.GetMemberCount()) < m_ApplyUserList.Count)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", "286"));
            bCorrect = false;
        }

        return bCorrect;
    }

    public void ClearApplyUserList()
    {
        m_ApplyUserList.Clear();
    }

    public void ClearBattleInfoList()
    {
        m_BattleList.Clear();
    }

    public void ClearMathcingInfoList()
    {
        m_MatchingUserList.Clear();        
    }
    
    public void ClearResultList()
    {
        m_ResultList.Clear();
    }

    /// <summary>
    /// Clears results and matches for a new matching round, keeping applicants and battles.
    /// </summary>
    public void ClearMatchingStart()
    {
        m_ResultList.Clear();
        m_MatchingUserList.Clear();
    }

    /// <summary>
    /// Both forms are found by name each time, and either one may be missing.
    /// </summary>
    private void SetNoticeActive(bool bActive)
    {
        MainDlg dlg = UIFormManager.Instance.FindUIForm("yMainUI_New6") as MainDlg;
        if (dlg != null)
        {
            dlg.SetPvpContentsNotice(bActive);
        }

        PVP_MainUIDlg pvpDlg = UIFormManager.Instance.FindUIForm("PVP_MainUI6") as PVP_MainUIDlg;
        if (pvpDlg != null)
        {
            pvpDlg.SetPvpContentsNotice(bActive);
        }       
    }

    /// <summary>
    /// During application the notice shows while the guild has joined but the local user has not
    /// applied. At matching end it shows when the user applied and has matches. In any other state
    /// it follows the pending reward flag.
    /// </summary>
    public void CheckNoitice()
    {
        bool bShow = false;

        if (GetState() == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_APPLICATION)
            bShow = IsSiegeGuildBattleJoin && !GetIsApply(NrTSingleton<CUser>.Instance.UID);
        else if (GetState() == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_MATCHING_END)
            bShow = GetIsApply(NrTSingleton<CUser>.Instance.UID) && m_MatchingUserList.Count > 0;
        else if (IsRewardIng)
            bShow = IsRewardIng;

        SetNoticeActive(bShow);
    }

    public bool GetIsApply(long i64UID)
    {
        for (int i = 0; i < m_ApplyUserList.Count; i++)
        {
            if (m_ApplyUserList[i].i64UID == i64UID)
                return true;
        }

        return false;
    }

    /// <summary>
    /// The body is empty, so log calls here print nothing, though their arguments are still built.
    /// </summary>
    void DEBUG_LOG(string strLOG, params object[] args)
    {
    }
}

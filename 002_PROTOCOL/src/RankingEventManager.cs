/*
 * Holds the client's copy of the ranking event: event definitions, per-cycle state entries, the
 * hall of fame grouped by event time, the daily top list, and the player's score, ranks and
 * starting levels. Callers fill it through the Add and Set methods and read it back through the
 * getters. The last entry in the state list is treated as the current daily event, so the daily
 * getters and GetRemainTime all depend on how AddStateInfo orders and prunes that list. The three
 * Send methods ask the server for fresh data and show the loading spinner.
 */
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using UnityEngine;

public class RankingEventManager : MonoBehaviourSingleTon<RankingEventManager>
{
	// 일퀘 정보
	private List<RANKING_EVENT_DATA_INFO> m_DataList = new List<RANKING_EVENT_DATA_INFO>();
	public List<RANKING_EVENT_DATA_INFO> GetDataList() { return m_DataList; }

	private List<RANKING_EVENT_STATE_INFO> m_StateList = new List<RANKING_EVENT_STATE_INFO>();

	// 현재 일퀘 점수
	private int m_i32DailyScore;
	// 첫 제한턴 (궁전)
	private	int	m_i32StartPalaceLevel;
	// 첫 제한턴 (PVP랭킹)
	private int m_i32StartPVPLevel;
	// 일퀘 1등 보상
	private int m_i32BasicReward;
	// 일퀘 종료 후 랭킹
	private int m_i32DaliyRanking;
	// 주간 랭킹
	private int m_i32WeekRanking;

	/// <summary>
	/// Cycle start of the most recently appended state entry; AddStateInfo keeps only the entries
	/// that belong to this cycle.
	/// </summary>
	private long m_i64CurOneCycleStartTime;

	// 진행정도
	public enum eEventProgression {
		EP_NONE,
		EP_WAITING,
		EP_STATE_SET,
		EP_ING,
		EP_REWARD_INTI,
		EP_REWARD,
		EP_MAX
	}
	
	/// <summary>
	/// Starts at EP_NONE, the enum's default value, until SetProgression is called.
	/// </summary>
	private eEventProgression m_eProgression;

	// 이벤터 종류는 6개. 해당 목록 첫번째는 일퀘, 나머지는 주간 이벤트중 개시된 것만 바인드됨.
	public enum eEventType
	{
		ET_HUNT = 1,	// 1 시대탐험
		ET_ITEM_USE,	// 2 장군 한명 양성
		ET_GOLD_TAKE,	// 3 자원 탈취
		ET_PLUNDER_SCORE,// 4 수성 전투
		ET_EXPLOIT_TAKE,//  5 전투력 탈취
		ET_TOTAL_REWARD,// 6 종합보상
		ET_MAX,			// 7
		/// <summary>
		/// Because it comes after ET_MAX, this value is 8 and lies outside the range that ET_MAX
		/// bounds.
		/// </summary>
		ET_PVPSOLO_LEVEL,	// 8 PvP solo event, rewarded by the starting PvP level
	};


	/// <summary>
	/// An entry with the same start time and event type replaces the old one in place, with no
	/// pruning and no change to the cycle time. Any other entry is appended and becomes the current
	/// daily event.
	/// </summary>
	public void AddStateInfo(RANKING_EVENT_STATE_INFO info)
	{
		for (int i=0;i<m_StateList.Count;i++)
		{
			if ( (m_StateList[i].i64StartTime == info.i64StartTime) &&
				(m_StateList[i].i32EventType == info.i32EventType ))
			{
				m_StateList[i] = info;
				return;
			}
		}

		m_StateList.Add(info);

        m_i64CurOneCycleStartTime = m_StateList[m_StateList.Count - 1].i64OneCycleStartTime;
        // Walks backwards so that each removal does not shift entries still waiting to be checked.
        // Example: entries of cycles A, A, B, after B is appended, leave only B.
        for (int i = m_StateList.Count - 1; i >= 0; i--)
        {
            if (m_StateList[i].i64OneCycleStartTime != m_i64CurOneCycleStartTime)
                m_StateList.Remove(m_StateList[i]);
        }
		for(int i=0; i<m_StateList.Count; ++i)
		{
			DEBUG_LOG(" AddStateInfo  -----  i64StartTime : {0} i32EventType : {1} i32EventState", m_StateList[i].i64StartTime, m_StateList[i].i32EventType, m_StateList[i].i32EventState);
		}
        
	}

    public int GetStateCnt()
    {
        return m_StateList.Count;
    }

    public RANKING_EVENT_STATE_INFO GetStateInfo(int iIDX)
    {
        return m_StateList[iIDX];
    }

    public long GetCurOneCycleStartTime()
    {
        return m_i64CurOneCycleStartTime;
    }

	// 명예의전당
	private Dictionary<long, List<RANKING_EVENT_INFO>> m_HalloffameMap = new Dictionary<long, List<RANKING_EVENT_INFO>>();
	/// <summary>
	/// Entries are grouped by event time. Repeated calls for the same time append to that group
	/// without checking for duplicates.
	/// </summary>
	public void AddHalloffame(RANKING_EVENT_INFO info)
	{
        if (m_HalloffameMap.ContainsKey(info.i64EventTime))
            m_HalloffameMap[info.i64EventTime].Add(info);
        else
        {
            List<RANKING_EVENT_INFO> rankingEventList = new List<RANKING_EVENT_INFO>();
            rankingEventList.Add(info);
            m_HalloffameMap.Add(info.i64EventTime, rankingEventList);
        }

		DEBUG_LOG("AddHalloffame ---- i64UserID : {0} i32Score : {1} ", info.i64UserID, info.i32Score);
	}

    // 일퀘 TOP 10
    private List<RANKING_EVENT_INFO> m_TopRankingList = new List<RANKING_EVENT_INFO>();
	/// <summary>
	/// Appends without deduplication, so ClearTopRanking has to run before a new list is loaded.
	/// </summary>
	public void AddTopRanking(RANKING_EVENT_INFO info)
	{
        m_TopRankingList.Add(info);
		DEBUG_LOG("AddTopRanking ---- i64UserID : {0} i32Score : {1} ", info.i64UserID, info.i32Score);
	}


	public void AddData(RANKING_EVENT_DATA_INFO tData)
	{
		m_DataList.Add(tData);
		DEBUG_LOG("AddData ---- i32EventKind : {0} i64StartTime : {1} ", tData.i32EventKind, tData.i64StartTime);
	}

    public void ClearStateInfo()
    {
        m_StateList.Clear();
    }

    public void ClearTopRanking()
    {
        m_TopRankingList.Clear();
    }

	public void ClearHalloffame()
	{
        m_HalloffameMap.Clear();
	}

    public List<RANKING_EVENT_INFO> GetDailyTopRanking()
    {
        return m_TopRankingList;
    }

    // 이벤트 정보
    public RANKING_EVENT_DATA_INFO GetDailyDataInfo()
    {
        // Finds the event definition whose start time matches the current state entry. Returns
        // null when nothing matches; with an empty state list, the lookup key is 0.
        for (int i = 0; i < m_DataList.Count; ++i)
        {
            if (m_DataList[i].i64StartTime == GetDailyStartTime())
            {
                return m_DataList[i];
            }
        }
        return null;
    }

	public void SetDailyScore(int i32DailyScore)
	{
		m_i32DailyScore = i32DailyScore;
        DEBUG_LOG("SetDailyScore : {0}", i32DailyScore);
	}

	public int GetDailyScore()
	{
		return m_i32DailyScore;
	}

	public void SetDailyRanking(int i32Ranking)
	{
		m_i32DaliyRanking = i32Ranking;
        DEBUG_LOG("SetDailyRanking : {0}", i32Ranking);
	}

	public int GetDailyRanking()
	{
		return m_i32DaliyRanking;
	}

	public void SetStartPalaceLevel( int i32StartPalaceLevel )
	{
		m_i32StartPalaceLevel = i32StartPalaceLevel;
		DEBUG_LOG("SetStartPalaceLevel : {0}", i32StartPalaceLevel);
	}
	
	/// <summary>
	/// Zero counts as unset. The first read then takes the current palace level and caches it, so
	/// later palace changes are not seen until SetStartPalaceLevel is called again.
	/// </summary>
	public int GetStartPalaceLevel()
	{
		// 현재 궁전 레벨 < 이벤트시작시궁전레벨 나올수 있음. 어드민에서 타이밍 잘!
		if (m_i32StartPalaceLevel == 0)
		{
			m_i32StartPalaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		}
		return m_i32StartPalaceLevel;
	}

	public void SetStartPVPLevel( int i32StartPVPLevel )
	{
		m_i32StartPVPLevel = i32StartPVPLevel;
		DEBUG_LOG("SetStartPVPLevel : {0}", i32StartPVPLevel);
	}

	public int GetStartPVPLevel()
	{
		return m_i32StartPVPLevel;
	}

	public void SetBasicReward(int i32BasicReward)
	{
		m_i32BasicReward = i32BasicReward;
		DEBUG_LOG("SetBasicReward : {0}", i32BasicReward);
	}

	public int GetBasicReward()
	{
		return m_i32BasicReward;
	}

	public void SetWeekRanking(int i32Ranking)
	{
		m_i32WeekRanking = i32Ranking;
		DEBUG_LOG("SetWeekRanking : {0}", i32Ranking);
	}

	public int GetWeekRanking()
	{
		return m_i32WeekRanking;
	}

    public int GetDailyState()
    {
		if( m_StateList.Count > 0 )
	        return m_StateList[m_StateList.Count - 1].i32EventState;

		return 0;
    }

    public int GetDailyType()
    {
		// Under EP_NONE this reports ET_TOTAL_REWARD (6) even when state entries exist. Otherwise
		// it reports the latest entry's type, or 0 when there are none.
		if(m_eProgression == eEventProgression.EP_NONE )
			return (int)eEventType.ET_TOTAL_REWARD;

		if( m_StateList.Count > 0 )
	        return m_StateList[m_StateList.Count - 1].i32EventType;

		return 0;
    }

    public long GetDailyStartTime()
    {
		if( m_StateList.Count > 0 )
	        return m_StateList[m_StateList.Count - 1].i64StartTime;

		return 0;
    }

    public List<RANKING_EVENT_INFO> GetTotalRankList()
    {
		return m_TopRankingList;
    }

    /// <summary>
    /// Returns null for an event time that has not been loaded. CheckHalloffameList tests the same
    /// key without fetching the list.
    /// </summary>
    public List<RANKING_EVENT_INFO> GetHalloffameList(long i64EventTime)
    {
        if (m_HalloffameMap.ContainsKey(i64EventTime))
            return m_HalloffameMap[i64EventTime];
        else
            return null;
    }

    public void DeleteHalloffameList(long i64EventTime)
    {
        if (m_HalloffameMap.ContainsKey(i64EventTime))
            m_HalloffameMap.Remove(i64EventTime);
    }

    public bool CheckHalloffameList(long i64EventTime)
    {
        return m_HalloffameMap.ContainsKey(i64EventTime);
    }

    // 진행여부
    public bool IsIng() 
    { 
        return m_eProgression == eEventProgression.EP_ING; 
    }

    /// <summary>
    /// Because GetDailyType reports ET_TOTAL_REWARD under EP_NONE, IsIng(6) is true in that state
    /// even when the state list is empty.
    /// </summary>
    public bool IsIng(int i32EventType)
    {
        return GetDailyType() == i32EventType;
    }

    // 랭킹 종합보상 정보 요청
    public void Send_GS_RANKING_EVENT_RANKNG_GET_REQ()
    {
		GS_RANKING_EVENT_RANKNG_GET_REQ kReq = new GS_RANKING_EVENT_RANKNG_GET_REQ();
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_EVENT_RANKNG_GET_REQ, kReq);


		// The spinner is shown here and is not hidden anywhere in this class.
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
    }

    // 일퀘 TOP 10 정보요청
    public void Send_GS_RANKING_EVENT_DAILY_TOPRANKING_GET_REQ()
    {
        GS_RANKING_EVENT_TOPRANKING_GET_REQ kReq = new GS_RANKING_EVENT_TOPRANKING_GET_REQ();
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_EVENT_TOPRANKING_GET_REQ, kReq);

		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
    }

    // 명예의 전당 조회시간으로 정보요청
    public void Send_GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ(long i64EventTime)
    {
        GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ kReq = new GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ();
		kReq.i64EventTime = i64EventTime;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ, kReq);

		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER, false);
    }

    public void SetProgression(eEventProgression eProgression)
    {
        m_eProgression = eProgression;
		DEBUG_LOG("SetProgression : {0}", eProgression);
    }

    public eEventProgression GetProgression()
    {
        return m_eProgression;
    }

    /// <summary>
    /// Counts down to the next start time of the current state entry. With no state entries it
    /// counts down to the first event definition's start instead, and with neither the target is 0.
    /// </summary>
    public string GetRemainTime()
    {
        long lastTime = 0;
        if (m_StateList.Count > 0)
            lastTime = m_StateList[m_StateList.Count - 1].i64NextStartTime;
        else if(m_DataList.Count > 0)
            lastTime = m_DataList[0].i64StartTime;

        lastTime = lastTime - PublicMethod.GetDueDay(0);     //seconds 남은 시간

        return PublicMethod.ConvertTime(lastTime);
    }

    /// <summary>
    /// The body is empty, so every log call in this class is discarded; its arguments are still
    /// evaluated.
    /// </summary>
    void DEBUG_LOG(string strLOG, params object[] args)
    {
    }
}

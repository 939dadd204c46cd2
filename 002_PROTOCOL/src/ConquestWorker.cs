/*
 * Keeps the client's state for one conquest run: state, finish time, step, reward counters,
 * cooldown, daily reset time and the target list. Set replaces all of it, while Start and
 * OnFinished replace only some fields. The queries derive whether a run can start, the cooldown
 * left and how many targets count as complete, where a target is complete at 50 percent destroyed
 * or more. They also give the reward row, castle names by target order and the rewards left for
 * the day. Per-target updates change every entry whose userID matches.
 */
using UnityEngine;
using ValtaNix;
using BaseTable;
using System;
using System.Collections.Generic;

/// <summary>
/// 원정 Worker
/// </summary>
public class ConquestWorker : NrTSingleton<ConquestWorker> 
{
	private GameDef.eCONQUEST_STATE m_state;
	private long m_finishTime = 0;
	private int m_step = 0;
	private int m_rewardCnt = 0;
	private long m_rewardDate = 0;
	private int m_rewardMax = 0;
	private int m_coolTime = 0;
	private long m_next_resetTime = 0;
	private List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO> m_conquest_targets;
	private Dictionary<int, int> m_castle_name;
	/// <summary>
	/// Maps a target's order (1 to 10) to a text id in the "Interface" text group; any other order
	/// yields an empty name.
	/// </summary>
	public int step
	{
		get {	return m_step;	}
	}
    public long finishtime
    {
        get { return m_finishTime;}
    }

	ConquestWorker()
	{
		// The target list starts empty, so the target queries work before the first Set.
		m_conquest_targets = new List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO>();

		m_castle_name = new Dictionary<int, int>()
		{ 
			{ 1, 1853 },
			{ 2, 1854 },
			{ 3, 1855 },
			{ 4, 1856 },
			{ 5, 1857 },
			{ 6, 1858 },
			{ 7, 1859 },
			{ 8, 1860 },
			{ 9, 1861 },
			{ 10, 1862 }
		};
	}
	public List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO> get_conquest_targets() 
	{
		return m_conquest_targets;
	}
	//--------------------------------------------------------------------------------------
    // GET-SET METHODS
    //--------------------------------------------------------------------------------------
	public GameDef.eCONQUEST_STATE conquest_state
    {
        get { return m_state;}
    }

	//--------------------------------------------------------------------------------------
	public void Set(GameDef.eCONQUEST_STATE state, long finishtime, int step, int rewardCnt, 
		long rewardDate, int rewardMax, int coolTime, long next_reset_time, List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO> conquest_targets)
    {
		m_state = state;
		m_finishTime = finishtime;
		m_step = step;
		m_rewardCnt = rewardCnt;
		m_rewardDate = rewardDate;
		m_rewardMax = rewardMax;
		m_coolTime = coolTime;
		m_next_resetTime = next_reset_time;
		m_conquest_targets = conquest_targets;
	}
	/// <summary>
	/// Reward counters, cooldown and reset time keep their earlier values.
	/// </summary>
	public void Start(GameDef.eCONQUEST_STATE state, long finishtime, int step, List<PROTOCOL.COMMON.CONQUEST_TARGET_INFO> conquest_targets)
    {
        m_state = state;
        m_finishTime = finishtime;
		m_step = step;
		m_conquest_targets = conquest_targets;
	}
	/// <summary>
	/// Returns false while a run is in progress, or while a finished run's cooldown is active; any
	/// other state can start. For example, finish 1000 with cooldown 600 blocks every time up to
	/// 1600 and allows a start at 1601.
	/// </summary>
	public bool CanStart()
    {
		if (m_state == GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_INPROGESS)
        {
			return false;
		}

		long now = PublicMethod.time();
		if (m_state == GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_FINISHED)
        {
			if (now <= m_finishTime + m_coolTime)
            {
				return false;
			}
		}

		return true;
	}
	/// <summary>
	/// Returns false with 0 unless the state is finished; the result is clamped so it never goes
	/// below 0.
	/// </summary>
	public bool GetRemainTimeToStart(ref long remained)
    {
		remained = 0;

		if (m_state != GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_FINISHED)
        {
			return false;
		}
		
		long now = PublicMethod.time();
		long nextstart = m_finishTime + m_coolTime;
		
		remained = Math.Max(nextstart - now, 0);

		return true;
	}
	/// <summary>
	/// Updates every matching target, not just the first.
	/// </summary>
	public void SetTargetMaxGold(long i64TargetUID, int i32MaxGold)
    {
		for (int i=0; i<m_conquest_targets.Count; i++)
        {
			if (m_conquest_targets[i].userID == i64TargetUID)
            {
				m_conquest_targets[i].max_gold = i32MaxGold;
			}
		}
	}
	public void SetTargetInfoUpdate(long i64TargetUID, int i32PlunderGold, int i32Destroy)
    {
		for (int i=0; i<m_conquest_targets.Count; i++)
        {
			if (m_conquest_targets[i].userID == i64TargetUID)
            {
				m_conquest_targets[i].plunder_gold = i32PlunderGold;
				m_conquest_targets[i].destroy_percent = i32Destroy;
			}
		}
	}
	public bool isConquestInProess()
    {
		return GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_INPROGESS == m_state;
	}
	public void OnFinished(GameDef.eCONQUEST_STATE state, long finishTime, int rewardCnt, long rewardDate)
    {
		m_state = state;
		m_finishTime = finishTime;
		m_rewardCnt = rewardCnt;
		m_rewardDate = rewardDate;
	}
	/// <summary>
	/// True only while in progress and when every target is destroyed at least 50 percent. An empty
	/// target list therefore returns true while in progress.
	/// </summary>
	public bool CanReward()
    {
		if (m_state != GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_INPROGESS)
        {
			return false;
		}

		for (int i=0; i<m_conquest_targets.Count; i++)
        {
			if (m_conquest_targets[i].destroy_percent < 50)
            {
				return false;
			}
		}

		return true;
	}
	public int GetCompleteCount()
    {
		if (m_state != GameDef.eCONQUEST_STATE.E_CONQUEST_STATE_INPROGESS)
        {
			return 0;
		}

		int num = 0;

		for (int i=0; i<m_conquest_targets.Count; i++)
        {
			if (m_conquest_targets[i].destroy_percent >= 50)
            {
				num++;
			}
		}

		return num;
	}
	/// <summary>
	/// Averages only the targets at 50 percent or more, using integer division, and does not check
	/// the state. For example, 80, 55 and 30 give (80+55)/2 = 67.
	/// </summary>
	public int get_average_destroy_percent()
    {
		if (m_conquest_targets.Count == 0)
        {
			return 0;
		}

		int sum = 0;
		int c = 0;

		for (int i=0; i<m_conquest_targets.Count; i++)
        {
			if (m_conquest_targets[i].destroy_percent < 50)
            {
				continue;
			}

			sum += m_conquest_targets[i].destroy_percent;
			c++;
		}

		if (c == 0)
        {
			return 0;
		}

		return (sum / c);
	}

	/// <summary>
	/// The reward row is looked up by the current step and that average.
	/// </summary>
	public NrConquestInfo GetReward()
    {
		return NrTSingleton<TableConquestInfo>.Instance.Get(m_step, get_average_destroy_percent());
	}

	public string GetCastleName(long userID)
    {
		// A userID that is not among the targets leaves order at 0, which is not a key, so an
		// empty string is returned.
		string name = string.Empty;

		int order = 0;
		for (int i=0; i<m_conquest_targets.Count; ++i)
        {
			if (m_conquest_targets[i].userID == userID)
            {
				order = m_conquest_targets[i].order;
				break;
			}
		}

		if (m_castle_name.ContainsKey(order) == true)
        {
			name = NTextManager.Instance.GetText("Interface", m_castle_name[order]);
		}

		return name;
	}

	/// <summary>
	/// Mutates m_next_resetTime by moving it forward exactly one day per call once now passes it.
	/// The current day starts 24h before the reset time: a reward date of 0, or one before that
	/// start, returns the full maximum; otherwise it returns max minus count, floored at 0. For
	/// example, with reset 200000 (day start 113600), max 3 and count 1, a reward date of 150000
	/// gives 2, while one of 100000 gives 3.
	/// </summary>
	public int get_rewardCnt_remained()
    {
		long now = PublicMethod.time();

		// next day
		if (now > m_next_resetTime)
        {
			m_next_resetTime = m_next_resetTime + 24*60*60;
		}

		if ((m_rewardDate == 0) || (m_rewardDate < m_next_resetTime - 24*60*60))
        {
			return m_rewardMax;
		}

		// remained count
		return Math.Max((m_rewardMax - m_rewardCnt), 0);
	}
}

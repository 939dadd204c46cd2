/*
 * Throttles how often the ranking battle invitation is offered. CheckAdviceTime reports whether
 * enough time has passed since the last offer, and restarts the timer when it has. The first call
 * loads the gap from the battle constant table and returns true. The want-advice and start/go
 * flags are plain state that callers set and read.
 */
using BaseTable;
using UnityEngine;

public class RankingBattleAdviceManager : MonoBehaviour
{
	static string RootName = "@RankingBattleAdviceManager";

	static GameObject RootGameObject = null;

	static RankingBattleAdviceManager Inst = null;

	float m_fAdviceTime = 0.0f;
	float ADVICE_TIME_GAP;

	bool m_bInit = false;
	bool m_bWantAdvice = false;
	bool m_bStartRankingBattle = false;
	bool m_bGoRankingBattle = false;

	public static RankingBattleAdviceManager Instance
	{
		get
		{
			if(Inst == null)
			{
				RootGameObject = new GameObject(RootName);
				Inst = RootGameObject.AddComponent<RankingBattleAdviceManager>();
				Object.DontDestroyOnLoad(RootGameObject);
			}

			return Inst;
		}
	}

	public bool IsStartRankingBattle
	{
		get
		{
			return m_bStartRankingBattle;
		}

		set
		{
			m_bStartRankingBattle = value;
		}
	}

	public bool IsGoRankingBattle
	{
		get
		{
			return m_bGoRankingBattle;
		}

		set
		{
			m_bGoRankingBattle = value;
		}
	}

	public void SetAdviceTime(float fTime)
	{
		m_fAdviceTime = fTime;
	}

	public bool CheckAdviceTime(float CurrentTime)
	{
		float fRemainTime = 0.0f;

		fRemainTime = CurrentTime - m_fAdviceTime;

		if(!m_bInit)
		{
			Initialize();
		}

		// If the table lacks the entry, the gap stays 0 and every later check passes. Example:
		// with a gap of 300, a last offer at 100 and CurrentTime 350, the elapsed time is 250 and
		// the method returns false.
		if(fRemainTime >= ADVICE_TIME_GAP || !m_bInit)
		{
			if(!m_bInit)
			{
				m_bInit = true;
			}
			SetAdviceTime(Time.realtimeSinceStartup);
			return true;
		}

		return false;
	}

	public void SetWantAdvice(bool bActive)
	{
		m_bWantAdvice = bActive;
	}

	public bool GetWantAdvice()
	{
		return m_bWantAdvice;
	}

	void Initialize()
	{
		NrBattleConstant battleConstant = NrTSingleton<TableBattleConstant>.Instance.Get("INVITE_RANKBATTLE_TIME_INTERVAL");
		if(battleConstant != null)
		{
			ADVICE_TIME_GAP = battleConstant.Value;
		}

		m_bWantAdvice = true;
	}
}

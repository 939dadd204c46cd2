/*
 * Keeps PVP ranking lists from the server and runs three separate request flows (my ranking, top
 * grade, top ranking), each as a small state machine. A caller passes a page and a callback to one
 * of the *_Get methods, which sets that flow to INITIALIZE. INITIALIZE shows the loading spinner
 * and then either jumps to FINISH, if the flow's PVP_RankingData already holds data, or sends a
 * request packet and waits. The network side later calls the matching OnReceived_* method, which
 * fills the data and moves to FINISH. FINISH hands the stored page and list to the callback,
 * resets the state to NONE and hides the spinner.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PROTOCOL.GAME;
using PROTOCOL;


/// <summary>
/// One player's PVP ranking entry, copied field by field from the packet struct when it is
/// received.
/// </summary>
public class CPVP_RankingInfo 
{
	public int		rank = 0; // int i16RankingID;
	public long		uid = 0; // long i64UserID;
	public int		grade = 0; // int i32Grade;
	public int		leaguepoint = 0; // int i32LeaguePoint;
	public string	name;  // string szNickName
	public long		tid = 0;
	public int		total_count = 0; // int i32rTotal_Count
	public int		win_count = 0; // int i32rWin_Count
	public int		ranking_group = 0; // int i32GradeGroup
	public int		elevate_total_count = 0; // int i32Elevate_Total_Count
	public int		elevate_win_count = 0; // int i32Elevate_Win_Count
		
	/// <summary>
	/// tid is not assigned here, so it stays 0; the name goes through TKString.NEWString rather
	/// than being assigned directly.
	/// </summary>
	public CPVP_RankingInfo( PROTOCOL.COMMON.PVP_BATTLEFIELD_RANKING_INFO info )
	{
		rank = info.i16RankingID;
		uid = info.i64UserID;
		grade = info.i32Grade;
		leaguepoint = info.i32LeaguePoint;
		name = TKString.NEWString(info.szNickName);
		total_count = info.i32rTotal_Count;
		win_count = info.i32rWin_Count;
		ranking_group = info.i32GradeGroup;
		elevate_total_count = info.i32Elevate_Total_Count;
		elevate_win_count = info.i32Elevate_Win_Count;
	}
}

/// <summary>
/// Cache for one ranking list; the manager keeps three separate instances, one per request flow.
/// </summary>
public class PVP_RankingData
{
	/// <summary>
	/// Every instance uses this flag, whatever list it holds; once it is true, the manager serves
	/// the cached list instead of sending a new request until Clear runs.
	/// </summary>
	private bool m_bIsReady_MyRanking;
	private List<CPVP_RankingInfo> pvp_ranking_info = new List<CPVP_RankingInfo> ();
		
	public PVP_RankingData()
	{
		m_bIsReady_MyRanking = false;
	}
	
	public void Clear()
	{
		m_bIsReady_MyRanking = false;
		pvp_ranking_info.Clear();
	}

	public bool IsReadyRankingInfo()
	{
		return m_bIsReady_MyRanking; 
	}
	
	/// <summary>
	/// The page argument is not used; the result is true whenever at least one entry is stored.
	/// </summary>
	public bool IsAvailableUserRankingInfo(int page)
	{
		bool bCheck = pvp_ranking_info.Count > 0;
		return bCheck;
	}
	
	/// <summary>
	/// Returns the stored list itself, so changes a caller makes to it alter the cached data.
	/// </summary>
	public List<CPVP_RankingInfo> GetRankingInfo()
	{
		return pvp_ranking_info;
	}

	public int Get_Ranking_UserCount()
	{
		return pvp_ranking_info.Count;
	}

	/// <summary>
	/// Reads num entries from the packet in order and appends them to whatever is already held,
	/// since nothing here empties the list first. The ready flag is set even when num is 0, so an
	/// empty reply is also cached.
	/// </summary>
	public void SetRankingInfo(int num, PROTOCOL.NkDeserializePacket kDeserializePacket)
	{
		for (int i = 0; i < num; ++i)
		{
			PROTOCOL.COMMON.PVP_BATTLEFIELD_RANKING_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.PVP_BATTLEFIELD_RANKING_INFO>();
			pvp_ranking_info.Add(new CPVP_RankingInfo(info));
		}

		// Sorting only matters with two or more entries; with zero or one the call is skipped.
		if( pvp_ranking_info.Count > 1 )
		{
			pvp_ranking_info.Sort( Sort_Point );
		}

		m_bIsReady_MyRanking = true;
	}

	/// <summary>
	/// Comparator used for a descending order: higher grade first. Within the same grade, a player
	/// with nonzero elevate_total_count comes before one with none. Between two such players, more
	/// elevation wins comes first. Between two with none, higher leaguepoint comes first, then more
	/// win_count. Example: same grade, A has 3 elevation games and B has 0, so the result is -1 and
	/// A is placed before B.
	/// </summary>
	private int Sort_Point(CPVP_RankingInfo info1, CPVP_RankingInfo info2)
	{
		if( info1.grade > info2.grade )
		{
			return -1;
		}
		else if( info1.grade == info2.grade )
		{
			// 승급전에 있는 유저는 최 우선으로 순위 정렬 할때 (2014/03/18)
			if( info1.elevate_total_count != 0 && info2.elevate_total_count == 0 )
				return -1;
			else if( info1.elevate_total_count != 0 && info2.elevate_total_count != 0 )
			{
				// With fewer elevation wins this falls through to 1; two players with the same
				// elevation win count compare as equal.
				if ( info1.elevate_win_count > info2.elevate_win_count )
				{
					// 승급전 승리횟수가 더 많으면 유저가 앞으로 (2014/03/18)
					return -1;
				}
				else if ( info1.elevate_win_count == info2.elevate_win_count )
				{
					return 0;
				}
			}
			else if( info1.elevate_total_count == 0 && info2.elevate_total_count == 0 )
			{
				if( info1.leaguepoint > info2.leaguepoint )
				{
					return -1;
				}
				else if( info1.leaguepoint == info2.leaguepoint )
				{
					if( info1.win_count > info2.win_count )
					{
						return -1;
					}
					else if( info1.win_count == info2.win_count )
					{
						return 0;
					}
				}
			}
		}
		
		// Reached when info1 has the lower grade, when only info2 has elevation games, or when
		// info1 loses the tie-breaker that applies, so info1 sorts after info2.
		return 1;		
	}
}

/// <summary>
/// Singleton through NrTSingleton; the private constructor leaves creation to that base.
/// </summary>
public class PVP_RankingManager : NrTSingleton<PVP_RankingManager> 
{
	/// <summary>
	/// The three state enums are identical. Every Set_State_* call runs the action for the new
	/// state at once, so one call can chain INITIALIZE to REQUEST to WAITING, or INITIALIZE to
	/// FINISH to NONE.
	/// </summary>
	public enum E_PVP_MyRanking
	{
		NONE = 0,
		INITIALIZE = 1,
		REQUEST = 2,
		WAITING = 3,
		FINISH = 4,
	}
	
	public enum E_PVP_TopGrade
	{
		NONE = 0,
		INITIALIZE = 1,
		REQUEST = 2,
		WAITING = 3,
		FINISH = 4,
	}

	public enum E_PVP_TopRanking
	{
		NONE = 0,
		INITIALIZE = 1,
		REQUEST = 2,
		WAITING = 3,
		FINISH = 4,
	}

	private E_PVP_MyRanking state_MyRanking;
	private E_PVP_TopGrade state_TopGrade;
	private E_PVP_TopRanking state_TopRanking;
	
	private CallBack_Ranking_Info delegate_MyRanking;
	private CallBack_Ranking_Info delegate_TopGrade;
	private CallBack_Ranking_Info delegate_TopRanking;
	
	/// <summary>
	/// The request packets carry no page, so these values are only handed back to the callbacks
	/// unchanged.
	/// </summary>
	private int page_request_MyRanking;
	private int page_request_TopGrade;
	private int page_request_TopRanking;
	
	private PVP_RankingData pvp_MyRanking_Data = new PVP_RankingData();
	private PVP_RankingData pvp_TopGrade_Data = new PVP_RankingData();
	private PVP_RankingData pvp_TopRanking_Data = new PVP_RankingData();

	private PVP_RankingManager()
	{
		Clear();
	}
	
	/// <summary>
	/// Resets pages and cached data but leaves states and callbacks alone. A flow still in WAITING
	/// therefore completes normally when its reply arrives.
	/// </summary>
	public void Clear()
	{
		page_request_MyRanking = 0;
		page_request_TopGrade = 0;
		page_request_TopRanking = 0;
		pvp_MyRanking_Data.Clear();
		pvp_TopGrade_Data.Clear();
		pvp_TopRanking_Data.Clear();
	}
	
	public bool Initialize()
	{
		Clear();
		return true;
	}

	/// <summary>
	/// Replaces any earlier callback, so if this is called again before the reply arrives, only the
	/// newest callback runs.
	/// </summary>
	public void PVP_MyRanking_Get(int page, CallBack_Ranking_Info _delegate_MyRanking)
	{
		page_request_MyRanking = page;
		delegate_MyRanking = _delegate_MyRanking;
		
		Set_State_MyRanking(E_PVP_MyRanking.INITIALIZE);
	}
	
	public void PVP_TopGrade_Get(int page, CallBack_Ranking_Info _delegate_TopGrade)
	{
		page_request_TopGrade = page;
		delegate_TopGrade = _delegate_TopGrade;
		
		Set_State_TopGrade(E_PVP_TopGrade.INITIALIZE);
	}
	
	public void PVP_TopRanking_Get(int page, CallBack_Ranking_Info _delegate_TopRanking)
	{
		page_request_TopRanking = page;
		delegate_TopRanking = _delegate_TopRanking;
		
		Set_State_TopRanking(E_PVP_TopRanking.INITIALIZE);
	}
	
	/// <summary>
	/// Sends an empty request; the reply enters through OnReceived_MyRanking_Ranking.
	/// </summary>
	public void request_MyRanking()
	{
		PROTOCOL.GAME.GS_PVP_BATTLEFIELD_RANKING_REQ req = new PROTOCOL.GAME.GS_PVP_BATTLEFIELD_RANKING_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_BATTLEFIELD_RANKING_REQ, req);
	}
	
	public void request_TopGrade()
	{
		PROTOCOL.GAME.GS_PVP_TOP_GRADE_REQ req = new PROTOCOL.GAME.GS_PVP_TOP_GRADE_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TOP_GRADE_REQ, req);
	}

	public void request_TopRanking()
	{
		PROTOCOL.GAME.GS_PVP_TOP_RANKING_REQ req = new PROTOCOL.GAME.GS_PVP_TOP_RANKING_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TOP_RANKING_REQ, req);
	}

	/// <summary>
	/// Called with the number of entries in the packet. It moves to FINISH whatever the current
	/// state is, which runs the stored callback.
	/// </summary>
	public void OnReceived_MyRanking_Ranking(int num, NkDeserializePacket kDeserializePacket)
	{
		pvp_MyRanking_Data.SetRankingInfo(num, kDeserializePacket);
		Set_State_MyRanking(E_PVP_MyRanking.FINISH);
	}
	
	public void OnReceived_TopGrade_Ranking(int num, NkDeserializePacket kDeserializePacket)
	{
		pvp_TopGrade_Data.SetRankingInfo(num, kDeserializePacket);
		Set_State_TopGrade(E_PVP_TopGrade.FINISH);
	}

	public void OnReceived_TopRanking_Ranking(int num, NkDeserializePacket kDeserializePacket)
	{
		pvp_TopRanking_Data.SetRankingInfo(num, kDeserializePacket);
		Set_State_TopRanking(E_PVP_TopRanking.FINISH);
	}

	public int Get_MyRanking_UserCount()
	{
		return pvp_MyRanking_Data.Get_Ranking_UserCount();
	}
	
	public int Get_TopGrade_UserCount()
	{
		return pvp_TopGrade_Data.Get_Ranking_UserCount();
	}

	public int Get_TopRanking_UserCount()
	{
		return pvp_TopRanking_Data.Get_Ranking_UserCount();
	}

	/// <summary>
	/// Assigns the state first so that the dispatch below acts on the new value.
	/// </summary>
	public void Set_State_TopRanking(E_PVP_TopRanking a_eState)
	{
		state_TopRanking = a_eState;
		State_TopRanking();
	}
	
	public E_PVP_TopRanking Get_State_TopRanking()
	{
		return state_TopRanking;
	}
	
	/// <summary>
	/// NONE has no case, so setting it runs nothing.
	/// </summary>
	public void State_TopRanking()
	{
		switch (state_TopRanking)
		{
		case E_PVP_TopRanking.INITIALIZE:		Action_TopRanking_INITIALIZE();		break;
		case E_PVP_TopRanking.REQUEST:			Action_TopRanking_REQUEST();		break;
		case E_PVP_TopRanking.WAITING:			Action_TopRanking_WAITING();		break;
		case E_PVP_TopRanking.FINISH:			Action_TopRanking_FINISH();			break;
		}
	}
	
	/// <summary>
	/// The spinner turned on here is turned off only in FINISH, so it stays visible during WAITING.
	/// </summary>
	private void Action_TopRanking_INITIALIZE()
	{
		GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER );

		if (pvp_TopRanking_Data.IsReadyRankingInfo())
		{
			Set_State_TopRanking(E_PVP_TopRanking.FINISH);
		}
		else
		{
			Set_State_TopRanking(E_PVP_TopRanking.REQUEST);
		}
	}
	
	private void Action_TopRanking_REQUEST()
	{
		request_TopRanking();
		Set_State_TopRanking(E_PVP_TopRanking.WAITING);
	}
	
	/// <summary>
	/// Left empty on purpose in effect: this flow moves on only when OnReceived_TopRanking_Ranking
	/// sets FINISH.
	/// </summary>
	private void Action_TopRanking_WAITING()
	{}
	
	/// <summary>
	/// Relies on delegate_TopRanking having been set by PVP_TopRanking_Get. The state returns to
	/// NONE before the spinner is hidden.
	/// </summary>
	private void Action_TopRanking_FINISH()
	{
		delegate_TopRanking(page_request_TopRanking, pvp_TopRanking_Data.GetRankingInfo());
		Set_State_TopRanking(E_PVP_TopRanking.NONE);

		GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER);
	}
	
	public void Set_State_MyRanking(E_PVP_MyRanking a_eState)
	{
		state_MyRanking = a_eState;
		State_MyRanking();
	}
	
	public E_PVP_MyRanking Get_State_MyRanking()
	{
		return state_MyRanking;
	}
	
	public void State_MyRanking()
	{
		switch (state_MyRanking)
		{
		case E_PVP_MyRanking.INITIALIZE:		Action_MyRanking_INITIALIZE();		break;
		case E_PVP_MyRanking.REQUEST:			Action_MyRanking_REQUEST();			break;
		case E_PVP_MyRanking.WAITING:			Action_MyRanking_WAITING();			break;
		case E_PVP_MyRanking.FINISH:			Action_MyRanking_FINISH();			break;
		}
	}
	
	/// <summary>
	/// Same sequence as the top-ranking flow, using the my-ranking cache, request and callback.
	/// </summary>
	private void Action_MyRanking_INITIALIZE()
	{
		GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER );

		if (pvp_MyRanking_Data.IsReadyRankingInfo())
		{
			Set_State_MyRanking(E_PVP_MyRanking.FINISH);
		}
		else
		{
			Set_State_MyRanking(E_PVP_MyRanking.REQUEST);
		}
	}
	
	private void Action_MyRanking_REQUEST()
	{
		request_MyRanking();
		Set_State_MyRanking(E_PVP_MyRanking.WAITING);
	}
	
	/// <summary>
	/// Waits for OnReceived_MyRanking_Ranking to set FINISH.
	/// </summary>
	private void Action_MyRanking_WAITING()
	{}
	
	/// <summary>
	/// Passes the stored page and the live cached list to the callback set by PVP_MyRanking_Get.
	/// </summary>
	private void Action_MyRanking_FINISH()
	{
		delegate_MyRanking(page_request_MyRanking, pvp_MyRanking_Data.GetRankingInfo());
		Set_State_MyRanking(E_PVP_MyRanking.NONE);

		GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER);
	}
	
	public void Set_State_TopGrade(E_PVP_TopGrade a_eState)
	{
		state_TopGrade = a_eState;
		State_TopGrade();
	}
	
	public E_PVP_TopGrade Get_State_TopGrade()
	{
		return state_TopGrade;
	}
	
	public void State_TopGrade()
	{
		switch (state_TopGrade)
		{
		case E_PVP_TopGrade.INITIALIZE:		Action_TopGrade_INITIALIZE();		break;
		case E_PVP_TopGrade.REQUEST:			Action_TopGrade_REQUEST();		break;
		case E_PVP_TopGrade.WAITING:			Action_TopGrade_WAITING();		break;
		case E_PVP_TopGrade.FINISH:			Action_TopGrade_FINISH();			break;
		}
	}
	
	/// <summary>
	/// Same sequence again for the top-grade flow; a cached list skips the network request.
	/// </summary>
	private void Action_TopGrade_INITIALIZE()
	{
		GlobalFunc.ShowLoadingSpin( true, LoadingAniDlg.eMode.CENTER );

		if (pvp_TopGrade_Data.IsReadyRankingInfo())
		{
			Set_State_TopGrade(E_PVP_TopGrade.FINISH);
		}
		else
		{
			Set_State_TopGrade(E_PVP_TopGrade.REQUEST);
		}
	}
	
	private void Action_TopGrade_REQUEST()
	{
		request_TopGrade();
		Set_State_TopGrade(E_PVP_TopGrade.WAITING);
	}
	
	/// <summary>
	/// Waits for OnReceived_TopGrade_Ranking to set FINISH.
	/// </summary>
	private void Action_TopGrade_WAITING()
	{}
	
	/// <summary>
	/// Runs the callback given to PVP_TopGrade_Get, resets to NONE and hides the spinner.
	/// </summary>
	private void Action_TopGrade_FINISH()
	{
		delegate_TopGrade(page_request_TopGrade, pvp_TopGrade_Data.GetRankingInfo());
		Set_State_TopGrade(E_PVP_TopGrade.NONE);

		GlobalFunc.ShowLoadingSpin( false, LoadingAniDlg.eMode.CENTER);
	}
}

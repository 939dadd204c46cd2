/*
 * Data holders for several ranking screens, each filled from a deserialized packet and kept so it
 * can be shown again. Search, battlefield, friend and combined rankings each pair an entry type
 * built from protocol fields with a container that reads num entries from an NkDeserializePacket
 * in order. Plunder ranking stores the protocol structs unchanged. The containers signal readiness
 * in different ways: search results are keyed by the searched name, combined ranking caches arrays
 * per page, and the rest use a flag set after loading. Friend entries are sorted by score and
 * renumbered locally.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//---------------------------------------------------------------------------
//
// 검색된 유저 정보
//
//---------------------------------------------------------------------------
public class SearchUserRanking_RankingInfo
{
	public long				uid = 0;					// long
	public int				rank = 0;                   // int
	public string			name;						// string
	public int				level = 0;					// int
	public int				score = 0;					// int
	public long				attack_count = 0;			// long
	public long				defense_count = 0;			// long
	public int				rank_diff = 0;				// int
	public int				ranking_group = 0;			// int
	public string			guildName;					// string
	/// <summary>
	/// Copies the packet fields, widens the 16-bit level to int and converts both strings with
	/// TKString.NEWString.
	/// </summary>
	public SearchUserRanking_RankingInfo(PROTOCOL.COMMON.RANKING_INFO info)
	{
		uid = info.i64UserID;
		rank = info.i32RankingID;
		name = TKString.NEWString(info.szNickName);
		level = info.i16UserLevel;
		score = info.i32Score;
		attack_count = info.i64AttackCount;
		defense_count = info.i64DefenseCount;
		rank_diff = info.i32Rank_Diff;
		ranking_group = info.i32RankingGroup;
		guildName = TKString.NEWString(info.szGuildName);
	}
}

//---------------------------------------------------------------------------
//
// 검색된 유저 정보 데이터 ( 세션 유지용 )
//
//---------------------------------------------------------------------------
public class SearchUserRankingData
{
	/// <summary>
	/// The name the stored results belong to; IsReadyRankingInfo compares against it.
	/// </summary>
	private string								searchusername;
	private List<SearchUserRanking_RankingInfo>	ranking_info = new List<SearchUserRanking_RankingInfo>();

	public SearchUserRankingData()
	{
		searchusername = string.Empty;
	}

	public		void							Clear()
	{
		searchusername = string.Empty;
		ranking_info.Clear();
	}

	/// <summary>
	/// Uses string inequality, so the match is exact and case-sensitive.
	/// </summary>
	public		bool							IsReadyRankingInfo(string _searchusername)
	{
		if( searchusername != _searchusername )
			return false;
		return true;
	}

	public		List<SearchUserRanking_RankingInfo>				GetRankingInfo()
	{
		return ranking_info;
	}

	/// <summary>
	/// Replaces the previous results completely: the name is recorded and the list emptied before
	/// num entries are read. With num 0 the name still matches afterwards, so an empty result
	/// counts as ready.
	/// </summary>
	public void SetRankingInfo(string _searchusername, int num, PROTOCOL.NkDeserializePacket kDeserializePacket)
	{
		searchusername = _searchusername;
		ranking_info.Clear();
		for (int i = 0; i < num; ++i)
		{
			PROTOCOL.COMMON.RANKING_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.RANKING_INFO>();
			ranking_info.Add(new SearchUserRanking_RankingInfo(info));
		}
	}

	public		string							GetSearchUserName()
	{
		return searchusername;
	}
}


//---------------------------------------------------------------------------
//
// 공대 랭킹 정보
//
//---------------------------------------------------------------------------
public class BattleFieldRanking_RankingInfo
{
	public long				uid = 0;					// long
	public int				rank = 0;                   // int
	public short			level = 0;					// short
	public int				score = 0;					// int
	public string			name;						// string
	public long				attack_count = 0;			// long
	public long				defense_count = 0;			// long
	public int				ranking_group = 0;			// int
	public string			guildName;
	/// <summary>
	/// rank comes from a 16-bit field and the counts from the i64r* fields, unlike the search
	/// entry.
	/// </summary>
	public BattleFieldRanking_RankingInfo(PROTOCOL.COMMON.BATTLEFIELD_RANKING_INFO info)
	{
		uid = info.i64UserID;
		rank = info.i16RankingID;
		level = info.i16UserLevel;
		score = info.i32Score;
		name = TKString.NEWString(info.szNickName);
		attack_count = info.i64rAttack_Count;
		defense_count = info.i64rDefense_Count;
		ranking_group = info.i32RankingGroup;
		guildName = TKString.NEWString(info.szGuildName);
	}
}




// 탈환 랭킹
public class PlunderRankingInfoData
{

	/// <summary>
	/// Stores the protocol structs exactly as received; entries are added one at a time and removed
	/// only by DataClear.
	/// </summary>
	private List<PROTOCOL.COMMON.PLUNDER_RANGKING_INFO> m_Plunder_RankingInfoList = new List<PROTOCOL.COMMON.PLUNDER_RANGKING_INFO>();

	public PlunderRankingInfoData()
	{
	}

	public List<PROTOCOL.COMMON.PLUNDER_RANGKING_INFO> GetPlunderRankingInfoList()
	{
		return m_Plunder_RankingInfoList;
	}

	public void SetPlunderRankingInfo(PROTOCOL.COMMON.PLUNDER_RANGKING_INFO info)
	{
		m_Plunder_RankingInfoList.Add(info);
	}

	public void DataClear()
	{
		m_Plunder_RankingInfoList.Clear();
	}

	public int Count()
	{
		return m_Plunder_RankingInfoList.Count;
	}
}

//---------------------------------------------------------------------------
//
// 공대 순위 정보 데이터 ( 세션 유지용 )
//
//---------------------------------------------------------------------------
public class BattleFieldRankingData
{
	private		bool							is_ready_rankinginfo;

	/// <summary>
	/// Both values come from SetRankingInfo's arguments, not from the packet entries.
	/// </summary>
	private		bool							battlefield_closed;
	private		int								groupkind = 0;
	private		List< BattleFieldRanking_RankingInfo >		ranking_info = new List<BattleFieldRanking_RankingInfo>();

	public BattleFieldRankingData()
	{
		is_ready_rankinginfo = false;
	}

	public		void							Clear()
	{
		battlefield_closed = false;
		groupkind = 0;
		is_ready_rankinginfo = false;
		ranking_info.Clear();
	}
	public		bool							IsReadyRankingInfo()
	{
		return is_ready_rankinginfo;
	}
	public		bool							IsBattleFieldClosed()
	{
		return battlefield_closed;
	}
	public		int								GetGroupKind()
	{
		return groupkind;
	}
	public		List< BattleFieldRanking_RankingInfo >			GetRankingInfo()
	{
		return ranking_info;
	}

	/// <summary>
	/// Entries are appended to any already held; only Clear empties the list. The ready flag is set
	/// even when num is 0.
	/// </summary>
	public void SetRankingInfo(bool _battlefield_closed, int _groupkind, int num, PROTOCOL.NkDeserializePacket kDeserializePacket)
	{
		battlefield_closed = _battlefield_closed;
		groupkind = _groupkind;

		for (int i = 0; i < num; ++i)
		{
			PROTOCOL.COMMON.BATTLEFIELD_RANKING_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.BATTLEFIELD_RANKING_INFO>();
			ranking_info.Add(new BattleFieldRanking_RankingInfo(info));
		}
		is_ready_rankinginfo = true;
	}
}



//---------------------------------------------------------------------------
//
// 통합 순위 유저 정보
//
//---------------------------------------------------------------------------
public class AllRanking_UserRankingInfo
{
	public long				uid = 0;					// long
	public int				rank = 0;                   // int
	public string			name;						// string
	public int				level = 0;					// int
	public int				score = 0;					// int
	public long				attack_count = 0;			// long
	public long				defense_count = 0;			// long
	public int				rank_diff = 0;				// int
	public int				ranking_group = 0;			// int
	public string			guildName;					// string
}

//---------------------------------------------------------------------------
//
// 통합 순위 데이터 ( 세션 유지용 )
//
//---------------------------------------------------------------------------
public class AllRankingData
{
	private		bool								is_ready_userrankinginfo;
	private		int									myranking = 0;
	private		int									user_ranking_num = 0;
	/// <summary>
	/// Maps a page number to that page's entries. It is public, so it can also be read or changed
	/// directly.
	/// </summary>
	public Dictionary< int, AllRanking_UserRankingInfo[] >		user_ranking_info = new Dictionary< int, AllRanking_UserRankingInfo[] >();
	
	public AllRankingData()
	{
		is_ready_userrankinginfo = false;
	}

	/// <summary>
	/// Clears the count, the flag and every cached page but leaves myranking at its last value.
	/// </summary>
	public		void							Clear()
	{
		user_ranking_num = 0;
		is_ready_userrankinginfo = false;
		user_ranking_info.Clear();
	}

	public		bool							IsReadyUserRankingInfo()
	{
		return is_ready_userrankinginfo;
	}

	/// <summary>
	/// Records only the player's own rank and the total count. Page entries are loaded separately
	/// by SetUserRankingInfo, so being ready does not mean any page is cached.
	/// </summary>
	public		void							SetRankingInfo(int _myranking, int _user_ranking_num)
	{
		myranking = _myranking;
		user_ranking_num = _user_ranking_num;

		is_ready_userrankinginfo = true;
	}
	public		int								GetMyRanking()
	{
		return myranking;
	}
	public		int		GetRankingNum()
	{
		return user_ranking_num;
	}

	public		bool							IsAvailableUserRankingInfo(int page)
	{
		return user_ranking_info.ContainsKey(page);
	}

	/// <summary>
	/// When the page is missing, returns false and leaves the ref argument as it was.
	/// </summary>
	public		bool							GetUseRankingInfo(int page, ref AllRanking_UserRankingInfo[] _user_ranking_info)
	{
		if (!user_ranking_info.ContainsKey(page)) return false;
		_user_ranking_info = user_ranking_info[page];
		return true;
	}

	/// <summary>
	/// Remove comes before Add because Dictionary.Add throws on an existing key. Loading page 2
	/// twice therefore replaces the first array, and num 0 stores an empty array for that page.
	/// </summary>
	public void SetUserRankingInfo(int page, int num, PROTOCOL.NkDeserializePacket kDeserializePacket)
	{
		if (user_ranking_info.ContainsKey(page))
		{
			user_ranking_info.Remove(page);
		}

		AllRanking_UserRankingInfo[] infos = new AllRanking_UserRankingInfo[num];

		for (int i = 0; i < num; ++i)
		{
			PROTOCOL.COMMON.RANKING_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.RANKING_INFO>();
			infos[i] = new AllRanking_UserRankingInfo();
			infos[i].uid = info.i64UserID;
			infos[i].rank = info.i32RankingID;
			infos[i].name = TKString.NEWString(info.szNickName);
			infos[i].level = info.i16UserLevel;
			infos[i].score = info.i32Score;
			infos[i].attack_count = info.i64AttackCount;
			infos[i].defense_count = info.i64DefenseCount;
			infos[i].rank_diff = info.i32Rank_Diff;
			infos[i].ranking_group = info.i32RankingGroup;
			infos[i].guildName = TKString.NEWString(info.szGuildName);
		}
		user_ranking_info.Add(page, infos);
	}
}



//---------------------------------------------------------------------------
//
// 친구 순위 유저 정보
//
//---------------------------------------------------------------------------
public class FriendRanking_RankingInfo
{
	public long				uid = 0;					// long
	public int				rank = 0;                   // int
	public int				score = 0;					// int
	public string			name;						// string
	public long				attack_count = 0;			// long
	public long				defense_count = 0;			// long
	public int				ranking_group = 0;			// int

	public FriendRanking_RankingInfo(long _uid, int _rank, int _score, string _name, long _attack_count, long _defense_count, int _ranking_group)
	{
		uid = _uid;
		rank = _rank;
		score = _score;
		name = _name;
		attack_count = _attack_count;
		defense_count = _defense_count;
		ranking_group = _ranking_group;
	}
}

//---------------------------------------------------------------------------
//
// 친구 순위 데이터 ( 세션 유지용 )
//
//---------------------------------------------------------------------------
public class FriendRankingData
{
	private		bool							is_ready_rankinginfo;
	private		List<FriendRanking_RankingInfo>	ranking_info = new List<FriendRanking_RankingInfo>();

	public FriendRankingData()
	{
		is_ready_rankinginfo = false;
	}

	public		void							Clear()
	{
		is_ready_rankinginfo = false;
		ranking_info.Clear();
	}
	public		bool							IsReadyRankingInfo()
	{
		return is_ready_rankinginfo;
	}
	public		List<FriendRanking_RankingInfo>				GetRankingInfo()
	{
		return ranking_info;
	}

	/// <summary>
	/// Subtracting in this order sorts by descending score. For scores 300 and 500, the result is
	/// 500 - 300 = 200 &gt; 0, so the 500 entry goes first.
	/// </summary>
	int			_sort_rank(FriendRanking_RankingInfo info1, FriendRanking_RankingInfo info2)
	{
		return info2.score - info1.score;
	}

	/// <summary>
	/// Appends the new entries, sorts the whole list and then overwrites each rank with its 1-based
	/// position, replacing the ranks from the packet. Example: scores 500, 300 and 800 end up with
	/// ranks 1 for 800, 2 for 500 and 3 for 300. List.Sort is not stable, so equal scores can land
	/// in either order.
	/// </summary>
	public void SetRankingInfo(int num, PROTOCOL.NkDeserializePacket kDeserializePacket)
	{
		for (int i = 0; i < num; ++i)
		{
			PROTOCOL.COMMON.FRIEND_RANKING_INFO info = kDeserializePacket.GetPacket<PROTOCOL.COMMON.FRIEND_RANKING_INFO>();
			ranking_info.Add(new FriendRanking_RankingInfo(info.i64UserID, info.i16RankingID, info.i32Score, TKString.NEWString(info.szNickName), info.i64AttackCount, info.i64DefenseCount, info.i32RankingGroup));
		}

		ranking_info.Sort(_sort_rank);

		for (int i = 0; i < ranking_info.Count; ++i)
		{
			ranking_info[i].rank = i + 1;
		}
		is_ready_rankinginfo = true;
	}
}

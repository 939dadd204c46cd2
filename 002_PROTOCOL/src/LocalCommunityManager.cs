using System.Collections.Generic;
using PROTOCOL.COMMON;

/// <summary>
/// The player's local community (a region or a school) and what the server lists of them: the
/// cities (si), their districts (gu), the schools of each kind, the community ranking and the
/// members of one community, with the city, district and school picked in the search dialog.
/// A school's kind is its B number (1 elementary to 4 university); the S number tells the
/// schools of one kind apart.
/// </summary>
public class LocalCommunityManager : NrTSingleton<LocalCommunityManager>
{
	public enum eSchoolType
	{
		ELEMENTARY = 1,
		MIDDLE,
		HIGH,
		UNIVERSE,
	}

	private bool m_bIsSchool = false;
	private int m_iLocalID = 0;

	private int m_iSelectSiNum = 0;
	private int m_iSelectGuNum = 0;
	private int m_iSelectSchoolBNum = 0;
	private int m_iSelectSchoolSNum = 0;

	private int m_iMaxCntRankingInfo = 0;
	private int m_iMaxCntMemberInfo = 0;

	private Dictionary<int, LOCAL_COMMUNITY_SI_INFO> m_SiInfo = new Dictionary<int, LOCAL_COMMUNITY_SI_INFO>();
	private Dictionary<int, LOCAL_COMMUNITY_GU_INFO> m_GuInfo = new Dictionary<int, LOCAL_COMMUNITY_GU_INFO>();
	private Dictionary<int, Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>> m_SchoolInfo = new Dictionary<int, Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>>();
	private Dictionary<int, LOCAL_COMMUNITY_RANKING_INFO> m_RankInfo = new Dictionary<int, LOCAL_COMMUNITY_RANKING_INFO>();
	private Dictionary<long, LOCAL_COMMUNITY_MEMBER_INFO> m_MemberInfo = new Dictionary<long, LOCAL_COMMUNITY_MEMBER_INFO>();

	private LocalCommunityManager()
	{
		foreach ( eSchoolType eType in System.Enum.GetValues( typeof( eSchoolType ) ) )
		{
			m_SchoolInfo.Add( (int)eType, new Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>() );
		}
	}

	public void SetIsSchool( int isSchool )
	{
		m_bIsSchool = ( isSchool != 0 );
	}

	public bool GetIsSchool()
	{
		return m_bIsSchool;
	}

	public void SetLocalID( int localID )
	{
		m_iLocalID = localID;
	}

	public int GetLocalID()
	{
		return m_iLocalID;
	}

	//------------------------------------------------------------------------------------------
	// The search: city, district, school
	//------------------------------------------------------------------------------------------

	public void AddSiInfo( int siNum, LOCAL_COMMUNITY_SI_INFO info )
	{
		m_SiInfo[siNum] = info;
	}

	public void AddGuInfo( int guNum, LOCAL_COMMUNITY_GU_INFO info )
	{
		m_GuInfo[guNum] = info;
	}

	/// <summary>
	/// A school of a kind this manager does not know is not kept.
	/// </summary>
	public void AddSchoolInfo( int schoolBNum, int schoolSNum, LOCAL_COMMUNITY_SCHOOL_INFO info )
	{
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO> kSchools;
		if ( m_SchoolInfo.TryGetValue( schoolBNum, out kSchools ) )
		{
			kSchools[schoolSNum] = info;
		}
	}

	public Dictionary<int, LOCAL_COMMUNITY_SI_INFO>.ValueCollection GetSiInfoList()
	{
		return m_SiInfo.Values;
	}

	public Dictionary<int, LOCAL_COMMUNITY_GU_INFO>.ValueCollection GetGuInfoList()
	{
		return m_GuInfo.Values;
	}

	public Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection GetSchoolInfoList( eSchoolType eType )
	{
		return m_SchoolInfo[(int)eType].Values;
	}

	public void ClearAllSchoolInfo()
	{
		foreach ( Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO> kSchools in m_SchoolInfo.Values )
		{
			kSchools.Clear();
		}
	}

	public void SetSelectSiNum( int siNum )
	{
		m_iSelectSiNum = siNum;
	}

	public int GetSelectSiNum()
	{
		return m_iSelectSiNum;
	}

	public void SetSelectGuNum( int guNum )
	{
		m_iSelectGuNum = guNum;
	}

	public int GetSelectGuNum()
	{
		return m_iSelectGuNum;
	}

	public void SetSelectSchoolBNum( int schoolBNum )
	{
		m_iSelectSchoolBNum = schoolBNum;
	}

	public int GetSelectSchoolBNum()
	{
		return m_iSelectSchoolBNum;
	}

	public void SetSelectSchoolSNum( int schoolSNum )
	{
		m_iSelectSchoolSNum = schoolSNum;
	}

	public int GetSelectSchoolSNum()
	{
		return m_iSelectSchoolSNum;
	}

	public bool IsValidSiNum()
	{
		return m_iSelectSiNum > 0;
	}

	public bool IsValidSiGuNum()
	{
		return IsValidSiNum() && m_iSelectGuNum > 0;
	}

	public bool IsValidSiGuSchoolBNum()
	{
		return IsValidSiGuNum() && m_iSelectSchoolBNum > 0;
	}

	public string GetSelectSiName()
	{
		LOCAL_COMMUNITY_SI_INFO kInfo;
		return m_SiInfo.TryGetValue( m_iSelectSiNum, out kInfo ) ? TKString.NEWString( kInfo.SiName ) : string.Empty;
	}

	public string GetSelectSchoolName()
	{
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO> kSchools;
		LOCAL_COMMUNITY_SCHOOL_INFO kInfo;
		if ( m_SchoolInfo.TryGetValue( m_iSelectSchoolBNum, out kSchools ) && kSchools.TryGetValue( m_iSelectSchoolSNum, out kInfo ) )
		{
			return TKString.NEWString( kInfo.SchoolName );
		}
		return string.Empty;
	}

	//------------------------------------------------------------------------------------------
	// Ranking and members, a page at a time; MaxCnt is the whole count on the server
	//------------------------------------------------------------------------------------------

	public void AddCommunityRankInfo( int localID, LOCAL_COMMUNITY_RANKING_INFO info )
	{
		m_RankInfo[localID] = info;
	}

	public Dictionary<int, LOCAL_COMMUNITY_RANKING_INFO>.ValueCollection GetRankInfoList()
	{
		return m_RankInfo.Values;
	}

	public void SetMaxCntRankingInfo( int maxCnt )
	{
		m_iMaxCntRankingInfo = maxCnt;
	}

	public int GetMaxCntRankingInfo()
	{
		return m_iMaxCntRankingInfo;
	}

	public void ClearAllRankInfo()
	{
		m_RankInfo.Clear();
		m_iMaxCntRankingInfo = 0;
	}

	public void AddCommunityMemberInfo( long uid, LOCAL_COMMUNITY_MEMBER_INFO info )
	{
		m_MemberInfo[uid] = info;
	}

	public Dictionary<long, LOCAL_COMMUNITY_MEMBER_INFO>.ValueCollection GetMemberInfoList()
	{
		return m_MemberInfo.Values;
	}

	public void SetMaxCntMemberInfo( int maxCnt )
	{
		m_iMaxCntMemberInfo = maxCnt;
	}

	public int GetMaxCntMemberInfo()
	{
		return m_iMaxCntMemberInfo;
	}

	public void ClearAllMemberInfo()
	{
		m_MemberInfo.Clear();
		m_iMaxCntMemberInfo = 0;
	}

	/// <summary>
	/// Forgets the lists and the picks of the search; the cities, which do not change, and the
	/// player's own community stay.
	/// </summary>
	public void ClearAllInfo()
	{
		m_GuInfo.Clear();
		ClearAllSchoolInfo();
		ClearAllRankInfo();
		ClearAllMemberInfo();
		m_iSelectSiNum = 0;
		m_iSelectGuNum = 0;
		m_iSelectSchoolBNum = 0;
		m_iSelectSchoolSNum = 0;
	}
}

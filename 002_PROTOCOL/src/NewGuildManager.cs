using System.Collections.Generic;
using GAME;
using PROTOCOL.COMMON;

/// <summary>
/// The player's guild as the game server reports it. GetGuildID is 0 while the player is in no
/// guild; Clear forgets the guild, at logout and before a new guild snapshot. The snapshot
/// (AddGuildInfo, then AddMemberInfo and AddApplicantInfo for each) is kept with the changes the
/// server tells of later: messages, ranks, members coming and going, siege battle entries.
/// </summary>
public class NewGuildManager : NrTSingleton<NewGuildManager>
{
	private long m_i64GuildID = 0;
	private NEWGUILD_INFO m_GuildInfo = new NEWGUILD_INFO();
	private List<NewGuildMember> m_Members = new List<NewGuildMember>();
	private List<NewGuildApplicant> m_Applicants = new List<NewGuildApplicant>();

	private NewGuildManager()
	{
	}

	public long GetGuildID()
	{
		return m_i64GuildID;
	}

	public void Clear()
	{
		m_i64GuildID = 0;
		m_GuildInfo = new NEWGUILD_INFO();
		m_Members.Clear();
		m_Applicants.Clear();
	}

	public void AddGuildInfo( PROTOCOL.GAME.GS_NEWGUILD_INFO_ACK packet )
	{
		m_GuildInfo = packet.GuildInfo;
		m_i64GuildID = m_GuildInfo.i64GuildID;
	}

	/// <summary>
	/// The player was taken into a guild: the guild's snapshot is asked for.
	/// </summary>
	public void AddJoin()
	{
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_INFO_REQ, new PROTOCOL.GAME.GS_NEWGUILD_INFO_REQ() );
	}

	/// <summary>
	/// The player left the guild (or was sent out): it is forgotten.
	/// </summary>
	public void Leave()
	{
		Clear();
	}

	public string GetGuildName()
	{
		return TKString.NEWString( m_GuildInfo.strGuildName );
	}

	public string GetGuildMessage()
	{
		return TKString.NEWString( m_GuildInfo.strGuildMessage );
	}

	public string GetRecruitMessage()
	{
		return TKString.NEWString( m_GuildInfo.szRecruitMessage );
	}

	public bool isRecruit()
	{
		return m_GuildInfo.isRecruit > 0;
	}

	public void ChangeGuildMessage( string guildMessage, bool bRecruit, string recruitMessage )
	{
		TKString.StringChar( guildMessage, ref m_GuildInfo.strGuildMessage );
		TKString.StringChar( recruitMessage, ref m_GuildInfo.szRecruitMessage );
		m_GuildInfo.isRecruit = (byte)( bRecruit ? 1 : 0 );
	}

	//------------------------------------------------------------------------------------------
	// Members
	//------------------------------------------------------------------------------------------

	/// <summary>
	/// A member already listed is replaced.
	/// </summary>
	public void AddMemberInfo( NEWGUILDMEMBER_INFO info )
	{
		RemoveGuildMember( info.i64PersonID );
		m_Members.Add( new NewGuildMember( info ) );
	}

	public void RemoveGuildMember( long personID )
	{
		m_Members.RemoveAll( member => member.GetPersonID() == personID );
	}

	public int GetMemberCount()
	{
		return m_Members.Count;
	}

	public NewGuildMember GetMemberInfoFromIndex( int index )
	{
		return ( index < 0 || index >= m_Members.Count ) ? null : m_Members[index];
	}

	public NewGuildMember GetMemberInfoFromPersonID( long personID )
	{
		return m_Members.Find( member => member.GetPersonID() == personID );
	}

	public int GetMemberNumByRank( NewGuildDefine.eNEWGUILD_MEMBER_RANK rank )
	{
		return m_Members.FindAll( member => member.GetRank() == rank ).Count;
	}

	public void ChangeMemberRank( long personID, NewGuildDefine.eNEWGUILD_MEMBER_RANK rank )
	{
		NewGuildMember member = GetMemberInfoFromPersonID( personID );
		if ( member != null )
		{
			member.SetRank( rank );
		}
	}

	/// <summary>
	/// The rank's name: text "NewGuildRank" of the rank's number.
	/// </summary>
	public string GetRankText( NewGuildDefine.eNEWGUILD_MEMBER_RANK rank )
	{
		return ValtaNix.NTextManager.Instance.GetText( "NewGuildRank", (int)rank );
	}

	public string GetMemberRankText( long personID )
	{
		NewGuildMember member = GetMemberInfoFromPersonID( personID );
		return ( member == null ) ? string.Empty : GetRankText( member.GetRank() );
	}

	public bool IsMaster( long personID )
	{
		NewGuildMember member = GetMemberInfoFromPersonID( personID );
		return member != null && member.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER;
	}

	/// <summary>
	/// An officer: a leader or higher.
	/// </summary>
	public bool IsOverRank_Officer( long personID )
	{
		NewGuildMember member = GetMemberInfoFromPersonID( personID );
		return member != null && member.GetRank() >= NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_LEADER;
	}

	/// <summary>
	/// Room for one more: fewer members than the guild's level allows.
	/// </summary>
	public bool CanAddMember()
	{
		NrGuildLevelInfo levelInfo = NrTSingleton<TableGuildLevelInfo>.Instance.Get( m_GuildInfo.i16Level );
		return levelInfo != null && m_Members.Count < levelInfo.TOTAL_MEMBER;
	}

	public long GetNewbieLimitTime()
	{
		return NewGuildDefine.NEWBIE_LIMIT_TIME;
	}

	/// <summary>
	/// A new member still within the newbie time at time now.
	/// </summary>
	public bool isNewMember( long now, NewGuildMember member )
	{
		return member.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW && now <= member.GetJoinDate() + GetNewbieLimitTime();
	}

	//------------------------------------------------------------------------------------------
	// Applicants
	//------------------------------------------------------------------------------------------

	public void AddApplicantInfo( NEWGUILDMEMBER_APPLICANT_INFO info )
	{
		RemoveApplicant( info.i64PersonID );
		m_Applicants.Add( new NewGuildApplicant( info ) );
	}

	public void RemoveApplicant( long personID )
	{
		m_Applicants.RemoveAll( applicant => applicant.GetPersonID() == personID );
	}

	public int GetApplicantCount()
	{
		return m_Applicants.Count;
	}

	public NewGuildApplicant GetApplicantInfoFromIndex( int index )
	{
		return ( index < 0 || index >= m_Applicants.Count ) ? null : m_Applicants[index];
	}

	public NewGuildApplicant GetApplicantInfoFromPersonID( long personID )
	{
		return m_Applicants.Find( applicant => applicant.GetPersonID() == personID );
	}

	/// <summary>
	/// The guild menu's notice: applicants wait and the player, an officer, can take them in.
	/// </summary>
	public bool showMenuNotice()
	{
		return m_Applicants.Count > 0 && IsOverRank_Officer( NrTSingleton<CUser>.Instance.UID );
	}

	//------------------------------------------------------------------------------------------
	// Push of new posts
	//------------------------------------------------------------------------------------------

	public void SetSendPushTime( long sendPushTime, int sendPushCount )
	{
		m_GuildInfo.sendPushTime = sendPushTime;
		m_GuildInfo.sendPushCount = sendPushCount;
	}

	public long GetSendPushTime()
	{
		return m_GuildInfo.sendPushTime;
	}

	public int GetSendPushCount()
	{
		return m_GuildInfo.sendPushCount;
	}

	//------------------------------------------------------------------------------------------
	// Siege battle
	//------------------------------------------------------------------------------------------

	public void SetSiegeBattleApply( bool isApply )
	{
		m_GuildInfo.byIsSiegeBattleApply = (byte)( isApply ? 1 : 0 );
	}

	public bool IsSiegeBattleApply()
	{
		return m_GuildInfo.byIsSiegeBattleApply == 1;
	}

	public void SetSiegeBattleMemberApply( long personID, bool isApply )
	{
		NewGuildMember member = GetMemberInfoFromPersonID( personID );
		if ( member != null )
		{
			member.SetSiegeBattleApply( isApply );
		}
	}

	public void SetSiegeBattleAllMemberApply( bool isApply )
	{
		foreach ( NewGuildMember member in m_Members )
		{
			member.SetSiegeBattleApply( isApply );
		}
	}

	public void SetDailySiegeBattleScore( int score )
	{
		m_GuildInfo.i32DailySiegeBattleScore = score;
	}

	public int GetDailySiegeBattleScore()
	{
		return m_GuildInfo.i32DailySiegeBattleScore;
	}
}

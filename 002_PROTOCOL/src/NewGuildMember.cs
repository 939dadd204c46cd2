/*
 * Wraps one NEWGUILDMEMBER_INFO and reads or writes its fields through typed accessors. The byte
 * rank is converted to and from the rank enum, the character name passes through
 * TKString.NEWString, and rank text comes from the NewGuildManager singleton.
 */
using GAME;
using PROTOCOL.COMMON;

/// <summary>
/// One member of the player's guild, as the server reports it (NEWGUILDMEMBER_INFO).
/// </summary>
public class NewGuildMember
{
	private NEWGUILDMEMBER_INFO m_Info;

	public NewGuildMember( NEWGUILDMEMBER_INFO info )
	{
		m_Info = info;
	}

	public long GetPersonID()
	{
		return m_Info.i64PersonID;
	}

	public string GetCharName()
	{
		return TKString.NEWString( m_Info.strCharName );
	}

	public NewGuildDefine.eNEWGUILD_MEMBER_RANK GetRank()
	{
		// The stored byte is cast straight to the enum; a value with no matching member stays a
		// plain number.
		return (NewGuildDefine.eNEWGUILD_MEMBER_RANK)m_Info.ui8Rank;
	}

	public void SetRank( NewGuildDefine.eNEWGUILD_MEMBER_RANK rank )
	{
		m_Info.ui8Rank = (byte)rank;
	}

	public string GetRankText()
	{
		return NrTSingleton<NewGuildManager>.Instance.GetRankText( GetRank() );
	}

	public long GetJoinDate()
	{
		return m_Info.i64JoinDate;
	}

	public long GetLoginDate()
	{
		return m_Info.i64LoginDate;
	}

	public short GetChannelID()
	{
		return m_Info.i16ChannelID;
	}

	public int GetContribute()
	{
		return m_Info.i32Contribute;
	}

	public int GetContributeLP()
	{
		return m_Info.contributeLP;
	}

	public void SetSiegeBattleApply( bool isApply )
	{
		// Stored as 1 when applied and 0 when not.
		m_Info.byIsSiegeBattleApply = (byte)( isApply ? 1 : 0 );
	}
}

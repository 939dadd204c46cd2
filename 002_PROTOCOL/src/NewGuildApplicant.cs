using PROTOCOL.COMMON;

/// <summary>
/// One player who asked to join the player's guild (NEWGUILDMEMBER_APPLICANT_INFO).
/// </summary>
public class NewGuildApplicant
{
	private NEWGUILDMEMBER_APPLICANT_INFO m_Info;

	public NewGuildApplicant( NEWGUILDMEMBER_APPLICANT_INFO info )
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
}

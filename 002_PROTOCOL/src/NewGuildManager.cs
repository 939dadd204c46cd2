/// <summary>
/// The player's guild as the game server reports it. GetGuildID is 0 while the player is in no
/// guild; Clear forgets the guild, at logout and before a new guild snapshot.
/// </summary>
public class NewGuildManager : NrTSingleton<NewGuildManager>
{
	private long m_i64GuildID = 0;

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
	}
}

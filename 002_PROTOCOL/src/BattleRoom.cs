/// <summary>
/// The battle on the player's own map (territory defence, quest battles): StartBattle, at the
/// first unit dropped, starts it and its clock; EndBattle ends it.
/// </summary>
public class BattleRoom : NrTSingleton<BattleRoom>
{
	private bool m_bBattleStarted = false;
	private long m_lStartTime = 0;

	private BattleRoom()
	{
	}

	public void StartBattle()
	{
		m_bBattleStarted = true;
		m_lStartTime = PublicMethod.GetTick();
	}

	public bool IsBattleStarted()
	{
		return m_bBattleStarted;
	}

	/// <summary>
	/// The tick StartBattle ran at; 0 before any battle.
	/// </summary>
	public long GetStartTime()
	{
		return m_lStartTime;
	}

	public void EndBattle()
	{
		m_bBattleStarted = false;
	}
}

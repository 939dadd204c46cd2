/// <summary>
/// The call to help the guild in its running guild battle, posted inside the PvP scene and shown
/// once the player is back.
/// </summary>
public class News_PVPGuildBattleHelper : News
{
	string enemyGuildName;

	public News_PVPGuildBattleHelper(string enemyGuildName)
	{
		this.enemyGuildName = enemyGuildName;
	}

	public override bool Show()
	{
		form = NrTSingleton<PVP_GuildBattleManager>.Instance.OpenHelpMsgBox(enemyGuildName);
		return null != form;
	}
}

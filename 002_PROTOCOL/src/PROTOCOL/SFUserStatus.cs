namespace PROTOCOL
{
	/// <summary>
	/// Sizes of the user status lists: the recent-battle list asks about as many names as
	/// GS_RECENT_BATTLE_USERLIST_ONLINE_REQ carries and MainFramework keeps.
	/// </summary>
	public enum SFUserStatus
	{
		NET_MAX_ON_OFF_BATTLELIST_CNT = 10,
	}
}

/// <summary>
/// Message and content ids.
/// </summary>
public class TeldetecMsgID
{
	/// <summary>
	/// Keys of the PvP coming-soon table (TablePvpComingSoon) whose row names the quest that
	/// unlocks a content.
	/// </summary>
	public enum eNdaType
	{
		TYPE_LOCK_SIEGE_BATTLE = 10000,
		TYPE_PVP_OFFICIAL = 10001,
	}
}

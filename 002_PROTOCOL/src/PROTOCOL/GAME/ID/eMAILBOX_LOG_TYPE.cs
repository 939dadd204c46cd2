namespace PROTOCOL.GAME.ID
{
	/// <summary>
	/// Mailbox mail types, read from MailType; they lie inside PROTOCOL.ENUM.MAILBOX_TYPE's All to
	/// PRODUCT_REWARD range that a mail list request asks for.
	/// </summary>
	public enum eMAILBOX_LOG_TYPE
	{
		eMLBT_GUILD_BATTLE_RETURN = 1,
		eMLBT_GIFT_SINGLE,
		eMLBT_RANKING_SINGLE,
		eMLBT_WAR_SINGLE,
		eMLBT_UNION_COIN,
		eMLBT_UNION_SEASON_UP,
		eMLBT_PERSONAL_SEND,
	}
}

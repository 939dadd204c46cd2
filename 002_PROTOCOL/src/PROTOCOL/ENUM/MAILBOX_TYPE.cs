namespace PROTOCOL.ENUM
{
	/// <summary>
	/// Bounds of the MailType range a mail list request asks for; All to PRODUCT_REWARD takes every
	/// PROTOCOL.GAME.ID.eMAILBOX_LOG_TYPE.
	/// </summary>
	public enum MAILBOX_TYPE
	{
		All = 0,
		PRODUCT_REWARD = 8,
	}
}

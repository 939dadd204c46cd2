namespace Teldetec.Framework.Message
{
	/// <summary>
	/// Where the game hands its framework message handler at start
	/// (GameMessage.Private.FacadeHandler). Nothing in the program sends a framework message, so
	/// the handler is not kept.
	/// </summary>
	public static class MsgHandler
	{
		public static void SetMsgHandler( IMsgHandler handler )
		{
		}
	}
}

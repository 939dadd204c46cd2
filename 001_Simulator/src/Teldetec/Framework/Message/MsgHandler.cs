namespace Teldetec.Framework.Message
{
	/// <summary>
	/// Holds the handler that framework messages go to; the game sets its own at start
	/// (GameMessage.Private.FacadeHandler).
	/// </summary>
	public static class MsgHandler
	{
		private static IMsgHandler s_Handler = null;

		public static void SetMsgHandler( IMsgHandler handler )
		{
			s_Handler = handler;
		}
	}
}

namespace PROTOCOL.GAME
{
	public class GS_RELOGIN_ACK
	{
		public int Result;
	}
}

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_SEND_PUSH_REQ
	{
	}
}

/*
 * A result code and a prisoner number, both int.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUICKMAKEPRISONER_ACK
	{
		public int Result;
		public int i32PrisonerNum;
	}
}

/*
 * Returns result, kind, byte step and gold, cash and exploit amounts.
 */
namespace PROTOCOL.GAME
{
	public class GS_DAY_ACHIEVEMENT_COMPLETE_ACK
	{
		public int Result;
		public int Kind;
		public byte Step;
		public int Gold;
		public int Cash;
		public int Exploit;
	}
}

/*
 * Five ints in the same layout as GS_PVP_GENERAL_BUY_ACK: Exploit, Cash, Kind, Level, Exp.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_REINFORCEMENT_SET_ACK
	{
		public int Exploit;
		public int Cash;
		public int Kind;
		public int Level;
		public int Exp;
	}
}

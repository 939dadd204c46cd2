/*
 * A result, a kind and a byte step, together with rice, tree, exp, level and cash.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ACHIEVEMENT_COMPLETE_ACK
	{
		public int Result;
		public int Kind;
		public byte Step;
		public int Rice;
		public int Tree;
		public int Exp;
		public int Level;
		public int Cash;
	}
}

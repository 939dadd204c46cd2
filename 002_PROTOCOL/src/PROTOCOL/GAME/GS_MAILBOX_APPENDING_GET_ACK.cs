/*
 * A Result together with cash, rice, tree, item, exploit and unit amounts, all ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_APPENDING_GET_ACK
	{
		public int Result;
		public int Cash;
		public int Rice;
		public int ItemKind;
		public int ItemLevel;
		public int ItemNum;
		public int i32Exploit;
		public int Tree;
		public int UnitKind;
		public int UnitNum;
	}
}

/*
 * Returns result, building index, command type, prisoner flag and the iron, rice, stone and tree
 * amounts.
 */
namespace PROTOCOL.GAME
{
	public class GS_COMMAND_CANCEL_ACK
	{
		public int Result;
		public long BIDX;
		public GameDef.eCOMMAND_TYPE CommandType;
		public int IsPrisoner;
		public int Iron;
		public int Rice;
		public int Stone;
		public int Tree;
	}
}

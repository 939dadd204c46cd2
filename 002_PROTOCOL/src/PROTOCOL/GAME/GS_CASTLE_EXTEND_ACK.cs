/*
 * Returns a result, castle gate indices and cells in three arrays of declared length 10 left null
 * until assigned, a short castle index and a tree total.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_ACK
	{
		public int Result;
		[Length(10)]
		public int[] CASTLEGATE_BIDX;
		[Length(10)]
		public short[] CASTLEGATE_CELLX;
		[Length(10)]
		public short[] CASTLEGATE_CELLY;
		public short CASTLEIDX;
		public int TotalTreeCnt;
	}
}

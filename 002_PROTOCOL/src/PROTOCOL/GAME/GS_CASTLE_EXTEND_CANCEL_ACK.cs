/*
 * Returns result, castle index and three arrays of declared length 250, left null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_CANCEL_ACK
	{
		public int Result;
		public short CastleIDX;
		[Length(250)]
		public long[] BIDX;
		[Length(250)]
		public short[] CellX;
		[Length(250)]
		public short[] CellY;
	}
}

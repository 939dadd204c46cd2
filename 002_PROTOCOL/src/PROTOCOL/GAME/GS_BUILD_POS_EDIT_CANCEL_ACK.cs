/*
 * Returns a result and four arrays of declared length 250: int BIDX, short CellX and CellY, and
 * int SubKind, all null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_BUILD_POS_EDIT_CANCEL_ACK
	{
		public int Result;
		[Length(250)]
		public int[] BIDX;
		[Length(250)]
		public short[] CellX;
		[Length(250)]
		public short[] CellY;
		[Length(250)]
		public int[] SubKind;
	}
}

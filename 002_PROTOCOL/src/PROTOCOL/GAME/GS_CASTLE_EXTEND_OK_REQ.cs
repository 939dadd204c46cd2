/*
 * Sends a short castle index and four arrays preallocated to 250 zeroed entries, the same layout
 * as the position edit request.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_OK_REQ
	{
		public short CastleIDX;
		[Length(250)]
		public long[] BIDX = new long[250];
		[Length(250)]
		public short[] CellX = new short[250];
		[Length(250)]
		public short[] CellY = new short[250];
		[Length(250)]
		public int[] Subkind = new int[250];
	}
}

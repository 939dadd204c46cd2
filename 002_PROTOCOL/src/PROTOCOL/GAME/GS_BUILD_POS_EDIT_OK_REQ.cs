using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_BUILD_POS_EDIT_OK_REQ
	{
		public short CastleIDX;
		[Length(10)]
		public long[] BIDX = new long[10];
		[Length(10)]
		public short[] CellX = new short[10];
		[Length(10)]
		public short[] CellY = new short[10];
		[Length(10)]
		public int[] Subkind = new int[10];
	}
}

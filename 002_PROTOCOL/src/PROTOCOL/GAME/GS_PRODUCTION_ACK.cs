/*
 * A result, a building index, the produced item kind and count, and the collect values.
 */
namespace PROTOCOL.GAME
{
	public class GS_PRODUCTION_ACK
	{
		public int Result;
		public long BIDX;
		public int ProduceItemKind;
		public int ProduceItemNum;
		public int TotalResourceCnt;
		public int AddCoolect;
		public long LastCoolect;
	}
}

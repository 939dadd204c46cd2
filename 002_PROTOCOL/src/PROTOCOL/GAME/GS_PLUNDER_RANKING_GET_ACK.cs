/*
 * An int total count and a byte byChangeCheck value.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RANKING_GET_ACK
	{
		public int i32TotalCnt;
		public byte byChangeCheck;
	}
}

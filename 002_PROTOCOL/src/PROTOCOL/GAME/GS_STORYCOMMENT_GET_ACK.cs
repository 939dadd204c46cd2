/*
 * Holds two single bytes, CanLike and Cnt, so Cnt cannot exceed 255.
 */
namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_GET_ACK
	{
		public byte CanLike;
		public byte Cnt;
	}
}

namespace PROTOCOL.GAME
{
	public class GS_STORYCOMMENT_GET_ACK
	{
		public int CanLike;
		public byte Cnt;
	}
}

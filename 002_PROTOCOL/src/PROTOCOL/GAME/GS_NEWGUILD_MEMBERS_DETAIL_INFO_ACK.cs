/*
 * Carries one int Num, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK
	{
		public int Num;
	}
}

/*
 * A long person ID and i8NewRank, which is a byte here and so ranges from 0 to 255.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_CHANGE_RANK_REQ
	{
		public long i64PersonID_ChangeRank;
		public byte i8NewRank;
	}
}

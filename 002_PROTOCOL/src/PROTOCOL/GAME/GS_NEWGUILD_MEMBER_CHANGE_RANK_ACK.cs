/*
 * A result, the person whose rank changes and the new rank, plus a swapped person and that
 * person's rank.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_CHANGE_RANK_ACK
	{
		public int i32Result;
		public long i64PersonID_ChangeRank;
		public sbyte i8NewRank;
		public long i64PersonID_Swap;
		public byte ui8MemberRank_Swap;
	}
}

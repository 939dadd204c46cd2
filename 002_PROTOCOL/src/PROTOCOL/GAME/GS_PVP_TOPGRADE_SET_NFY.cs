/*
 * A UID, grade, grade group and a one-byte flag, byIsUpGrade.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TOPGRADE_SET_NFY
	{
		public long i64UID;
		public int i32Grade;
		public int i32GradeGroup;
		public byte byIsUpGrade;
	}
}

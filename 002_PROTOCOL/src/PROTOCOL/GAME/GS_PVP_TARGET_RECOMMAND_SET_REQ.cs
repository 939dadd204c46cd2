/*
 * A target UID and a one-byte recommend type.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TARGET_RECOMMAND_SET_REQ
	{
		public long i64TargetUID;
		public byte byRecommandType;
	}
}

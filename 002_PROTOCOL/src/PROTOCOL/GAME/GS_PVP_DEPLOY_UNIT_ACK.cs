/*
 * Holds one unit placement: server frame, owner UID, unit kind, and float X and Y.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_DEPLOY_UNIT_ACK
	{
		public int i32SrvFrame;
		public long i64OwnerUID;
		public int i32UnitKind;
		public float fX;
		public float fY;
	}
}

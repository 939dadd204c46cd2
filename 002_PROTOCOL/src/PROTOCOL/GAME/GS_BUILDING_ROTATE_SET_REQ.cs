/*
 * Pairs a long BIDX with a float Angle.
 */
namespace PROTOCOL.GAME
{
	public class GS_BUILDING_ROTATE_SET_REQ
	{
		public long BIDX;
		public float Angle;
	}
}

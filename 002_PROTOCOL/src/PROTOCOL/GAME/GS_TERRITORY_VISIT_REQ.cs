/*
 * Holds a single long visitUserID.
 */
namespace PROTOCOL.GAME
{
	public class GS_TERRITORY_VISIT_REQ
	{
		public long visitUserID;
	}
}

/*
 * Holds a result code and a unit kind.
 */
namespace PROTOCOL.GAME
{
	public class GS_UNIT_DEPLOY_ACK
	{
		public int Result;
		public int UnitKind;
	}
}

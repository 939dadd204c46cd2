/*
 * Holds a mail id, subtract type and amount, and a general kind.
 */
namespace PROTOCOL.GAME
{
	public class GS_TIMESUBTRACT_GENERALTREAT_REQ
	{
		public long mailID;
		public int timeSubtractType;
		public int timeSubtract;
		public int generalKind;
	}
}

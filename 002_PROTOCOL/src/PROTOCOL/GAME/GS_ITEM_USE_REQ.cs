/*
 * A long UID, two int item values and a bool use_suppported flag.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_USE_REQ
	{
		public long UID;
		public int ItemKind;
		public bool use_suppported;
		public int ItemLevel;
	}
}

/*
 * Pairs a general kind with a cash amount.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_REQ
	{
		public int generalkind;
		public int cash;
	}
}

/*
 * Carries one short i16SSNID, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PATCH_END_REQ
	{
		public short i16SSNID;
	}
}

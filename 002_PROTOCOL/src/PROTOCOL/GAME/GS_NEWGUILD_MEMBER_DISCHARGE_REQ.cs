/*
 * Carries one long i64DischargePersonID, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_DISCHARGE_REQ
	{
		public long i64DischargePersonID;
	}
}

/*
 * Declares no fields, so an instance carries no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_APPLICANT_COUNT_GET_ACK
	{
	}
}

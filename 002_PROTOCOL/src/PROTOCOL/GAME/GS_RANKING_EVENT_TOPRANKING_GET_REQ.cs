/*
 * Has no fields, so the message type alone is its whole content.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_TOPRANKING_GET_REQ
	{
	}
}

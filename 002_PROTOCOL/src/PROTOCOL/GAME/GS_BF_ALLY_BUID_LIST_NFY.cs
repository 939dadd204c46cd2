/*
 * Has no fields; an instance carries no data of its own.
 */
namespace PROTOCOL.GAME
{
	public class GS_BF_ALLY_BUID_LIST_NFY
	{
	}
}

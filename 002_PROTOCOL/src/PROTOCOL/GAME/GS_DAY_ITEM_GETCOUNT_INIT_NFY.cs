/*
 * Has no fields; an instance carries no data of its own.
 */
namespace PROTOCOL.GAME
{
	public class GS_DAY_ITEM_GETCOUNT_INIT_NFY
	{
	}
}

/*
 * Has no fields; an instance carries no data of its own.
 */
namespace PROTOCOL.GAME
{
	public class GS_DAY_ACHIEVEMENT_INIT_NFY
	{
	}
}

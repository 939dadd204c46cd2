/*
 * Holds a single int VipExp.
 */
namespace PROTOCOL.GAME
{
	public class GS_VIP_EXP_NFY
	{
		public int VipExp;
	}
}

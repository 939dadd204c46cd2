/*
 * An int grade and a byte promotion flag.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_GRADE_UPDATE_NFY
	{
		public int i32Grade;
		public byte byIsPromotion;
	}
}

/*
 * Carries a grade and its grade group as two ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GRADEGROUP_SET_NFY
	{
		public int grade;
		public int gradegroup;
	}
}

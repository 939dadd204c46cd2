/*
 * An int Level and an int Exp, both zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_LEVELUP_NFY
	{
		public int Level;
		public int Exp;
	}
}

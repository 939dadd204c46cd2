/*
 * Holds a bool array tagged Length(10).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_USER_ACTION_FLAG_NFY
	{
		[Length(10)]
		public bool[] bFlag;
	}
}

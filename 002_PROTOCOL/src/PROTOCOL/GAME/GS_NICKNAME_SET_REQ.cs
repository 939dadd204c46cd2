/*
 * Carries only a NickName char array of Length(21), which is null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NICKNAME_SET_REQ
	{
		[Length(21)]
		public char[] NickName;
	}
}

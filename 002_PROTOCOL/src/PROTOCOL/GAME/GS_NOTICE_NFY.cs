/*
 * A notice text of Length(201), an int output_mode, two bool flags, a long time and a closeUIName
 * array of Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NOTICE_NFY
	{
		[Length(201)]
		public char[] Notice;
		public int output_mode;
		public bool dontInsertChatWindow;
		public long i64Time;
		public bool closeLoadingSpin;
		[Length(21)]
		public char[] closeUIName;
	}
}

/*
 * Returns a prisoner count, three steal_item arrays of declared length 3, horses gained and two
 * bool message flags.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_BUILD_DESTROY_ACK
	{
		public int Prisoner;
		/// <summary>
		/// Left null here, like the two arrays after it, until assigned.
		/// </summary>
		[Length(3)]
		public int[] steal_item_kind;
		[Length(3)]
		public int[] steal_item_level;
		[Length(3)]
		public int[] steal_item_num;
		public int horse_getted;
		public bool no_prisoncamp_message;
		public bool no_horsehouse_message;
	}
}

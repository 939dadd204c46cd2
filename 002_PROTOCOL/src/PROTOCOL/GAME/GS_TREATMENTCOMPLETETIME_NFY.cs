/*
 * Holds two int arrays, each tagged Length(10), for general kinds and treatment completion
 * seconds.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_TREATMENTCOMPLETETIME_NFY
	{
		[Length(10)]
		public int[] GeneralKind;
		[Length(10)]
		public int[] TreatmentCompleteSec;
	}
}

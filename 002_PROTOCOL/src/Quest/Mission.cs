/*
 * Abstract mission rule: ParseData turns two table strings into the ints on QuestMissionData,
 * CountData maps an event to an increment, Verify tests the tally, and Comment renders text.
 */
using BaseTable;
using ValtaNix;
using UnityEngine;

namespace Quest
{
	public abstract class Mission
	{
		protected string TextKey = string.Empty;
		
		protected Mission( string text )
		{
			TextKey = text;
		}

		public abstract void ParseData( string param1, out int out_param1, string param2, out int out_param2 );
		public abstract int CountData( QuestMissionData data, params int[] param );
		public abstract bool Verify( QuestMissionData data, int count );
		public abstract string Comment( QuestMissionData data, int count );
	}
}

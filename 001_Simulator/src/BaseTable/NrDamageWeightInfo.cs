/*
 * Reads one kind's damage weights against other kinds and answers with 1.0 for any kind that has
 * no weight.
 */
using System.Collections.Generic;

namespace BaseTable
{
	public class NrDamageWeightInfo : ValtaNix.ISetRow
	{
		public int kind = 0;
		public Dictionary<int, float> info = new Dictionary<int, float>();

		public NrDamageWeightInfo()
		{
		}
		#region ISetRow members
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int i = 0;
			float fWeight = 0.0f;
			int iKind = 0;
			row.GetColumn(i++, out kind);
			// Column 1 is skipped. From column 2 on, the columns come in kind and weight pairs
			// until ColumnCount.
			i++;
			
			while( i < row.ColumnCount )
			{
				row.GetColumn(i++, out iKind);
				row.GetColumn(i++, out fWeight);
				SetWeight( iKind, fWeight );
			}		
		}
		#endregion

		void SetWeight( int kind, float weight )
		{
			// A negative kind is ignored, and when a kind repeats, its later weight replaces the
			// earlier one.
			if( kind < 0 )
				return;

			if (!info.ContainsKey(kind))
			{
				info.Add(kind, weight);
			}
			else
			{
				info[kind] = weight;
			}
		}

		public float GetWeight( int kind )
		{
			if( !info.ContainsKey(kind) )
				return 1.0f;

			return info[kind];
		}
	}
}

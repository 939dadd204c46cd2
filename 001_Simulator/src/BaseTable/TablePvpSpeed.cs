/*
 * Loads per-unit PvP time stats into a singleton dictionary keyed by unitKind, along with three
 * shared values. UserParse reads the first row of the [CommonValue] section into the static rts_
 * fields. It then builds one row object per [Table] row through ctor and passes each to table.Add.
 * The static values belong to the class, not to the dictionary, so Release leaves them as they
 * are.
 */
using System.Collections.Generic;

using UnityEngine;
using ValtaNix;
using BaseTable;

namespace BaseTable
{
	//--------------------------------------------------------------------------------

	public class TablePvpTimeStat : NrTSingleton<TablePvpTimeStat>, ITable
	{
		//------------------------------------------------------------------------
		public static float rts_elapsedTime;
		public static float rts_intervalTime;
		public static int rts_notify;

		/// <summary>
		/// Add throws on a duplicate unitKind, because Dictionary.Add does not overwrite.
		/// </summary>
		Dictionary<int, NrPvpTimeStat> rts_table = new Dictionary<int, NrPvpTimeStat>();

		TablePvpTimeStat() { }

		
		/// <summary>
		/// The two sections are optional and independent, and a missing one is simply skipped. The
		/// method returns true either way. Rows go to the table argument, which need not be this
		/// singleton instance.
		/// </summary>
		public static bool UserParse(NDataReader dr, ITable table, NDataGenericLoader.DataCtor ctor)
		{
		

			if (dr.BeginSection("[CommonValue]"))
			{
				NDataReader.Row row = dr.GetCurrentRow();

				row.GetColumn(0, out rts_elapsedTime);
				row.GetColumn(1, out rts_intervalTime);
				row.GetColumn(2, out rts_notify);
			}

			if (dr.BeginSection("[Table]"))
			{
				foreach (NDataReader.Row row in dr)
				{
					ISetRow Irow = ctor.Invoke();

					Irow.SetData(row);

					table.Add(Irow);
				}
			}

			return true;
		}

		public bool Initialize()
		{
			return true;
		}

		public void Release()
		{
			// Clears only the rows. rts_elapsedTime, rts_intervalTime and rts_notify keep their
			// last parsed values.
			rts_table.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrPvpTimeStat info = isr as NrPvpTimeStat;

			if (info != null)
			{
				Add(info.unitKind, info);
			}
			else
			{
				MPLOG.LogError("NrPvpTimeStat cast error!");
			}
		}
		public void Add(int kind, NrPvpTimeStat info)
		{
			rts_table.Add(kind, info);
		}

		/// <summary>
		/// Returns null for an unknown kind, so callers must check before using the result.
		/// </summary>
		public NrPvpTimeStat Get(int kind)
		{
			if (rts_table.ContainsKey(kind))
			{
				return rts_table[kind];
			}
			else
			{
				return null;
			}
			
		}
   };
};

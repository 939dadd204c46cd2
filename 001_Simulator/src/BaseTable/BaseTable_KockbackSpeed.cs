/*
 * Loads knockback distance and speed per kind into a dictionary, and answers lookups through a
 * bool-returning Get with ref outputs.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;

	public class NrKnockbackSpeedInfo : ValtaNix.ISetRow
	{
		public int kind;
		public float distance;
		public float speed;

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			string s = string.Empty;

			row.GetColumn(0, out kind);
			// Column 1 is read into a local and discarded; distance and speed come from columns 2
			// and 3.
			row.GetColumn(1, out s);
			row.GetColumn(2, out distance);
			row.GetColumn(3, out speed);
		}
	}

	public class TableKnockbackSpeed : NrTSingleton<TableKnockbackSpeed>, ValtaNix.ITable
	{
		public Dictionary<int, NrKnockbackSpeedInfo> KnockbackSpeedTable = new Dictionary<int, NrKnockbackSpeedInfo>();

		private TableKnockbackSpeed() { }

		public bool Initialize()
		{
			return true;
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrKnockbackSpeedInfo info = (isr as NrKnockbackSpeedInfo);
			if (info != null)
			{
				Add(info.kind, info);
			}
			else
			{
				MPLOG.LogError("NrBattlePriorityInfo cast error!");
			}
		}

		public void Add(int kind, NrKnockbackSpeedInfo info)
		{
			// Throws on a repeated kind, since Dictionary.Add does.
			KnockbackSpeedTable.Add(kind, info);
		}

		public bool Get(int kind, ref float distance, ref float speed)
		{
			if (!KnockbackSpeedTable.ContainsKey(kind))
			{
				// On a miss the ref arguments keep whatever values the caller passed in.
				return false;
			}

			distance = KnockbackSpeedTable[kind].distance;
			speed = KnockbackSpeedTable[kind].speed;

			return true;
		}
	}
}

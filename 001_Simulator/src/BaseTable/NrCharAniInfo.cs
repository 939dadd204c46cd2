/*
 * Loads each unit kind's animation names and durations from one data row, and TableCharAniInfo
 * keeps one row per unit kind.
 */
using System.Collections.Generic;

namespace BaseTable
{
	public class NrCharAniInfo : ValtaNix.ISetRow
	{
		public int unitkind;
		public string unitName;
		public string controller;
		private int ANI_COUNT = 20;
		
		private Dictionary<string, float> aniDataList = new Dictionary<string, float>();

		public NrCharAniInfo()
		{
		}
		#region ISetRow members

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			row.GetColumn(0, out unitkind);
			row.GetColumn(1, out unitName);
			row.GetColumn(2, out controller);
			
			string aniName = string.Empty;
			float aniTime = 0;
	
			// Animation pairs start at column 3: the name is at 3+2i and the time at 4+2i, for at
			// most 20 pairs. Reading stops at the first empty name or the literal "(null)". A name
			// repeated within one row throws on Dictionary.Add.
			for(int i=0;i<ANI_COUNT;i++)
			{
				row.GetColumn(3+(i*2), out aniName);
				if(aniName == string.Empty)
					break;

				if(aniName == "(null)")
					break;

				row.GetColumn(4+(i*2), out aniTime);
				aniDataList.Add(aniName, aniTime);
			}			
		}

		public bool IsAnimation(string aniName)
		{
			// Counts an animation only when it is listed with a time other than 0; a listed time
			// of 0.0 reads as absent.
			if (aniDataList.ContainsKey(aniName))
			{
				if (aniDataList[aniName] == 0.0f)
				{
					return false;
				}
				else
				{
					return true;
				}
			}

			return false;
		}

		public float AniTime(string aniName)
		{
			if(aniDataList.ContainsKey(aniName))
				return aniDataList[aniName];
				
			// An unlisted animation gets a time of 1.
			return 1;
		}

		#endregion
	}

	public class TableCharAniInfo : NrTSingleton<TableCharAniInfo>, ValtaNix.ITable
	{
		private Dictionary<int, NrCharAniInfo> TableCharAniInfoList = new Dictionary<int, NrCharAniInfo>();
		TableCharAniInfo()
		{
		}

		#region ValtaNix.ITable members
		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// Returns null for a unit kind that was never loaded.
		/// </summary>
		public NrCharAniInfo Get(int unitkind)
		{
			if (!TableCharAniInfoList.ContainsKey(unitkind))
			{
				return null;
			}
			return TableCharAniInfoList[unitkind];
		}

		public void Release()
		{
			TableCharAniInfoList.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrCharAniInfo info = isr as NrCharAniInfo;

			if (info != null)
			{
				Add(info.unitkind, info);
			}
			else
			{
				MPLOG.LogError("NrPvpTech cast error!");
			}
		}
		#endregion
		public void Add(int unitkind, NrCharAniInfo info)
		{
			// A later row with the same unit kind replaces the earlier one.
			if (!TableCharAniInfoList.ContainsKey(unitkind))
			{
				TableCharAniInfoList.Add(unitkind, info);
			}
			else
			{
				TableCharAniInfoList[unitkind] = info;
			}
		}
	}
}

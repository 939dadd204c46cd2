/*
 * Loads hit presentation and tuning rows into a dictionary keyed by hit code. Besides effect,
 * bullet and sound names, each row carries a free-form parameter string that SetData breaks into
 * named float values. GetHitCodeToUnitKind chains two tables: it reads a unit's hit code from
 * TableUnitInfo and then looks that code up here.
 */
namespace BaseTable
{
	using System;
	using System.Collections.Generic;
	using ValtaNix;
	using UnityEngine;

	public class NrHitInfo : ValtaNix.ISetRow
	{
		public int hitCode;
		public string explain = string.Empty;
		public string attackEffectName = string.Empty;
		public int buildingHitEffect;
		public string bulletPrefName = string.Empty;
		public string bulletPathName = string.Empty;
		public string hitEffectName = string.Empty;
		public string attackSoundName = string.Empty;
		public int attackSoundCount;
		public string hitSoundName = string.Empty;
		public int hitSoundCount;
		public float bulletSpeed;
		public string bulletType = string.Empty;
		
		public Dictionary<string, float> hitParam = new Dictionary<string, float>();

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int arrayRowIndex = 0;
			// Columns are read in fixed order, so the data's column layout must match this
			// sequence; the parameter string is the fourteenth column.
			row.GetColumn(arrayRowIndex++, out hitCode);
			row.GetColumn(arrayRowIndex++, out explain);
			row.GetColumn(arrayRowIndex++, out attackEffectName);
			row.GetColumn(arrayRowIndex++, out buildingHitEffect);
			row.GetColumn(arrayRowIndex++, out bulletPrefName);
			row.GetColumn(arrayRowIndex++, out bulletPathName);
			row.GetColumn(arrayRowIndex++, out hitEffectName);
			row.GetColumn(arrayRowIndex++, out attackSoundName);
			row.GetColumn(arrayRowIndex++, out attackSoundCount);
			row.GetColumn(arrayRowIndex++, out hitSoundName);
			row.GetColumn(arrayRowIndex++, out hitSoundCount);
			row.GetColumn(arrayRowIndex++, out bulletSpeed);
			row.GetColumn(arrayRowIndex++, out bulletType);
			string hitParamString;
			
			row.GetColumn(arrayRowIndex++, out hitParamString);

			// Pairs are separated by '/', and a name is separated from its value by '-'; for
			// example "range-1.5/angle-30" yields range 1.5 and angle 30. A piece without exactly
			// one '-' is skipped, which also drops a negative value such as "x--1". Values are
			// parsed with the invariant culture, so the decimal mark is always '.'.
			string[] splits = hitParamString.Split('/');
			string[] currSplit;
			for (int i = 0; i < splits.Length; ++i)
			{
				currSplit = splits[i].Split('-');
				if (currSplit.Length == 2)
				{
					// A repeated name throws.
					hitParam.Add(currSplit[0], float.Parse(currSplit[1], System.Globalization.CultureInfo.InvariantCulture));
				}
			}
		}
	}

	public class TableHitInfo : NrTSingleton<TableHitInfo>, ValtaNix.ITable
	{
		public Dictionary<int, NrHitInfo> hitDic = new Dictionary<int, NrHitInfo>();
		private TableHitInfo() { }

		public bool Initialize()
		{
			return true;
		}

		public void Release()
		{
			hitDic.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrHitInfo drd = (isr as NrHitInfo);
			if (drd != null)
			{
				Add(drd.hitCode, drd);
			}
			else
			{
				MPLOG.LogError("NrHitInfocast error!");
			}
		}

		public void Add(int hitCode, NrHitInfo info)
		{
			// Dictionary.Add throws on a repeated hit code, so each code may appear only once in
			// the loaded data.
			hitDic.Add(hitCode, info);
		}

		public int GetCount()
		{
			return hitDic.Count;
		}

		public NrHitInfo Get(int hitCode)
		{
			// An unknown code returns null, so callers must check the result.
			if (!hitDic.ContainsKey(hitCode))
			{
				return null;
			}

			return hitDic[hitCode];
		}

		public NrHitInfo GetHitCodeToUnitKind(int unitKind, NrUnitInfoType type)
		{
			// Returns null when the unit kind is unknown for this type, and also when the unit's
			// hit code has no row here.
			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, type);
			if (unitInfo == null)
			{
				return null;
			}

			return Get(unitInfo.HitCode);
		}
	}
}

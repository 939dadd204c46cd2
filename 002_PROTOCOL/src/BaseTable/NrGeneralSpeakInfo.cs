/*
 * Holds per-kind speech text keys read from a data row, plus a singleton table that stores them by
 * GeneralKind. The table's Add(ISetRow) casts the row and files it under its GeneralKind, keeping
 * the first row for a kind and ignoring later ones. Get returns null for a kind that was never
 * added.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

namespace BaseTable
{
	public class NrGeneralSpeakInfo : ISetRow
	{
		public int GeneralKind;
        public string GeneralName = string.Empty;
        public string NoTargetTextKey = string.Empty;
        public string CoolTimeTextKey = string.Empty;
        public string CallTextKey = string.Empty;
        public string SuccessTextKey = string.Empty;
		
		public NrGeneralSpeakInfo()
		{
			
		}
		
		/// <summary>
		/// Columns are addressed by absolute index, so the data file's order must run from 0
		/// GeneralKind through 5 SuccessTextKey.
		/// </summary>
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			row.GetColumn(0, out this.GeneralKind);
            row.GetColumn(1, out this.GeneralName);
            row.GetColumn(2, out this.NoTargetTextKey);
            row.GetColumn(3, out this.CoolTimeTextKey);
            row.GetColumn(4, out this.CallTextKey);
            row.GetColumn(5, out this.SuccessTextKey);
		}
	}
	
	public class TableGeneralSpeak : NrTSingleton<TableGeneralSpeak>, ITable
	{
		public Dictionary<int, NrGeneralSpeakInfo> TableGeneralSpeakList = new Dictionary<int, NrGeneralSpeakInfo>();
		
		TableGeneralSpeak() 
		{
		
		}

		public bool Initialize()
		{
			return true;
		}

		public int GetCount()
		{
			return this.TableGeneralSpeakList.Count;
		}
		
		public void Add(ISetRow isr)
		{
			NrGeneralSpeakInfo data = isr as NrGeneralSpeakInfo;
			if (data != null)
			{
				Add(data.GeneralKind, data);
			}
			else
			{
				Debug.LogError("NrQuestTutorialInfo cast error!");
			}
		}
		
		public void Add(int kind, NrGeneralSpeakInfo info)
		{
			if (this.TableGeneralSpeakList.ContainsKey(kind) == false)
			{
				this.TableGeneralSpeakList.Add(kind, info);
			}
		}
		
		public NrGeneralSpeakInfo Get(int level)
		{
			if (this.TableGeneralSpeakList.ContainsKey(level) == false)
            {
                return null;
            }
            return this.TableGeneralSpeakList[level];
		}
	}
}

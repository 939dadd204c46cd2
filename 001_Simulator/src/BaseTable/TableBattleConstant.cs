/*
 * Holds named float constants read from a two-column data table, keyed by the string in the first
 * column. Rows arrive through Add, which accepts only NrBattleConstant rows and logs an error for
 * anything else, and Get returns null for an unknown key.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BaseTable {

	public class NrBattleConstant : ValtaNix.ISetRow
	{
		public string Key;
		public float Value;
		
		public void SetData( ValtaNix.NDataReader.Row row )
		{
			int i = 0;
			row.GetColumn(i++, out Key);
			row.GetColumn(i++, out Value);
		}
	}
	
	public class TableBattleConstant : NrTSingleton<TableBattleConstant>, ValtaNix.ITable
	{
		public Dictionary<string, NrBattleConstant> BattleConstantList = new Dictionary<string, NrBattleConstant>();
		
		TableBattleConstant() { }
		
		public bool Initialize()
		{
			return true;
		}
		
		public void Add (ValtaNix.ISetRow isr)
		{
			NrBattleConstant info = isr as NrBattleConstant;
			if (info != null)
			{
				Add(info.Key, info);
			}
			else
			{
                MPLOG.LogError("NrBattleConstant cast error!");
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a key that is already present, so each key may appear only once
		/// in the table.
		/// </summary>
		public void Add ( string strKey, NrBattleConstant info )
		{
			BattleConstantList.Add (strKey, info);
		}
		
		public NrBattleConstant Get( string strKey )
		{
			if (BattleConstantList.ContainsKey (strKey) == false)
				return null;

			return BattleConstantList [strKey];
		}

		/// <summary>
		/// Returns the live dictionary, so any change made through it is also seen by Get.
		/// </summary>
		public Dictionary<string, NrBattleConstant> GetDictionary() { return BattleConstantList; }
	}
}

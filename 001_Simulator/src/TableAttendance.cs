/*
 * Reads attendance reward rows and groups them by type, so a reward can be looked up by type and
 * attendance count. Rows reach the table either through Add or through CommonParse, which reads
 * every row of a reader's "[Table]" section; both paths end in AddInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

public class NrAttendanceInfo : ValtaNix.ISetRow
	{
		public int type;
		public int palace_lv;
		public int attendance_count;
		public long reward_gold;
		public long reward_cash;
		public int reward_item_kind;
		public int reward_item_num;
		public int reward_item_level;
		public int reward_exploit;
		
		/// <summary>
		/// Column 3 is skipped, so the reward columns start at column 4.
		/// </summary>
		public void SetData( ValtaNix.NDataReader.Row row )
		{
			int i = 0;
			row.GetColumn(i++, out type);
			row.GetColumn(i++, out palace_lv);
			row.GetColumn(i++, out attendance_count);
			i++;
			row.GetColumn(i++, out reward_gold);
			row.GetColumn(i++, out reward_cash);
			row.GetColumn(i++, out reward_item_kind);
			row.GetColumn(i++, out reward_item_num);
			row.GetColumn(i++, out reward_item_level);
			row.GetColumn(i++, out reward_exploit);
		}
	}


/// <summary>
/// TableAttendance 설정.
/// </summary>
public class TableAttendance : NrTSingleton<TableAttendance>, ValtaNix.ITable
{
	Dictionary<int, List<NrAttendanceInfo>> list = new Dictionary<int, List<NrAttendanceInfo>>();

	TableAttendance()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Add (ValtaNix.ISetRow isr)
	{
		NrAttendanceInfo info = isr as NrAttendanceInfo;
		if (info != null)
		{
			AddInfo (info);
		}
		else
		{
			Debug.LogError ("NrAttendanceInfo cast error!");
		}
	}

	/// <summary>
	/// Does nothing when the "[Table]" section can't be opened. Otherwise each row is parsed and
	/// added, and the number of rows added is logged.
	/// </summary>
	private void CommonParse ( ValtaNix.NDataReader dr)
	{
		if ( ! dr.BeginSection ( "[Table]" ))
		{
			return;
		}
		int count = 0;
		foreach (var row in dr)
		{
			NrAttendanceInfo info = new NrAttendanceInfo();
			info.SetData(row);
			AddInfo( info );
			++count;
		}
		
		NDebug.Log( "NrAttendanceInfo Count = {0}", count );
	}

	public void LoadTXT (string filepath)
	{
	}

	/// <summary>
	/// Rows that share a type are kept in one list in load order.
	/// </summary>
	public void AddInfo( NrAttendanceInfo info )
	{
		if (list.ContainsKey (info.type) == false)
		{
			list.Add (info.type, new List<NrAttendanceInfo>());
		}
		list[info.type].Add (info);
	}

	/// <summary>
	/// Returns the first row of this type whose attendance_count matches exactly, or null when the
	/// type is unknown or no row matches.
	/// </summary>
	public NrAttendanceInfo Get(int type, int attendance_count)
	{
		if (list.ContainsKey (type) == false)
		{
			return null;
		}

		for (int i = 0; i < list[type].Count; ++i)
		{
			if (list[type][i].attendance_count == attendance_count)
			{
				return list[type][i];
			}
		}

		return null;
	}
}

/*
 * Stores, for each source kind, a priority number per target kind, in three separate tables:
 * siege, RTS, and every other battle type. The infoType field decides which table the table
 * property reads and writes, so loading through Add and lookups through GetPriorityInfo both act
 * on whichever type was set last. SetInfoType must therefore be called before each table's rows
 * are loaded. Lookups switch infoType themselves from the battle room type they are given, and a
 * kind with no entry gets priority 1000.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BaseTable
{
	public class NrBattlePriorityInfo : ValtaNix.ISetRow
	{
		public int kind;
		public Dictionary<int, int> info = new Dictionary<int, int>();
		
		/// <summary>
		/// Column 0 is the source kind and column 1 is skipped; the rest are read as target
		/// kind/priority pairs up to ColumnCount. Columns 10, x, 3, 1, 5, 2 give kind 10 with
		/// priorities {3:1, 5:2}.
		/// </summary>
		public void SetData( ValtaNix.NDataReader.Row row )
		{
			int i = 0;
			int nKind = 0;
			int priorityNumber = 0;
			
			row.GetColumn(i++, out kind);
			++i;
			while( i < row.ColumnCount )
			{
				row.GetColumn(i++, out nKind);
				row.GetColumn(i++, out priorityNumber);
				
				SetPriority( nKind, priorityNumber );
			}			
		}
		
		/// <summary>
		/// A negative target kind is ignored, and if a kind repeats within a row the later priority
		/// wins.
		/// </summary>
		private void SetPriority(int kind, int priority)
		{
			if(kind < 0) 
				return;
			
			if( ! info.ContainsKey( kind ) )
			{
				info.Add( kind, priority );
				return;
			}
			else
			{
				info[kind] = priority;
			}
		}
		
		/// <summary>
		/// A target kind missing from this row gets 1000, the same default that
		/// TableBattlePriority.GetPriority uses for an unknown source kind.
		/// </summary>
		public int GetPriority(int kind)
		{
			int priority = 0;
			if (info.TryGetValue( kind, out priority ) == true )
			{
				return priority;
			}
			
			return 1000;
		}
	}	
	
	public class TableBattlePriority : NrTSingleton<TableBattlePriority>, ValtaNix.ITable
	{
		GameDef.eBattleType infoType = GameDef.eBattleType.RTS;
		
		public Dictionary<int, NrBattlePriorityInfo> siege_table = new Dictionary<int, NrBattlePriorityInfo>();
		public Dictionary<int, NrBattlePriorityInfo> rts_table = new Dictionary<int, NrBattlePriorityInfo>();  // rts
		public Dictionary<int, NrBattlePriorityInfo> usemap_table = new Dictionary<int, NrBattlePriorityInfo>();
		
		/// <summary>
		/// The setter replaces the whole dictionary for the current type; any type other than SIEGE
		/// or RTS maps to usemap_table.
		/// </summary>
		public Dictionary<int, NrBattlePriorityInfo> table
		{
			set
			{
				if( infoType == GameDef.eBattleType.SIEGE )
				{
					siege_table = value;
				}
                else if(infoType == GameDef.eBattleType.RTS)
                {
                    rts_table = value;
                }
				else
				{
					usemap_table = value;
				}
			}
			
			get
			{
				if( infoType == GameDef.eBattleType.SIEGE )
				{
					return siege_table;
				}
                else if(infoType == GameDef.eBattleType.RTS)
                {
                    return rts_table;
                }
				else
				{
					return usemap_table;
				}
			}
		}
		public void SetInfoType(Simulator.SimBattleRoom.eType battleType)
		{
			infoType = GameDef.GetBattleType(battleType);
		}
		
		public void SetInfoType(GameDef.eBattleType battleType)
		{
			infoType = battleType;
		}

        TableBattlePriority() {}
		
		public bool Initialize()
		{
			return true;
		}
		
		/// <summary>
		/// Clears only the table that the current infoType selects.
		/// </summary>
		public void Release()
		{
			table.Clear();		
		}
		
		public void Add (ValtaNix.ISetRow isr)
		{
			NrBattlePriorityInfo info = isr as NrBattlePriorityInfo;
			if (info != null)
			{
				AddPriorityInfo( info.kind, info );            
			}
			else
			{
				MPLOG.LogError ("NrBattlePriorityInfo cast error!");
			}
		}
		
		/// <summary>
		/// A kind that is already present keeps its first info, and later rows for that kind are
		/// dropped.
		/// </summary>
		public void AddPriorityInfo(int kind, NrBattlePriorityInfo info)
		{
			if( table.ContainsKey( kind ) == true )
				return;
			
			table.Add( kind, info );
		}
		
		/// <summary>
		/// Changes infoType as a side effect, so later Add or Release calls use this battle type's
		/// table.
		/// </summary>
		public NrBattlePriorityInfo GetPriorityInfo( int srcKind, Simulator.SimBattleRoom.eType battleType )
		{
			SetInfoType( battleType );
			NrBattlePriorityInfo info = null;
			
			if( table.TryGetValue( srcKind, out info ) == true )
				return info;
			
			return null;
		}

		public int GetPriority(int srcKind, int dstKind, Simulator.SimBattleRoom.eType battleType)
		{
			NrBattlePriorityInfo info = GetPriorityInfo( srcKind, battleType );
			if (info == null) 
				return 1000;

			return info.GetPriority( dstKind );
		}
	}
}

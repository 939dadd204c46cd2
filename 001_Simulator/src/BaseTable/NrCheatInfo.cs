/*
 * Loads cheat definitions into two tables keyed by cheat code, one for RTS and one for every other
 * battle type. Rows go into the table chosen by infoType, so SetInfoType must be called before a
 * table's rows are loaded. Lookups take the battle type explicitly and leave infoType unchanged.
 */
using System.Collections.Generic;

namespace BaseTable
{
	public class NrCheatInfo : ValtaNix.ISetRow
    {
		public enum eCostType
		{
			CASH = 1,
			RICE = 2,
		}
        public int CHEAT_KIND;
        public string CHEAT_CODE;
		public string ICON_SPRITE;
		public string TEXT_GROUP;
		public int TEXT_IDX;
		public int NOTIFY;		
		public eCostType COST_TYPE;
		public int COST_VALUE;

		public NrCheatInfo()
		{
		}

		#region ISetRow members

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int i = 0;

			row.GetColumn(i++, out CHEAT_KIND);
			row.GetColumn(i++, out CHEAT_CODE);
			// Column 2 is skipped, so icon, text and cost start at column 3.
			i++; // NAME
			row.GetColumn(i++, out ICON_SPRITE);
			row.GetColumn(i++, out TEXT_GROUP);
			row.GetColumn(i++, out TEXT_IDX);
			row.GetColumn(i++, out NOTIFY);			
			string strCostType;
			row.GetColumn(i++, out strCostType);
			COST_TYPE = SetCostType(strCostType);
			row.GetColumn(i++, out COST_VALUE);
		}
		#endregion
		eCostType SetCostType(string strCost)
		{
			// Only the exact text "RICE" gives RICE; any other text, including an empty one, gives
			// CASH.
			if (strCost == "RICE")
				return eCostType.RICE;
			else
				return eCostType.CASH;
		}
	}

	public class TableCheatInfo : NrTSingleton<TableCheatInfo>, ValtaNix.ITable
	{
		/// <summary>
		/// Defaults to RTS, so rows loaded before any SetInfoType call go into rts_table.
		/// </summary>
		GameDef.eBattleType infoType = GameDef.eBattleType.RTS;
		Dictionary<string, NrCheatInfo> rts_table = new Dictionary<string, NrCheatInfo>();
		Dictionary<string, NrCheatInfo> usemap_table = new Dictionary<string, NrCheatInfo>();

        TableCheatInfo()
        {
        }
		//------------------------------------------------------
		public Dictionary<string, NrCheatInfo> GetTable()
		{
			if( infoType == GameDef.eBattleType.RTS )
				return rts_table;

			return usemap_table;
		}

		public Dictionary<string, NrCheatInfo> GetTable( GameDef.eBattleType type )
		{
			// Only RTS selects rts_table; every other battle type shares usemap_table.
			if (type == GameDef.eBattleType.RTS)
				return rts_table;
			
			return usemap_table;
		}

		public void SetInfoType( Simulator.SimBattleRoom.eType battleType )
		{
			infoType = GameDef.GetBattleType( battleType );
		}

		public void SetInfoType( GameDef.eBattleType battleType )
		{
			infoType = battleType;
		}
		//------------------------------------------------------
        #region ValtaNix.ITable members
        public bool Initialize()
        {
            return true;
        }

        public void Release()
        {
            // Clears only the table that infoType currently selects.
            GetTable( infoType ).Clear();
        }
		
        public void Add(ValtaNix.ISetRow isr)
        {
			NrCheatInfo info = isr as NrCheatInfo;

            if (info != null)
            {
                Add(info.CHEAT_CODE, info);
            }
            else
            {
                MPLOG.LogError("NrPvpCheatInfo cast error!");
            }
        }
        #endregion

		public void Add(string cheatCode, NrCheatInfo info)
		{
			// Throws ArgumentException if a cheat code repeats within the same table.
			GetTable( infoType ).Add(cheatCode, info);
		}

		public NrCheatInfo Get(string cheatCode, Simulator.SimBattleRoom.eType battleType)
		{
			// Converts the room type with GameDef.GetBattleType and then looks up the matching
			// table.
			return Get( cheatCode, GameDef.GetBattleType( battleType ) );
		}

		public NrCheatInfo Get( string cheatCode, GameDef.eBattleType battleType )
		{
			if (!GetTable( battleType ).ContainsKey(cheatCode))
			{
				return null;
			}
			return GetTable( battleType )[cheatCode];
		}
	}
}

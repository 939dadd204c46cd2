/*
 * Maps each general kind to the distinct unit kinds it may use, and keeps the raw
 * NrPvpGeneralUnitInfo rows in load order, separately for RTS and for any other battle mode. As in
 * the tech table, Add and Release work on the mode held in infoType, so SetInfoType must come
 * before loading. Most getters take a mode and also store it as the current mode, which changes
 * where a later Add goes. Lookups return a general's unit list, or scan the raw rows for a sort
 * number or default count.
 */
using System;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
    /// <summary>
    /// NrPvpGeneralUnitInfo 테이블
    /// </summary>
	public  class TablePvpGeneralUnitInfo : NrTSingleton<TablePvpGeneralUnitInfo>, ITable
	{	
        GameDef.eBattleType infoType = GameDef.eBattleType.RTS;
        /// <summary>
        /// Each list holds each unit kind only once.
        /// </summary>
        Dictionary<int, List<int>> rts_table = new Dictionary<int, List<int>>();	// generalKind, List<privateUnitTable.Kind>
        Dictionary<int, List<int>> usemap_table = new Dictionary<int, List<int>>();
        /// <summary>
        /// Raw rows, duplicates included, used for the sort and default-count lookups.
        /// </summary>
        private List<NrPvpGeneralUnitInfo> rts_infoList = new List<NrPvpGeneralUnitInfo>();
        private List<NrPvpGeneralUnitInfo> usemap_infoList = new List<NrPvpGeneralUnitInfo>();
		
		#region Constructor
		private TablePvpGeneralUnitInfo()
		{
		} // TablePvpGeneralUnitInfo()
		#endregion Constructor

        private Dictionary<int, List<int>> GetTable(GameDef.eBattleType type)
        {
            if(type == GameDef.eBattleType.RTS)
            {
                return rts_table;
            }
            else
            {
                return usemap_table;
            }
        }

        private List<NrPvpGeneralUnitInfo> GetInfoList(GameDef.eBattleType type)
        {
            if(type == GameDef.eBattleType.RTS)
            {
                return rts_infoList;
            }
            else
            {
                return usemap_infoList;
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

		public bool Initialize()
		{
			return true;
		} // Initialize()

        public void Release()
        {
            GetTable(infoType).Clear();
            GetInfoList(infoType).Clear();
        }
		
		public void Add(ValtaNix.ISetRow isr)
		{
			NrPvpGeneralUnitInfo info = isr as NrPvpGeneralUnitInfo;
			if( info != null )
			{
                // The raw row is stored before the map entry, so a repeated general/unit pair
                // stays in the list even though the dictionary ignores it.
                GetInfoList(infoType).Add(info);
				Add(info.GeneralKind, info.privateKind );
			}
			else
			{
				MPLOG.LogError("NrPvpGeneralUnitInfo cast error!");	
			}
		} // Add()

        /// <summary>
        /// 여러개가 주어질수 있으므로 리스트 형태로 GeneralKind, UnitKind
        /// </summary>
		public void Add(int generalKind, int unitkind)
		{
            Dictionary<int, List<int>> table = GetTable(infoType);
            // The first unit for a general creates its list; later units are added only if not
            // already present: rows (5,100), (5,101), (5,100) give 5 → [100, 101].
            if(!table.ContainsKey(generalKind))
            {
                // 키 값이 없다면
                List<int> l = new List<int>();
                l.Add(unitkind);
                table.Add(generalKind, l);
            }
            else
            {
                // 키값이 있으면
                if(!table[generalKind].Contains(unitkind))
                    table[generalKind].Add(unitkind);
            }
		} // Add()

        /// <summary>
        /// 유닛의 테이블의 Element 숫자, 즉 몇 종류의 유닛이 사용되는가? 에 이용
        /// </summary>
        public int GetCount(Simulator.SimBattleRoom.eType battleType)
        {
            // Sets the current mode as a side effect before counting.
            SetInfoType(battleType);
            // Counts distinct general kinds, not units.
            return GetTable(GameDef.GetBattleType(battleType)).Count;
        }

        public int GetCount(GameDef.eBattleType battleType)
        {
            SetInfoType(battleType);
            return GetTable(battleType).Count;
        }

        public List<int> GetUnitList(int generalKind, Simulator.SimBattleRoom.eType battleType)
        {
            return GetUnitList(generalKind, GameDef.GetBattleType(battleType));
        }

        public List<int> GetUnitList(int generalKind, GameDef.eBattleType battleType)
        {
            Dictionary<int, List<int>> table = GetTable(battleType);
            // Also switches the current mode; the list returned is the stored one, so edits change
            // the table.
            SetInfoType(battleType);

            if(table.ContainsKey(generalKind))
            {
                return table[generalKind];
            }
            else
            {
                return null;
            }
        }

        public Dictionary<int, List<int>> GetGeneralUnitInfo(Simulator.SimBattleRoom.eType battleType)
        {
            SetInfoType(battleType);
            return GetTable(GameDef.GetBattleType(battleType));
        }

        public Dictionary<int, List<int>> GetGeneralUnitInfo(GameDef.eBattleType battleType)
        {
            SetInfoType(battleType);
            return GetTable(battleType);
        }

        public int GetUnitSortNum(int generalkind, int unitkind, Simulator.SimBattleRoom.eType battleType)
        {
            return GetUnitSortNum(generalkind, unitkind, GameDef.GetBattleType(battleType));
        }

        public int GetUnitSortNum(int generalkind, int unitkind, GameDef.eBattleType battleType)
        {
            SetInfoType(battleType);
            List<NrPvpGeneralUnitInfo> unitInfos = GetInfoList(battleType);
            // Returns the sort of the first matching row in load order, or 0 when none matches,
            // which looks the same as a row whose sort is 0.
            for (int i = 0; i < unitInfos.Count; ++i)
            {
                NrPvpGeneralUnitInfo curInfo = unitInfos[i];
                int privatekind = curInfo.privateKind;
                if (curInfo.GeneralKind == generalkind && privatekind == unitkind)
                {
                    return curInfo.sort;
                } 
            }

            return 0;
        }

        public int GetUnitDefaultCount(int generalkind, int unitkind, Simulator.SimBattleRoom.eType battleType)
        {
            return GetUnitDefaultCount(generalkind, unitkind, GameDef.GetBattleType(battleType));
        }

        public int GetUnitDefaultCount(int generalkind, int unitkind, GameDef.eBattleType battleType)
        {
            // Unlike GetUnitSortNum, this lookup leaves the current mode unchanged; 0 is returned
            // when no row matches.
            List<NrPvpGeneralUnitInfo> unitInfos = GetInfoList(battleType);
            for (int i = 0; i < unitInfos.Count; ++i)
            {
                NrPvpGeneralUnitInfo curInfo = unitInfos[i];
                int privatekind = curInfo.privateKind;
                if (curInfo.GeneralKind == generalkind && privatekind == unitkind)
                {
                    return curInfo.defaultCount;
                }
            }

            return 0;
        }
	} // TablePvpGeneralUnitInfo

} // namespace BaseTable

/*
 * Reads rows that give up to eight x/y base positions for one map kind and building kind. The
 * table sorts each row into one of five dictionaries by building kind (palace, farm, barrack,
 * tower, mill), each keyed by mapkind. Add casts the row and dispatches on buildingkind; rows of
 * any other building kind are dropped. Each getter returns null when its dictionary has no entry
 * for the map kind.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
    /// <summary>
    /// PvP 맵별 건물 위치 정보
    /// </summary>
	public class NrPvpPalace : ValtaNix.ISetRow
    {
		public int      mapkind;
        public int      buildingkind;	                //건물 종류코드
        public string   buildingcode = string.Empty;	                //건물 종류명
        public string   buildingname = string.Empty;	                //건물 이름
        /// <summary>
        /// Eight position slots per row, filled in pairs with the matching position_y entry.
        /// </summary>
        public int[]    position_x = new int[8];         //기지 위치x 좌표
        public int[]    position_y = new int[8];         //기지 위치y 좌표
        
        public NrPvpPalace()
        {
        }
        
        public void SetData(ValtaNix.NDataReader.Row row)
        {
			// Column layout is mapkind, buildingkind, code, name, then x0, y0, x1, y1 and so on,
			// so columns 4 to 19 alternate x and y.
			int iColumn = 0;
			{
				row.GetColumn(iColumn++, out mapkind);
				row.GetColumn(iColumn++, out buildingkind);	
				row.GetColumn(iColumn++, out buildingcode);	
				row.GetColumn(iColumn++, out buildingname);
				row.GetColumn(iColumn++, out position_x[0]);	
				row.GetColumn(iColumn++, out position_y[0]);
				row.GetColumn(iColumn++, out position_x[1]);	
				row.GetColumn(iColumn++, out position_y[1]);
				row.GetColumn(iColumn++, out position_x[2]);	
				row.GetColumn(iColumn++, out position_y[2]);
				row.GetColumn(iColumn++, out position_x[3]);	
				row.GetColumn(iColumn++, out position_y[3]);
				row.GetColumn(iColumn++, out position_x[4]);	
				row.GetColumn(iColumn++, out position_y[4]);
				row.GetColumn(iColumn++, out position_x[5]);	
				row.GetColumn(iColumn++, out position_y[5]);
				row.GetColumn(iColumn++, out position_x[6]);	
				row.GetColumn(iColumn++, out position_y[6]);
				row.GetColumn(iColumn++, out position_x[7]);	
				row.GetColumn(iColumn++, out position_y[7]);
			}
        }


		public int GetPalacePosCnt()
		{
			int out_cnt = 0;
			// A slot counts only when both coordinates are nonzero, anywhere in the eight: (10, 5)
			// counts, while (10, 0) or (0, 5) does not.
			for (int i = 0; i < 8; ++i)
			{
				if(position_x[i] != 0 && position_y[i] != 0)
				{
					out_cnt++;
				}
			}
			return out_cnt; 
		} 

	} // class NrPvpPalace

	/// <summary>
    /// PvP 건물 위치 테이블
    /// </summary>
	public  class TablePvpPalaceInfo : NrTSingleton<TablePvpPalaceInfo>, ITable
	{	

        /// <summary>
        /// Each of the five dictionaries is keyed by mapkind, so one map has at most one entry per
        /// building kind.
        /// </summary>
        Dictionary<int, NrPvpPalace> pvpPalaceList = new Dictionary<int, NrPvpPalace>();
        Dictionary<int, NrPvpPalace> pvpFarmList = new Dictionary<int, NrPvpPalace>();
        Dictionary<int, NrPvpPalace> pvpBarrackList = new Dictionary<int, NrPvpPalace>();
        Dictionary<int, NrPvpPalace> pvpTowerList = new Dictionary<int, NrPvpPalace>();
        Dictionary<int, NrPvpPalace> pvpMillList = new Dictionary<int, NrPvpPalace>();


		#region Constructor
		private TablePvpPalaceInfo()
		{
		} // TablePvpPalaceInfo()
		#endregion Constructor
       

        public bool Initialize()
        {
            return true;
        } // Initialize()

		public void Add(ValtaNix.ISetRow isr)
		{
            NrPvpPalace info = isr as NrPvpPalace;
            if (info != null)
            {
                // The row is keyed by its mapkind.
                Add(info.mapkind, info);
            }
            else
            {
                MPLOG.LogError("NrKnockbackSpeedInfo cast error!");
            }
		} // Add()
		
		public void Add(int index, NrPvpPalace info)
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, so two rows with the
			// same mapkind for one of these five kinds stop the load; other kinds fall to default
			// and are discarded.
			switch(info.buildingkind)
			{
			case GameDef.KIND_PALACE:
				pvpPalaceList.Add(index, info);
				break;
			case GameDef.KIND_FARM:
				pvpFarmList.Add(index, info);
				break;
			case GameDef.KIND_BARRACK:
				pvpBarrackList.Add(index, info);
				break;
			case GameDef.KIND_TOWER01:
				pvpTowerList.Add(index, info);
				break;
			case GameDef.KIND_MILL:
				pvpMillList.Add(index, info);
				break;
			default:
				break;
			}
		} // Add()
		
		/// <summary>
		/// The five getters share one pattern: check the key, return null if it is missing, else
		/// return the stored row.
		/// </summary>
		public NrPvpPalace GetPalace(int index)
		{
			if( !pvpPalaceList.ContainsKey(index) )
			{
                return null;
			}
			
			return pvpPalaceList[index];
		} // GetPalace()

		
		public NrPvpPalace GetFarm(int index)
		{
			if( !pvpFarmList.ContainsKey(index) )
			{
                return null;
			}
			
			return pvpFarmList[index];
		} // GetFarm()

		public NrPvpPalace GetBarrack(int index)
		{
			if( !pvpBarrackList.ContainsKey(index) )
			{
                return null;
			}
			
			return pvpBarrackList[index];
		} // GetBarrack()

		public NrPvpPalace GetTower(int index)
		{
			if( !pvpTowerList.ContainsKey(index) )
			{
                return null;
			}
			
			return pvpTowerList[index];
		} // GetTower()

		public NrPvpPalace GetMill(int index)
		{
			if( !pvpMillList.ContainsKey(index) )
			{
                return null;
			}
			
			return pvpMillList[index];
		} // GetMill()
    } // class TablePvpPalaceInfo
    

} // namespace BaseTable

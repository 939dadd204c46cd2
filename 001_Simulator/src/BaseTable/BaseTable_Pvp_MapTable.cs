/*
 * Loads building placement rows for PvP maps and groups them per mapindex into fixed arrays of 100
 * slots, where a row with indexcount N goes into slot N-1. Add casts each row and forwards it to
 * AddBuildingInfo. A map can be read back as its whole slot array, as a single slot by number, or
 * by building kind through a scan of its slots.
 */
using System.Collections.Generic;
using ValtaNix;


namespace BaseTable
{
	public class NrPvpMapSetting : ValtaNix.ISetRow
    {
        public int	    mapindex;			//맵종류
        public int		indexcount;			//건물 인덱스
        public int		pvpmapkind;
        public int		buildingkind;		//건물 종류코드
        public string   buildingcode = string.Empty;		//건물 종류명
        public string   buildingname = string.Empty;		//건물 이름
        public int      building_lv;		//건물 레벨
        public int      count;
        public int      remake;
        public int      position_x;			//기지 위치x 좌표
        public int      position_y;		    //기지 위치y 좌표
        public int		random_position;    //기지 위치 움직일수있는지
        
        public NrPvpMapSetting()
        {
        }
        
        public void SetData(ValtaNix.NDataReader.Row row)
		{
			// Unlike the map table, columns are read by fixed positions 0 to 11.
			row.GetColumn(0, out mapindex);
			row.GetColumn(1, out indexcount);
			row.GetColumn(2, out pvpmapkind);
			row.GetColumn(3, out buildingkind);
			row.GetColumn(4, out buildingcode);
			row.GetColumn(5, out buildingname);
			row.GetColumn(6, out building_lv);
			row.GetColumn(7, out count);
			row.GetColumn(8, out remake);
			row.GetColumn(9, out position_x);
			row.GetColumn(10, out position_y);
			row.GetColumn(11, out random_position);
		}
        
    	
	} // class NrPvpMapSetting

	/// <summary>
    /// PvP 맵 건물 배치 테이블
    /// </summary>
	public  class TablePvpMapSetting : NrTSingleton<TablePvpMapSetting>, ITable
	{	
        public Dictionary<int, NrPvpMapSetting[]> pvpmapsettingtable = new Dictionary<int, NrPvpMapSetting[]>();
		public Dictionary<int, NrPvpMapSetting[]> PvpMapSettingTable { get { return pvpmapsettingtable; }}
		
		#region Constructor
		private TablePvpMapSetting()
		{
		} // TablePvpMapSetting()
		#endregion Constructor

		public Dictionary<int, NrPvpMapSetting[]>.KeyCollection GetKindList ()
		{
			return PvpMapSettingTable.Keys;
		}

        public bool Initialize()
        {
            return true;
        } // Initialize()

		public void Add(ValtaNix.ISetRow isr)
		{
            NrPvpMapSetting info = isr as NrPvpMapSetting;
            if (info != null)
            {
                AddBuildingInfo(info.mapindex, info.indexcount, info);
            }
            else
            {
                MPLOG.LogError("NrBuildingInfo cast error!");
            }
		} // Add()
		
		public void AddBuildingInfo(int mapindex, int indexcount, NrPvpMapSetting info)
		{
			if( !PvpMapSettingTable.ContainsKey(mapindex) )
			{
                // Each new map gets exactly 100 slots, so indexcount must lie between 1 and 100:
                // indexcount 1 fills slot 0, while 0 or 101 throws IndexOutOfRangeException.
                NrPvpMapSetting[] temparray = new NrPvpMapSetting[100];
				PvpMapSettingTable.Add(mapindex, temparray);
			}
			
			// A later row with the same mapindex and indexcount replaces the earlier one in that
			// slot.
			PvpMapSettingTable[mapindex][indexcount-1] = info;
		} // AddBuildingInfo()
		
		public NrPvpMapSetting[] Get(int mapindex)
		{
			if( !PvpMapSettingTable.ContainsKey(mapindex) )
			{
                return null;
			}
			
			// The stored array itself is returned; slots that no row filled are null.
			return PvpMapSettingTable[mapindex];
		} // Get()	

		public NrPvpMapSetting GetFromKind(int mapindex, int kind)
		{
			if( !PvpMapSettingTable.ContainsKey(mapindex) )
			{
				return null;
			}
			// Walks all 100 slots, skipping nulls, and returns the first building whose
			// buildingkind matches; null if none.
			for(int idxnum=0; idxnum<100; idxnum++)
			{
				if(PvpMapSettingTable[mapindex][idxnum] != null && PvpMapSettingTable[mapindex][idxnum].buildingkind == kind)
				{
					return PvpMapSettingTable[mapindex][idxnum];
				}
			}
			return null;
		} 

		public NrPvpMapSetting Get(int mapindex, int indexcount)
		{
			// Only indexcount 1 to 99 pass, mapping to slots 0 to 98; any other number returns
			// null.
			if( indexcount < 1 || indexcount > 99 )
			{
				return null;
			}
			if( !PvpMapSettingTable.ContainsKey(mapindex) )
			{
				return null;
			}
			return PvpMapSettingTable[mapindex][indexcount-1];
		} 
    } // class TablePvpMapSetting
    

} // namespace BaseTable

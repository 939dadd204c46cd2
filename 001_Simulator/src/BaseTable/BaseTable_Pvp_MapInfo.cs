/*
 * Loads PvP map rows into NrPvpMapInfo objects and keeps them in a singleton dictionary keyed by
 * mapkind. Rows come in through Add, which casts the row and passes it to AddMapInfo; a row of any
 * other type is only logged. Maps can be looked up by mapkind, found by their index column through
 * a linear scan, or counted by maptype. Because the key is mapkind and not index, two rows that
 * share a mapkind leave only the later one in the table.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{	
    //맵 선택
	public class NrPvpMapInfo : ValtaNix.ISetRow
    {	
        public int		index;		           //총 인덱스
        public int		mapkind;		       //맵 종류2(tutorial,7vs7...)
        public int      maptype;
        public int      startgold;             //시작골드
        public string	title_type = string.Empty;
        public int	    title_idx;	           // 이름 인덱스
        public string   explain_type = string.Empty;          // 설명
        public int	    explain_idx;		  
        public string   size_type = string.Empty;             // 크기 
        public int	    size_idx;              
        public string	image = string.Empty;               // 이미지
        public string	minimap = string.Empty;             // 미니맵
        public string   weather = string.Empty;               // 날씨
        public string	buffObject = string.Empty;
        public int		maxroomuser;
        public int		rank_min_mmr;
        public int		rank_max_mmr;
        public int		rank_use_rate;
        public int      open_tutorial_kind;
        public int      close_tutorial_kind;
        public int      is_tutorial;
        
        public NrPvpMapInfo()
        {
        }
        
        public void SetData(ValtaNix.NDataReader.Row row)
		{
			// Columns are read strictly in sequence, so this field order must match the column
			// order of the source table; adding a column in the middle shifts every later field.
			int iColumn = 0;
			{
				row.GetColumn(iColumn++, out index);	
				row.GetColumn(iColumn++, out mapkind);	
				row.GetColumn(iColumn++, out maptype);	
				row.GetColumn(iColumn++, out startgold);	
				row.GetColumn(iColumn++, out title_type);	
				row.GetColumn(iColumn++, out title_idx);			
				row.GetColumn(iColumn++, out explain_type);		
				row.GetColumn(iColumn++, out explain_idx);		
				row.GetColumn(iColumn++, out size_type);	
				row.GetColumn(iColumn++, out size_idx);		
				row.GetColumn(iColumn++, out image);		
				row.GetColumn(iColumn++, out minimap);		
				row.GetColumn(iColumn++, out weather);					
				row.GetColumn(iColumn++, out buffObject);	
				row.GetColumn(iColumn++, out maxroomuser);
				row.GetColumn(iColumn++, out rank_min_mmr);
				row.GetColumn(iColumn++, out rank_max_mmr);
				row.GetColumn(iColumn++, out rank_use_rate);
                row.GetColumn(iColumn++, out open_tutorial_kind);
                row.GetColumn(iColumn++, out close_tutorial_kind);
                row.GetColumn(iColumn++, out is_tutorial);
			}
		}
        
    	
	} // class NrPvpMapInfo 
	
	/// <summary>
    /// PvP 맵정보 테이블
    /// </summary>
	public  class TablePvpMapInfo : NrTSingleton<TablePvpMapInfo>, ITable
	{	
         /// <summary>
         /// The public field and the property expose the same dictionary, so outside code can read
         /// or change it directly.
         /// </summary>
         public Dictionary<int, NrPvpMapInfo> pvpmapinfotable = new Dictionary<int, NrPvpMapInfo>();
		     
         public Dictionary<int, NrPvpMapInfo> PvpMapInfoTable { get { return pvpmapinfotable; }}


		#region Constructor
		private TablePvpMapInfo()
		{
		} // TablePvpMapInfo()
		#endregion Constructor

		public Dictionary<int, NrPvpMapInfo>.KeyCollection GetList ()
		{
			// Returns the live key collection, which shows later additions; adding a map while
			// enumerating it throws.
			return PvpMapInfoTable.Keys;
		}

        public bool Initialize()
        {
            return true;
        } // Initialize()

		public void Add(ValtaNix.ISetRow isr)
		{
            NrPvpMapInfo info = isr as NrPvpMapInfo;
            if (info != null)
            {
                // The row is stored under its mapkind, not under its index column.
                AddMapInfo(info.mapkind, info);
            }
            else
            {
                // Nothing is added for such a row; loading goes on with the next one.
                MPLOG.LogError("NrBuildingInfo cast error!");
            }
		} // Add()
		
		public void AddMapInfo(int mapkind, NrPvpMapInfo info)
		{
			// The Add and the indexer assignment together mean a duplicate mapkind is replaced
			// silently: a second row with mapkind 3 overwrites the first.
			if( !PvpMapInfoTable.ContainsKey(mapkind) )
			{	
				PvpMapInfoTable.Add(mapkind, info);
			}
			
			PvpMapInfoTable[mapkind] = info;
		} // AddMapInfo()
		
		public NrPvpMapInfo Get(int mapkind)
		{
			// An unknown mapkind logs a warning and yields null, so callers must check the result.
			if( !PvpMapInfoTable.ContainsKey(mapkind) )
			{
				MPLOG.LogWarning("PvpMapInfoTable.ContainsKey(mapkind) == false");
				return null;
			}
			
			return PvpMapInfoTable[mapkind];

		} // Get()	

		public int GetTotalCnt()
		{
			return PvpMapInfoTable.Count;
		} 

		public int GetMapDataCnt(int a_nType)
		{
			int count =0; 
			// Scans every map; returns 0 when no map has the given maptype.
			foreach (var ks in PvpMapInfoTable.Values) 
			{
				if(ks.maptype == a_nType)
				{
					count++;
				}
			}
			return count; 
		}

		public NrPvpMapInfo GetFromIndex(int index)
		{
			// Index is not the key, so this scans the values and returns the first match in
			// dictionary enumeration order, or null when none matches.
			foreach (var ks in PvpMapInfoTable.Values) 
			{
				if(index == ks.index)
				{
					return ks;
				}
			}
			return null; 
		}
    } // class TablePvpMapInfo
    

} // namespace BaseTable

/*
 * Loads per-building-kind reward rows into a singleton dictionary keyed by buildingkind. Add casts
 * each row and forwards it. Get returns null for an unknown kind, and GetBuildList hands out the
 * stored dictionary itself.
 */
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
    /// <summary>
    /// PvP 건물 보상 정보
    /// </summary>
	public class NrPvpReward : ValtaNix.ISetRow
    {
        public int      buildingkind;	                //건물 종류코드
        public string   buildingcode = string.Empty;	                //건물 종류명
        public string   buildingname = string.Empty;	                //건물 이름
        public int      reward;                         //건물 클릭시 보상 

        
        public NrPvpReward()
        {
        }
        
        public void SetData(ValtaNix.NDataReader.Row row)
		{
			// Four fixed columns: kind, code, name and reward amount.
			row.GetColumn(0, out buildingkind);
			row.GetColumn(1, out buildingcode);
			row.GetColumn(2, out buildingname);
			row.GetColumn(3, out reward);
		}
	} // class NrPvpReward

	/// <summary>
    /// PvP 건물 보상 테이블
    /// </summary>
	public class TablePvpRewardInfo : NrTSingleton<TablePvpRewardInfo>, ITable
	{	
		public Dictionary<int, NrPvpReward> PvpRewardList = new Dictionary<int, NrPvpReward>();

		#region Constructor
		private TablePvpRewardInfo()
		{
        } // TablePvpRewardInfo()
		#endregion Constructor
       

        public bool Initialize()
        {
            return true;
        } // Initialize()

		public void Add(ValtaNix.ISetRow isr)
		{
            NrPvpReward info = isr as NrPvpReward;
            if (info != null)
            {
                Add(info.buildingkind, info);
            }
            else
            {
                MPLOG.LogError("NrKnockbackSpeedInfo cast error!");
            }
		} // Add()
		
		public void Add(int buildKind, NrPvpReward info)
		{
			// Dictionary.Add throws ArgumentException when a buildingKind repeats, so each kind
			// may appear only once in the source rows.
			PvpRewardList.Add(buildKind, info);
        } // Add()

		public int GetCount()
		{
			return PvpRewardList.Count;
		} // GetCount()
		
		public NrPvpReward Get(int buildingkind)
		{
			if( !PvpRewardList.ContainsKey(buildingkind) )
			{
				return null;
			}
			
			return PvpRewardList[buildingkind];
        } // Get()	

		public Dictionary<int, NrPvpReward> GetBuildList()
		{
			// The live dictionary is returned, so changes a caller makes show up in the table.
			return PvpRewardList;
		} // GetBuildList()
    } // class TablePvpRewardInfo
    

} // namespace BaseTable

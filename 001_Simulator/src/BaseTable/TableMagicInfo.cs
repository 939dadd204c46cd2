/*
 * Keeps three separate sets of magic rows: one for SIEGE, one for RTS, and one USEMAP set used for
 * every other mode. Each set is a dictionary keyed by kind plus a list in the order rows were
 * added. A private current mode, set through SetInfoType, decides which set Add, Release, the
 * one-argument Get and the parameterless GetTable work on, so a loader must choose the mode before
 * adding rows. Overloads that take a room type convert it with GameDef.GetBattleType.
 */
using System.Collections.Generic;
using ValtaNix;
using UnityEngine;

namespace BaseTable
{
	/// <summary>
	/// 매직정보를 담는 테이블 정보
	/// </summary>
	public class TableMagicInfo : NrTSingleton<TableMagicInfo>, ITable
	{
		private GameDef.eBattleType infoType = GameDef.eBattleType.SIEGE;
		public Dictionary<int, NrMagicInfo> MagicInfos_Siege = new Dictionary<int, NrMagicInfo>();
		public List<NrMagicInfo> MagicInfoList_Siege = new List<NrMagicInfo>();

		public Dictionary<int, NrMagicInfo> MagicInfos_Rts = new Dictionary<int, NrMagicInfo>();
		public List<NrMagicInfo> MagicInfoList_Rts = new List<NrMagicInfo>();

        public Dictionary<int, NrMagicInfo> MagicInfos_Usemap = new Dictionary<int, NrMagicInfo>();
        public List<NrMagicInfo> MagicInfoList_Usemap = new List<NrMagicInfo>();

		private TableMagicInfo()
		{
		}

		public Dictionary<int, NrMagicInfo> GetTable()
		{
			if (infoType == GameDef.eBattleType.SIEGE) return MagicInfos_Siege;
			else if (infoType == GameDef.eBattleType.RTS) return MagicInfos_Rts;
			else return MagicInfos_Usemap;
		}

        public Dictionary<int, NrMagicInfo> GetTable(Simulator.SimBattleRoom.eType battleType)
        {
            return GetTable(GameDef.GetBattleType(battleType));
        }

		public Dictionary<int, NrMagicInfo> GetTable(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.SIEGE) return MagicInfos_Siege;
			else if (type == GameDef.eBattleType.RTS) return MagicInfos_Rts;
			else return MagicInfos_Usemap;
		}

        public List<NrMagicInfo> GetList(Simulator.SimBattleRoom.eType battleType)
        {
            return GetList(GameDef.GetBattleType(battleType));
        }

		public List<NrMagicInfo> GetList(GameDef.eBattleType type)
		{
			if (type == GameDef.eBattleType.SIEGE) return MagicInfoList_Siege;
			else if (type == GameDef.eBattleType.RTS) return MagicInfoList_Rts;
			else return MagicInfoList_Usemap;
		}

		public void SetInfoType(Simulator.SimBattleRoom.eType battleType)
		{
			infoType = GameDef.GetBattleType(battleType);
		}

		public void SetInfoType(GameDef.eBattleType battleType)
		{
			infoType = battleType;
		}

		/// <summary>
		/// ITable 인터페이스 요구함수
		/// </summary>
		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// ITable 인터페이스 요구함수
		/// </summary>
		public void Release()
		{
			// Clears only the current mode's set; the rows of the other two modes stay.
			GetTable(infoType).Clear();
			GetList(infoType).Clear();
		}

		public void Add(ISetRow isr)
		{
			NrMagicInfo info = isr as NrMagicInfo;
			if (info != null)
			{
                Add(info.MAGICKIND, info);
			}
			else
			{
				MPLOG.LogError("NrMagicInfo cast error!");
			}
		}

		public void Add(int kind, NrMagicInfo info)
		{
			// The dictionary is filled first. A duplicate kind makes Dictionary.Add throw
			// ArgumentException before the list is touched, so the two stay in step.
			GetTable(infoType).Add(kind, info);
			GetList(infoType).Add(info);
		}

		/// <summary>
		/// The kind in the current mode's table.
		/// </summary>
		public NrMagicInfo Get(int Kind)
		{
			return Get(Kind, infoType);
		}

		public NrMagicInfo Get(int Kind, Simulator.SimBattleRoom.eType battleType)
		{
			return Get(Kind, GameDef.GetBattleType(battleType));
		}

        public NrMagicInfo Get(int Kind, GameDef.eBattleType battleType)
        {
			if (battleType == GameDef.eBattleType.USEMAP)
			{
				// If kind 500 is missing from the USEMAP table but present in RTS, the RTS row is
				// returned; if it is missing from both, the result is null. SIEGE and RTS lookups
				// have no fallback.
				if (!GetTable(battleType).ContainsKey(Kind)) return GetTable(GameDef.eBattleType.RTS).ContainsKey(Kind) ? GetTable(GameDef.eBattleType.RTS)[Kind] : null;
				else return GetTable(battleType)[Kind];
			}
			else
			{
				if (!GetTable(battleType).ContainsKey(Kind)) return null;
				else return GetTable(battleType)[Kind];
			}
        }
    }
}

/*
 * Loads building rows (one per building kind and level) from data rows and keeps them in three
 * parallel sets of tables: siege, RTS and usemap. NrBuildingInfo.SetData fills one row column by
 * column. TableBuildingInfo.Add filters the row and passes it to AddBuildingInfo, which stores it
 * in a 22-slot level array and also records the kind's highest level and, for some kinds, a
 * destroy-rate entry. Add, AddBuildingInfo, Release and GetKindList all act on the set chosen by
 * the shared useInfoType field. Most lookups that take a type overwrite that field, so useInfoType
 * must be set to the right type before a table's rows are loaded.
 */
using System.Collections.Generic;

namespace BaseTable
{
	/// <summary>
	/// Every field except PrefPath comes from the data row; AddBuildingInfo sets PrefPath when the
	/// row is stored.
	/// </summary>
	public class NrBuildingInfo : ValtaNix.ISetRow
	{
		public int Kind;
		public string Code = string.Empty;
		public int Type;

		public string LangType = string.Empty;
		public string LangIDX = string.Empty;
		public string Name = string.Empty;
		public string ExplainLangType = string.Empty;
		public string ExplainLangIDX = string.Empty;
		public int MarketLangType;
		public string MarketLangIDX = string.Empty;

		public string EXPLAIN2_LANG_TYPE = string.Empty;
		public string EXPLAIN2_LANG_IDX = string.Empty;
		public string UIOption1_LANG_TYPE = string.Empty;
		public string UIOption1_LANG_IDX = string.Empty;
		public string UIOption1_LANG_SPRITE = string.Empty;
		public string UIOption2_LANG_TYPE = string.Empty;
		public string UIOption2_LANG_IDX = string.Empty;
		public string UIOption2_LANG_SPRITE = string.Empty;
		public string UIOption3_LANG_TYPE = string.Empty;
		public string UIOption3_LANG_IDX = string.Empty;
		public string UIOption3_LANG_SPRITE = string.Empty;

		public int Level;
		public int SizeX;
		public int SizeY;
		public long CostRice;
		public long CostTree;
		public long CostStone;
		public long CostIron;
		public long CostCash;
		public int BuildTime;
		public float ProductionRate;
		public int BoostCash;

		public int CapacityResource;
		public int CapacitySoldier;

		public int SupportNum;

		public int HP;
		public int RequirePalaceLevel;
		public int useworker;
		public int PrisonGetRate;
		public int Prison1Get;
		public int Prison2Get;
		public int Prison3Get;
		public int PRODUCE_ITEM_KIND;
		public int RequireGroundLevel;		
		public int CAPACITY_HORSE;

		public int SAFEMONEY_INSERTTIME;	
		public int SAFEMONEY_CAPACITY;		
		public int PvP_DEFFENSE_NUM;
		public int ENCAHNT_GOLD;			
		public int ENCAHNT_TIME;
		public int ENCAHNT_HP;
		public int INCLUDE_DESTROYRATE;		
		public int i32DestroyCost;
		public int i32DestroyTime;
		public int IMG_NUM;
		public int ADVICE_SORT;

		public string PrefPath = string.Empty;
		#region ISetRow members
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			// The calls read columns in sequence, so their order is the table's column order, not
			// the order the fields are declared in; for example, the EXPLAIN2 and UIOption columns
			// come after Prison3Get. Inserting or moving one call shifts every column after it.
			int i = 0;
			row.GetColumn(i++, out Kind);
			row.GetColumn(i++, out Code);
			// Lower-casing here makes the PrefPath that AddBuildingInfo builds from Code lower
			// case too.
			Code = Code.ToLower();
			row.GetColumn(i++, out Type);

			row.GetColumn(i++, out LangType);
			row.GetColumn(i++, out LangIDX);
			row.GetColumn(i++, out Name);
			// The Name column's own value is discarded and replaced with the text looked up from
			// LangType and LangIDX, so GetBuildingKindByName matches against this looked-up text.
			Name = ValtaNix.NTextManager.Instance.GetText(LangType, LangIDX);

			row.GetColumn(i++, out ExplainLangType);
			row.GetColumn(i++, out ExplainLangIDX);

			row.GetColumn(i++, out MarketLangType);
			row.GetColumn(i++, out MarketLangIDX);		

			row.GetColumn(i++, out Level);
			row.GetColumn(i++, out SizeX);
			row.GetColumn(i++, out SizeY);
			row.GetColumn(i++, out CostRice);
			row.GetColumn(i++, out CostTree);
			row.GetColumn(i++, out CostStone);
			row.GetColumn(i++, out CostIron);
			row.GetColumn(i++, out CostCash);
			row.GetColumn(i++, out BuildTime);
			row.GetColumn(i++, out ProductionRate);
			row.GetColumn(i++, out BoostCash);

			row.GetColumn(i++, out CapacityResource);
			row.GetColumn(i++, out CapacitySoldier);

			row.GetColumn(i++, out SupportNum);

			row.GetColumn(i++, out HP);
			row.GetColumn(i++, out RequirePalaceLevel);
			row.GetColumn(i++, out useworker);
			row.GetColumn(i++, out PrisonGetRate);
			row.GetColumn(i++, out Prison1Get);
			row.GetColumn(i++, out Prison2Get);
			row.GetColumn(i++, out Prison3Get);

			row.GetColumn( i++, out EXPLAIN2_LANG_TYPE );
			row.GetColumn( i++, out EXPLAIN2_LANG_IDX );

			row.GetColumn( i++, out UIOption1_LANG_TYPE );
			row.GetColumn( i++, out UIOption1_LANG_IDX );
			row.GetColumn( i++, out UIOption1_LANG_SPRITE );
			row.GetColumn( i++, out UIOption2_LANG_TYPE );
			row.GetColumn( i++, out UIOption2_LANG_IDX );
			row.GetColumn( i++, out UIOption2_LANG_SPRITE );
			row.GetColumn( i++, out UIOption3_LANG_TYPE );
			row.GetColumn( i++, out UIOption3_LANG_IDX );
			row.GetColumn( i++, out UIOption3_LANG_SPRITE );
			row.GetColumn(i++, out PRODUCE_ITEM_KIND);
			row.GetColumn(i++, out RequireGroundLevel);
			row.GetColumn(i++, out CAPACITY_HORSE);
			// The four columns between CAPACITY_HORSE and SAFEMONEY_INSERTTIME are skipped and not
			// stored.
			i += 4;
			row.GetColumn(i++, out SAFEMONEY_INSERTTIME);
			row.GetColumn(i++, out SAFEMONEY_CAPACITY);
			row.GetColumn(i++, out PvP_DEFFENSE_NUM);
			row.GetColumn( i++, out ENCAHNT_GOLD );
			row.GetColumn( i++, out ENCAHNT_TIME );
			row.GetColumn(i++, out ENCAHNT_HP);
			row.GetColumn( i++, out INCLUDE_DESTROYRATE );
			row.GetColumn( i++, out  i32DestroyCost );
			row.GetColumn( i++, out i32DestroyTime );
			row.GetColumn(i++, out IMG_NUM);
			// The last column is read without incrementing i, because i is not used afterwards.
			row.GetColumn(i, out ADVICE_SORT);
		}
		#endregion
	}
	
	public class TableBuildingInfo : NrTSingleton<TableBuildingInfo>, ValtaNix.ITable
	{
		/// <summary>
		/// Selects the set of tables that Add, AddBuildingInfo, Release and GetKindList work on.
		/// Get, GetBuildingMaxLevel, Getmaxlevel, the find-by-code and find-by-name lookups and
		/// is_include_destroyrate_kind all overwrite it with the type they are given.
		/// </summary>
		public NrBuildingInfoType useInfoType;
		System.Collections.Generic.List<int> include_destroyrate_kinds = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<int> include_destroyrate_pvp_kinds = new System.Collections.Generic.List<int>();
		System.Collections.Generic.List<int> include_destroyrate_UseMap_kinds = new System.Collections.Generic.List<int>();

		System.Collections.Generic.Dictionary<int, int> maxlevel_table_siege = new System.Collections.Generic.Dictionary<int, int>();
		System.Collections.Generic.Dictionary<int, int> maxlevel_table_rts = new System.Collections.Generic.Dictionary<int, int>();
		System.Collections.Generic.Dictionary<int, int> maxlevel_table_usemap = new System.Collections.Generic.Dictionary<int, int>();
		/// <summary>
		/// Each array has 22 slots. Slot level-1 holds that level's row, and any level that was
		/// never loaded stays null.
		/// </summary>
		System.Collections.Generic.Dictionary<int, NrBuildingInfo[]> buildingtable = new System.Collections.Generic.Dictionary<int, NrBuildingInfo[]>();
		System.Collections.Generic.Dictionary<int, NrBuildingInfo[]> pvpbuildingtable = new System.Collections.Generic.Dictionary<int, NrBuildingInfo[]>();
		System.Collections.Generic.Dictionary<int, NrBuildingInfo[]> useMapBuildingtable = new System.Collections.Generic.Dictionary<int, NrBuildingInfo[]>();
		TableBuildingInfo()
		{
		}

		/// <summary>
		/// RTS selects the PvP set and USEMAP the usemap set; every other value falls back to the
		/// siege set. GetMaxLevelTable and GetBuildingTable route types the same way.
		/// </summary>
		System.Collections.Generic.List<int> GetIncludeDestroyRateKinds(NrBuildingInfoType type)
		{ 
			if( type == NrBuildingInfoType.RTS )
			{
				return include_destroyrate_pvp_kinds;
			}
			
			if( type == NrBuildingInfoType.USEMAP )
			{
				return include_destroyrate_UseMap_kinds;
			}
			
			return include_destroyrate_kinds;
		}

		System.Collections.Generic.Dictionary<int, int> GetMaxLevelTable( NrBuildingInfoType type )
		{			
			if( type == NrBuildingInfoType.RTS )
			{
				return maxlevel_table_rts;
			}
			
			if( type == NrBuildingInfoType.USEMAP )
			{
				return maxlevel_table_usemap;
			}
			
			return maxlevel_table_siege;
		}

		public System.Collections.Generic.Dictionary<int, NrBuildingInfo[]> GetBuildingTable( NrBuildingInfoType type  )
		{
			if( type == NrBuildingInfoType.RTS )
			{
				return pvpbuildingtable;
			}
			else if( type == NrBuildingInfoType.USEMAP )
			{
				return useMapBuildingtable;
			}
						
			return buildingtable;
		}

		/// <summary>
		/// Returns the keys of whichever table useInfoType currently points at, so the result
		/// depends on the last load or the last typed lookup.
		/// </summary>
		public System.Collections.Generic.Dictionary<int, NrBuildingInfo[]>.KeyCollection GetKindList()
		{
			return GetBuildingTable( useInfoType ).Keys;
		}
		
		#region ValtaNix.ITable members
		public bool Initialize()
		{
			return true;
		}

		/// <summary>
		/// Clears only the current type's building table and destroy-rate list. The max-level table
		/// and the other two sets of tables are kept.
		/// </summary>
		public void Release()
		{
			GetBuildingTable( useInfoType ).Clear();
			GetIncludeDestroyRateKinds( useInfoType ).Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrBuildingInfo info = isr as NrBuildingInfo;

			//궁 최대 레벨이 넘어가면 테이블에 넣지못하도록 필터링
			if( useInfoType == NrBuildingInfoType.SIEGE )
			{
				NrSiegeConstant sc = NrTSingleton<TableSiegeConstant>.Instance.Get("LIMIT_PALACE_LEVEL");
				if( sc != null )
				{
					if( info.RequirePalaceLevel > sc.PARAM[0] || info.Level > sc.PARAM[0] )
						return;
				}
			}

			if (info != null)
			{
				AddBuildingInfo(info.Kind, info.Level, info);
			}
			else
			{
				MPLOG.LogError("NrBuildingInfo cast error!");
			}
		}
		#endregion
		
		/// <summary>
		/// Level must be between 1 and 22. It indexes slot level-1, so a level of 0 or 23 throws
		/// IndexOutOfRangeException. A second row with the same kind and level overwrites the first
		/// one.
		/// </summary>
		public void AddBuildingInfo(int kind, int level, NrBuildingInfo info)
		{
			if (!GetBuildingTable( useInfoType ).ContainsKey(kind))
			{
				NrBuildingInfo[] list = new NrBuildingInfo[22];
				GetBuildingTable( useInfoType ).Add(kind, list);
			}

			// Example: Code "gate" at level 7 with IMG_NUM 0 gets "gate_01/gate_07". With IMG_NUM
			// 3 it gets "gate_01/gate_03" instead, whatever the level.
			if( info.IMG_NUM == 0 )
				info.PrefPath = GetPrefPath(info.Code, info.Level);
			else
				info.PrefPath = GetPrefPath(info.Code, info.IMG_NUM);

			GetBuildingTable( useInfoType )[kind][level - 1] = info;

			// A kind enters the list once, even if several of its levels have INCLUDE_DESTROYRATE
			// above 0.
			if( info.INCLUDE_DESTROYRATE > 0 && GetIncludeDestroyRateKinds( useInfoType ).Contains( info.Kind ) == false )
			{
				GetIncludeDestroyRateKinds( useInfoType ).Add( info.Kind );
			}


			// Keeps the highest level seen, whatever order the rows arrive in; rows at levels 3, 1
			// and 2 leave 3.
			if (!GetMaxLevelTable( useInfoType ).ContainsKey(kind))
			{
				GetMaxLevelTable( useInfoType ).Add(kind, level);
			}
			else if (GetMaxLevelTable( useInfoType )[kind] < level)
			{
				GetMaxLevelTable( useInfoType )[kind] = level;
			}
		}

        public NrBuildingInfo Get(int kind, int level, NrBuildingInfoType type)
        {
            // The range check runs before useInfoType is set, so an out-of-range level returns
            // null and leaves useInfoType unchanged. An in-range level can still return null when
            // its slot was never filled.
            if (level < 1 || level > 22)
                return null;
			useInfoType = type;
			
            if (!GetBuildingTable( type ).ContainsKey(kind))
                return null;

            return GetBuildingTable( type )[kind][level - 1];
        }

        public int GetBuildingMaxLevel(int kind, NrBuildingInfoType type)
        {
			useInfoType = type;
            // Returns -1 when the type's table has no entry for the kind.
            if (GetMaxLevelTable( type ).ContainsKey(kind))
            {
                return GetMaxLevelTable( type )[kind];
            }
            return -1;
        }

        public NrBuildingInfo Getmaxlevel(int kind, NrBuildingInfoType type)
        {
			useInfoType = type;

            if (!GetBuildingTable( type ).ContainsKey(kind))
                return null;

            NrBuildingInfo info = null;
            // Walks the slots from level 1 and stops at the first empty one. With levels 1, 2, 3
            // and 5 loaded, this returns the level 3 row while GetBuildingMaxLevel returns 5. A
            // kind with no level 1 row gives null.
            foreach (NrBuildingInfo i in GetBuildingTable( type )[kind])
            {
                if (null == i)
                {
                    break;
                }
                info = i;
            }
            return info;            
        }
	
		// 인터페이스카테고리별 빌딩정보요청		
		public NrBuildingInfo  Get(int kind, int level, Simulator.SimBattleRoom.eType type )
		{
			return Get( kind, level, GetInfoType( type ) );
		}
		
		public NrBuildingInfo Get( int kind, Simulator.SimBattleRoom.eType type )
		{
			// Looks up the level 1 row in the set that GetInfoType picks for the battle room type.
			return Get( kind, 1, GetInfoType( type ) );
		}

		public NrBuildingInfo Get( int kind, NrBuildingInfoType type )
		{
			return Get( kind, 1, type );
		}

		/// <summary>
		/// The row of the kind at the level in the territory's (siege) table: the territory's calls,
		/// whichever table a battle or the PvP lobby looked up last.
		/// </summary>
		public NrBuildingInfo Get( int kind, int level )
		{
			return Get( kind, level, NrBuildingInfoType.SIEGE );
		}

		/// <summary>
		/// The level 1 row of the kind in the territory's (siege) table.
		/// </summary>
		public NrBuildingInfo Get( int kind )
		{
			return Get( kind, 1, NrBuildingInfoType.SIEGE );
		}

        public int FindBuildingKIndByCode(string code, NrBuildingInfoType type)
        {
			useInfoType = type;

            // Compares case-insensitively against the level 1 row (slot 0) of each kind only. It
            // returns the first match in the dictionary's enumeration order, or -1 when no kind
            // matches.
            foreach (NrBuildingInfo[] i in GetBuildingTable( type ).Values)
            {
                if (i[0].Code.ToLower() != code.ToLower())
                {
                    continue;
                }
                return i[0].Kind;
            }
            return -1;
        }
        
		/// <summary>
		/// 건물 종류를 이름으로 찾음.
		/// </summary>
		public int GetBuildingKindByName( string name, NrBuildingInfoType type )
		{
			// Matches the exact looked-up Name text against each kind's level 1 row. It returns 0,
			// not -1, when no kind matches.
			useInfoType = type;

			foreach ( NrBuildingInfo[] info in GetBuildingTable( type ).Values )
			{
				if ( info[0].Name != name )
				{
					continue;
				}

				return info[0].Kind; 
			}
			return 0;
		}
        
		public string GetPrefPath(string code, int level)
		{
			// The level is padded to two digits: "gate" with 7 gives "gate_01/gate_07", and with
			// 12 gives "gate_01/gate_12".
			return string.Format("{0}_01/{1}_{2:00}", code, code, level);
		}

		public string GetPvPPrefPath(string code, int level)
        {           
            // Example: "gate" with 7 gives "pvp_building/gate/pvp_gate_07".
            return string.Format("pvp_building/{0}/pvp_{1}_{2:00}", code, code, level);
        }

		public static GameDef.eResourceType GetResourceFromKind(int kind, NrBuildingInfoType type)
		{
			// The listed kinds map straight to a resource. Any other kind is decided by its level
			// 1 row in the given type's table: a PRODUCE_ITEM_KIND above 0 gives ItemCollect,
			// otherwise the result is Invalid. This default branch goes through Get, so it also
			// overwrites useInfoType.
			switch (kind)
			{
				case 0:
				case 3001:
				case 3002:
				case 46:
					return GameDef.eResourceType.RiceCollect;
				case 1:
					return GameDef.eResourceType.TreeCollect;
				case 4:
					return GameDef.eResourceType.Rice;
				case 5:
					return GameDef.eResourceType.Tree;
				case 6:
					return GameDef.eResourceType.Stone;
				case 7:
					return GameDef.eResourceType.Iron;
				case 40: return GameDef.eResourceType.HorseCollect; // 말 공급소
				default:
					NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, type);

					if (info.PRODUCE_ITEM_KIND > 0)
					{
						return GameDef.eResourceType.ItemCollect;
					}
					else
					{
						return GameDef.eResourceType.Invalid;
					}
			}
		}
		
		/// <summary>
		/// 캠프인지 확인
		/// </summary>
		public static bool IsCamp(int kind)
		{
			if (kind == 9 || kind == 41)
				return true;
			else
				return false;
		}
		
		public static GameDef.eSOLIDER_TYPE get_soldier_type(int kind)
		{
			switch (kind)
			{
				case 40:
					return GameDef.eSOLIDER_TYPE.CAVALRY;
				case 13:
					return GameDef.eSOLIDER_TYPE.MECHANIC;
				default:
					return GameDef.eSOLIDER_TYPE.NORMAL;
			}
		}
		
		public bool IsTree(int kind, NrBuildingInfoType type)
		{
			// Uses the same PRODUCE_ITEM_KIND test as the ItemCollect branch of
			// GetResourceFromKind. It returns false when the kind has no level 1 row in that
			// type's table.
			NrBuildingInfo info = Get(kind, type);

			if (info == null)
				return false;

			return (info.PRODUCE_ITEM_KIND > 0);
		}

		public bool is_include_destroyrate_kind( int kind, NrBuildingInfoType type )
		{
			// Also sets useInfoType, just like the other typed lookups.
			useInfoType = type;			

			return GetIncludeDestroyRateKinds( type ).Contains( kind );
		}

		public NrBuildingInfoType GetInfoType(Simulator.SimBattleRoom.eType type)
		{
			// SIEGE, SIEGE_GUILD, CONQUEST and SIEGE_QUEST rooms use the siege set; PVP, PVP_QUEST
			// and GAME_HELP_RTS use the RTS set; USEMAP uses the usemap set. Any other room type
			// falls back to siege.
			if( type == Simulator.SimBattleRoom.eType.SIEGE 
					|| type == Simulator.SimBattleRoom.eType.SIEGE_GUILD 
					|| type == Simulator.SimBattleRoom.eType.CONQUEST
					|| type == Simulator.SimBattleRoom.eType.SIEGE_QUEST )
				return NrBuildingInfoType.SIEGE;

			if( type == Simulator.SimBattleRoom.eType.PVP 
					|| type == Simulator.SimBattleRoom.eType.PVP_QUEST 
					|| type == Simulator.SimBattleRoom.eType.GAME_HELP_RTS )
				return NrBuildingInfoType.RTS;
			
			if( type == Simulator.SimBattleRoom.eType.USEMAP )
				return NrBuildingInfoType.USEMAP;
			
			return NrBuildingInfoType.SIEGE;
		}
	}
}

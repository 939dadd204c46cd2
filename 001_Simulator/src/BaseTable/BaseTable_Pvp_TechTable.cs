/*
 * Loads PvP tech rows and keeps, for each of two battle modes (RTS and every other mode, held as
 * usemap), a dictionary keyed by techKind plus a list in load order. Add and Release act on the
 * mode in the infoType field, so SetInfoType must be called before loading the rows for a mode;
 * the query methods take the mode as an argument instead. While a row is read, its cost-condition
 * text is split into CostSubType entries and its four param type/value column pairs are turned
 * into eParamType values. Queries find a tech by kind, all techs carrying a given param type, or
 * the kind that matches a sort number, nation and required building.
 */
using System;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
    /// <summary>
    /// PvP 기술 기본정보
    /// </summary>
	public class NrPvpTech : ValtaNix.ISetRow
    {
		/// <summary>
		/// Number of param type/value pairs per row; SetData reads twice this many columns for
		/// them.
		/// </summary>
		public const int PARAM_LENGTH = 4;

        public enum eCostSubType
        {
			NONE,
			COOL_DIE,			// COOL_DIE	유닛이 죽어야, 건물이 사용된다.		param = 유닛종류
        }
        
            /// <summary>
            /// For COOL_DIE entries, value holds the text after "COOL_DIE/"; for NONE entries it
            /// stays null.
            /// </summary>
            public struct CostSubType
            {
				public eCostSubType	type;
				public string value;
			};

        public int techKind;			// NULL	기술아이디(Kind)	Kind
        public int techCode;			// CHAR(MAX_CODE_LEN)	기술 정보 코드
        public string techName;			// CHAR(MAX_NAME_LEN)	기술 이름
        public int sort;			// INT	정렬 번호			Kind
        public string nameLangType;			// CHAR(MAX_LANG_LEN)	이름 언어 타입
        public int nameLangIdx;			// INT	이름 언어 인덱스
        public string explainLangType;			// CHAR(MAX_LANG_LEN)	설명 언어 타입
        public int explainLangIdx;			// INT	설명 언어 인덱스
        public string imageName;			// CHAR(MAX_DESC_LEN)	아이콘 이미지

		#region Unit/Building Condition Param
		public int Nation;						// UINT		국가별 종족 타입(물량제한)														Nation
		public int techLv;						// UINT		테크레벨
		public int require_building_kind;		// UINT	연구 가능한 건물
		public string require_building_code;	// CHAR(32)	
		public string require_building_name;	// CHAR(32)	
		public int require_enable_building_kind;// UINT		필요한 건물에 지어졌는가?						
		public int require_tech_kind;			// INT  필요한 기술의 건물키값
		public int choiceTech;					// INT	분기하는 기술일때 ChoiceTech에 적용
		public int first_open;					// INT  처음 시작시 오픈시킬건지를 결정 1-활성 0-비활성
		public int next_tech_kind;				// INT	다음레벨 기술이있는지 체크 -1은없음

		#endregion Unit/Building Condition Param

		public int upgrade_common;			// 업그레이드 비용				1레벨에필요한비용
		public int upgrade_amount;			// 업그레이드시 증감량 체크
		public float upgrade_time;			// 업그레이드 시간
		public string costType;				// 업그레이드시 드는 비용 종류	COST_TYPE_
		/// <summary>
		/// Filled by SetCostSubType while the row is read; each tech gets its own list.
		/// </summary>
		public List<CostSubType> costSubTypeList = new List<CostSubType>() ;			// 업그레이드시 조건 종류 

        
        public struct Param 
        {
            public eParamType paramType;
            public string paramValue;
         };

        /// <summary>
        /// Raw cost-condition text, kept only so SetCostSubType can parse it.
        /// </summary>
        private string costSubTypeStr;
        
        public enum eParamType
        {
			NONE						= 0,
			ENABLE_UNIT					= 1,
			/// <summary>
			/// GetParamType never returns these separator values (2, 5, 14, 17, 20); they only
			/// divide the enum into groups.
			/// </summary>
			ENABLE_____________________		= 2,	//상태 결과값이 없음
			CHANGE_BUILDING				= 3,
			CHANGE_UNIT					= 4,
			CHANGE_____________________		= 5,	//상태 결과값이 없음
			STATUS_AP					= 6,
			STATUS_HP					= 7,
			STATUS_AP_PER				= 8,
			STATUS_HP_PER				= 9,
			STATUS_RANGE_MAX			= 10,
			STATUS_RANGE_MIN			= 11,
			STATUS_SPEED_MOVE			= 12,
			STATUS_SPEED_ATTACK			= 13,
			STATUS_____________________		= 14,	//상태 결과값이 없음
			GATHER_UP					= 15,
			GATHER_DOUBLE				= 16,
			GATHER_____________________		= 17,	//상태 결과값이 없음
			MAKE_UNIT					= 18,
			MAKE_LINK_UNIT				= 19,
			MAKE_______________________		= 20,	//상태 결과값이 없음
        }
		/// <summary>
		/// Slots 0 to 3 are filled in column order, paired with param_value at the same index.
		/// </summary>
		public eParamType[] param_type = new eParamType[PARAM_LENGTH];
		public string[] param_value = new string[PARAM_LENGTH];
        
        public NrPvpTech()
        {
        }
        
        public void SetData(ValtaNix.NDataReader.Row row)
		{
			// Columns are read in sequence, so the field order here fixes the expected column
			// layout.
			int iColumn = 0;
			row.GetColumn(iColumn++, out techKind);	
			row.GetColumn(iColumn++, out techCode);	
			row.GetColumn(iColumn++, out techName);	
			row.GetColumn(iColumn++, out sort);	
			row.GetColumn(iColumn++, out nameLangType);	
			row.GetColumn(iColumn++, out nameLangIdx);	
			row.GetColumn(iColumn++, out explainLangType);	
			row.GetColumn(iColumn++, out explainLangIdx);	
			row.GetColumn(iColumn++, out imageName);		//9

			row.GetColumn(iColumn++, out Nation);					//종족
			{
				row.GetColumn(iColumn++, out techLv);							// 테크레벨
				row.GetColumn(iColumn++, out require_building_kind);			// 필요한 건물 종류
				row.GetColumn(iColumn++, out require_building_code);			// 필요한 건물 코드
				row.GetColumn(iColumn++, out require_building_name);			// 필요한 건물 이름
				row.GetColumn(iColumn++, out require_enable_building_kind);		// 필요한건물이 지어졌는가?					
				row.GetColumn(iColumn++, out require_tech_kind);				// 필요한 기술의 건물키값
				// next_tech_kind is read before choiceTech and first_open, unlike their
				// declaration order; the column layout follows these reads.
				row.GetColumn(iColumn++, out next_tech_kind);					// 다음레벨 기술이있는지 체크 -1은없음
				row.GetColumn(iColumn++, out choiceTech);						// 분기하는 기술인가?
				row.GetColumn(iColumn++, out first_open);						// 처음 시작시 오픈시킬건지를 결정 1-활성 0-비활성
			}
			{
				row.GetColumn(iColumn++, out upgrade_common);			// 업그레이드 비용				1레벨에필요한비용
				row.GetColumn(iColumn++, out upgrade_amount);			// 업그레이드시 증감량 체크
				row.GetColumn(iColumn++, out upgrade_time);				// 업그레이드 시간
				row.GetColumn(iColumn++, out costType);					// 업그레이드시 필요한 비용 종류
				row.GetColumn(iColumn++, out costSubTypeStr);			// 업그레이드시 조건 다이아조건,스페셀조건
				SetCostSubType(costSubTypeStr);
			}
            {
                // Each of the four pairs is a type column followed by a value column; the type is
                // converted to the enum, while the value is kept as text.
                for (int i = 0; i < PARAM_LENGTH; ++i)
                {
                    string tempStringParam;
                    row.GetColumn(iColumn++, out tempStringParam);
                    param_type[i] = GetParamType(tempStringParam);

                    row.GetColumn(iColumn++, out param_value[i]);
                }
            }
        }

		/// <summary>
		/// Matching is exact and case-sensitive, so anything unrecognised, such as "status_ap" or
		/// an empty string, becomes NONE.
		/// </summary>
		public static eParamType GetParamType(string param)
		{
			if (param == "NONE")	return eParamType.NONE;		
			else if(param == "ENABLE_UNIT")	return eParamType.ENABLE_UNIT;		
			else if(param == "CHANGE_BUILDING")	return eParamType.CHANGE_BUILDING;		
			else if(param == "CHANGE_UNIT")	return eParamType.CHANGE_UNIT;		
			else if(param == "STATUS_AP_PER")	return eParamType.STATUS_AP_PER;		
			else if(param == "STATUS_HP_PER")	return eParamType.STATUS_HP_PER;
			else if(param == "STATUS_AP")	return eParamType.STATUS_AP;		
			else if(param == "STATUS_HP")	return eParamType.STATUS_HP;		
			else if(param == "STATUS_RANGE_MAX")	return eParamType.STATUS_RANGE_MAX;		
			else if(param == "STATUS_RANGE_MIN")	return eParamType.STATUS_RANGE_MIN;
			else if(param == "STATUS_SPEED_MOVE")	return eParamType.STATUS_SPEED_MOVE;		
			else if(param == "STATUS_SPEED_ATTACK")	return eParamType.STATUS_SPEED_ATTACK;		
			else if(param == "GATHER_UP")	return eParamType.GATHER_UP;	
			else if(param == "GATHER_DOUBLE")	return eParamType.GATHER_DOUBLE;		
			else if(param == "MAKE_UNIT")	return eParamType.MAKE_UNIT;	
			else if(param == "MAKE_LINK_UNIT")	return eParamType.MAKE_LINK_UNIT;	


			return eParamType.NONE;    
		}
		public void SetCostSubType(string param)
		{
			// Each ';'-separated piece is handled on its own: "NONE;COOL_DIE/1001" yields a NONE
			// entry and a COOL_DIE entry with value "1001". "0" also counts as NONE, and pieces
			// that match neither case, such as an empty one, add nothing.
			string[] split = param.Split(';');
			for(int i = 0 ; i < split.Length; ++i)
			{
				CostSubType temp = new CostSubType();
				temp.type = eCostSubType.NONE;

				if(split[i] == "0" || split[i] == "NONE")
				{
                    temp.type = eCostSubType.NONE;
					costSubTypeList.Add(temp);
					
				} else if(split[i].Contains("COOL_DIE"))
                {
                    temp.type = eCostSubType.COOL_DIE;
                    temp.value = split[i].Replace("COOL_DIE/", string.Empty);
					costSubTypeList.Add(temp);
				}

			}
			

		}

	} // class NrPvpTech

   
    /// <summary>
    /// PvP 기술 테이블
    /// </summary>
	public class TablePvpTech : NrTSingleton<TablePvpTech>, ITable
	{

        /// <summary>
        /// Defaults to RTS; it decides which set Add, Release and the parameterless GetTable use.
        /// </summary>
        private GameDef.eBattleType infoType = GameDef.eBattleType.RTS;
        Dictionary<int, NrPvpTech> rts_table = new Dictionary<int, NrPvpTech>();
        Dictionary<int, NrPvpTech> usemap_table = new Dictionary<int, NrPvpTech>();
        private List<NrPvpTech> rts_techList = new List<NrPvpTech>();
        private List<NrPvpTech> usemap_techList = new List<NrPvpTech>();

		#region Constructor
        private TablePvpTech()
		{
        } // TablePvpTech()
		#endregion Constructor

		public enum eUnitType
		{
			Soldier					= -1,
			General					= -2,
			Building				= -3,
			Melee					= -4,
			Range					= -5,
			General_Melee			= -6,
			General_Range			= -7,
		}
        
        public Dictionary<int, NrPvpTech> GetTable()
        {
            // Any mode other than RTS uses the usemap set.
            if(infoType == GameDef.eBattleType.RTS)
            {
                return rts_table;
            }
            else
            {
                return usemap_table;
            }
        }

        public Dictionary<int, NrPvpTech> GetTable(GameDef.eBattleType type)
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

        public List<NrPvpTech> GetTechList(GameDef.eBattleType type)
        {
            if(type == GameDef.eBattleType.RTS)
            {
                return rts_techList;
            }
            else
            {
                return usemap_techList;
            }
        }

        /// <summary>
        /// The room type is first converted with GameDef.GetBattleType.
        /// </summary>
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
            // Only the current mode's table and list are cleared; the other mode's data stays.
            GetTable(infoType).Clear();
            GetTechList(infoType).Clear();
        }

		public void Add(ValtaNix.ISetRow isr)
		{
            NrPvpTech info = isr as NrPvpTech;
            if (info != null)
            {
                Add(info.techKind, info);
            }
            else
            {
                MPLOG.LogError("NrPvpTech cast error!");
            }
		} // Add()
		
		public void Add(int kind, NrPvpTech info)
		{
            // The dictionary add comes first and throws on a duplicate techKind within the mode,
            // so the list is not touched on a duplicate and the two stay in step.
            GetTable(infoType).Add(kind, info);
            GetTechList(infoType).Add(info);
        } // Add()
		
		public NrPvpTech Get(int Kind, Simulator.SimBattleRoom.eType battleType)
        {
            return Get(Kind, GameDef.GetBattleType(battleType));
        }

        public NrPvpTech Get(int Kind, GameDef.eBattleType battleType)
        {
            // Returns null when the kind isn't loaded for that mode.
            if(!GetTable(battleType).ContainsKey(Kind))
            {
                return null;
            }
            
            return GetTable(battleType)[Kind];

        } // Get()

        public Dictionary<int, NrPvpTech> GetDictionary(Simulator.SimBattleRoom.eType battleType)
        {
            return GetDictionary(GameDef.GetBattleType(battleType));
        }

        public Dictionary<int, NrPvpTech> GetDictionary(GameDef.eBattleType battleType)
        {
            return GetTable(battleType);
        }

		public List<NrPvpTech> GetFromState(NrPvpTech.eParamType type, Simulator.SimBattleRoom.eType battleType)
        {
            return GetFromState(type, GameDef.GetBattleType(battleType));
        }

        public List<NrPvpTech> GetFromState(NrPvpTech.eParamType type, GameDef.eBattleType battleType)
        {
            // A new list is built on each call, in load order; the break makes a tech appear once
            // even if several of its params match.
            List<NrPvpTech> techs = new List<NrPvpTech>();

            List<NrPvpTech> techList = GetTechList(battleType);

            for (int i = 0; i < techList.Count; ++i)
            {
                NrPvpTech curTech = techList[i];

                for (int j = 0; j < curTech.param_type.Length; ++j)
                {
                    if (curTech.param_type[j] == type)
                    {
                        techs.Add(curTech);
                        break;
                    }
                }
            }

            return techs;
        }

		public int GetKind(int _sortnum, int _nationtype, int _requirebuilding, Simulator.SimBattleRoom.eType battleType)
        {
            return GetKind(_sortnum, _nationtype, _requirebuilding, GameDef.GetBattleType(battleType));
        }

        public int GetKind(int _sortnum, int _nationtype, int _requirebuilding, GameDef.eBattleType battleType)
        {
            // Returns -1 when nothing matches. A match needs the same sort and
            // require_building_kind, and a Nation equal to the given one or 0, meaning any nation.
            // If several match, the last in load order wins and an error is logged for each extra:
            // two matches return the second kind and log once.
            int out_kind = -1;
            int count = 0;
            List<NrPvpTech> techList = GetTechList(battleType);
			for(int i = 0; i < techList.Count; ++i)
			{
                NrPvpTech info = techList[i];
				if(_sortnum == info.sort && _requirebuilding == info.require_building_kind)
				{
					if(_nationtype == info.Nation || info.Nation == 0)
					{
						out_kind = info.techKind;
						count++;
						if(count > 1)
						{
							UnityEngine.Debug.LogError("pvptech.ndt SortNumber Error!! Repeat SortNum " + info.techName);
						}
					}
				}
			}

			return out_kind;
		}
    } // class TablePvpTech
    

} // namespace BaseTable

/*
 * Holds one magic definition read from a table row and turns its text cells into enums, flags and
 * lists. SetData reads the columns strictly in sequence through a running index and parses the
 * text cells with the static parsing helpers. The target-type cell and the parameter cells also
 * change instance state: GetSelectTargetType sets flags and fills the include and exclude number
 * lists, and SetParamData copies values from selected parameters into their own fields.
 */
using System;
using System.Collections.Generic;

namespace BaseTable
{
    /// <summary>
    /// Magic 파라미터 구조체
    /// </summary>
    public class NrMagicInfo : ValtaNix.ISetRow
    {
        /// <summary>
        /// Column 0 of the row. TableMagicInfo.Add uses it as the dictionary key, so it must be
        /// unique within one mode's table.
        /// </summary>
        public int MAGICKIND;
        public string NAME_LANG_TYPE = string.Empty;
        public string NAME_LANG_IDX = string.Empty;
        public string EXPLAIN_LANG_TYPE = string.Empty;
        public string EXPLAIN_LANG_IDX = string.Empty;
		public string MAGIC_NAME = string.Empty;
		public string MAGIC_IMAGE = string.Empty;
		public int MAGIC_LV;
		public int REQUIRE_GENERAL_LV;
		public int SPECIALWEPON_INCLUDE;
		public int SUCCESSRATE;

		/// <summary>
		/// MAGIC_TYPE, TARGET_TEAM and SELECT_TARGETOPTION are parsed from text cells, and any
		/// unknown text becomes NONE with no error.
		/// </summary>
		public eMagicType    MAGIC_TYPE;
		public eTargetType   TARGET_TEAM = eTargetType.NONE;
		public eSelectTargetOption SELECT_TARGETOPTION = eSelectTargetOption.NONE;
		/// <summary>
		/// Holds one entry per ';'-separated token of column 14, in token order. It is null until
		/// SetData runs.
		/// </summary>
		public eSelectTargetType[] SELECT_TARGETTYPE;

		public float MAGIC_RANGE;
        public float TARGET_AREA;

		public float CASTING_TIME;
		public float SKILL_TIME;
        public float MAGIC_TIME;
		public int CASTING_GAUGE;

        public float KEEPTIME;
        public float PRE_REUSETIME;
        public float REUSETIME;

		public string CASTING_SOUND = string.Empty;
		public string MAGIC_SOUND = string.Empty;
		public string MAGIC_EFFECT = string.Empty;

		/// <summary>
		/// Holds the numbers from EXCLUDE_n tokens in the target-type cell, in token order.
		/// GetSelectTargetType appends to this list and nothing here clears it.
		/// </summary>
		public List<int> SELECT_EXCLUDE_TARGET = new List<int>();
        /// <summary>
        /// Holds the numbers from INCLUDE_n tokens in the same way.
        /// </summary>
        public List<int> SELECT_INCLUDE_TARGET = new List<int>();

		public string MAGIC_ACTION;
		public int CHECK_AREA;

		public string CASTING_EFFECT = string.Empty;
		public string CASTING_TARGET_EFFECT = string.Empty;
		public string CASTING_MAGIC_LINE = string.Empty;

		/// <summary>
		/// The parameter loop reads MAX_PARAMS_NUM type/value pairs, but both arrays are sized by a
		/// literal 10. The bound must not exceed their length, or SetData throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static int MAX_PARAMS_NUM = 10;
		public eParamType[] PARAMTYPES = new eParamType[10];
        public string[] PARAMVALUES = new string[10];

        public int RESOURCE_RICE;
        public int RESOURCE_TREE;

        public float UPGRADETIME;

        public eBulletType BULLETTYPE;
        public float BULLETSPEED;

        public eUseType	USETYPE = eUseType.CIRCLE;
        public string USETYPE_PARAM = string.Empty;    // AREASKILL인 경우 카메라 쉐이크 효과 :  콤마쉼표,를 기준으로 두 개의 인자 기록

        public int CASTING_MOTION;
        public int SKILL_MOTION;

		public enum eMagicType
		{
			NONE = 0,
			PASSIVE,
			ACTIVE,
            NONAUTO,
		}

        public enum eTargetType
        {
            NONE = 0,
            ALL,
            OWNER,
            ALLY,
            ENEMY,
            SELF,
            // The older battle's names: its own team, both teams, the caster's own units.
            TEAM_ME = ALLY,
            TEAM_ALL = ALL,
            PARTY = OWNER,
        }

        public enum eSelectTargetOption
        {
            NONE = 0,
            HP_LOW,
            HP_LOW90,
            NEAR,
            FAR,
            MUSTUNIT,
            MONK_ONLY,
            /// <summary>
            /// GetSelectTargetOption never produces FRONT or LOW_HP: FRONT text parses as NONE, and
            /// LOW_HP has the same value as HP_LOW.
            /// </summary>
            FRONT,
            LOW_HP = HP_LOW,
        }

        public enum eSelectTargetType
        {
            NONE = 0,
            GENERAL,
            MECHANIC,
            SOLDIER,
            BUILDING,
            EXCLUDE_OWNER,
            EXCLUDE_SAME_KIND,
            /// <summary>
            /// EXCLUDE_SPECIAL and INCLUDE_SPECIAL only mark a token whose number went into
            /// SELECT_EXCLUDE_TARGET or SELECT_INCLUDE_TARGET. The enum entry itself carries no
            /// number.
            /// </summary>
            EXCLUDE_SPECIAL,
            EXCLUDE_UNITSPACE,
            INCLUDE_SPECIAL,
            SELF,
            FIRST,
            NONTARGET,
            ALL,
            ONLY_MONSTER,
            ONLY_DUMMY,
            OCCUPATION_POINT,
            CORE,
            // The older battle's and the PvP screen's names for the same selections.
            MYSELF_SELF = EXCLUDE_OWNER,
            SELECT_SELF = EXCLUDE_OWNER,
            MYSELF_ONLY = SELF,
            SELECT_MY_TROOPERS = SELF,
            SELECT_SAME_TROOPER = EXCLUDE_SAME_KIND,
            SELECT_EXCLUDE = EXCLUDE_SPECIAL,
            ONLY_HERO = GENERAL,
            CAPTAIN = GENERAL,
            ONLY_BUILD = BUILDING,
        }

		public enum eParamType
		{
			NONE = 0,
			CHANGE_MAGIC,
			CHANGE_MAGIC_BACK,
			UNCANCEL,
			SUB_ACTION,
			NON_MULTI_ACTION,
			OWNER_LINK,
			SUB_MAGIC,
			MAKE_ZONE,
			MAKE_AURA,
			MAKE_AURA2,
			EFFECT,
            EFFECT_LOOKAT,
            EFFECT_RANDOM,
            EFFECT_OWNER,
            EFFECT_BREAK,
			EFFECT_BREAK_OWNER,
			SUMMON,
			SOUND,
			SHAKE_MONITOR,
			SCOUT,
			MOVE_OWNER_STRAIGHT,
            MOVE_OWNER_STRAIGHT_IGNORE,
            MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP,
			AMOUNT,
            HP,
            DAMAGE_ATTACKPOWER,
            MAXHP,
            ATTACKPOWER,
            ATTACKSPEED,
            MOVESPEED,
			HP_PER,
			DAMAGE_ATTACKPOWER_PER,
			MAXHP_PER,
			ATTACKPOWER_PER,
			ATTACKSPEED_PER,
			MOVESPEED_PER,
			SCALE,
            BLINK,
            DEATH,
			KNOCKBACK,
            BUFF_REPEAT_ON,
            BUFF_REPEAT_OFF,
			ATTACKWEIGHT,
			DECEIVE,
			FLAGMAN_ONLY,
            STUN,
            WARP,
            IMMORTAL,
			EFFECT_TARGET,
            EFFECT_BREAK_TARGET,
            BUFF_TIME,
			MARKING,
			UNMARKING,
            MAGIC_CANCEL,
            DEFENSEPOWER,
            DEFENSEPOWER_PER,
            JUMP,
            DECEIVE_GENERAL,
			REFLECT,
            FREEZING,
            FREEZING_POWER,
			IMMUNE_BADSTATUS,
			RECOVERY,
			RECOVERY_KEY,
			DOTDMG,
			NONTARGET,
			SHIELD,
			AMOUNT_TARGET,
			PULL,
            PULL_OWNER,
			COOLTIME,
			NONATTACK,
			NONSKILL,
			LIFESTEAL,
			CANCEL_BREAK,
			DETECT_TRAP,
			ATTACKPOWER_UP,
			HP_UP,
			// The older battle's names for the same parameters.
			CHANGEHP = HP,
			CHANGEHP_PER = HP_PER,
			SUMMONKIND = SUMMON,
			OPACITY = BLINK,
			KEYKIND_REPEAT = BUFF_REPEAT_ON,
			KEYKIND_NOREPEAT = BUFF_REPEAT_OFF,
			MAXHP_POWER = ATTACKWEIGHT,
			SUMMON_ATTACK = ATTACKPOWER_UP,
			SUMMON_HP = HP_UP,
		}

		public enum eUseType
		{
			STAND = 0,
			CIRCLE,
			STAND_CIRCLE,
			SECTOR,
			STRAIGHT,
			TARGET,
			TIMEAREA,
			HIGHLIGHT_TARGET,
		}

		// 투사체 형태
		public enum eBulletType
		{
			NONE = 0,
			BULLET,			// Homing과 다르게 시작시 목표를 고정시켜 타겟이 파괴되어도 타겟 방향으로만 이동한다.
			INSTANT,
			MULTIHIT,
            HOMING,	 
			ZONE,			// 지역쿨
		}

        /// <summary>
        /// UNCANCEL and CANCEL_BREAK start false. SetParamData sets each one true when a parameter
        /// of the same name appears, and nothing sets them back.
        /// </summary>
        public bool		UNCANCEL;
		/// <summary>
		/// GetSelectTargetType sets these two true when the target-type cell has a FIRST or a
		/// NONTARGET token.
		/// </summary>
		public bool		FIRST_TARGET;
		public bool		TARGETTPYE_NONTARGET;
        /// <summary>
        /// These three stay -1 unless SetParamData receives a MARKING, CHANGE_MAGIC or
        /// CHANGE_MAGIC_BACK parameter.
        /// </summary>
        public int      MARKING_VALUE = -1;
		public bool		CANCEL_BREAK;
        public int		CHANGE_MAGIC = -1;
        public float	CHANGE_MAGIC_BACK = -1;
        /// <summary>
        /// Stays 0 unless a SUMMON parameter supplies the summoned kind.
        /// </summary>
        public int		Summon;

        /// <summary>
        /// Reads 61 columns (0 to 60) in a fixed order, and each GetColumn call takes the next
        /// index. The call order here is therefore the table's column layout, not the order in
        /// which the fields are declared; for example, the casting effects sit between
        /// CASTING_GAUGE and KEEPTIME. Adding or removing one read shifts every column after it.
        /// </summary>
        public void SetData(ValtaNix.NDataReader.Row row)
        {
            int column = 0;
            row.GetColumn(column++, out MAGICKIND);
            row.GetColumn(column++, out NAME_LANG_TYPE);
            row.GetColumn(column++, out NAME_LANG_IDX);
            row.GetColumn(column++, out EXPLAIN_LANG_TYPE);
            row.GetColumn(column++, out EXPLAIN_LANG_IDX);
            row.GetColumn(column++, out MAGIC_NAME);
            row.GetColumn(column++, out MAGIC_IMAGE);
            row.GetColumn(column++, out MAGIC_LV);
            row.GetColumn(column++, out REQUIRE_GENERAL_LV);
            row.GetColumn(column++, out SPECIALWEPON_INCLUDE);
            row.GetColumn(column++, out SUCCESSRATE);

            // Every text cell that becomes an enum is read into targetStr first, and each read
            // overwrites it before use.
            string targetStr;
            row.GetColumn(column++, out targetStr);
            MAGIC_TYPE = GetMagicType(targetStr);
            row.GetColumn(column++, out targetStr);
            TARGET_TEAM = GetTargetTeam(targetStr);
            row.GetColumn(column++, out targetStr);
            SELECT_TARGETOPTION = GetSelectTargetOption(targetStr);
            row.GetColumn(column++, out targetStr);
            // Column 14 goes through an instance method because parsing it also sets FIRST_TARGET,
            // TARGETTPYE_NONTARGET and the include/exclude lists.
            SELECT_TARGETTYPE = GetSelectTargetType(targetStr);
            row.GetColumn(column++, out MAGIC_RANGE);
            row.GetColumn(column++, out TARGET_AREA);

            row.GetColumn(column++, out CASTING_TIME);
            row.GetColumn(column++, out SKILL_TIME);
            row.GetColumn(column++, out MAGIC_TIME);
            row.GetColumn(column++, out CASTING_GAUGE);

            row.GetColumn(column++, out CASTING_EFFECT);
            row.GetColumn(column++, out CASTING_TARGET_EFFECT);
            row.GetColumn(column++, out CASTING_MAGIC_LINE);

            row.GetColumn(column++, out KEEPTIME);
            row.GetColumn(column++, out PRE_REUSETIME);
            row.GetColumn(column++, out REUSETIME);
            row.GetColumn(column++, out CASTING_SOUND);

            row.GetColumn(column++, out MAGIC_SOUND);
            row.GetColumn(column++, out MAGIC_EFFECT);
            row.GetColumn(column++, out MAGIC_ACTION);
            row.GetColumn(column++, out CHECK_AREA);

            // Columns 32 to 51 hold ten pairs, type then value. Pair i uses columns 32+2i and
            // 33+2i, so pair 3 is in columns 38 and 39. When two pairs set the same field the
            // later one wins; a CHANGE_MAGIC pair followed by a CHANGE_MAGIC_BACK pair leaves
            // CHANGE_MAGIC as the second one set it.
            for (int i = 0; i < MAX_PARAMS_NUM; ++i)
            {
                row.GetColumn(column++, out targetStr);
                PARAMTYPES[i] = GetParamType(targetStr);
                row.GetColumn(column++, out PARAMVALUES[i]);
                // This call comes after the raw value is stored, so PARAMVALUES keeps the original
                // text even for the types that also fill a field.
                SetParamData(PARAMTYPES[i], PARAMVALUES[i]);
            }

            // Columns 52 to 60 follow the parameters: the two resources, the upgrade time, the
            // bullet type and speed, the use type and its parameter, and the two motions.
            row.GetColumn(column++, out RESOURCE_RICE);
            row.GetColumn(column++, out RESOURCE_TREE);

            row.GetColumn(column++, out UPGRADETIME);

            row.GetColumn(column++, out targetStr);
            BULLETTYPE = GetBulletType(targetStr);
            row.GetColumn(column++, out BULLETSPEED);

            row.GetColumn(column++, out targetStr);
            USETYPE = GetUseType(targetStr);
            row.GetColumn(column++, out USETYPE_PARAM);
            row.GetColumn(column++, out CASTING_MOTION);
            row.GetColumn(column++, out SKILL_MOTION);
        }

		/// <summary>
		/// Comparison is exact and case-sensitive. Any other text, including an empty cell or a
		/// lower-case spelling, gives NONE.
		/// </summary>
		public static eMagicType GetMagicType(string target)
		{
			if (target == "PASSIVE") return eMagicType.PASSIVE;
			if (target == "ACTIVE") return eMagicType.ACTIVE;
            if (target == "NONAUTO") return eMagicType.NONAUTO;
			return eMagicType.NONE;
		}

        /// <summary>
        /// Alias names such as TEAM_ME or PARTY are not accepted as text, so they give NONE like
        /// any unknown text.
        /// </summary>
        public static eTargetType GetTargetTeam(string target)
        {
            if (target == "ALLY") return eTargetType.ALLY;
            if (target == "ENEMY") return eTargetType.ENEMY;
            if (target == "SELF") return eTargetType.SELF;
            if (target == "ALL") return eTargetType.ALL;
            if (target == "OWNER") return eTargetType.OWNER;
            return eTargetType.NONE;
        }

        /// <summary>
        /// Only six names are matched. FRONT or LOW_HP text, like any other text, gives NONE.
        /// </summary>
        public static eSelectTargetOption GetSelectTargetOption(string selecttarget)
        {
            if (selecttarget == "HP_LOW") return eSelectTargetOption.HP_LOW;
            if (selecttarget == "HP_LOW90") return eSelectTargetOption.HP_LOW90;
            if (selecttarget == "NEAR") return eSelectTargetOption.NEAR;
            if (selecttarget == "FAR") return eSelectTargetOption.FAR;
            if (selecttarget == "MUSTUNIT") return eSelectTargetOption.MUSTUNIT;
            if (selecttarget == "MONK_ONLY") return eSelectTargetOption.MONK_ONLY;
            return eSelectTargetOption.NONE;
        }

        /// <summary>
        /// Splits the cell on ';'. For example, "GENERAL;EXCLUDE_3" yields [GENERAL,
        /// EXCLUDE_SPECIAL] and adds 3 to SELECT_EXCLUDE_TARGET, while an empty cell yields a
        /// one-entry array holding NONE. An unknown token gives NONE without an error.
        /// </summary>
        public eSelectTargetType[] GetSelectTargetType(string selecttarget)
        {
            string[] paramList = selecttarget.Split(';');
            eSelectTargetType[] targets = new eSelectTargetType[paramList.Length];
            for (int i = 0; i < paramList.Length; ++i)
            {
                if (paramList[i] == "NONTARGET") { targets[i] = eSelectTargetType.NONTARGET; TARGETTPYE_NONTARGET = true; }
                else if (paramList[i] == "GENERAL") targets[i] = eSelectTargetType.GENERAL;
                else if (paramList[i] == "BUILDING") targets[i] = eSelectTargetType.BUILDING;
                else if (paramList[i] == "MECHANIC") targets[i] = eSelectTargetType.MECHANIC;
                else if (paramList[i] == "SOLDIER") targets[i] = eSelectTargetType.SOLDIER;
                else if (paramList[i] == "SELF") targets[i] = eSelectTargetType.SELF;
                else if (paramList[i] == "EXCLUDE_OWNER") targets[i] = eSelectTargetType.EXCLUDE_OWNER;
                else if (paramList[i] == "EXCLUDE_SAME_KIND") targets[i] = eSelectTargetType.EXCLUDE_SAME_KIND;
                else if (paramList[i] == "EXCLUDE_UNITSPACE") targets[i] = eSelectTargetType.EXCLUDE_UNITSPACE;
                else if (paramList[i].Contains("EXCLUDE_"))
                {
                    // The exact tests for EXCLUDE_OWNER, EXCLUDE_SAME_KIND and EXCLUDE_UNITSPACE
                    // must come before this Contains test. Otherwise a remainder such as "OWNER"
                    // would reach int.Parse and throw FormatException. Any other non-numeric
                    // remainder still throws here.
                    int specialtype = int.Parse(paramList[i].Replace("EXCLUDE_", string.Empty));
                    SELECT_EXCLUDE_TARGET.Add(specialtype);
                    targets[i] = eSelectTargetType.EXCLUDE_SPECIAL;
                }
                else if (paramList[i].Contains("INCLUDE_"))
                {
                    // Same parsing as the exclude case: for example, "INCLUDE_7" adds 7 to
                    // SELECT_INCLUDE_TARGET and stores INCLUDE_SPECIAL.
                    int specialtype = int.Parse(paramList[i].Replace("INCLUDE_", string.Empty));
                    SELECT_INCLUDE_TARGET.Add(specialtype);
                    targets[i] = eSelectTargetType.INCLUDE_SPECIAL;
                }
                else if (paramList[i] == "FIRST") { targets[i] = eSelectTargetType.FIRST; FIRST_TARGET = true; }
                else targets[i] = eSelectTargetType.NONE;
            }

            return targets;
        }

		/// <summary>
		/// Matching is case-sensitive, and the text RECOVERY_KEY is read as RECOVERY. A blank cell,
		/// "0" or "NONE" gives NONE quietly. Any other text, including alias names such as
		/// CHANGEHP, logs an error through MPLOG and still gives NONE, so the row keeps loading.
		/// </summary>
		public static eParamType GetParamType(string param)
		{
			if (param == "NONE") return eParamType.NONE;
			if (param == "HP") return eParamType.HP;
			if (param == "DAMAGE_ATTACKPOWER") return eParamType.DAMAGE_ATTACKPOWER;
			if (param == "MAXHP") return eParamType.MAXHP;
			if (param == "ATTACKPOWER") return eParamType.ATTACKPOWER;
			if (param == "ATTACKSPEED") return eParamType.ATTACKSPEED;
			if (param == "MOVESPEED") return eParamType.MOVESPEED;
			if (param == "SCALE") return eParamType.SCALE;
			if (param == "BLINK") return eParamType.BLINK;
			if (param == "DEATH") return eParamType.DEATH;
			if (param == "SUMMON") return eParamType.SUMMON;
			if (param == "KNOCKBACK") return eParamType.KNOCKBACK;
			if (param == "HP_PER") return eParamType.HP_PER;
			if (param == "DAMAGE_ATTACKPOWER_PER") return eParamType.DAMAGE_ATTACKPOWER_PER;
			if (param == "MAXHP_PER") return eParamType.MAXHP_PER;
			if (param == "ATTACKPOWER_PER") return eParamType.ATTACKPOWER_PER;
			if (param == "ATTACKSPEED_PER") return eParamType.ATTACKSPEED_PER;
			if (param == "MOVESPEED_PER") return eParamType.MOVESPEED_PER;
			if (param == "BUFF_REPEAT_ON") return eParamType.BUFF_REPEAT_ON;
			if (param == "BUFF_REPEAT_OFF") return eParamType.BUFF_REPEAT_OFF;
			if (param == "ATTACKWEIGHT") return eParamType.ATTACKWEIGHT;
			if (param == "STUN") return eParamType.STUN;
			if (param == "DECEIVE") return eParamType.DECEIVE;
			if (param == "FLAGMAN_ONLY") return eParamType.FLAGMAN_ONLY;
			if (param == "WARP") return eParamType.WARP;
			if (param == "IMMORTAL") return eParamType.IMMORTAL;
			if (param == "EFFECT") return eParamType.EFFECT;
			if (param == "EFFECT_LOOKAT") return eParamType.EFFECT_LOOKAT;
			if (param == "EFFECT_TARGET") return eParamType.EFFECT_TARGET;
			if (param == "EFFECT_BREAK_TARGET") return eParamType.EFFECT_BREAK_TARGET;
			if (param == "BUFF_TIME") return eParamType.BUFF_TIME;
			if (param == "SOUND") return eParamType.SOUND;
			if (param == "MAGIC_CANCEL") return eParamType.MAGIC_CANCEL;
			if (param == "DEFENSEPOWER") return eParamType.DEFENSEPOWER;
			if (param == "DEFENSEPOWER_PER") return eParamType.DEFENSEPOWER_PER;
			if (param == "DECEIVE_GENERAL") return eParamType.DECEIVE_GENERAL;
			if (param == "REFLECT") return eParamType.REFLECT;
			if (param == "FREEZING") return eParamType.FREEZING;
			if (param == "FREEZING_POWER") return eParamType.FREEZING_POWER;
			if (param == "IMMUNE_BADSTATUS") return eParamType.IMMUNE_BADSTATUS;
			if (param == "RECOVERY") return eParamType.RECOVERY;
			if (param == "RECOVERY_KEY") return eParamType.RECOVERY;
			if (param == "SCOUT") return eParamType.SCOUT;
			if (param == "DOTDMG") return eParamType.DOTDMG;
			if (param == "NONTARGET") return eParamType.NONTARGET;
			if (param == "SHIELD") return eParamType.SHIELD;
            if (param == "DETECT_TRAP") return eParamType.DETECT_TRAP;
            if (param == "ATTACKPOWER_UP") return eParamType.ATTACKPOWER_UP;
            if (param == "HP_UP") return eParamType.HP_UP;
			if (param == "SHAKE_MONITOR") return eParamType.SHAKE_MONITOR;
			if (param == "MARKING") return eParamType.MARKING;
			if (param == "UNMARKING") return eParamType.UNMARKING;
			if (param == "CHANGE_MAGIC") return eParamType.CHANGE_MAGIC;
			if (param == "CHANGE_MAGIC_BACK") return eParamType.CHANGE_MAGIC_BACK;
			if (param == "SUB_ACTION") return eParamType.SUB_ACTION;
			if (param == "SUB_MAGIC") return eParamType.SUB_MAGIC;
			if (param == "NON_MULTI_ACTION") return eParamType.NON_MULTI_ACTION;
			if (param == "UNCANCEL") return eParamType.UNCANCEL;
			if (param == "MAKE_ZONE") return eParamType.MAKE_ZONE;
			if (param == "MAKE_AURA") return eParamType.MAKE_AURA;
			if (param == "MAKE_AURA2") return eParamType.MAKE_AURA2;
			if (param == "EFFECT_RANDOM") return eParamType.EFFECT_RANDOM;
			if (param == "EFFECT_OWNER") return eParamType.EFFECT_OWNER;
			if (param == "EFFECT_BREAK") return eParamType.EFFECT_BREAK;
			if (param == "EFFECT_BREAK_OWNER") return eParamType.EFFECT_BREAK_OWNER;
			if (param == "JUMP") return eParamType.JUMP;
			if (param == "MOVE_OWNER_STRAIGHT") return eParamType.MOVE_OWNER_STRAIGHT;
            if (param == "MOVE_OWNER_STRAIGHT_IGNORE") return eParamType.MOVE_OWNER_STRAIGHT_IGNORE;
            if (param == "MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP") return eParamType.MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP;
			if (param == "AMOUNT") return eParamType.AMOUNT;
			if (param == "AMOUNT_TARGET") return eParamType.AMOUNT_TARGET;
			if (param == "PULL") return eParamType.PULL;
            if (param == "PULL_OWNER") return eParamType.PULL_OWNER;
			if (param == "COOLTIME") return eParamType.COOLTIME;
            if (param == "OWNER_LINK") return eParamType.OWNER_LINK;
			if (param == "NONATTACK") return eParamType.NONATTACK;
			if (param == "NONSKILL") return eParamType.NONSKILL;
			if (param == "LIFESTEAL") return eParamType.LIFESTEAL;
			if (param == "CANCEL_BREAK") return eParamType.CANCEL_BREAK;
			if (param == string.Empty || param == "0" || param == "NONE") return eParamType.NONE;

			MPLOG.LogError(string.Format("Magicinfo - paramType : {0} 의 옵션 내용은 없습니다.", param));
			return eParamType.NONE;
		}

		/// <summary>
		/// Unknown or empty text gives NONE.
		/// </summary>
		public static eBulletType GetBulletType(string bulletType)
		{
			if (bulletType == "BULLET") return eBulletType.BULLET;
			if (bulletType == "INSTANT") return eBulletType.INSTANT;
			if (bulletType == "MULTIHIT") return eBulletType.MULTIHIT;
			if (bulletType == "ZONE") return eBulletType.ZONE;
            if (bulletType == "HOMING") return eBulletType.HOMING;
			return eBulletType.NONE;
		}

		/// <summary>
		/// Six names are matched. TIMEAREA, HIGHLIGHT_TARGET, a blank cell and any unknown text all
		/// give CIRCLE, which is also the field's default.
		/// </summary>
		public static eUseType GetUseType(string useType)
		{
			if (useType == "STAND") return eUseType.STAND;
			if (useType == "CIRCLE") return eUseType.CIRCLE;
			if (useType == "STAND_CIRCLE") return eUseType.STAND_CIRCLE;
			if (useType == "SECTOR") return eUseType.SECTOR;
			if (useType == "STRAIGHT") return eUseType.STRAIGHT;
			if (useType == "TARGET") return eUseType.TARGET;
			return eUseType.CIRCLE;
		}

		/// <summary>
		/// Copies a few parameter types into their own fields; every other type keeps only its raw
		/// text in PARAMVALUES. MARKING and CHANGE_MAGIC values must be whole numbers, or int.Parse
		/// throws FormatException and SetData stops partway through the row.
		/// </summary>
		public void SetParamData(eParamType param, string paramValue)
		{
			if (param == eParamType.MARKING) MARKING_VALUE = int.Parse(paramValue);
			else if (param == eParamType.CHANGE_MAGIC) CHANGE_MAGIC = int.Parse(paramValue);
			else if (param == eParamType.CHANGE_MAGIC_BACK)
			{
				// Expects "kind;value", for example "1203;2.5", which sets CHANGE_MAGIC to 1203
				// and CHANGE_MAGIC_BACK to 2.5. A missing second part throws
				// IndexOutOfRangeException.
				string[] changesplit = paramValue.Split(';');
				CHANGE_MAGIC = int.Parse(changesplit[0]);
				CHANGE_MAGIC_BACK = float.Parse(changesplit[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			// "kind;count;time;...": the kind (a TableSummonInfo kind) is kept.
			else if (param == eParamType.SUMMON) Summon = int.Parse(paramValue.Split(';')[0]);
			else if (param == eParamType.UNCANCEL) UNCANCEL = true;
			else if (param == eParamType.CANCEL_BREAK) CANCEL_BREAK = true;
		}

	}
}

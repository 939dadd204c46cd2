/*
 * Holds one row of the unit table, filled by SetData, and answers questions about that unit.
 * SetData reads the columns in a fixed order and stores most values as they are. Two text columns
 * are turned into enums on the way in through CheckMoveType and CheckAttackType. AttackType and
 * AttackEffect stay raw strings that GetAttackType and GetAttackEffect read when called.
 * IsDefenseTower and IsBarricade decide only by the Kind value.
 */
using System;
using ValtaNix;
using BaseTable;

namespace BaseTable
{
	/// <summary>
	/// Implements ISetRow, so a table loader can create an instance and hand it each data row
	/// through SetData.
	/// </summary>
	public class NrUnitInfo : ISetRow
	{
		#region Enum
		/// <summary>
		/// The Type column's values for the units a battle result lists: soldiers, officers and
		/// heroes (the codes GameDef.eUnitType calls Soldier, General and Mechanic).
		/// </summary>
		public static class eType
		{
			public const int LEGION = 1;
			public const int OFFICER = 2;
			public const int HERO = 4;
		}

		/// <summary>
		/// The alias names share their values, so GROUND, NEARBY and Melee are all 0 and AIR equals
		/// Range (1). They compare equal, but ToString on such a value returns only one of the
		/// names that share it.
		/// </summary>
		public enum eAttackType
		{
			Melee,	// 근접
			Range,	// 원거리
			// The older battle's names: a ground (near) attacker fights in melee, an air one shoots.
			GROUND = Melee,
			NEARBY = Melee,
			AIR = Range,
		}

		/// <summary>
		/// CheckMoveType produces only Ground, Air, Fixed or None. A cell reading "Water" is read
		/// as None.
		/// </summary>
		public enum eMoveType
		{
			None,
			Ground,		// 지상
			Air,		// 공중
			Water,		// 물
			Fixed, // 이동하지 않음 
			AIR = Air,
			eMoveType_Air = Air,
		}

		/// <summary>
		/// Comes only from CheckAttackType, which maps the text "Ground+Air" to Ground_Air.
		/// </summary>
		public enum eAttackMoveType
		{
			None,
			Ground,	// 지상 
			Air,	// 공중 
			Ground_Air,	// 지상 + 공중 
		}

		#endregion

		#region Interface
		/// <summary>
		/// Each GetColumn uses the next column index, starting at 0, so the field order here must
		/// match the column order of the data file. Inserting or removing a read shifts every later
		/// field onto the wrong column.
		/// </summary>
		public void SetData(NDataReader.Row row)
		{
			int index = 0;

			row.GetColumn(index++, out Kind);
			row.GetColumn(index++, out Code);
			row.GetColumn(index++, out Type);
			row.GetColumn(index++, out NameLangType);
			row.GetColumn(index++, out NameLangIDX);
			row.GetColumn(index++, out Name);
			row.GetColumn(index++, out ExplainLangType);
			row.GetColumn(index++, out ExplainLangIDX);
			row.GetColumn(index++, out ExplainLangIDX_2);
			row.GetColumn(index++, out Level);
			row.GetColumn(index++, out AttackPower);
			row.GetColumn(index++, out AttackArea);
			row.GetColumn(index++, out GeneralSkill1);
			row.GetColumn(index++, out GeneralSkill2);
			row.GetColumn(index++, out GeneralSkill3);
			row.GetColumn(index++, out HP);
			// One scratch string serves both text columns. Each value is converted right after it
			// is read, before the next read overwrites it.
			string tmpStr;
			row.GetColumn(index++, out tmpStr);
			// For example "Air" becomes eMoveType.Air and "Fixed" becomes Fixed. Any other text,
			// including "air" or "Water", becomes None.
			MoveType= CheckMoveType(tmpStr);
			row.GetColumn(index++, out AttackType);
			row.GetColumn(index++, out tmpStr);
			// The match must be exact: "Ground+Air" gives Ground_Air, but "Air+Ground" gives None.
			AttackMoveType = CheckAttackType(tmpStr);
			row.GetColumn(index++, out AttackEffect);
			row.GetColumn(index++, out EffectParam1);
			row.GetColumn(index++, out Ai_Name);
			row.GetColumn(index++, out AttackRangeMin);
			row.GetColumn(index++, out AttackRangeMax);
			row.GetColumn(index++, out AttackAngle);
			row.GetColumn(index++, out AttackSpeed);
			row.GetColumn(index++, out MoveSpeed);
			row.GetColumn(index++, out AniMoveSpeed);
			row.GetColumn(index++, out Space);
			row.GetColumn(index++, out DropLimitSpace);
			row.GetColumn(index++, out WallattachDist);
			row.GetColumn(index++, out Size);
			row.GetColumn(index++, out Sight);
			row.GetColumn(index++, out BattleSight);
			row.GetColumn(index++, out Point);
			row.GetColumn(index++, out RequireSoldierMakeLevel);
			row.GetColumn(index++, out RequireHorseHouseMakeLevel);
			row.GetColumn(index++, out RequireTempleLevel);
			row.GetColumn(index++, out RequireGeneralMakeLevel);
			row.GetColumn(index++, out RequireUnitUpgradeLevel);
			row.GetColumn(index++, out RequireSpecialMakeLevel);
			row.GetColumn(index++, out RequireWeaponUpgradeLevel);
			row.GetColumn(index++, out MakeCostRice);
			row.GetColumn(index++, out MakeCostTree);
			row.GetColumn(index++, out HPGaugeType);
			row.GetColumn(index++, out AgentPriority);
			row.GetColumn(index++, out MakeTime);
			row.GetColumn(index++, out ReUseTime);
			row.GetColumn(index++, out EnterDefense);
			row.GetColumn(index++, out JoinSoldierMover);
			row.GetColumn(index++, out sortnum);
			row.GetColumn(index++, out istrap);
			row.GetColumn(index++, out generalexplain);
			row.GetColumn(index++, out useHorse);
			row.GetColumn(index++, out RECHARGE_PRICE);

			row.GetColumn(index++, out attack_KeyTime);
			row.GetColumn(index++, out attack_EndTime);
			row.GetColumn(index++, out attack_param);
			row.GetColumn(index++, out UnitPrefName);
			row.GetColumn(index++, out Is3D);
			
			row.GetColumn(index++, out HitCode);
			row.GetColumn(index++, out BuyCash);
			row.GetColumn(index++, out Nation);
			row.GetColumn(index++, out i32BeaconUnitNum);
			row.GetColumn(index++, out canControl);
			row.GetColumn(index++, out BuffObjectKind);
			row.GetColumn(index++, out Regist_Status);
			row.GetColumn(index++, out Regist_Freeze);
			row.GetColumn(index++, out Regist_Bind);
			row.GetColumn(index++, out Regist_Deceive);
			row.GetColumn(index++, out TalentPoint);
			row.GetColumn(index++, out MagicID);
			row.GetColumn(index++, out CallSkill);
			row.GetColumn(index++, out CallCardID);
			row.GetColumn(index++, out CallInfo);
		}

		#endregion

		#region Funtion. public
		/// <summary>
		/// The comparison is exact and case-sensitive. Only "Range" gives Range, and every other
		/// value, such as "range" or an empty string, falls back to Melee.
		/// </summary>
		public eAttackType GetAttackType()
		{
			if (AttackType == "Range")
				return eAttackType.Range;

			return eAttackType.Melee;
		}


		/// <summary>
		/// "None" or "0" gives an empty array. Any other value is split on '+', so "A+B" gives
		/// {"A", "B"}. An empty string is not caught here, and Split returns a one-element array
		/// holding "" for it.
		/// </summary>
		public string[] GetAttackEffect()
		{
			if (AttackEffect == "None" || AttackEffect == "0")
				return new string[0];

			return AttackEffect.Split('+');
		}

		/// <summary>
		/// True only for Kind 997, 998 and 1000 through 1003. Kind 999 falls through and returns
		/// false.
		/// </summary>
		public bool IsDefenseTower()
		{
			switch (Kind)
			{
				case 997:
				case 998:
					
				case 1000:
				case 1001:
				case 1002:
				case 1003:
					return true;
			}

			return false;
		}

		/// <summary>
		/// True only for Kind 20 or 27.
		/// </summary>
		public bool IsBarricade()
		{
			switch (Kind)
			{
				case 20:
				case 27:

					return true;
			}

			return false;
		}

		/// <summary>
		/// Public, but SetData is what calls it, for the move-type column.
		/// </summary>
		public eMoveType CheckMoveType(string tmpStr)
		{
			if (tmpStr == "Ground")
			{
				return(eMoveType.Ground);
			}
			else if (tmpStr == "Air")
			{
				return(eMoveType.Air);
			}
			else if (tmpStr == "Fixed")
			{
				return (eMoveType.Fixed);
			}

			return(eMoveType.None);
		}

		public eAttackMoveType CheckAttackType(string tmpStr)
		{
			if (tmpStr == "Ground")
			{
				return (eAttackMoveType.Ground);
			}
			else if (tmpStr == "Air")
			{
				return (eAttackMoveType.Air);
			}
			else if (tmpStr == "Ground+Air")
			{
				return (eAttackMoveType.Ground_Air);
			}

			return(eAttackMoveType.None);
		}

		#endregion

		public int Kind;
		public string Code = string.Empty;
		public int Type;
		public string NameLangType = string.Empty;
		public string NameLangIDX = string.Empty;
		public string Name = string.Empty;
		public string ExplainLangType = string.Empty;
		public string ExplainLangIDX = string.Empty;
		public string ExplainLangIDX_2 = string.Empty;	
		public int Level;
		public float AttackPower;
		public float AttackArea;
		public int GeneralSkill1;
		public int GeneralSkill2;
		public int GeneralSkill3;
		public int HP;
		public eMoveType MoveType;
		/// <summary>
		/// Stored as raw text. GetAttackType turns it into an eAttackType when asked.
		/// </summary>
		public string AttackType = string.Empty;
		public eAttackMoveType AttackMoveType;
		/// <summary>
		/// A '+'-separated list, or "None"/"0" for no effect, that GetAttackEffect splits.
		/// </summary>
		public string AttackEffect = string.Empty;
		public float EffectParam1;
		public string Ai_Name = string.Empty;
		public float AttackRangeMin;
		public float AttackRangeMax;
		public float AttackAngle;
		public float AttackSpeed;
		public float MoveSpeed;
		public float AniMoveSpeed;
		public int Space;
		public float DropLimitSpace;
		public float WallattachDist;
		public int Size;
		public float Sight;
		public float BattleSight;
		public int Point;
		public int RequireSoldierMakeLevel;
		public int RequireHorseHouseMakeLevel;
		public int RequireTempleLevel;
		public int RequireGeneralMakeLevel;
		public int RequireUnitUpgradeLevel;
		public int RequireSpecialMakeLevel;
		public int RequireWeaponUpgradeLevel;
		public long MakeCostRice;
		public long MakeCostTree;
		public int HPGaugeType;
		public int AgentPriority;
		public int MakeTime;
		public int ReUseTime;
		public byte EnterDefense;
		public byte JoinSoldierMover;
		public int sortnum;
		public int istrap;
		public string generalexplain = string.Empty;
		public int useHorse;
		public int RECHARGE_PRICE;

		public float attack_KeyTime;
		public float attack_EndTime;
		public string attack_param = string.Empty;
		public string UnitPrefName = string.Empty;
		public int Is3D;
		
		public int HitCode;
		public int BuyCash;
		public int Nation;
		public int i32BeaconUnitNum;
		public int canControl ;
		public int BuffObjectKind;
		public int Regist_Status;
		public int Regist_Freeze;
		public int Regist_Bind;
		public int Regist_Deceive;
		/// <summary>
		/// The talent a general costs to buy.
		/// </summary>
		public int TalentPoint;
		/// <summary>
		/// A general's magic (its skill button) and call (the unit it summons: a TableCallInfo kind),
		/// the card shown on the call button and the text of its tooltip.
		/// </summary>
		public int MagicID;
		public int CallSkill;
		public int CallCardID;
		public string CallInfo = string.Empty;
		public bool UnitDropLimit;
	
	}

	
}

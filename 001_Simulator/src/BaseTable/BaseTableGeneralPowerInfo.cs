/*
 * Loads per-general power-up values into one flat dictionary. Each NrGeneralPowerInfo row does not
 * store itself: its SetData reads a general kind, magic level and parameter type, then pushes
 * every following column pair into the TableGeneralPowerInfo singleton. Values are found again by
 * a string key built from four integers, and a missing key reads as 0.
 */
namespace BaseTable
{
	using System.Collections.Generic;
	using ValtaNix;
	using UnityEngine;

	public class NrGeneralPowerInfo : ValtaNix.ISetRow
	{
		/// <summary>
		/// Created lazily on the first read of Singletance and reused after that.
		/// </summary>
		static NrGeneralPowerInfo _singletance = null	;
		public static NrGeneralPowerInfo Singletance
		{
			get
			{
				if (null != _singletance)
				{
					return _singletance;
				}
				_singletance = new NrGeneralPowerInfo();
				return _singletance;
			}
		}
		public NrGeneralPowerInfo()
		{
		}

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int	nUseColmn					= 0;
			int nGeneralKind				= 0;
			string sName					= string.Empty;
			string eInitType				= string.Empty;
			int nMagicLevel					= 0;
			string strMagicParamType		= string.Empty;
			NrMagicInfo.eParamType nParamType = NrMagicInfo.eParamType.NONE;

			row.GetColumn(nUseColmn++, out nGeneralKind);	// 획득한 장수의 ID
			row.GetColumn(nUseColmn++, out sName);			// 이름 (디버그용)
			row.GetColumn(nUseColmn++, out eInitType);		// 초기화 타입 (UP, DOWN)
			row.GetColumn(nUseColmn++, out nMagicLevel);		// 마법 레벨 ID
			row.GetColumn(nUseColmn++, out strMagicParamType);
			nParamType = NrMagicInfo.GetParamType(strMagicParamType);
			// After the five fixed columns, the rest are read two at a time. The first of each
			// pair becomes the target-kind part of the key and the second is the stored value, so
			// a row with nine columns yields two entries.
			while (nUseColmn < row.ColumnCount)
			{
				int		nCultivationValue		= 0;
				float	dCultivationIncreaseValue = 0;

				row.GetColumn(nUseColmn++, out nCultivationValue);
				row.GetColumn(nUseColmn++, out dCultivationIncreaseValue);

				NrTSingleton<TableGeneralPowerInfo>.Instance.Add(nGeneralKind, nMagicLevel, nParamType, nCultivationValue, dCultivationIncreaseValue);
			}
		}
	}


	public class TableGeneralPowerInfo : NrTSingleton<TableGeneralPowerInfo>, ValtaNix.ITable
	{
		Dictionary<string, float> generalpowerupinfos = new Dictionary<string,float>();

		TableGeneralPowerInfo(){ }

		public bool Initialize()
		{
			return true;
		}

		public void Release()
		{
			generalpowerupinfos.Clear();
		}

		public void Add(ValtaNix.ISetRow isr)
		{

		}

		public void Add(int generalkind, int magiclevel, NrMagicInfo.eParamType paramtype, int targetkind, float value)
		{
			string keystr = make_key(generalkind, magiclevel, paramtype, targetkind);
			// A repeated key overwrites, so the last row loaded for the same four numbers wins.
			if (!generalpowerupinfos.ContainsKey(keystr))
			{
				generalpowerupinfos.Add(keystr, value);
			}
			else
			{
				generalpowerupinfos[keystr] = value;
			}
		}

		public string make_key(int generalkind, int magiclevel, NrMagicInfo.eParamType paramtype, int targetkind)
		{
			// The parameter type enters as its integer value; for example general 1001, level 2,
			// type value 3 and target 5 give "1001#2#3#5".
			return string.Format("{0}#{1}#{2}#{3}", generalkind, magiclevel, (int)paramtype, targetkind);
		}

		public float GetValue(int generalkind, int magiclevel, NrMagicInfo.eParamType paramtype, int targetkind)
		{
			string keystr = make_key(generalkind, magiclevel, paramtype, targetkind);
			if (!generalpowerupinfos.ContainsKey(keystr))
			{
				// Missing combinations read as 0 rather than failing.
				return 0.0f;
			}

			return generalpowerupinfos[keystr];
		}
	}

}

using System.Collections.Generic;

namespace BaseTable
{
	public class NrColorInfo : ValtaNix.ISetRow
	{
		public struct tColorInfo
		{
			public float R;
			public float G;
			public float B;
			public float A;
		}
	
		public int m_iKind;
		public tColorInfo m_tColorInfo;
		public string m_strColorName;

		public NrColorInfo()
		{
		}
		#region ISetRow members
		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int i = 0;

			row.GetColumn(i++, out m_iKind);
			row.GetColumn(i++, out m_tColorInfo.R);
			row.GetColumn(i++, out m_tColorInfo.G);
			row.GetColumn(i++, out m_tColorInfo.B);	
			row.GetColumn(i++, out m_tColorInfo.A);
			row.GetColumn(i++, out m_strColorName);

			// The spreadsheet stores 0–255 channels; these are scaled to 0–1. For example, 128
			// becomes about 0.502.
			m_tColorInfo.R /= 255.0f;
			m_tColorInfo.G /= 255.0f;
			m_tColorInfo.B /= 255.0f;
			m_tColorInfo.A /= 255.0f;
		}
		#endregion
	}

	public class TableColorInfo : NrTSingleton<TableColorInfo>, ValtaNix.ITable
	{
		public enum eColorType
		{
			CT_BUILDING		= 0,
			CT_CHAR			= 1,
			CT_HP			= 2,
			CT_NICKNAME		= 3,
			CT_MAX			= 4,
			// The battle screens' names: the hp bars, the units in a forest room and their
			// effects, the PvP buildings' dye.
			BASE			= CT_HP,
			SELECTBAR		= CT_HP,
			SPEC			= CT_CHAR,
			Combat			= CT_CHAR,
			Pvp_Team		= CT_BUILDING,
			STAND_RANGE		= 5,
			POT_FRAME		= 6,
		};

		/// <summary>
		/// A soldier's dye: blue for the own side, red for the enemy, as the other units.
		/// </summary>
		public enum eUnitColor
		{
			Ally = (int)eColorName.CN_BLUE,
			Enemy = (int)eColorName.CN_RED,
		};

		public enum eColorName
		{
			CN_BLUE = 0,
			CN_GREEN = 1,
			CN_RED = 2,
			CN_PURPLE = 3,
			CN_SKYBLUE = 4,
			CN_ORANGE = 5,
			CN_MAX = 6,
		};

		public Dictionary<int, List<NrColorInfo>> m_ColorInfoList = new Dictionary<int, List<NrColorInfo>>();

		TableColorInfo()
		{
		}
		#region ValtaNix.ITable members
		public bool Initialize()
		{
			return true;
		}

		public void Add(ValtaNix.ISetRow isr)
		{
			NrColorInfo info = isr as NrColorInfo;
			if (info != null)
			{
				Add(info);
			}
			else
			{
				MPLOG.LogError("NrFilteringInfo error!");
			}
		}
		#endregion

		public void Add(NrColorInfo info)
		{
			if (m_ColorInfoList.ContainsKey(info.m_iKind))
			{
				m_ColorInfoList[info.m_iKind].Add(info);
			}
			else
			{
				List<NrColorInfo> list = new List<NrColorInfo>();
				list.Add(info);
				m_ColorInfoList.Add(info.m_iKind, list);
			}
		}

		/// <summary>
		/// An index outside the named colours leaves the name empty, which normally matches no row.
		/// </summary>
		public NrColorInfo.tColorInfo GetColor( TableColorInfo.eColorType eKind, int iColorIdx )
		{
			string strColorName = string.Empty;
			switch( (eColorName)iColorIdx )
			{
				case eColorName.CN_BLUE:
					strColorName = "BLUE";
					break;
				case eColorName.CN_GREEN:
					strColorName = "GREEN";
					break;
				case eColorName.CN_RED:
					strColorName = "RED";
					break;
				case eColorName.CN_PURPLE:
					strColorName = "PURPLE";
					break;
				case eColorName.CN_SKYBLUE:
					strColorName = "SKYBLUE";
					break;
				case eColorName.CN_ORANGE:
					strColorName = "ORANGE";
					break;
			}

			return GetColor( eKind, strColorName );
		}

		/// <summary>
		/// When no kind or name matches, the result is an all-zero colour, which is transparent
		/// black.
		/// </summary>
		public NrColorInfo.tColorInfo GetColor( TableColorInfo.eColorType eKind, string colorName )
		{
			NrColorInfo.tColorInfo tColorInfo;
			tColorInfo = new NrColorInfo.tColorInfo();

			if (m_ColorInfoList.ContainsKey((int)eKind))
			{
				List<NrColorInfo> list = m_ColorInfoList[(int)eKind];

				for (int i = 0; i < list.Count; ++i)
				{
					if (list[i].m_strColorName == colorName)
					{
						tColorInfo = list[i].m_tColorInfo;
						break;
					}					
				}
			}
			return tColorInfo;
		}

		public List<NrColorInfo> GetList( int iKind )
		{
			// An unknown kind throws KeyNotFoundException instead of returning null.
			return m_ColorInfoList[iKind];
		}

		public Dictionary<int, List<NrColorInfo>> GetList()
		{
			return m_ColorInfoList;
		}

		public void Release()
		{
			m_ColorInfoList.Clear();
		}
	}
}

/*
 * Loads basic PvP unit information into a singleton dictionary keyed by m_i32Kind.
 * NrPvpUnitBasicInfo.SetData reads 13 columns in a fixed order, from kind, code and name through
 * cost, make time and nation to image, explain text and type. The loader passes each row object to
 * Add(ISetRow), which casts it and stores it. Get looks a unit up, and GetBuildList hands out the
 * whole dictionary.
 */
using System;
using System.Collections.Generic;

using ValtaNix;

namespace BaseTable
{
    public class NrPvpUnitBasicInfo : ISetRow
    {
        #region Interface
		/// <summary>
		/// Columns are read by position from 0, so this order must match the file. m_i32Kind comes
		/// first and becomes the dictionary key in Add.
		/// </summary>
		public void SetData(NDataReader.Row row)
        {
		    int index = 0;

		    row.GetColumn(index++, out m_i32Kind);
		    row.GetColumn(index++, out m_strCode);
		    row.GetColumn(index++, out m_strNameType);
		    row.GetColumn(index++, out m_i32NameIdx);
		    row.GetColumn(index++, out m_strName);
		    row.GetColumn(index++, out m_i32Cash);
            row.GetColumn(index++, out m_i32TotalCost);
            row.GetColumn(index++, out m_i32TotalMakeTime);
		    row.GetColumn(index++, out m_i32Nation);
		    row.GetColumn(index++, out m_i32Text_Nation);
		    row.GetColumn(index++, out m_strPot_Image);
		    row.GetColumn(index++, out m_strText_Explain);
		    row.GetColumn(index++, out m_i32Type);
        }
        #endregion

        public int m_i32Kind;
        public string m_strCode;
        public string m_strNameType;
        public int m_i32NameIdx;
        public string m_strName;
        public int m_i32Cash;
        public int m_i32TotalCost;
        public int m_i32TotalMakeTime;
        public int m_i32Nation;
        public int m_i32Text_Nation;
        public string m_strPot_Image;
        public string m_strText_Explain;
        public int m_i32Type;
    }
	//--------------------------------------------------------------------------------

    public class TablePvpUnitBasicInfo : NrTSingleton<TablePvpUnitBasicInfo>, ITable
    {
        #region Enum
        /// <summary>
        /// Soldier through defence tower are numbered 1 to 5. UT_MAX (6) lies one past the last
        /// real type.
        /// </summary>
        public enum eUnitType
        {
            UT_SOLDIER          = 1,
            UT_GENERAL          = 2,
            UT_BUILDING         = 3,
            UT_WEAPON           = 4,
            UT_DEFENCETOWER     = 5,
            UT_MAX              = 6
        }
        #endregion

        /// <summary>
        /// Keyed by m_i32Kind. Add throws if two rows share a kind.
        /// </summary>
        public Dictionary<int, NrPvpUnitBasicInfo> m_UnitInfoList = new Dictionary<int, NrPvpUnitBasicInfo>();

        TablePvpUnitBasicInfo() { }

        public bool Initialize()
        {
            return true;
        }

        public void Release()
        {
            m_UnitInfoList.Clear();
        }

        /// <summary>
        /// A row of any other type is logged and dropped, so the table keeps loading.
        /// </summary>
        public void Add(ISetRow isr)
        {
            NrPvpUnitBasicInfo info = isr as NrPvpUnitBasicInfo;

            if (info != null)
            {
                Add(info.m_i32Kind, info);
            }
            else
            {
                MPLOG.LogError("NrKnockbackSpeedInfo cast error!");
            }
        }

        public void Add(int i32Kind, NrPvpUnitBasicInfo info)
        {
            m_UnitInfoList.Add(i32Kind, info);
        }

        /// <summary>
        /// Returns null when the kind is absent.
        /// </summary>
        public NrPvpUnitBasicInfo Get(int i32Kind)
        {
            if (!m_UnitInfoList.ContainsKey(i32Kind)) return null;

            return m_UnitInfoList[i32Kind];
        }

        /// <summary>
        /// Returns the stored dictionary itself, not a copy, so changes a caller makes show up in
        /// the table.
        /// </summary>
        public Dictionary<int, NrPvpUnitBasicInfo> GetBuildList()
        {
            return m_UnitInfoList;
        }
    };
};

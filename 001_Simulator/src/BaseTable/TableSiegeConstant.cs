/*
 * Loads siege constants into a singleton dictionary keyed by their LIMIT_TYPE string. Each entry
 * carries five float parameters and one string parameter. Two paths fill the same dictionary:
 * Add(ISetRow) from the loader, and CommonParse, which reads the [Table] section directly. Both
 * throw on a repeated LIMIT_TYPE.
 */
using System.Collections.Generic;
using UnityEngine;

using ValtaNix;

namespace BaseTable
{
	public class NrSiegeConstant : ISetRow
	{
		public void SetData(NDataReader.Row row) 
		{
        	int nIndex = 0;
            
			// Column 0 is the key. Columns 1 to 5 fill PARAM[0] to PARAM[4], and column 6 is
			// PARAM_STRING.
			row.GetColumn((int)nIndex++, out LIMIT_TYPE);
			row.GetColumn((int)nIndex++, out PARAM[0]);
			row.GetColumn((int)nIndex++, out PARAM[1]);
			row.GetColumn((int)nIndex++, out PARAM[2]);
			row.GetColumn((int)nIndex++, out PARAM[3]);
			row.GetColumn((int)nIndex++, out PARAM[4]);

			row.GetColumn((int)nIndex++, out PARAM_STRING);
		}

		public string LIMIT_TYPE = string.Empty;
		/// <summary>
		/// Always five entries, matching the five PARAM reads in SetData.
		/// </summary>
		public float[] PARAM = new float[5];
		public string PARAM_STRING = string.Empty;
	};
	
	public class TableSiegeConstant : NrTSingleton<TableSiegeConstant> , ITable
	{
		Dictionary<string, NrSiegeConstant> _siegeConstants = new Dictionary<string, NrSiegeConstant>();

		TableSiegeConstant() { }

		public bool Initialize()
		{
			return true;
		}

		public void Add(ISetRow isr)
		{
			NrSiegeConstant info = isr as NrSiegeConstant;

			if (info != null)
			{
				_siegeConstants.Add(info.LIMIT_TYPE, info);
			}
			else
			{
				Debug.LogError("NrSiegeConstant cast error!");
			}
		}

        /// <summary>
        /// Does nothing when the [Table] section is missing. Otherwise it builds its own
        /// NrSiegeConstant for each row instead of using a loader constructor.
        /// </summary>
        void CommonParse(NDataReader dr)
        {
			if (!dr.BeginSection("[Table]"))
			{
				return;
			}

            int nCount = 0;

            foreach (NDataReader.Row row in dr)
            {
                // 테이블 SetColumn.
                NrSiegeConstant table = new NrSiegeConstant();
				table.SetData(row);

                nCount++;

                _siegeConstants.Add(table.LIMIT_TYPE, table);
            }
        }

		/// <summary>
		/// Returns null for an unknown key. A null key makes Dictionary.ContainsKey throw
		/// ArgumentNullException.
		/// </summary>
		public NrSiegeConstant Get(string key)
		{
			if (!_siegeConstants.ContainsKey(key))
				return null;
			
			return _siegeConstants[key];
		}

        /// <summary>
        /// A live view of the keys, which reflects later additions.
        /// </summary>
        public Dictionary<string, NrSiegeConstant>.KeyCollection GetKeys()
        {
            return _siegeConstants.Keys;
        }
	};
};

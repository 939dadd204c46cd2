/*
 * Loads PvP weather entries, each keyed by id, into a singleton dictionary. A row holds eleven
 * fixed columns, then five condition/parameter pairs, then ten action/parameter pairs. SetData
 * fills arrays that are allocated when the object is created. The loader passes each row through
 * Add(ISetRow), and Get or GetDictionary read the result.
 */
using System.Collections.Generic;

using UnityEngine;
using ValtaNix;
using BaseTable;

namespace BaseTable
{
    public class NrPvpWeather : ISetRow
    {
        #region Interface
        public void SetData(NDataReader.Row row)
        {
			// These local constants hide the class constants of the same name. They must keep the
			// same values as the array sizes, or the loops run past an array's end.
			const int PARAM_CONDITION_LENGTH	= 5;
			const int PARAM_ACTION_LENGTH		= 10;

			int index = 0;
            row.GetColumn(index++, out id);
		    row.GetColumn(index++, out name);
		    row.GetColumn(index++, out lang_id);
		    row.GetColumn(index++, out startLang_id);
		    row.GetColumn(index++, out explainLang_id);
		    row.GetColumn(index++, out endLang_id);
            row.GetColumn(index++, out effect);
            row.GetColumn(index++, out effect_pref);
            row.GetColumn(index++, out sound);
            row.GetColumn(index++, out active_time_min);
            row.GetColumn(index++, out active_time_max);

			// Pairs alternate in the file: condition[0], condition_param[0], condition[1], and so
			// on. With index 11 after the fixed columns, conditions take columns 11 to 20 and
			// actions take 21 to 40.
			for (int i = 0 ; i < PARAM_CONDITION_LENGTH; i++)
			{
				row.GetColumn(index++, out condition	[i]);
				row.GetColumn(index++, out condition_param[i]);
			}

			for (int i = 0 ; i < PARAM_ACTION_LENGTH; i++)
			{
				row.GetColumn(index++, out action		[i]);
				row.GetColumn(index++, out action_param	[i]);
			}
        }
        #endregion

        public int id;
        public string name;
        public int lang_id;
        public int startLang_id;
        public int explainLang_id;
        public int endLang_id;
        public string effect;
        public string effect_pref;
        public string sound;
        public float active_time_min;
        public float active_time_max;

		public const int PARAM_CONDITION_LENGTH	= 5;
		/// <summary>
		/// The arrays are created with the object, so SetData can write into them through out
		/// without allocating.
		/// </summary>
		public string[] condition = new string[PARAM_CONDITION_LENGTH];
		public string[] condition_param = new string[PARAM_CONDITION_LENGTH];

		public const int PARAM_ACTION_LENGTH	= 10;
		public string[] action = new string[PARAM_ACTION_LENGTH];
		public string[] action_param = new string[PARAM_ACTION_LENGTH];
    };
	//--------------------------------------------------------------------------------

	public class TablePvpWeather : NrTSingleton<TablePvpWeather>, ITable
	{
		public Dictionary<int, NrPvpWeather> weatherInfo = new Dictionary<int, NrPvpWeather>();

		TablePvpWeather() { }

        public bool Initialize()
        {
            return true;
        }

		public void Release()
		{
            weatherInfo.Clear();
		}

		public void Add(ISetRow isr)
		{
			NrPvpWeather info = isr as NrPvpWeather;
			
			if( info != null)
			{
				Add(info.id, info);
            }
			else
			{
				MPLOG.LogError("NrPvpWeather cast error!");
            }
		}

		/// <summary>
		/// Dictionary.Add throws if two rows share an id.
		/// </summary>
		public void Add(int kind, NrPvpWeather info)
		{
            weatherInfo.Add(kind, info);

        }

		/// <summary>
		/// Returns null for an unknown id.
		/// </summary>
		public NrPvpWeather Get(int id)
		{
            if (!weatherInfo.ContainsKey(id)) return null;

            return weatherInfo[id];
		}

		/// <summary>
		/// Hands out the live dictionary, not a copy.
		/// </summary>
		public Dictionary<int,NrPvpWeather> GetDictionary()
		{
            return weatherInfo;
		}
    };
};

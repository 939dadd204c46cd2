/*
 * Holds one unit kind's timed stat bonuses as up to eight type/value pairs read from a data row.
 * Type text becomes AP_ADD, HP_ADD or NONE, and the matching value is parsed as a float only for
 * the two real types.
 */
using ValtaNix;


namespace BaseTable
{
    /// <summary>
    /// NrPvpTimeStat 오브젝트
    /// </summary>
	public class NrPvpTimeStat : ValtaNix.ISetRow
    {
		public const int PARAM_LENGTH = 8;

		public enum eParamType
		{
			NONE				= 0,
			AP_ADD				= 1,
			HP_ADD				= 2,
		};

		public struct CommonValue
		{
			public float value;
		}
		public int unitKind;
		public eParamType[]				stat_type	= new eParamType[PARAM_LENGTH];
		public CommonValue[]			stat_value	= new CommonValue[PARAM_LENGTH];

        
        public NrPvpTimeStat()
        {
        }
        
        public void SetData(ValtaNix.NDataReader.Row row)
        {
			int iColumn = 0;

			row.GetColumn(iColumn++, out unitKind);
			{
				string option;
				// The column right after unitKind is skipped without being read.
				iColumn++;
				// Reads eight pairs from columns 2 to 17; each type is stored before
				// SetOptionValue runs, because that method reads stat_type for the same slot.
				for(int i = 0; i < 8; i++)
				{
					row.GetColumn(iColumn++, out option);
					SetOptionType(i, option);
					row.GetColumn(iColumn++, out option);
					SetOptionValue(i, stat_type[i], option);
				}
			}
		}

		private void SetOptionType(int idx, string option)
		{
			if ( option == "AP_ADD" ) {
				stat_type[idx] = eParamType.AP_ADD;
			}
			else if ( option == "HP_ADD" ) {
				stat_type[idx] = eParamType.HP_ADD;
			}
			else {
				// "0" is taken as an empty slot; any other unknown text logs an error but is still
				// stored as NONE.
				if(option != "0")
				{
					MPLOG.LogError("[TablePvpTimeStat] {0}.{1} 타입은 없습니다.", idx, option);
				}

				stat_type[idx] = eParamType.NONE;
			}
		}

		private void		SetOptionValue(int idx, eParamType type, string option)
		{
			CommonValue value = new CommonValue();
			if( type == eParamType.AP_ADD || type == eParamType.HP_ADD )
			{
				// Parsed only for a known type; float.Parse uses the invariant culture and throws on
				// text that is not a number. Other types store 0.
				value.value	= float.Parse(option, System.Globalization.CultureInfo.InvariantCulture);
			}

			stat_value[idx] = value;
		}
	} // class NrPvpTimeStat

} // namespace BaseTable

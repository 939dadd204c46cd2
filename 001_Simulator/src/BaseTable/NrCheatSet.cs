/*
 * Loads cheat sets, each with five cheat slots, and keys them by the battle type and battle kind
 * texts joined with no separator. Get rebuilds the key the same way, so it finds a set only from
 * the same two texts.
 */
using System.Collections.Generic;

namespace BaseTable
{
	public class NrCheatSet : ValtaNix.ISetRow
	{
		public enum eOption
		{
			NONE		= 0,
			AMOUNT		= 1,
			UNIT_HP		= 2,
			UNIT_SUMMON	= 3,
		}

		public struct CheatSet
		{
			public string CHEAT_CODE;
			public eOption CHEAT_OPTION;
			public string CHEAT_VALUE;
			public int CHEAT_REPEAT;
		}

		public const int MAX_CHEATSET = 5;
		public int SET_KIND;
        public string BATTLE_TYPE;
        public string BATTLE_KIND;
		public CheatSet[] CHEAT_SET = new CheatSet[MAX_CHEATSET];

		public NrCheatSet()
		{
		}

		#region ISetRow members

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int i = 0;

			row.GetColumn(i++, out SET_KIND);
			row.GetColumn(i++, out BATTLE_TYPE);
			row.GetColumn(i++, out BATTLE_KIND);
            // Column 3 is skipped, so the slots start at column 4.
            i++; // NAME

            // Each slot takes four columns (code, option, value, repeat): slot 0 reads columns 4
            // to 7 and slot 4 reads 20 to 23. All five slots are read whether or not they are
            // filled.
            for (int j = 0; j < MAX_CHEATSET; j++)
			{
				row.GetColumn(i++, out CHEAT_SET[j].CHEAT_CODE);
				string cheatOption;
				row.GetColumn(i++, out cheatOption);
				CHEAT_SET[j].CHEAT_OPTION = SetOption(cheatOption);
				row.GetColumn(i++, out CHEAT_SET[j].CHEAT_VALUE);
				row.GetColumn(i++, out CHEAT_SET[j].CHEAT_REPEAT);
			}
		}
		#endregion
		eOption SetOption(string cheatCode)
		{
			// Only the exact texts "AMMOUNT", "UNIT_HP" and "UNIT_SUMMON" map to an option; any
			// other text gives NONE.
			if (cheatCode == "AMMOUNT")
				return eOption.AMOUNT;
			else if (cheatCode == "UNIT_HP")
				return eOption.UNIT_HP;
			else if (cheatCode == "UNIT_SUMMON")
				return eOption.UNIT_SUMMON;
			else
				return eOption.NONE;
		}
	}
	
	public class TableCheatSet : NrTSingleton<TableCheatSet>, ValtaNix.ITable
    {
		Dictionary<string, NrCheatSet> table = new Dictionary<string, NrCheatSet>();
        TableCheatSet()
        {
        }

        #region ValtaNix.ITable members
        public bool Initialize()
        {
            return true;
        }

        public void Release()
        {
			table.Clear();
        }

        public void Add(ValtaNix.ISetRow isr)
        {
            NrCheatSet info = isr as NrCheatSet;

            if (info != null)
            {
                // Example: BATTLE_TYPE "PVP" and BATTLE_KIND "1" are stored under "PVP1". A
                // repeated key throws on Dictionary.Add.
                Add(string.Format("{0}{1}", info.BATTLE_TYPE, info.BATTLE_KIND), info);
            }
            else
            {
                MPLOG.LogError("NrPvpCheatSet cast error!");
            }
        }
        #endregion

		public void Add(string code, NrCheatSet info)
		{
			table.Add(code, info);
		}

		public Dictionary<string, NrCheatSet> GetTable()
		{
			return table;
		}
		
		public NrCheatSet Get(string type, string kind)
		{
			string code = string.Format("{0}{1}", type, kind);

			if (!table.ContainsKey(code))
			{
				return null;
			}
			return table[code];
		}
	}
}

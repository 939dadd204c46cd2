/*
 * Holds one row of a PvP rating tier table, filled column by column from a data reader row.
 * TablePvPMMRInfo stores these rows keyed by pvp_mmr_idx.
 */
using UnityEngine;
using ValtaNix;

namespace BaseTable
{
public class NrPvPMMR : ISetRow
{
	public int pvp_mmr_idx;
	public string tier = string.Empty;
	public int grade;
	public string comment = string.Empty;
	public int matchmarkingrating;
	public string spritename = string.Empty;
	public string text_type = string.Empty;
	public int text_key;
	public string tier_frame_name = string.Empty;

	public NrPvPMMR()
	{
	}

	/// <summary>
	/// Columns are read by fixed position 0 to 8, so the source file's column order must match this
	/// sequence exactly.
	/// </summary>
	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, out pvp_mmr_idx);
		row.GetColumn(1, out tier);
		row.GetColumn(2, out grade);
		row.GetColumn(3, out comment);
		row.GetColumn(4, out matchmarkingrating);
		row.GetColumn(5, out spritename);
		row.GetColumn(6, out text_type);
		row.GetColumn(7, out text_key);
		row.GetColumn(8, out tier_frame_name);
	}
}
}

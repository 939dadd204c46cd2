/*
 * Fills one ground row from consecutive columns. It reads the scene name, palace-level and
 * resource values, four gates given as short X, Y and angle values, and two names resolved through
 * NTextManager. TableGroundInfo stores these rows by GROUNDKIND.
 */
using ValtaNix;
using UnityEngine;

public class NrGroundInfo : ISetRow
{
    public int GROUNDKIND;
    public string SCENE_NAME = string.Empty;
    public int REQUIRE_PALACE_LV;
    public int GROUND_NUM;
    public long REQUIRE_RESOURCE_TREE;
    public short GATE1_X;
    public short GATE1_Y;
    public short GATE1_ANGLE;
    public short GATE2_X;
    public short GATE2_Y;
    public short GATE2_ANGLE;
    public short GATE3_X;
    public short GATE3_Y;
    public short GATE3_ANGLE;
    public short GATE4_X;
    public short GATE4_Y;
    public short GATE4_ANGLE;
    public string NAME_Type = string.Empty;
	public string NAME_Idx = string.Empty;
	public string NAME = string.Empty;
	public string INSIDESPACE_Type = string.Empty;
	public string INSIDESPACE_Idx = string.Empty;
	public string INSIDESPACE = string.Empty;
	public short GROUNDLEVEL;

    public NrGroundInfo()
    {
    }

    public void SetData(ValtaNix.NDataReader.Row row)
    {
        int column = 0;

        row.GetColumn(column++, out GROUNDKIND);
        row.GetColumn(column++, out SCENE_NAME);
        row.GetColumn(column++, out REQUIRE_PALACE_LV);
        row.GetColumn(column++, out GROUND_NUM);
        row.GetColumn(column++, out REQUIRE_RESOURCE_TREE);
        // Gates 1 to 4 take columns 5 to 16, each in X, Y, angle order, and every value is read as
        // a short.
        row.GetColumn(column++, out GATE1_X);
        row.GetColumn(column++, out GATE1_Y);
        row.GetColumn(column++, out GATE1_ANGLE);
        row.GetColumn(column++, out GATE2_X);
        row.GetColumn(column++, out GATE2_Y);
        row.GetColumn(column++, out GATE2_ANGLE);
        row.GetColumn(column++, out GATE3_X);
        row.GetColumn(column++, out GATE3_Y);
        row.GetColumn(column++, out GATE3_ANGLE);
        row.GetColumn(column++, out GATE4_X);
        row.GetColumn(column++, out GATE4_Y);
        row.GetColumn(column++, out GATE4_ANGLE);
        
        row.GetColumn(column++, out NAME_Type);
		row.GetColumn(column++, out NAME_Idx);
		// The NAME column is read to keep the counter aligned. It is then replaced by the text
		// looked up with NAME_Type and NAME_Idx.
		row.GetColumn(column++, out NAME);
		NAME = ValtaNix.NTextManager.Instance.GetText(NAME_Type,NAME_Idx);
		row.GetColumn(column++, out INSIDESPACE_Type);
		row.GetColumn(column++, out INSIDESPACE_Idx);
		row.GetColumn(column++, out INSIDESPACE);
		// A null or empty INSIDESPACE_Type yields an empty string without any lookup. Otherwise
		// the text is resolved the same way as NAME.
		INSIDESPACE = string.IsNullOrEmpty(INSIDESPACE_Type)? "": ValtaNix.NTextManager.Instance.GetText(INSIDESPACE_Type,INSIDESPACE_Idx);
		// GROUNDLEVEL is the last column, 23.
		row.GetColumn(column++, out GROUNDLEVEL);

    }
}

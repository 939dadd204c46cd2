/*
 * Plain data holders for unit, item, support-unit and reward entries. RewardData uses RewardType
 * to mark whether its kind and count refer to a unit or an item.
 */
using UnityEngine;
using PROTOCOL;

public class UsedUnitData
{
    public int _unitKind;
    public int _unitCnt;
	public int _unitLevel;
	public byte _unitType;
}

public class UsedItemData
{
    public int itemkind;
    public int itemlevel;
	public int itemnum;
}

public class SupportUnitData
{
    public int _unitKind;
    public int _unitCnt;
    public int _unitLevel;
}

public class RewardData
{
    public enum RewardType
    {
        Unit = 0,
        Item = 1,
    }

    public RewardType _Type;
    public int _Kind;
    public int _Count;
}

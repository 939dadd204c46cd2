using UnityEngine;
using BaseTable;

/// <summary>
/// One item the player brings into a battle: its kind and level (iteminfo is its row of the item
/// table), how many are left, until when it cools down after a use (cooltime, in Time.time) and
/// the slot of the battle controls it shows in (control_index).
/// </summary>
public class BattleItem
{
	public int kind;
	public int level;
	public int num;
	public float cooltime = 0f;
	public int control_index = 0;
	public NrItemInfo iteminfo;

	public BattleItem( int _kind, int _level, int _num )
	{
		kind = _kind;
		level = _level;
		num = _num;
		iteminfo = NrTSingleton<TableItem>.Instance.Get( kind, level );
	}

	/// <summary>
	/// The part of the cool down still to go, from 1 just after a use to 0 when it can be used.
	/// </summary>
	public float fillAmount
	{
		get
		{
			if ( iteminfo == null || iteminfo.COOL_TIME <= 0f )
				return 0f;

			return Mathf.Clamp01( ( cooltime - Time.time ) / iteminfo.COOL_TIME );
		}
	}
}

/*
 * Holds one item record (item kind, count, completion time and state byte) that SetInfo fills in
 * whole and the getters read back.
 */
using UnityEngine;


class GeneralUpgradeItemInfo
{
	private int _itemKind;
	private int _itemCount;

	private long _completeTime;   // 제작 완료 시간

	private byte _state;    // 제작 중 상태

	public GeneralUpgradeItemInfo()
	{
	}

	public void SetInfo( int itemKind, int itemCount, long completeTime, byte state )
	{
		_itemKind		= itemKind;
		_itemCount		= itemCount;
		_completeTime = completeTime;
		_state = state;
	}

	/// <summary>
	/// Both values come back through ref parameters.
	/// </summary>
	public void GetItemInfo( ref int itemKind, ref int itemCount )
	{
		itemKind = _itemKind;
		itemCount = _itemCount;
	}

	public long GetCompleteTime()
	{
		return _completeTime;
	}

	public byte GetState()
	{
		return _state;
	}
}

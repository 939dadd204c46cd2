/*
 * Keeps one EVENT_PACKAGE_GOODS_INFO per cash kind in a singleton dictionary, replacing any
 * earlier entry for the same key. UpdateInfo builds a fresh record from a cash kind and expiry
 * value and stores it through AddInfo, so LAST_SEND_MAIL_DATE goes back to 0 on every update.
 */
using System.Collections.Generic;

public class EventPackageGoodsInfoManager : NrTSingleton<EventPackageGoodsInfoManager>
{
	private Dictionary<int, PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO> _eventPackageGoodsInfoList = new Dictionary<int, PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO>();
	
	private EventPackageGoodsInfoManager()
	{
	}
	
	public bool Initialize()
	{
		return true;
	}
	
	public void AddInfo(int cashKind, PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO info)
	{
		// The entry is removed before Add because Dictionary.Add throws on a duplicate key; this
		// makes AddInfo a last-write-wins replace.
		if (_eventPackageGoodsInfoList.ContainsKey(cashKind) == true)
		{
			_eventPackageGoodsInfoList.Remove(cashKind);
		}

		// 추가
		_eventPackageGoodsInfoList.Add(cashKind, info);
	}
	
	public void RemoveAll()
	{
		_eventPackageGoodsInfoList.Clear();
	}
	
	public PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO GetInfo(int cashKind)
	{
		if (_eventPackageGoodsInfoList.ContainsKey(cashKind) == false)
			return null;
	
		return _eventPackageGoodsInfoList[cashKind];
	}
	
	public void UpdateInfo(int cashKind, long goodsExpireDate)
	{
		PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO info = new PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO();
		if (info != null)
		{
			info.CASHKIND = cashKind;
			info.EXPIRE_DATE = goodsExpireDate;
			info.LAST_SEND_MAIL_DATE = 0;

			AddInfo(cashKind, info);
		}
	}
}

/*
 * Stores one BILLING_INFO per cash kind in a singleton dictionary. The first entry added for a
 * kind stays until RemoveAll empties the table, and GetInfo returns null for kinds never added.
 */
using System.Collections.Generic;
using PROTOCOL.COMMON;

internal class BillingInfoManager : NrTSingleton<BillingInfoManager>
{
	private Dictionary<int, BILLING_INFO> _billingInfoList = new Dictionary<int, BILLING_INFO>();

	#region Construct
	/// <summary>
	/// Does no setup and always reports false.
	/// </summary>
	public bool Initialize()
	{
		return false;
	}

	private BillingInfoManager()
	{ }

	#endregion

	#region Functions
	/// <summary>
	/// A second add for an existing cash kind is ignored, so the first value wins.
	/// </summary>
	public void AddInfo(int cashKind, BILLING_INFO billingInfo)
	{
		if (_billingInfoList.ContainsKey(cashKind))
			return;

		_billingInfoList.Add(cashKind, billingInfo);
	}

	public void RemoveAll()
	{
		_billingInfoList.Clear();
	}
	#endregion

	#region Gets

	public BILLING_INFO GetInfo(int cashKind)
	{
		if (!_billingInfoList.ContainsKey(cashKind))
			return null;

		return _billingInfoList[cashKind];
	}

	public int GetCount()
	{
		return _billingInfoList.Count;
	}

	/// <summary>
	/// This is a live view of the dictionary, so later adds and clears show through it, and
	/// changing the table while enumerating it throws.
	/// </summary>
	public Dictionary<int, BILLING_INFO>.ValueCollection GetList()
	{
		return _billingInfoList.Values;
	}
	#endregion Gets
}

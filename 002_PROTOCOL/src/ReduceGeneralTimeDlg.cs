/*
 * Shows the time left on a general upgrade and a cash cost taken from it, and refreshes both about
 * once a second. SetData selects the unit kind and loads the text format, which Update reuses. The
 * cost button passes the selected kind to TerritoryWorker.tryToGeneralTimeCash and closes the
 * form. A missing info entry or a state of 0 stops each of these steps.
 */
using UnityEngine;
using ValtaNix;

public class ReduceGeneralTimeDlg : UIForm
{
	private UIButtonEx _buttonCost;
	private UILabel _labelUpgradeCost;
	private UILabel _labelContents;
	private UIButtonEx _buttonClose;
	private int _selectedUnitKind;
	private System.DateTime lastUpdated;
	private string _strFormat = string.Empty;
	private string _strContents = string.Empty;

	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref _buttonCost, "Button_Cost");
		BindControl( _buttonCost.transform, ref _labelUpgradeCost, "Label_UpgradeCost" );
		BindControl(UIObject.transform, ref _labelContents, "Label_Contents");

		Transform Win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		if (null != Win)
		{
			BindControl(Win, ref _buttonClose, "CloseButton");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonCost, OnClickCost);
		BindEvent(_buttonClose, OnClickClose);
	}

	private void OnClickCost()
	{
		GeneralUpgradeItemInfo info = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(_selectedUnitKind);
		if (info == null) return;
		if (info.GetState() == 0) return;

		// The callback closes the form too; the form is closed right after the call in either
		// case.
		NrTSingleton<TerritoryWorker>.Instance.tryToGeneralTimeCash(_selectedUnitKind, new GotoCashshopDelegate(dele_gotoshop));
		Close();
	}

	private void dele_gotoshop()
	{
		Close();
	}

	private void OnClickClose()
	{
		this.Close();
	}

	public override void Open()
	{
		base.Open();
		// MinValue makes the first Update refresh at once instead of waiting a second.
		lastUpdated = System.DateTime.MinValue;
	}

	public void SetData( int unitKind )
	{
		GeneralUpgradeItemInfo info = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(unitKind);
		if (info == null) return;
		if (info.GetState() == 0) return;

		// The remainder is split as seconds: 125 gives 2 minutes and 5 seconds.
		long remainTick = info.GetCompleteTime() - PublicMethod.time();
		long minutes = remainTick / 60;
		long seconds = remainTick % 60;

		_strFormat = ValtaNix.NTextManager.Instance.GetText("Interface", "1165", string.Empty);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _strContents
														, _strFormat, "param1", minutes.ToString(), "param2", seconds.ToString()
														);
		_labelContents.text = _strContents;

		int moneyCash = (int)System.Math.Floor((float)(remainTick / 60f));
		_labelUpgradeCost.text = string.Format("{0:N0}", moneyCash);
		_selectedUnitKind = unitKind;
	}

	public override void Update()
	{
		GeneralUpgradeItemInfo info = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(_selectedUnitKind);
		if (info == null) return;
		if (info.GetState() == 0) return;

		// Ticks divided by 10000 are milliseconds, so the labels refresh at most once per 1000 ms.
		long now = System.DateTime.Now.Ticks / 10000;
		long last = lastUpdated.Ticks /10000;
		if( now < last + 1000 ) return;
		lastUpdated = System.DateTime.Now;
		

		long remainTick = info.GetCompleteTime() - PublicMethod.time();
		long minutes = remainTick / 60;
		long seconds = remainTick % 60;

		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _strContents
														, _strFormat, "param1", minutes.ToString(), "param2", seconds.ToString()
														);
		_labelContents.text = _strContents;

		// The cost rounds up per started minute: 125 remaining gives 125/60, about 2.08, so the
		// cost is 3.
		int moneyCash = (int)System.Math.Ceiling((float)(remainTick / 60f));
		_labelUpgradeCost.text = string.Format("{0:N0}", moneyCash);

	}


}

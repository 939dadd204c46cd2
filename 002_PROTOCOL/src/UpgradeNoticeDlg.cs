using UnityEngine;

/// <summary>
/// "UpgradeNotice_New": tells what an upgrade needs and offers it. The upgrade button carries the
/// user data ("unit,&lt;kind&gt;", "item,&lt;kind&gt;" or "siege,&lt;kind&gt;") that
/// UIEventUpgradeNotice.OnClickUpgrade, bound to it, reads from it.
/// </summary>
public class UpgradeNoticeDlg : UIForm
{
	UILabel _labelContents;
	UIButtonEx _buttonUpgrade;
	UIButtonEx _buttonClose;

	public override void BindUIControls()
	{
		this.BindControl<UILabel>(UIObject.transform, ref _labelContents, "Label_Contents");
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonUpgrade, "Button_Upgrade");
		this.BindControl<UIButtonEx>(UIObject.transform, ref _buttonClose, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonClose, Close);

		// The upgrade is confirmed by the scene's UIEventUpgradeNotice, which reads the button's data.
		GameObject eventGo = GameObject.Find("UIEventUpgradeNotice");
		if (null != eventGo && null != _buttonUpgrade)
		{
			_buttonUpgrade.onClick.Add(new EventDelegate(eventGo.GetComponent<UIEventUpgradeNotice>(), "OnClickUpgrade"));
		}
	}

	public void SetMessageGeneral(CTerritoryBuilding building, int unitKind, string userData, string message)
	{
		SetMessage(userData, message);
	}

	public void SetMessageSiege(CTerritoryBuilding palace, int siegeKind, string userData, string message)
	{
		SetMessage(userData, message);
	}

	public void SetMessageUnit(CTerritoryBuilding building, int unitKind, string userData, string message)
	{
		SetMessage(userData, message);
	}

	public void SetMessageItem(CTerritoryBuilding building, int itemKind, string userData, string message)
	{
		SetMessage(userData, message);
	}

	void SetMessage(string userData, string message)
	{
		if (null != _labelContents)
		{
			_labelContents.text = message;
		}
		if (null != _buttonUpgrade)
		{
			_buttonUpgrade.data = userData;
		}
	}
}

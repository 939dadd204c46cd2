/*
 * Shows one of two notices, depending on whether a local community ID is already set. The Yes
 * button replaces this dialog with the school selection dialog, and the close button simply closes
 * it. BindUIEvents relies on the buttons that BindUIControls has already bound, so the binding
 * step must run first.
 */
using System;
using UnityEngine;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class SelectCommunityDlg : UIForm
{
	//===================================================================================
	// Local Variables
	//===================================================================================

	private UILabel _labelFirstNotice;
	private UILabel _labelChangeNotice;

	private UIButtonEx _buttonYes;
	private UIButtonEx _buttonClose;

	//===================================================================================
	// Public Method
	//===================================================================================
	public override void BindUIControls()
	{
		BindControl<UILabel>(UIObject.transform, ref _labelFirstNotice, "FirstNotice_Label");
		BindControl<UILabel>(UIObject.transform, ref _labelChangeNotice, "ChangeNotice_Label");

		BindControl<UIButtonEx>(UIObject.transform, ref _buttonYes, "Button_Yes");

		// The close button is looked up only under a direct "Win" child; if that child is absent,
		// _buttonClose stays unbound.
		Transform trsWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		if (null != trsWin)
		{
			BindControl<UIButtonEx>(trsWin, ref _buttonClose, "CloseButton");
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonYes, OnClickYes);
		BindEvent(_buttonClose, OnClickClose);
	}

	public override void Open()
	{
		base.Open();

		bool bFirstSelect = false;
		// An ID of zero or below counts as no selection yet. For example, 0 shows FirstNotice and
		// hides ChangeNotice, while 5 does the reverse.
		if (0 >= NrTSingleton<LocalCommunityManager>.Instance.GetLocalID())
		{
			bFirstSelect = true;
		}
		else
		{
			bFirstSelect = false;
		}

		_labelFirstNotice.gameObject.SetActive(bFirstSelect);
		_labelChangeNotice.gameObject.SetActive(!bFirstSelect);
	}

	//===================================================================================
	// Private Method
	//===================================================================================
	private void OnClickYes()
	{
		// The school dialog is opened under "UI Root (2D)" before this form is closed.
		SelectSchoolDlg SelectSchoolDlg = UIFormManager.Instance.OpenUIForm<SelectSchoolDlg>("Select_School", TsLoadRequest.LoadType.None, "UI Root (2D)");

		// This dialog closes, so the school dialog remains as the only one on
		// screen.
		UIFormManager.Instance.CloseUIForm<SelectCommunityDlg>("SelectCommunity");
	}

	private void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<SelectCommunityDlg>("SelectCommunity");
	}
}

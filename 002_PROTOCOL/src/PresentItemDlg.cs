/*
 * Offers to give cash for a unit's general upgrade item. SetData looks up the unit's item and its
 * name, computes the cost and remembers the unit kind. The cost button checks the item state
 * again, asks the territory worker for the cash grant and closes.
 */
using UnityEngine;
using System;
using ValtaNix;

public class PresentItemDlg : UIForm
{
    //=========================================================================
    // Member Variables
    //=========================================================================
    UIButtonEx _buttonCost;
    UILabel _labelCost;
    UILabel _labelContents;
    UIButtonEx _buttonClose;

    //장병 번호
    int _selectedUnitKind = 0;

    //=========================================================================
    // Instance
    //=========================================================================
    public PresentItemDlg()
    {
    }

    //=========================================================================
    // Override Methods
    //=========================================================================
    public override void BindUIControls()
    {
        BindControl(UIObject.transform, ref _buttonCost, "Button_Cost");
        BindControl(_buttonCost.transform, ref _labelCost, "Label_UpgradeCost");
        BindControl(UIObject.transform, ref _labelContents, "Label_Contents");
        Transform winTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        // The close button is optional. Without a Win child, _buttonClose stays unbound.
        if (null != winTrans)
            BindControl(winTrans, ref _buttonClose, "CloseButton");
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonCost, OnClickCost);
        BindEvent(_buttonClose, OnClickClose);
    }

    //=========================================================================
    // Methods
    //=========================================================================
    void OnClickCost()
    {
        GeneralUpgradeItemInfo info = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(_selectedUnitKind);
        if (info == null)
            return;

        // A used-up item does nothing, and the dialog stays open.
        if ((int)GeneralUpgradeItemSaveInfo.SAVE_STATE.STATE_USEEND == info.GetState())
            return;

        // The worker gets dele_gotoshop as a callback that also closes this dialog.
        NrTSingleton<TerritoryWorker>.Instance.tryToGeneralGiveCash(_selectedUnitKind, dele_gotoshop);

        Close();
    }

    private void dele_gotoshop()
    {
        Close();
    }

    void OnClickClose()
    {
        Close();
    }

    public override void Open()
    {
        base.Open();
    }

    public void SetData(int unitKind)
    {
        GeneralUpgradeItemInfo info = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(unitKind);
        if (info == null)
            return;

        // For a missing or used-up item the method returns before _selectedUnitKind is set, so the
        // earlier kind and texts stay.
        if ((int)GeneralUpgradeItemSaveInfo.SAVE_STATE.STATE_USEEND == info.GetState())
            return;

        int itemKind = 0;
        int itemStep = 0;
        info.GetItemInfo(ref itemKind, ref itemStep);

        BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemKind);
        if ((object)itemInfo == null)
            return;

        BaseTable.NrSiegeConstant expInfo = NrTSingleton<BaseTable.TableSiegeConstant>.Instance.Get("GENERAL_ITEM_VALUE");
        // For example, GENERAL_EXP 250 and PARAM[0] 1.5 give 375. The fraction is dropped by Floor
        // before the cast.
        int cost = (int)System.Math.Floor(itemInfo.GENERAL_EXP * expInfo.PARAM[0]);

        string sformat = string.Empty;
        string result = string.Empty;
        sformat = NTextManager.Instance.GetText("Interface", "1166", string.Empty);
        // The item name replaces "param" in interface text 1166.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref result, sformat, "param", itemInfo.ITEM_NAME.ToString());

        _labelContents.text = result;
        _labelCost.text = string.Format("{0:N0}", cost);
        // Stored last, so only a fully shown unit can be charged by the cost button.
        _selectedUnitKind = unitKind;
    }
}

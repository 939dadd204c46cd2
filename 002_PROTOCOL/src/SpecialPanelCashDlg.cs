/*
 * Confirmation popup for buying a cash item that has purchase limits. SetData must be called
 * before the user confirms: it stores the item kind, picks the one-time or repurchasable notice
 * text from the billing period, and sets the portrait. OnClickYes rechecks the limits for event
 * packages, then sends an item purchase info request and sets the billing type to BT_SELF before
 * closing.
 */
using UnityEngine;
using PROTOCOL.GAME;
using PROTOCOL;
using PROTOCOL.COMMON;

public class SpecialPanelCashDlg : UIForm
{
    UISprite _spritePort;
    UILabel _labelContenst;
    UIButtonEx _buttonYes;
    UIButtonEx _buttonNo;

    /// <summary>
    /// Item kind stored by SetData and reused by OnClickYes to look up billing and package info.
    /// </summary>
    int _cashKind;

    public override void BindUIControls()
    {
        // 이미지
        this.BindControl<UISprite>(UIObject.transform, ref _spritePort, "Sprite_Port");

        // 내용
        var trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type1");
        if (null != trans)
        {
            this.BindControl<UILabel>(trans, ref _labelContenst, "Label_Contents");
        }

        // 버튼
        var transButtonType = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type2");
        if (null != transButtonType)
        {
            this.BindControl<UIButtonEx>(transButtonType, ref _buttonYes, "Button_Yes");
            this.BindControl<UIButtonEx>(transButtonType, ref _buttonNo, "Button_No");
        }
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonYes, OnClickYes);
        BindEvent(_buttonNo, OnClickNo);
    }

    public override void Open()
    {
        base.Open();
    }

    public void SetData(int cashKind)
    {
        _cashKind = cashKind;

        BILLING_INFO billingInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(cashKind);

        // Without billing info, SetData returns before touching the label and sprite, so they keep
        // their previous content.
        if (null == billingInfo)
            return;

        if (0 >= billingInfo.PRODUCTPERIOD_DAY)
        {
            // 1회 구매제한 상품
            _labelContenst.text = ValtaNix.NTextManager.Instance.GetText("System", "358");       
        }
        else
        {
            // 구매제한 재구매 가능
            _labelContenst.text = ValtaNix.NTextManager.Instance.GetText("System", "449");           
        }

        var buyCashInfo = NrTSingleton<TableBuyCash>.Instance.Get(cashKind);
        if (null != buyCashInfo)
        {
            _spritePort.spriteName = buyCashInfo.Img;
        }
    }

    void OnClickYes()
    {
        BILLING_INFO billingInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(_cashKind);
        if (null == billingInfo)
        {
            Close();
            return;
        }

        long curTime = PublicMethod.GetDueDay(0);
        // Day counts are multiplied by 86,400; for example, 30 days gives 2,592,000.
        long productPeriod = billingInfo.PRODUCTPERIOD_DAY * 24 * 60 * 60;
        long maxProductPeriod = billingInfo.MAX_PRODUCTPERIOD_DAY * 24 * 60 * 60;

        // 이벤트 구매 제한확인
        EVENT_PACKAGE_GOODS_INFO packageInfo = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(_cashKind);
        if (null != packageInfo)
        {
            // For event package items, an account buy limit of 1 or more closes the popup without
            // sending a request.
            if (1 <= billingInfo.ACCOUNT_BUY_LIMIT)
            {
                Close();
                return;
            }

            // 현재 시간이 종료시간보다 이전이고
            // 현재 시간이 구매가능한 종료 시간보다 이전이다
            if (curTime < packageInfo.EXPIRE_DATE &&
                packageInfo.EXPIRE_DATE + productPeriod > 
                curTime + maxProductPeriod)
            {
                // Reached when the package has not expired and its expiry plus one period lies
                // beyond now plus the maximum period. For example, now 50, expiry 100, period 30
                // and maximum 60 give 130 > 110, so the message naming the maximum days is shown
                // and nothing is sent.
                string msg = ValtaNix.NTextManager.Instance.GetText("System", "453");
                string str = string.Empty;
                CTextParser.Instance.ReplaceParam(ref str, msg, "param", billingInfo.MAX_PRODUCTPERIOD_DAY);
                GlobalFunc.SetSystemMessage(str, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
                Close();
                return;
            }
        }

        GS_ITEM_PURCHASE_INFO_GET_REQ req = new GS_ITEM_PURCHASE_INFO_GET_REQ();
        req.i32ItemIdx = _cashKind;       
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_REQ, req);

        // Set after the request is sent, so billing handling sees this purchase as started from
        // this popup.
        BillingManager.Instance.SetBillingType(BillingManager.eBillingType.BT_SELF);

        Close();
    }

    void OnClickNo()
    {
        Close();
    }
}

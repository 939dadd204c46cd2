/*
 * Review request popup with two button layouts, a yes/no pair and a single OK. SetContents sets
 * the message and shows one layout based on type: 0 for yes/no, 1 for OK. Yes sends a review
 * reward request, opens an external URL, then fetches the form registered as SpecialPanel_Review
 * and shows it in OK mode with another interface text.
 */
using PROTOCOL.GAME;
using UnityEngine;

public class SpecialPanelReviewDlg : UIForm
{
    UILabel _labelContents;
    UISprite _spritePort;

    UIButtonEx _buttonYes;
    UIButtonEx _buttonNo;
    UIButtonEx _buttonOk;

    /// <summary>
    /// Containers of the OK layout and the yes/no layout; SetContents shows one and hides the
    /// other.
    /// </summary>
    Transform _transButtonType1;
    Transform _transButtonType2;


    public override void BindUIControls()
    {
        // 버튼들
        _transButtonType2 = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type2");
        if (null != _transButtonType2)
        {
            this.BindControl<UIButtonEx>(_transButtonType2, ref _buttonYes, "Button_Yes");
            this.BindControl<UIButtonEx>(_transButtonType2, ref _buttonNo, "Button_No");
        }

        _transButtonType1 = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Type1");
        if (null != _transButtonType1)
        {
            this.BindControl<UIButtonEx>(_transButtonType1, ref _buttonOk, "Button_OK");
        }

        // 내용
        var trans = NkUtil.GetChildNoRecursive(UIObject.transform, "Contents_Type1");
        if (null != trans)
        {
            this.BindControl<UILabel>(trans, ref _labelContents, "Label_Contents");
        }

        // 이미지
        this.BindControl<UISprite>(UIObject.transform, ref _spritePort, "Sprite_Port");
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonYes, OnClickYes);
        BindEvent(_buttonNo, OnClickNo);
        BindEvent(_buttonOk, OnClickOk);
    }

    public override void Open()
    {
        base.Open();

        // The portrait sprite name is reset on every Open.
        _spritePort.spriteName = "Img_google";
    }



    void OnClickYes()
    {
        GS_REVIEW_REWARD_REQ req = new GS_REVIEW_REWARD_REQ();
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_REVIEW_REWARD_REQ, req);

        Application.OpenURL("market://details?id=com.example.gameclient");

        string str = ValtaNix.NTextManager.Instance.GetText("Interface", "2047");
        var form = UIFormManager.Instance.GetUIForm<SpecialPanelReviewDlg>("SpecialPanel_Review", "UI Root (2D)");
        if (null != form)
        {
            // Type 1 switches that form to the single OK button, which only closes it.
            form.SetContents(str, 1);
            form.Open();
        }
        
    }

    void OnClickNo()
    {
        Close();
    }

    void OnClickOk()
    {
        Close();
    }

    public void SetContents(string strContents, byte type)
    {
        _labelContents.text = strContents;

        // Type values other than 0 and 1 change neither layout, so both button groups stay as they
        // were.
        if (0 == type)
        {
            _transButtonType2.gameObject.SetActive(true);
            _transButtonType1.gameObject.SetActive(false);
        }
        if (1 == type)
        {
            _transButtonType2.gameObject.SetActive(false);
            _transButtonType1.gameObject.SetActive(true);
        }
    }
}

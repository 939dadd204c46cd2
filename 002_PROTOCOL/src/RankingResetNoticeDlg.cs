/*
 * A notice shown when rankings reset. SetMessage sets the battlefield's name and image. The info
 * button opens the ranking info dialog, and the close and cash buttons both close this form
 * through UIFormManager.
 */
using UnityEngine;

public class RankingResetNoticeDlg : UIForm
{
    UIButtonEx _buttonInfo = null;
    UIButton _buttonCash = null;                    // 캐시 구입
    UILabel _labelBattleField = null;               // 전장 명칭
    UISprite _spriteBattleFieldImage = null;        // 전장 이미지

    UIButtonEx _buttonClose = null;

    public RankingResetNoticeDlg()
    {

    }

    public override void BindUIControls()
    {
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonInfo, "Button_Info", 0);

        BindControl<UIButton>(UIObject.transform, ref _buttonCash, "CashButton", 0);
        BindControl<UILabel>(UIObject.transform, ref _labelBattleField, "Lable_BattleField", 0);
        BindControl<UISprite>(UIObject.transform, ref _spriteBattleFieldImage, "Sprite_BattleFieldImage", 0);

        Transform tmTemp = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl<UIButtonEx>(tmTemp, ref _buttonClose, "CloseButton", 0);
    }

    public override void BindUIEvents()
    {
        BindEvent(_buttonInfo, OnClick_RankingInfo);
        BindEvent(_buttonClose, OnClick_Close);
        BindEvent(_buttonCash, OnClick_Close);
    }

    public void SetMessage(string groupName, string groupImage)
    {
        _labelBattleField.text = groupName;
        // The image is chosen by sprite name, so groupImage must name a sprite in the atlas this
        // sprite uses.
        _spriteBattleFieldImage.spriteName = groupImage;
    }

    // 랭킹정보를 보여주는 UI를 띄어준다.
    void OnClick_RankingInfo()
    {
        // If GetUIForm returns null, the click does nothing; otherwise the ranking dialog is
        // opened explicitly.
        PVP_RankingInfoDlg dlg = UIFormManager.Instance.GetUIForm<PVP_RankingInfoDlg>("PVP_RankingInfo", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if(dlg != null)
        {
            dlg.Open();
        }
    }

    void OnClick_Close()
    {
        // The form is closed by type through the manager, with an empty name rather than this
        // form's object name.
        UIFormManager.Instance.CloseUIForm<RankingResetNoticeDlg>(string.Empty);
    }
}

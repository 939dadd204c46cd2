/*
 * Extends the common message box with a button that opens the battlefield ranking info dialog.
 * Once a message is set, its close button is hidden.
 */
using UnityEngine;

public class RankingBattleFieldNotifyDlg : MessageBoxDlg
{
    UIButton btn_BattleFieldInfo = null;

    public RankingBattleFieldNotifyDlg() { }

    public override void BindUIControls()
    {
        // The base binding runs first, so the inherited controls are bound before the extra
        // button.
        base.BindUIControls();

        BindControl<UIButton>(UIObject.transform, ref btn_BattleFieldInfo, "Button_BattleFieldInfo", 0);
    }

    public override void BindUIEvents()
    {
        base.BindUIEvents();

        BindEvent(btn_BattleFieldInfo, OnClick_BattleFieldInfo);
    }

    void OnClick_BattleFieldInfo()
    {
        // 전장 순위 정보 다이얼로그 출력
        UIFormManager.Instance.OpenUIForm<Siege_RankinfoDlg>("siege_rankinginfo", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    public override void close()
    {
        UIFormManager.Inst.CloseUIForm<RankingBattleFieldNotifyDlg>(this.UIObject.name);
    }

    public override void SetMessge(string title, string contents)
    {
        base.SetMessge(title, contents);

        // The base writes the title and contents first, and then the close button is hidden on
        // every call.
        ActiveCloseButton(false);
    }
}

/*
 * Shows a small ranking info window whose close button closes it and whose grade-info button
 * replaces it with the ranking form.
 */
using UnityEngine;

public class PVP_RankingInfoDlg : UIForm
{
    private UIButton Btn_OpenRankingDlg;
    private UIButton Btn_Close;

    #region INHERIT METHOD
    public override void BindUIControls()
    {
        Transform Windows = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");        
        BindControl(Windows, ref Btn_Close, "Button_Close");

        BindControl(UIObject.transform, ref Btn_OpenRankingDlg, "Button_GradeInfo");
    }
    public override void BindUIEvents()
    {
        BindEvent(Btn_Close, OnClick_Close);
        BindEvent(Btn_OpenRankingDlg, OnClick_OpenRankingDlg);
    }
    #endregion

    public void OnClick_Close()
    {
        Close();
    }
    /// <summary>
    /// Closes this window first, then fetches the PvP_Ranking2 form under UI Root (2D) and opens it
    /// only if it was found.
    /// </summary>
    public void OnClick_OpenRankingDlg()
    {
        Close();

        PvP_RankingDlg form = UIFormManager.Instance.GetUIForm<PvP_RankingDlg>("PvP_Ranking2", "UI Root (2D)");
        if (form != null)
        {
            form.Open();
        }
    }
}

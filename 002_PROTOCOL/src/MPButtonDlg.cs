/*
 * Shows two labels, attacker and defender, each with three numbers, and the whole form appears
 * only when the user's MasterLevel is 100 or more.
 */
using UnityEngine;
using static GameDef;

/// <summary>
/// MP 매수하기 버튼 UI
/// </summary>
public class MPButtonDlg : UIForm
{
    /// <summary>
    /// Indexes m_UserInfoLabel; UI_MAX is the count, 2.
    /// </summary>
    public enum eUserType
    {
        UT_ATTACKER,
        UT_DEFENSE,
        UI_MAX
    }

    private UILabel[] m_UserInfoLabel = new UILabel[2];

    public override void BindUIControls()
    {
        BindControl(UIObject.transform, ref m_UserInfoLabel[0], "Label_Attacker");
        BindControl(UIObject.transform, ref m_UserInfoLabel[1], "Label_Defender");
    }

    public void SetActiveUserInfo(bool bActive)
    {
        for (int i = 0; i < (int)eUserType.UI_MAX; i++)
            m_UserInfoLabel[i].gameObject.SetActive(bActive);
    }

    public void SetUserInfo(eUserType eType, int i32B, int i32F, int i32M)
    {
        // For example, (3, 5, 7) gives "B : 3 F : 5 M : 7".
        m_UserInfoLabel[(int)eType].text = string.Format("B : {0} F : {1} M : {2}", i32B.ToString(), i32F.ToString(), i32M.ToString());
    }

    public override void Open()
    {
        base.Open();
        // At MasterLevel 99 UIObject is hidden and at 100 it is shown, whatever base.Open did.
        UIObject.SetActive(NrTSingleton<CUser>.Instance.MasterLevel >= 100);
    }
}

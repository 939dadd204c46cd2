using UnityEngine;

/// <summary>
/// Binding of the guide section, after the other sections in SetControl.
/// </summary>
public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// The guide window starts hidden; set_narration_text shows it.
    /// </summary>
    private void SetControlGuide()
    {
        Transform trSection = _goSectionList[eSection.GUIDE].transform;
        Guide ctrl = new Guide();

        Transform trWin = NkUtil.GetChildNoRecursive(trSection, "Guide_WIN");
        ctrl.Gameobj_Guide_WIN = trWin.gameObject;
        this.BindControl(trWin, ref ctrl.Label_GuideContents, "Label_GuideContents");
        ctrl.Gameobj_Guide_WIN.SetActive(false);

        _Guide = ctrl;
    }
}

using UnityEngine;

/// <summary>
/// The top bar count-down and the top-left drop limit of the PvP battle.
/// </summary>
public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Shows the seconds left of a custom map's count-down; the label is rewritten only when the
    /// whole second changes.
    /// </summary>
    public void ShowCountDownTimer(int timeSec)
    {
        if (_topCtrl == null || _topCtrl.Label_CountDown == null)
            return;

        if (lastUpdateCountDownTime == timeSec)
            return;

        lastUpdateCountDownTime = timeSec;
        _topCtrl.Label_CountDown.text = PublicMethod.BattleConvertTimeShortString(timeSec, true);
    }

    /// <summary>
    /// Shows the used population against the maximum on the drop limit bar.
    /// </summary>
    public void PVP_DropLimit(int nowSpace, int maxSpace)
    {
        if (_topLeftCtrl == null)
            return;

        if (_topLeftCtrl.Slider_DropLimit != null)
            _topLeftCtrl.Slider_DropLimit.value = (maxSpace > 0) ? (float)nowSpace / maxSpace : 0f;

        if (_topLeftCtrl.Label_DropLimitText != null)
        {
            m_sbTempString.Length = 0;
            _topLeftCtrl.Label_DropLimitText.text = m_sbTempString.AppendFormat("{0}/{1}", nowSpace, maxSpace).ToString();
        }
    }
}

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
    /// Refreshes the top bar each frame: the play time left (a custom map's own count-down keeps
    /// the label to itself) and the resource count, which eases toward amount by at most 111 a
    /// call (steps of 100, 10 and 1) and snaps over a gap of more than 1000; PvPUI_showResource
    /// keeps the shown count between calls.
    /// </summary>
    public void UpdateMainPvPUI(int WinScore, int getTotalSupplyReources, int amount, int lootAmount, ref int PvPUI_showResource, float elapsedTime)
    {
        if (_topCtrl != null && SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.USEMAP)
        {
            _topCtrl.Label_CountDownText.text = ValtaNix.NTextManager.Instance.GetText("PvP", 334);
            _topCtrl.Label_CountDown.text = PublicMethod.BattleConvertTimeShortString((int)(GameDef.PLAYTIME_SEC_PVP - elapsedTime), true);
        }

        if (_topLeftCtrl == null)
            return;

        if (System.Math.Abs(amount - PvPUI_showResource) > 1000)
            PvPUI_showResource = amount;

        int[] steps = { 100, 10, 1 };
        for (int i = 0; i < steps.Length; ++i)
        {
            int gap = amount - PvPUI_showResource;
            if (System.Math.Abs(gap) > steps[i] || (steps[i] == 1 && gap != 0))
                PvPUI_showResource += System.Math.Sign(gap) * steps[i];
        }

        m_sbTempString.Length = 0;
        _topLeftCtrl.Label_ResourceQty.text = m_sbTempString.AppendFormat("{0:N0}", PvPUI_showResource).ToString();
        _topLeftCtrl.Slider_Resource.value = 1f;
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

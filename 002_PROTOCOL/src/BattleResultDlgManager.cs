/*
 * Delays opening the battle result dialog. ShowBattleResultDlg stamps the time and raises a flag.
 * Once at least DELAY_TIME milliseconds have passed, Update opens the tutorial or the normal
 * result form, plays the win sound and clears the request.
 */
using System;
using UnityEngine;


public class BattleResultDlgManager : NrTSingleton<BattleResultDlgManager>
{
    private const int DELAY_TIME = 1000;

    private bool _isShowBattleResultDlg;
    private bool _isTutorial = false;
    /// <summary>
    /// DateTime.MaxValue marks that no dialog is pending; Update resets it to this after opening
    /// one.
    /// </summary>
    private DateTime _lastUpdated = DateTime.MaxValue;

    BattleResultDlgManager()
    {}


    public void Update()
    {
        if (false == _isShowBattleResultDlg)
            return;
        
        long curTicksMiliSeconds = DateTime.Now.Ticks/ TimeSpan.TicksPerMillisecond;
        long updatedTicksMiliSeconds = _lastUpdated.Ticks / TimeSpan.TicksPerMillisecond;

        // Example: requested at 10,000 ms, an Update at 10,400 ms returns here and one at 11,000
        // ms opens the dialog.
        if(curTicksMiliSeconds < (updatedTicksMiliSeconds +DELAY_TIME))
            return;

        if (false == _isTutorial)
        {
            UIFormManager.Instance.OpenUIForm<BattleResultDlg>("BattleResultPanel_New5", TsLoadRequest.LoadType.None, "UI Root (2D)");
        }
        else
        {
            UIFormManager.Instance.OpenUIForm<BattleResultTutoDlg>("BattleResultPanel_Tuto", TsLoadRequest.LoadType.None, "UI Root (2D)");
        }

        AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_WIN", AudioManager.ePlayType.FORCE);
    

        _lastUpdated = DateTime.MaxValue;
        _isShowBattleResultDlg = false;
    }


    public void ShowBattleResultDlg(bool isTutorial = false)
    {
        _lastUpdated = DateTime.Now;
        _isShowBattleResultDlg = true;
        _isTutorial = isTutorial;
    }
}

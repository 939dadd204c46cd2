/*
 * Opens the network notify dialog once checking is on and more than IDLE_ALERT_TIME, measured by
 * PublicMethod.time(), has passed since the last Activity(true) or Reset.
 */
using UnityEngine;

public class IdleTimeChecker : NrTSingleton<IdleTimeChecker>
{
    private bool m_activity;
    private long m_beginIdle;
    private int IDLE_ALERT_TIME = 300;

    private IdleTimeChecker()
    {
        m_activity = false;
        m_beginIdle = 0;
    }

    public void Activity(bool activity)
    {
        m_activity = activity;
        m_beginIdle = activity ? PublicMethod.time() : 0;
    }
    public void Reset()
    {
        m_beginIdle = PublicMethod.time();
    }

    public void Update()
    {
        if (m_activity == false)
        {
            return;
        }

        // For example, a begin time of 1000 fires once time passes 1300. It keeps firing on each
        // Update until Reset, but only opens the dialog when it is missing or hidden.
        if (m_beginIdle + IDLE_ALERT_TIME < PublicMethod.time())
        {
            var dlg = UIFormManager.Instance.FindUIForm<NetworkNotifyDlg>("NetworkNotify_New");
            if (dlg == null
                || dlg.Visible == false)
            {

                UIFormManager.Instance.OpenUIForm<NetworkNotifyDlg>(
                    "NetworkNotify_New", 
                    TsLoadRequest.LoadType.None, 
                    "UI Root (2D)" );
            }
        }
    }
}

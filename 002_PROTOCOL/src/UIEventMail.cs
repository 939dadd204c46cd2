/*
 * Routes mailbox button and toggle events to MailBoxDlg and MailBoxContentsDlg, fetched from
 * UIFormManager by form name under "UI Root (2D)". The list, history, paging and selection
 * handlers act only when that dialog can be obtained. Mail selections pass the index stored in the
 * clicked button's data.
 */
using UnityEngine;
using static GameDef;

public class UIEventMail : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickOpen()
	{
        // Opens the mailbox and closes the Menu panel unconditionally, unlike OnClickUIOpen.
        UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        UITool.ClosePanel("Menu");
	}

    public void OnCheckReceiveMail()
    {
        // NGUI calls this whenever the toggle changes; only switching it on loads the
        // received-mail list.
        if (!UIToggle.current.value)
        {
            return;
        }

        MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SetReceiveMailUI();
        }
    }

	public void OnClickClose()
	{
        UIFormManager.Instance.CloseUIForm<MailBoxDlg>(string.Empty);
	}
    
    public void OnClickCloseContents()
    {
        UIFormManager.Instance.CloseUIForm<MailBoxContentsDlg>(string.Empty);
    }

	public void OnCheckMailHistory()
	{
		// As with the received toggle, only switching this one on loads the history list.
		if(!UIToggle.current.value)
			return;

        MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SetHistoryMailUI();
        }
	}
    
    public void OnClickSelectMail()
    {
        // The data must hold a boxed long, because unboxing a boxed int to long throws
        // InvalidCastException.
        long idx = (long)UIButtonEx.current.data;
        MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SelectMail(idx);
        }
    }
    
    public void OnClickSelectHistoryMail()
    {
        long idx = (long)UIButtonEx.current.data;
        MailBoxDlg dlg = UIFormManager.Instance.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SelectHistoryMail(idx);
        }
    }

    public void OnClickUIOpen()
    {
        UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None, "UI Root (2D)");

        // The Menu panel closes only when the clicked button sits directly under an object named
        // "Menu".
        if ((null != UIButtonEx.current.transform.parent) && ("Menu" == UIButtonEx.current.transform.parent.name))
        {
            UITool.ClosePanel("Menu");
        }
    }

    public void OnClickPrevPage()
    {
        MailBoxDlg dlg = UIFormManager.Inst.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SetPrevPage();
        }
    }

    public void OnClickNextPage()
    {
        MailBoxDlg dlg = UIFormManager.Inst.GetUIForm<MailBoxDlg>("Mail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            dlg.SetNextPage();
        }
    }
    
    public void OnClickConfirmMail()
    {
        long idx = (long)UIButtonEx.current.data;
        MailBoxContentsDlg dlg = UIFormManager.Inst.GetUIForm<MailBoxContentsDlg>("MailContents_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != dlg)
        {
            // IsReceiveMail is set only when the contents dialog is not already showing, so an
            // open dialog keeps its current flag before ConfirmMail runs.
            if (!dlg.IsShow())
            {
                dlg.IsReceiveMail = true;
            }
                    
            dlg.ConfirmMail(idx);
        }
    }
}

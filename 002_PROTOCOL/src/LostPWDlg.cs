/*
 * Runs the lost-password dialog: the send button checks the email field, passes the address to
 * MainFramework.SoapPassFind, shows the outcome as a system message and closes the dialog.
 */
using UnityEngine;

using static GameDef;

public class LostPWDlg : UIForm
{
    private UIButton btn_cs;
    private UIButton btn_sendmail;
    private UIButton btn_close;

    private CustomUIInput input_email;

    public override void BindUIControls()
    {
        // All four controls are looked up under the Lost_PW child.
        Transform lostpw = NkUtil.GetChildNoRecursive(UIObject.transform, "Lost_PW");

        BindControl(lostpw, ref btn_cs, "CS_Button");
        BindControl(lostpw, ref btn_sendmail, "PW_Button");
        BindControl(lostpw, ref btn_close, "Close_Button");

        BindControl(lostpw, ref input_email, "InputID");


    }

    public override void BindUIEvents()
    {
        BindEvent(btn_cs, OnClick_CS);
        BindEvent(btn_sendmail, OnClick_SendMail);
        BindEvent(btn_close, OnClick_Close);
    }

    public void OnClick_SendMail()
    {
        string email = input_email.value;

        // An empty or malformed address shows a message and keeps the dialog open; once past these
        // checks the dialog always closes.
        if (email == string.Empty)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Systemlogin", "3", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

       if (!RegisterDlg.IsValidEmail( input_email.value ))
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Systemlogin", "4", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

        string result = string.Empty;

        // A false return shows no message; a true one shows the localized success text when result
        // is "SUCCESS" and the result string itself otherwise.
        if (soap_pass_find(email, ref result))
        {
            if (result == "SUCCESS")
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Systemlogin", "5", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            }
            else
            {
                GlobalFunc.SetSystemMessage(result, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            }
        }

        OnClick_Close();
    }

    private bool soap_pass_find(string address, ref string result)
    {
        GameObject main = GameObject.Find("@MainFrameWork");
        // The lookup finds MainFramework on the @MainFrameWork object each time the mail is sent.
        MainFramework mf = main.GetComponent<MainFramework>();

        return mf.SoapPassFind(address, ref result);        
    }
    public void OnClick_CS()
    {

    }

    /// <summary>
    /// Closes the form through UIFormManager by type, so no instance is needed.
    /// </summary>
    public static void OnClick_Close()
    {
        UIFormManager.Instance.CloseUIForm<LostPWDlg>(string.Empty);
    }
}

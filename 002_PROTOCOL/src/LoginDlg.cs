/*
 * Drives the login screen. BindUIControls finds the widgets by child name under Top, Bottom,
 * Old_Login and Center, and BindUIEvents wires their buttons, so controls must be bound before
 * events are bound or any other method runs. The button handlers do not log in themselves: they
 * store an id and password in the LoginStageWorker singleton and set a login try type on it, with
 * the old login window, the guest prompt and the terms checkboxes deciding when that happens.
 * Other code drives the dialog back through the public methods that show or enable controls, swap
 * the terms panel with the bottom bar, and feed the two progress bars and the status label.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using static GameDef;
using GameMessage.Private;

//-------------------------------------------------------------------
public class LoginDlg : UIForm
{
    private Transform trans_top;
    private CustomUIInput input_id;
    private CustomUIInput input_pw;
    private UIInput input_ip;
    private UIButton btn_login;
    private UIButton btn_OldLogin;
    private UIButton btn_Gplay_Signin;
    private UIButton btn_GameCenter_Signin;
    private UIButton btn_Register_Button;
    private UIButton btn_Close;

    private Transform trans_bottom;
    private Transform Trans_OldLogin;

    private Transform trans_center;
    private UIToggle toggle_personalInfo;
    private UIToggle toggle_personalInfo2;
    private UIToggle toggle_terms;
    private UILabel lbl_terms;
    private UIButton btn_terms_agreement;
    private UIButton btn_show_personalInfo;
    private UIButton btn_show_personalInfo2;
    private UIButton btn_show_terms;

	private UIButton btn_GuestID;

    private UILabel lbl_title;

    /// <summary>
    /// Indexes both Condition and pr_status; PT_MAX is the count of bars (2), not a bar itself.
    /// </summary>
    public enum ProgressBarType
    {
        PT_MAIN = 0,
        PT_SUB,

        PT_MAX
    }

    private Transform trans_status;
    private UILabel lb_status;
    private UILabel lb_version;
	private UILabel lb_BuildSetting;

    /// <summary>
    /// Holds the Condition_1 and Condition_2 container objects, one per ProgressBarType.
    /// </summary>
    private GameObject[] Condition = new GameObject[(int)ProgressBarType.PT_MAX];
    UIProgressBar[] pr_status = new UIProgressBar[2];
    /// <summary>
    /// One rate shared by both bars: it keeps the last value passed to Set_Status_Value, whichever
    /// bar that was for, and Update_Status_Text reads it for the percent.
    /// </summary>
    float progress_rate = 0.0f;
    string status_text = string.Empty;

    /// <summary>
    /// Only the two accessors below read or write this flag.
    /// </summary>
    bool m_bIsServerConnect;

    Dictionary<int, UISprite> pot_generals = new Dictionary<int, UISprite>();

    public void Set_IsServerConnect(bool a_bIsConnect) { m_bIsServerConnect = a_bIsConnect; }
    public bool Get_IsServerConnect() { return m_bIsServerConnect; }
    //-------------------------------------------------------
    public override void BindUIControls()
    {
        Transform top = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Top");
        BindControl(top, ref input_ip, "InputIP");
        BindControl(top, ref lb_version, "Label_Version");
		BindControl(top, ref lb_BuildSetting, "Label_BuildSetting");

		// bActive stays false, so the build-setting label is hidden, and further down the Google
		// Play button is set active again through !bActive.
		bool bActive = false;
		lb_BuildSetting.transform.gameObject.SetActive( bActive);
		lb_BuildSetting.text = "Build Setting : " + NBuildSettings.Instance.GetApplier<BS_PlayerSettings>().productName;

        //버튼
        trans_bottom = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Bottom");
        BindControl(trans_bottom, ref btn_OldLogin, "Old_Login_Button");
        // The old login and register buttons appear only in dev builds; active_login_controls
        // keeps that rule by touching them only when IsDev is true.
        btn_OldLogin.gameObject.SetActive(GlobalFunc.IsDev());

        BindControl(trans_bottom, ref btn_Gplay_Signin, "Gplay_Signin");
        btn_Gplay_Signin.gameObject.SetActive(true);

        BindControl(trans_bottom, ref btn_Register_Button, "Register_Button");
        btn_Register_Button.gameObject.SetActive(GlobalFunc.IsDev());

		BindControl (trans_bottom, ref btn_GuestID, "IOS_GuestID_Button");
        BindControl(trans_bottom, ref btn_GameCenter_Signin, "IOS_Signin");

		// The guest and Game Center buttons start hidden, and nothing in this class shows them
		// again.
		btn_GuestID.transform.gameObject.SetActive( false);
        btn_GameCenter_Signin.gameObject.SetActive(false);

        btn_Gplay_Signin.gameObject.SetActive(!bActive);

        //구 로그인
        Trans_OldLogin = this.UIObject.transform.FindChild("Old_Login");
        BindControl(Trans_OldLogin, ref input_id, "InputID");
        BindControl(Trans_OldLogin, ref input_pw, "InputPW");
        BindControl(Trans_OldLogin, ref btn_login, "Button");
        Transform trans_oldLoginWin = Trans_OldLogin.FindChild("Win");
        BindControl(trans_oldLoginWin, ref btn_Close, "CloseButton");


		//상태 바
        trans_status = NkUtil.GetChildNoRecursive(trans_bottom, "Label_Condition");
        BindControl(trans_status, ref lb_status, "Label");
        Condition[0] = NkUtil.GetChildNoRecursive(trans_status, "Condition_1").gameObject;
        Condition[1] = NkUtil.GetChildNoRecursive(trans_status, "Condition_2").gameObject;
        // This second binding replaces the lb_status found under Label_Condition, so status text
        // goes to the label inside Condition_1.
        BindControl(Condition[0].transform, ref lb_status, "Label");
        BindControl(Condition[0].transform, ref pr_status[0], "Sprite_1_bar");
        BindControl(Condition[1].transform, ref pr_status[1], "Sprite_2_bar");

		//약관
        trans_center = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Center");
        BindControl(trans_center, ref toggle_personalInfo, "Checkbox_PersonalInfo");
        BindControl(toggle_personalInfo.transform, ref btn_show_personalInfo, "Button_PersonalInfo");

        BindControl(trans_center, ref toggle_personalInfo2, "Checkbox_PersonalInfo2");
        BindControl(toggle_personalInfo2.transform, ref btn_show_personalInfo2, "Button_PersonalInfo2");


        BindControl(trans_center, ref toggle_terms, "Checkbox_Terms");
        BindControl(toggle_terms.transform, ref btn_show_terms, "Button_Terms");
        BindControl(toggle_terms.transform, ref lbl_terms, "Checkbox_Terms_Label");

        BindControl(trans_center, ref btn_terms_agreement, "Button_Yes");

        Transform trans_win = NkUtil.GetChildNoRecursive(trans_center, "Win");
        // Only the title label depends on the Win child being present.
        if (null != trans_win)
        {
            BindControl(trans_win, ref lbl_title, "Label_Title");
        }        
    }

    //-------------------------------------------------------
    public override void BindUIEvents()
    {
        // Each BindEvent needs its control already bound by BindUIControls.
        BindEvent(btn_login, OnClickLogin);
        BindEvent(btn_Gplay_Signin, OnClickGPlaySignIn);

        BindEvent(btn_OldLogin, OnClickOldLogin);
        BindEvent(btn_Register_Button, OnClickRegister);

        // 약관
        BindEvent(btn_terms_agreement, OnClickTermsAgreement);
        BindEvent(btn_show_personalInfo, OnClickShowPersonalInfo);
        BindEvent(btn_show_personalInfo2, OnClickShowPersonalInfo2);
        
        BindEvent(btn_show_terms, OnClickShowTerms);
        BindEvent(btn_Close, OnClickOldLoginClose);

		BindEvent (btn_GuestID, OnClickGuestLogin);
        BindEvent(btn_GameCenter_Signin, OnClickGameCenterLogin);
    }

    public override void Open()
    {
        base.Open();
        // Each portrait in pot_generals, keyed by general kind, is shown only if that kind is
        // among the owned generals.
        List<int> iGeneral_Kinds_insert_sort = NrTSingleton<OwnedGenerals>.Instance.get_owned_general_kinds();
        foreach (KeyValuePair<int, UISprite> kv in pot_generals)
        {
            if(iGeneral_Kinds_insert_sort.Contains(kv.Key))
                kv.Value.gameObject.SetActive(true);
            else
                kv.Value.gameObject.SetActive(false);
        }

        // The title and terms label texts are looked up again on every Open.
        lbl_title.text = ValtaNix.NTextManager.Instance.GetText("systemlogin", "55", string.Empty);
        lbl_terms.text = ValtaNix.NTextManager.Instance.GetText("systemlogin", "58", string.Empty);
    }

    //-------------------------------------------------------
    public override void SetControl()
    {
        // The id field gets the worker's stored login id, trimmed, and the password is always
        // cleared; the ip field starts hidden until enable_ip shows it, which is what get_serverip
        // checks.
        string id = load_id();
        string version = load_version();

        lb_version.text = version;

       
        input_id.value = id;
        input_pw.value = string.Empty;

        input_ip.gameObject.SetActive(false);

        // Progress Bar 들.
        pr_status[0].value = 0.0f;              
        pr_status[1].value = 0.0f;           
    }

    private string load_version()
    {
        // If @MainFrameWork or its MainFramework component is missing, an empty string comes back
        // and the version label is left blank.
        GameObject main = GameObject.Find("@MainFrameWork");
        if (null == main) { NDebug.Log("mianObj is null.");  return string.Empty; }

        MainFramework mf = main.GetComponent<MainFramework>();
        if (null == mf) { NDebug.Log("main framework is null."); return string.Empty; }

        return string.Format("{0}", mf.version);
    }

    private string load_id()
    {
        GameObject main = GameObject.Find("@MainFrameWork");
        MainFramework mf = main.GetComponent<MainFramework>();
        // The id comes from LoginStageWorker; Trim strips surrounding whitespace before it fills
        // the id field.
        string strID = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();

        return strID.Trim();
    }

    /// <summary>
    /// SetActive hides the controls outright, whereas enable_login_controls only toggles their
    /// components' enabled flag and leaves them visible.
    /// </summary>
    public void active_login_controls(bool active)
    {
        // The id and password controls sit in the old login window: it shows and hides with them.
        Trans_OldLogin.gameObject.SetActive(active);
        input_id.gameObject.SetActive(active);
        input_pw.gameObject.SetActive(active);
        btn_login.gameObject.SetActive(active);
        // These buttons follow the flag only in dev builds; elsewhere they stay hidden as set at
        // bind time.
        if (GlobalFunc.IsDev())
        {
            btn_OldLogin.gameObject.SetActive(active);
        }
        btn_Gplay_Signin.gameObject.SetActive(active);
        if (GlobalFunc.IsDev())
        {
            btn_Register_Button.gameObject.SetActive(active);
        }
    }

    public void enable_login_controls(bool enable)
    {
        input_id.enabled = enable;
        input_pw.enabled = enable;
        btn_login.enabled = enable;
        if (GlobalFunc.IsDev())
        {
            btn_OldLogin.enabled = enable;
        }
        btn_Gplay_Signin.enabled = enable;
    }

    /// <summary>
    /// The bottom bar and the terms panel are mutually exclusive: showing the terms hides the login
    /// buttons and the status bar, and the reverse.
    /// </summary>
    public void active_terms_agreement_controls(bool active)
    {
        trans_bottom.gameObject.SetActive(!active);
        trans_center.gameObject.SetActive(active);
    }

    void Update_Status_Value(ProgressBarType eProgressBarType)
    {
        pr_status[(int)eProgressBarType].value = progress_rate;
    }

    void Update_Status_Text(bool bUsePercent)
    {
        // Truncates rather than rounds: a rate of 0.456 gives 45, so with status_text "Loading"
        // the label reads "Loading 45%". The percent comes from the last Set_Status_Value, so set
        // the value before the text.
        int iEnum = (int)(progress_rate * 100.0f);

        if( bUsePercent)
            lb_status.text = string.Format("{0} {1}%", status_text, iEnum);
        else
            lb_status.text = status_text;
    }

    public void SetConditionActive( bool bActive)
    {
        // trans_status is only ever switched on here; passing false hides the bar containers but
        // leaves their parent active.
        if (bActive)
        {
            trans_status.gameObject.SetActive(bActive );
        }

        for (int i = 0; i < (int)ProgressBarType.PT_MAX; i++)
        {
            Condition[i].SetActive(bActive);
        }
    }

    public void SetConditionActive(ProgressBarType eProgressBarType, bool bActive)
    {
        if (bActive)
        {
            trans_status.gameObject.SetActive(bActive);
        }

        Condition[(int)eProgressBarType].SetActive(bActive);        
    }

    private void OnClickOldLoginClose()
    {        
        Trans_OldLogin.gameObject.SetActive(false);
    }
    
	/// <summary>
	/// Only OnClickGuestLoginOK, passed as the callback, goes on to set up a guest login.
	/// </summary>
	void OnClickGuestLogin()
	{
        // Message 박스 타입의 메시지박스를 띄웁니다.
        NrTSingleton<MessageBox>.Instance.SetMessage(
            MessageBox.Type.MESSAGEBOX_TYPE3,
            OnClickGuestLoginOK,
            null,
            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "42", string.Empty),
            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "45", string.Empty)
            );
	}

    void OnClickGameCenterLogin()
    {
        NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY );
    }

	void OnClickGuestLoginOK(string strData)
	{
        // The device UUID serves as both id and password, so an empty UUID fails the id check and
        // shows the prompt.
        string strUUID = NrTSingleton<TsDeviceInfoManager>.Instance.GetDeviceUUID();
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(strUUID);
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(strUUID);

		// The checks read the values back through the worker, so they test what it stored.
		if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() == string.Empty )
		{
			// 아이디를 입력해주세요.
			NrTSingleton<MessageBox>.Instance.SetMessage
			(
				MessageBox.Type.MESSAGEBOX_TYPE3, 
				null,
				null, 
				ValtaNix.NTextManager.Instance.GetText("Systemlogin", "23", string.Empty),
				ValtaNix.NTextManager.Instance.GetText("Systemlogin", "24", string.Empty)
			);
			
			return;
		}
		
		if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW() == string.Empty )
		{
			NrTSingleton<MessageBox>.Instance.SetMessage
			(
				MessageBox.Type.MESSAGEBOX_TYPE3, 
				null,
				null,
				ValtaNix.NTextManager.Instance.GetText("Systemlogin", "23", string.Empty),
				ValtaNix.NTextManager.Instance.GetText("Systemlogin", "24", string.Empty)
			);

			return;
		}
		
		// Setting the try type is the last step, reached only after both checks pass; it is what
		// hands the login to LoginStageWorker.
		NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GUEST );
	}

	public void ClearStatus()
	{
		for (int i = 0; i < (int)ProgressBarType.PT_MAX; i++)
		{
			pr_status[i].value = 0.0f;
		}
	}

	/// <summary>
	/// bUsePercent defaults to true, so the percent from the current progress_rate is appended
	/// unless the caller passes false.
	/// </summary>
	public void Set_Status_Text( string text, bool bUsePercent = true )
	{
		status_text = text;
		Update_Status_Text(bUsePercent);
	}

	/// <summary>
	/// Returns early when value equals progress_rate; since the rate is shared, a value equal to
	/// the last one set for the other bar leaves this bar as it was.
	/// </summary>
	public void Set_Status_Value( ProgressBarType eProgressBarType, float value)
    {
        if (progress_rate == value)
            return;

        progress_rate = value;
        Update_Status_Value(eProgressBarType);
    }

    /// <summary>
    /// Both values are trimmed here, while OnClickLogin stores the raw field text.
    /// </summary>
    public void get_id_pw(ref string id, ref string pw)
    {
        id = input_id.value.Trim();
        pw = input_pw.value.Trim();
    }

    public bool get_serverip(ref string ip)
    {
        // activeInHierarchy is true only after enable_ip and while every parent is active;
        // otherwise ip becomes empty and false is returned.
        if (input_ip.gameObject.activeInHierarchy)
        {
            ip = input_ip.value;                
            return true;
        }

        ip = string.Empty;
        return false;
    }

    public void enable_ip(string ip)
    {
        input_ip.enabled = true;
        input_ip.gameObject.SetActive(true);
        input_ip.value = ip;
    }

    /// <summary>
    /// Stores the raw field values in the worker, then checks the id and then the password for
    /// empty, stopping at the first empty one with the same prompt for either.
    /// </summary>
    private void OnClickLogin()
    {
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID( input_id.value );
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW( input_pw.value );

        if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() == string.Empty )
        {
            // 아이디를 입력해주세요.
            NrTSingleton<MessageBox>.Instance.SetMessage
            (
            MessageBox.Type.MESSAGEBOX_TYPE3, 
            null,
            null, 
            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "23", string.Empty),
            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "24", string.Empty)
            );

            return;
        }

        if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW() == string.Empty )
        {
            NrTSingleton<MessageBox>.Instance.SetMessage
            (
            MessageBox.Type.MESSAGEBOX_TYPE3, 
            null,
            null, 
            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "23", string.Empty),
            ValtaNix.NTextManager.Instance.GetText("Systemlogin", "24", string.Empty)
            );

            return;
        }

        // The old login window closes once the fields are filled; after an empty-field prompt it
        // stays open for the retry.
        Trans_OldLogin.gameObject.SetActive(false);

        // TELDETEC is the try type set for id and password login.
        NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_TELDETEC );
    }

    private void OnClickGPlaySignIn()
    {
        // In dev builds the Google Play button does nothing.
        if (GlobalFunc.IsDev())
            return;

        NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY );
    }

    private void OnClickRegister()
    {
        UIFormManager.Instance.OpenUIForm<RegisterDlg>("Register_New", TsLoadRequest.LoadType.Resources, "UI Root (2D)");
    }

    /// <summary>
    /// Refills the id from the worker each time the old login window opens; the password field
    /// keeps whatever it held.
    /// </summary>
    private void OnClickOldLogin()
    {
        input_id.value = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();

        Trans_OldLogin.gameObject.SetActive(true);
    }

    /// <summary>
    /// Both helpers return the TELDETEC enum value as a decimal string.
    /// </summary>
    private string get_platform()
    {
        return ((int)ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_TELDETEC).ToString();
    }

    private string get_authplatform()
    {
        return ((int)ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_TELDETEC).ToString();
    }

    /// <summary>
    /// Checks terms, then personal info, then the second personal info; the first unchecked box
    /// shows its message and stops, so OnTermsAgreement runs only when all three are checked.
    /// </summary>
    public void OnClickTermsAgreement()
    {
        if (!toggle_terms.value)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Systemlogin", "1", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }
        
        if (!toggle_personalInfo.value)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Systemlogin", "2", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

        if (!toggle_personalInfo2.value)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Systemlogin", "52", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }

        NrTSingleton<LoginStageWorker>.Instance.OnTermsAgreement();
    }

    public void OnClickShowPersonalInfo()
    {
        // Each show button builds a fresh WebNotice to open its text.
        WebNotice webnotice = new WebNotice();

        webnotice.OnOpenTerms2();           // 제2조의 근거
    }

    public void OnClickShowPersonalInfo2()
    {
        WebNotice webnotice = new WebNotice();

        webnotice.OnOpenTerms2_1();           // 2개 필수중 만ㄴ저 뜨는거.
    }


    public void OnClickShowTerms()
    {
        WebNotice webnotice = new WebNotice();

        webnotice.OnOpenTerms1();
    }

    

    /// <summary>
    /// Puts the given id in the id field and clears the password, so the next login starts from
    /// that id.
    /// </summary>
    public void OnRegistered(string id)
    {
        input_id.value = id;
        input_pw.value = string.Empty;
    }

    public void SetActiveProgressBar(bool bActive)
    {
        // Searches every UIProgressBar under this object's root transform, not only this form's
        // two bars, and toggles each bar's parent, or the bar itself when it has no parent.
        UIProgressBar[] list = this.gameObject.transform.root.GetComponentsInChildren<UIProgressBar>();
        for (int i = 0; i < list.Length; ++i)
        {
            GameObject obj = ((list[i].transform.parent != null) ? list[i].transform.parent.gameObject : list[i].gameObject);
            obj.SetActive(bActive);
        }
    }
}

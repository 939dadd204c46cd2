using UnityEngine;

public class RegisterDlg : UIForm
{
	UIButton	btn_registry;
	UIButton	btn_close;

	CustomUIInput	input_id;
	CustomUIInput	input_pw;
	CustomUIInput	input_pw_check;

	public override void		BindUIControls		()
	{
		Transform	objRegister			= NkUtil.GetChildNoRecursive( UIObject.transform, "Register" );

		BindControl<UIButton>(objRegister, ref btn_registry, "Button");

		BindControl<CustomUIInput>(objRegister, ref input_id, "InputID");
		BindControl<CustomUIInput>(objRegister, ref input_pw, "InputPW");
		BindControl<CustomUIInput>(objRegister, ref input_pw_check, "InputPW_Check" );

		Transform objWin = NkUtil.GetChildNoRecursive( UIObject.transform,"Win");

		BindControl<UIButton>(objWin,ref btn_close,"Close_Button");
	}

	public override void		BindUIEvents		()
	{
		BindEvent (btn_registry, OnClick_Registry);
		BindEvent (btn_close, OnClick_Close);
	}

	public override void Open()
	{
		base.Open ();

		input_id.value = string.Empty;
		input_pw.value = string.Empty;
		input_pw_check.value = string.Empty;
	}

	public static bool IsValidEmail(string strIn) 
	{
		return System.Text.RegularExpressions.Regex.IsMatch(strIn, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
	}
	
	bool	IsValidText(string strIn)
	{
		return System.Text.RegularExpressions.Regex.IsMatch(strIn, @"^[a-z0-9@._]{5,}$"); // ID, 대문자 불가, 소문자, 숫자, 특수문자 "." , "@" , "_"
	}
	
	public void	OnClick_Registry ()
	{
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(input_id.value.Trim());
		NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(input_pw.value.Trim());
		
		string		strTempPW		= input_pw_check.value.Trim();
		
		if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() == string.Empty )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("Systemlogin", "3"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			return ;
		}
		if( false == IsValidEmail( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() ) || false == IsValidText(NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID()) )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("Systemlogin", "4"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			return ;
		}
		
		if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW() == string.Empty )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("Systemlogin", "6"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			return ;
		}
		if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW().Length < 4 )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("Systemlogin", "7"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			return ;
		}
		
		if( strTempPW == string.Empty )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("Systemlogin", "8"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			return ;
		}
		if( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW() != strTempPW )
		{
			GlobalFunc.SetSystemMessage( ValtaNix.NTextManager.Instance.GetText("Systemlogin", "9"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			return ;
		}
		
		string	objtime = System.DateTime.Now.ToString();
		Debug.Log("Instance.Member_Ins : " + objtime);
		
		NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType( ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_TELDETEC );
		NrTSingleton<LoginStageWorker>.Instance.SetLoginStageEventType( LoginStageWorker.eLoginStageEventType.LSET_INIT_MEMBER );
		NrTSingleton<LoginStageWorker>.Instance.SetDeviceID( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID());
			
		Close ();
	}
	
	private string get_platform(){

#if UNITY_ANDROID && !UNITY_EDITOR
		return "0";
#else
		return "1";
#endif
	}
	
	private string get_authplatform()
	{
		//인증서버 타입 변경됨. PC = 1, MOBILE == 0
#if UNITY_ANDROID && !UNITY_EDITOR
		return "0";
#else
		return "1";
#endif

	}

	public static	void OnClick_Close	()
	{
		UIFormManager.Instance.CloseUIForm<RegisterDlg>(string.Empty);
	}
}

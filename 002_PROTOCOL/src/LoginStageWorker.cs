/*
 * Keeps the login session state for the login stage in one singleton: user serial number, device
 * ID, login ID and password, auth key, and flags for auto-login, relogin, logout and first
 * loading. It also holds a table of request states keyed by step name, which other components
 * write into and login code reads. Init must run before Update, ConnectServer, EnableInputIP or
 * send_login, because it resolves the MainFramework component they all use. A connection goes
 * through SetConnectServer, which stores channel, IP and port on the framework, then
 * ConnectServer, which opens the game socket, then send_login, which builds GS_LOGIN_REQ from the
 * stored fields. LogoutProgress resets this state and several other managers, then reserves a move
 * back to LoginStage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using ValtaNix.AuthServer.PROTOCOL;
using ValtaNix;
using PROTOCOL.GAME;

public class LoginStageWorker : NrTSingleton<LoginStageWorker>
{
    /// <summary>
    /// Life cycle of one keyed step in m_SendMessageState. GetSendMessageState returns SMS_NONE for
    /// a key that is absent, so SMS_NONE covers both a key that was never set and one that was
    /// deleted.
    /// </summary>
    public enum eSendMessageState
    {
        SMS_ERROR = -1,
        SMS_NONE = 0,
        SMS_WAITING,
        SMS_RECEIVE_SUCCESS,
        SMS_RECEIVE_FAILED,
        SMS_MAX
    }

    public const string FIRSTNOTICE_FLAG = "FIRSTNOTICE_FLAG";

    // 로그인
    private eAuthPlatformType m_eLoginTryType;	// 로그인을 시도하고자하는 타입
    private ePlayerPlatformType m_ePlayerPlatformType;
    /// <summary>
    /// Keyed by step names such as "TermsAgreementCheck". Every entry is dropped by
    /// ClearSendMessageState, which EnterSelectMode calls.
    /// </summary>
    private Dictionary<string, eSendMessageState> m_SendMessageState = new Dictionary<string, eSendMessageState>();
    private string			m_strUserSN;
    private string			m_strDeviceID;
    private string			m_strUserLoginID;	// 캐릭터 로그인시 사용하는 ID
    private string			m_strUserLoginPW;	// 캐릭터 로그인시 사용하는 비밀번호
    private string			m_strAuthKey;		// 인증키
    private bool			m_bAutoLogin = false;	// 로그인후 자동설장 여부
    private bool			m_bRelogin = false;		// 재접속 여부
    private bool			m_bIsFirstLoading = false; 	// 첫 로딩 화면 세팅 ( 두번 안되게 하기 위해서 )
    private bool			m_bAuthEnd = false;		// 인증 창 확인 여부 체크
    /// <summary>
    /// When true, GetMessageKeyByTtyType returns "AuthLogin_Google" whatever the login try type is.
    /// </summary>
    private bool			m_bAuthLogin = false;
    private bool			m_bNeedClientPatch = false;	// 클라이언트 패치가 필요한지 여부
    private string			m_strServerInfoFileSubURL;	// 서버 정보 파일의 서브 URL
    private bool			m_Retryloadworldlist = false; // world list 재요청
    private LoginStageWorker.eLoginStageEventType m_eLoginStageEventType = LoginStageWorker.eLoginStageEventType.LSET_NONE;
    /// <summary>
    /// Start state for the login flow. StartLoginActiveInit puts a fresh WebViewCheckGet back here.
    /// </summary>
    private LoginActiveState m_StartLoginActiveState = new WebViewCheckGet();

    /// <summary>
    /// PlayerPrefs keys for the agreement flags. PlayerPrefs.GetInt returns 0 for an unknown key,
    /// so renaming a key makes every device read "not agreed" and ask again.
    /// </summary>
    private string TERMS_AGREEMENT_KEY = "TermsAgreement1501020";
    private string SERVICES_AGREEMENT_KEY = "ServicesAgreement150901";

    private bool			m_bLogOut = false;
    private int				m_iWrongPWCnt = 0;
    private int				m_iRecentConnectWorldID;	// 가장 최근 월드ID

    /// <summary>
    /// Stays null until Init looks it up. Update, both ConnectServer overloads, EnableInputIP and
    /// send_login dereference it.
    /// </summary>
    private MainFramework framework = null;

    public enum eLoginStageEventType
    {
        LSET_NONE = 0,
        LSET_INIT_MEMBER,	// 메시지 출력
        LSET_MAX,
    }

    /// <summary>
    /// Private, so the instance comes from NrTSingleton&lt;LoginStageWorker&gt;.Instance, as the
    /// class's own methods use it.
    /// </summary>
    private LoginStageWorker()
    {
    }

    /// <summary>
    /// Does no setup and returns true; the real setup is in Init.
    /// </summary>
    public bool Initialize()
    {
        return true;
    }

    public void Init()
    {
        NrTSingleton<MessageBox>.Instance.CloseAllMessageBox();
        LoginDlg dlg = UIFormManager.Instance.OpenUIForm<LoginDlg>("LoginPanel_New2", TsLoadRequest.LoadType.Resources, "UI Root (2D)");
        dlg.active_login_controls(false);

        GameObject framework_null = GameObject.Find("@MainFrameWork");
        framework = (MainFramework)framework_null.GetComponent("MainFramework");
        framework.GetDeviceID();
        m_ePlayerPlatformType = ePlayerPlatformType.PLAYER_PLATFORMTYPE_AND;
    }

    public void EnterSelectMode()
    {
        NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog("ENTER_SELECT_MODE");

        ClearSendMessageState();

        // The state table and the event type are cleared first, so no step result left from login
        // carries over into the next stage.
        StageSystem.ReserveMoveStage(new PvPStage());
    }

    /// <summary>
    /// The first call loads quality settings and sets MonoPatch.preload_completed. Only a later
    /// call, with the flag already set, sends GS_PATCH_END_REQ. Two calls are needed before the
    /// packet goes out.
    /// </summary>
    public void PreLoad_Start()
    {
        if( !MonoPatch.preload_completed )
        {
            QualityManager.Instance.Load(null);
            MonoPatch.preload_completed = true;
        }
        else
            send_assetbundle_completed();
    }

    public void send_assetbundle_completed()
    {
        GS_PATCH_END_REQ patch_end = new GS_PATCH_END_REQ();
        patch_end.i16SSNID = 0;
        PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PATCH_END_REQ, patch_end );
    }

    /// <summary>
    /// Set first loading dialog
    /// </summary>
    public void SetFirstLoadingDlg()
    {
        m_bIsFirstLoading = true;
        LoginProgress.Instance.SetFirstLoading(true);
    }

    /// <summary>
    /// The login progress bar updates every frame. The banner and BGM handling below runs only
    /// while the framework reports UNBLOCK.
    /// </summary>
    public void Update()
    {
        LoginProgress.Instance.Update();		//로그인 로딩바 프로그레스 처리

        if (framework.ServerStatus != MainFramework.eServerStatus.UNBLOCK)
            return;

        if ( !NrTSingleton<MoviePlayer>.Instance.IsPlaying() )
        {
            // IsBanner is cleared before the notice opens, so the top view opens once per time the
            // flag is set, not every frame.
            if (framework.IsBanner)
            {
                framework.IsBanner = false;
                WebNotice web = new WebNotice();
                web.OnOpenTopView();
            }
            // Requested on every frame in which no movie is playing.
            AudioManager.Instance.PlayBGM("sound/bgm/ggt-title");
        }
    }

    /// <summary>
    /// These values are only stored here; ConnectServer reads them from the framework.
    /// </summary>
    public void SetConnectServer(int channel, string ip, int port)
    {
        framework.m_channel = channel;
        framework.ServerIP = ip;
        framework.ServerPort = port;
    }
    
    /// <summary>
    /// On failure it returns false and leaves IsGameSrvConnecting as it was. Only a successful
    /// connect sets it to true.
    /// </summary>
    public bool ConnectServer()
    {
        if (false == PROTOCOL.BaseNet_Game.GetInstance().ConnectGameServer(framework.ServerIP, framework.ServerPort))
        {
            NDebug.LogError("Failed to connect to the gameserver. ip:{0}, port:{1}", framework.ServerIP, framework.ServerPort);

            return false;
        }

        framework.IsGameSrvConnecting = true;

        NDebug.Log("ConnectServer() successed. ip:{0}, port:{1}", framework.ServerIP, framework.ServerPort);

        return true;
    }

    // ip 주소 입력 활성화
    public void EnableInputIP()
    {
        LoginDlg dlg = UIFormManager.Instance.GetUIForm<LoginDlg>("LoginPanel_New2", "UI Root (2D)", TsLoadRequest.LoadType.Resources);
        dlg.enable_ip(framework.ServerIP);
    }

    /// <summary>
    /// The userdata argument is not read; this overload just runs the connect.
    /// </summary>
    public void ConnectServer(string userdata)
    {
        ConnectServer();
    }

    public void OnClientUpdated()
    {
        // 클라이언트 업데이트
        UIFormManager.Instance.OpenUIForm<UpdateNoticeDlg>( "UpdateNotify_New", TsLoadRequest.LoadType.Resources, "UI Root (2D)");
    }

    /// <summary>
    /// game server login
    /// </summary>
    public void send_login()
    {
        GS_LOGIN_REQ login = new GS_LOGIN_REQ();
        NDebug.Log("Auth Login REQ  ID : {0} SN : {1}", GetUserLoginID(), GetUserSN());

        TKString.StringChar(GetUserLoginID(), ref login.ID);
        // GetUserSN returns "0" when no serial is stored, so Convert.ToInt64 gets 0 in that case.
        // A non-numeric serial string would make it throw FormatException.
        login.UserSN = Convert.ToInt64(GetUserSN());
        login.PlatformType = 1;

        TKString.StringChar(GetAuthKey(), ref login.Authkey);

        // 디바이스 ID 전송		
        string strDeviceID = string.Empty;
        strDeviceID = GetDeviceID();

        TKString.StringChar(strDeviceID, ref login.DeviceToken);

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_LOGIN_REQ, login);

        // The saved auth key is wiped right after the request is sent, so a later launch cannot
        // reuse it. The in-memory m_strAuthKey is kept.
        PlayerPrefs.SetString("AuthKey", string.Empty);

        framework.IOS_SoapToken();

        TsLoaderManager.Instance.AddMaxLoadCnt( "GS_LOGIN_REQ", 500 );
    }

    public void Test_RandomPacketSend()
    {
        PROTOCOL.GAME.ID.ePACKET_ID packetID = (PROTOCOL.GAME.ID.ePACKET_ID)UnityEngine.Random.Range( 2, 2059 );
        string name = string.Empty;
        // Random.Range with int arguments excludes the upper bound, so IDs fall in 2 to 2058.
        // Draws repeat until the enum name contains "REQ"; a value with no defined name turns into
        // digits and is skipped.
        while( name.Contains("REQ") == false )
        {
            packetID = (PROTOCOL.GAME.ID.ePACKET_ID)UnityEngine.Random.Range( 2, 2059 );
            name = packetID.ToString();
        }

        NDebug.LogError( "Random ProtocolID = " + name );

        Type type = packetID.GetType();
        object obj = Activator.CreateInstance( type );
        PROTOCOL.SendPacket.GetInstance().SendObject( packetID, obj );
    }

    /// <summary>
    /// Returns false in the editor. Otherwise the first call for a login ID finds 0 under
    /// "INTRO_MOVIE_" plus the ID's hash code, stores 1 and returns true; later calls with the same
    /// ID return false.
    /// </summary>
    public bool IntroMovieCheck()
    {
        if ( TsPlatform.IsEditor )
        {
            return false;
        }

        string strKey = string.Format( "{0}{1}", "INTRO_MOVIE_", GetUserLoginID().GetHashCode() );
        bool bMovieCheck = PlayerPrefs.GetInt(strKey, 0) == 0 ? true : false;
        if ( bMovieCheck )
        {
            PlayerPrefs.SetInt( strKey, 1 );
        }

        return bMovieCheck;
    }

    /// <summary>
    /// Returns false unconditionally.
    /// </summary>
    public bool FirstNoticeCheck()
    {
        return false;
    }

    /// <summary>
    /// 약관 동의 여부를 체크 합니다.
    /// </summary>
    public bool checkTermsAgreement()
    {
        // Any stored value above 0 counts as agreed; the setter only writes 1.
        int value = PlayerPrefs.GetInt(TERMS_AGREEMENT_KEY, 0);

        return value > 0 ? true : false;
    }

    /// <summary>
    /// 약관에 동의 합니다.
    /// </summary>
    private void setTermsAgreement()
    {
        PlayerPrefs.SetInt(TERMS_AGREEMENT_KEY, 1);
    }

    /// <summary>
    /// 서비스 동의 여부를 체크 합니다.
    /// </summary>
    public bool checkServicesAgreement()
    {
        int value = PlayerPrefs.GetInt(SERVICES_AGREEMENT_KEY, 0);

        return value > 0 ? true : false;
    }

    /// <summary>
    /// 서비스에 동의 합니다.
    /// </summary>
    public void setServicesAgreement()
    {
        PlayerPrefs.SetInt(SERVICES_AGREEMENT_KEY, 1);
    }

    /// <summary>
    /// 약관에 동의 합니다.
    /// </summary>
    public void OnTermsAgreement()
    {
        setTermsAgreement();
        LoginDlg dlg = UIFormManager.Instance.GetUIForm<LoginDlg>("LoginPanel_New2", "UI Root (2D)", TsLoadRequest.LoadType.Resources);
        dlg.active_terms_agreement_controls(false);
        NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("TermsAgreementCheck", eSendMessageState.SMS_RECEIVE_SUCCESS);
    }

    public void OnExit()
    {
    }

    public void InternetStateMessageBox(PACKETERRORTYPE type)
    {
        string msg = NTextManager.Instance.GetText("systemlogin", (int)TEXT_LOGIN.internet_connect_state);
        string btnstring = NTextManager.Instance.GetText("systemlogin", (int)TEXT_LOGIN.close);
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, msg, btnstring);
    }

    /// <summary>
    /// Shows a one-button message box with the connection-state text and the close label, both
    /// taken from the "systemlogin" text table.
    /// </summary>
    public void InternetStateMessageBox()
    {
        string msg = NTextManager.Instance.GetText("systemlogin", (int)TEXT_LOGIN.internet_connect_state);
        string btnstring = NTextManager.Instance.GetText("systemlogin", (int)TEXT_LOGIN.close);
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, msg, btnstring);
    }

    #region GetAndSet
    public void SetStartLoginActive(LoginActiveState State)
    {
        m_StartLoginActiveState = State;
    }

    public void StartLoginActiveInit()
    {
        m_StartLoginActiveState = new WebViewCheckGet();
    }

    public LoginActiveState GetStartLoginActive()
    {
        return m_StartLoginActiveState;
    }

    /// <summary>
    /// Wipes the saved auth key, user serial and "newuserid", and resets the in-memory ID, password
    /// and auth key. It sets relogin and logout to true and auto-login to false. It then reserves
    /// LoginStage and quits the game connection. The framework is found again by name here rather
    /// than taken from the field.
    /// </summary>
    public void LogoutProgress()
    {        
        NrTSingleton<OwnedGenerals>.Instance.Clear();
        NrTSingleton<NpcGuide>.Instance.ResetCoolTime();

        PlayerPrefs.SetString("AuthKey", string.Empty);
        PlayerPrefs.SetString("UserSN", string.Empty);
        PlayerPrefs.SetString("newuserid", string.Empty);
        PlayerPrefs.SetInt("ShowComicGuidePve", 0);
        ChatManager.Instance.SetGuildChatCheckTime(0);
        BridgemodeManager.Instance.SaveAllPlayerPrefs(0);        
        GameObject framework_null = GameObject.Find("@MainFrameWork");
        MainFramework framework = (MainFramework)framework_null.GetComponent("MainFramework");        
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginID(string.Empty);
        NrTSingleton<LoginStageWorker>.Instance.SetUserLoginPW(string.Empty);
        NrTSingleton<LoginStageWorker>.Instance.SetAuthKey(string.Empty);
        NrTSingleton<LoginStageWorker>.Instance.SetAutoLogin(false);		// 로그인 자동 설정 X
        NrTSingleton<LoginStageWorker>.Instance.SetAuthLogin(false);		// 구글 로그인 시도 X
        NrTSingleton<LoginStageWorker>.Instance.SetRelogin(true);			// 같은 계정인경우 재로그인 설정
        NrTSingleton<LoginStageWorker>.Instance.SetFirstLoading(false);
        NrTSingleton<LoginStageWorker>.Instance.SetLogOut(true);
        framework.IsGameSrvConnecting = false;
        // -1 here marks "no failed login result" for CUser.
        NrTSingleton<CUser>.Instance.LoginFailedResult = -1;

        StageSystem.ReserveMoveStage(new LoginStage());
        NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);
        PROTOCOL.BaseNet_Game.GetInstance().Quit();

        NrTSingleton<NewGuildManager>.Instance.Clear();
        NrTSingleton<MyInfoManager>.Instance.Clear();

        TObjectManager.Clear_Building();
        TObjectManager.Clear_Unit();
        NrTSingleton<SocialServiceManager>.Instance.SignOut();

        MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.Release();
        GuildItemManager.Instance.Release();
    }

    /// <summary>
    /// 로그인 ID 반환 function
    /// </summary>
    public string GetUserLoginID()
    {
        return m_strUserLoginID;
    }

    /// <summary>
    /// 로그인 ID 셋팅 function
    /// </summary>
    public void SetUserLoginID(string strUserID)
    {
        m_strUserLoginID = strUserID;
        NDebug.Log("Auth Set Login ID : {0}", NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID());
    }

    /// <summary>
    /// 비밀번호 반환 function
    /// </summary>
    public string GetUserLoginPW()
    {
        return m_strUserLoginPW;
    }

    /// <summary>
    /// 비밀번호 셋팅 function
    /// </summary>
    public void SetUserLoginPW(string strUserPW)
    {
        m_strUserLoginPW = strUserPW;
    }

    /// <summary>
    /// 인증키 반환 function
    /// </summary>
    public string GetAuthKey()
    {
        return m_strAuthKey;
    }

    /// <summary>
    /// 인증키 셋팅 function
    /// </summary>
    public void SetAuthKey(string strAuthKey)
    {
        m_strAuthKey = strAuthKey;
    }

    /// <summary>
    /// 인증키 셋팅 ( PlayerPrefs)
    /// </summary>
    public void SaveAuthKey()
    {
        PlayerPrefs.SetString("AuthKey", m_strAuthKey);
    }

    public void SetDeviceID(string strDeviceID)
    {
        m_strDeviceID = strDeviceID;
    }

    public string GetDeviceID()
    {
        return m_strDeviceID;
    }

    /// <summary>
    /// 유저 고유번호 셋팅 function
    /// </summary>
    public void SetUserSN(string strUserSN)
    {
        m_strUserSN = strUserSN;
        NDebug.Log("Auth Set Login ID : {0}", NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID());
    }

    /// <summary>
    /// 유저 고유번호 셋팅 ( PlayerPref )
    /// </summary>
    public void SaveUserSN()
    {
        PlayerPrefs.SetString("UserSN", m_strUserSN);
    }

    /// <summary>
    /// 유저 고유번호 반환 function
    /// </summary>
    public string GetUserSN()
    {
        // Returns "0" for a null or empty serial, so send_login always gets a string it can parse
        // as a number.
        if (string.IsNullOrEmpty(m_strUserSN))
            return "0";

        return m_strUserSN;
    }

    /// <summary>
    /// 자동로그인 설정함수
    /// </summary>
    public void SetAutoLogin(bool bAutoLogin)
    {
        m_bAutoLogin = bAutoLogin;
    }

    /// <summary>
    /// 자동로그인 상태 반환
    /// </summary>
    /// <returns>자동로그인 설정여부</returns>
    public bool GetAutoLogin()
    {
        return m_bAutoLogin;
    }

    /// <summary>
    /// 다시로그인 설정 함수
    /// </summary>
    public void SetRelogin(bool bRelogin)
    {
        m_bRelogin = bRelogin;
    }

    /// <summary>
    /// 다시로그인 상태 반환
    /// </summary>
    /// <returns>다시로그인 설정여부</returns>
    public bool GetRelogin()
    {
        return m_bRelogin;
    }

    /// <summary>
    /// 로그인 시도하고자 하는 타입 설정
    /// </summary>
    public void SetLoginTryType(eAuthPlatformType eType)
    {
        m_eLoginTryType = eType;
    }

    /// <summary>
    /// 로그인 시도 타입 리턴
    /// </summary>
    public eAuthPlatformType GetLoginTryType()
    {
        return m_eLoginTryType;
    }

    public void SetLoginStageEventType(LoginStageWorker.eLoginStageEventType eType)
    {
        m_eLoginStageEventType = eType;
    }

    public LoginStageWorker.eLoginStageEventType GetLoginStageEventType()
    {
        return m_eLoginStageEventType;
    }

    public void SetWrongPWCnt(int iCnt)
    {
        m_iWrongPWCnt = iCnt;
    }

    public int GetWrongPWCnt()
    {
        return m_iWrongPWCnt;
    }

    public void SetRecentConnectWorldID( int iRecentConnectWorldID )
    {
		// 연맹서버면 무조건 100으로 셋팅
        m_iRecentConnectWorldID = ( GlobalFunc.IsLeagueServerJoin() == true ) ? 100 : iRecentConnectWorldID;
    }

    public int GetRecentConnectWorldID()
    {
        return m_iRecentConnectWorldID;
    }

    public void SetAuthEndCheck(bool bCheck)
    {
        m_bAuthEnd = bCheck;
    }

    public bool GetAuthEndCheck()
    {
        return m_bAuthEnd;
    }

    public bool GetLogOut()
    {
        return m_bLogOut;
    }

    public void SetLogOut(bool bOut)
    {
        m_bLogOut = bOut;
    }

    /// <summary>
    /// Adds the key or overwrites its state, so setting the same key twice keeps only the later
    /// state.
    /// </summary>
    public void SetSendMessageSate(string strKey, eSendMessageState eState)
    {
        if (m_SendMessageState.ContainsKey(strKey))
            m_SendMessageState[strKey] = eState;
        else
            m_SendMessageState.Add(strKey, eState);

        NDebug.Log("LoginActiveState Log = SetSendMessageSate Key : {0} State : {1}", strKey, eState);
    }

    /// <summary>
    /// Removing a key that is absent does nothing; the log line is written either way.
    /// </summary>
    public void DeleteSendMeddageState(string strKey)
    {
        if (m_SendMessageState.ContainsKey(strKey))
            m_SendMessageState.Remove(strKey);

        NDebug.Log("LoginActiveState Log = DeleteSendMeddageState Key : {0}", strKey);
    }

    public eSendMessageState GetSendMessageState(string strKey)
    {
        if (m_SendMessageState.ContainsKey(strKey))
            return m_SendMessageState[strKey];

        return eSendMessageState.SMS_NONE;
    }

    /// <summary>
    /// Also resets the event type to LSET_NONE, so no pending stage event outlives the table.
    /// </summary>
    public void ClearSendMessageState()
    {
        m_SendMessageState.Clear();
        NrTSingleton<LoginStageWorker>.Instance.SetLoginStageEventType(LoginStageWorker.eLoginStageEventType.LSET_NONE);	// 메시지 출력 완료
    }

    public bool GetFirstLoading()
    {
        return m_bIsFirstLoading;
    }

    public void SetFirstLoading(bool bFirstLoading)
    {
        m_bIsFirstLoading = bFirstLoading;
    }

    public void SetRetryLoadWorldList(bool bRetryLoadWorldList)
    {
        m_Retryloadworldlist = bRetryLoadWorldList;
    }

    public bool GetRetryLoadWorldList()
    {
        return m_Retryloadworldlist;
    }

    public ePlayerPlatformType GetPlayerPlatformType()
    {
        return m_ePlayerPlatformType;
    }

    public void SetAuthLogin(bool bAuthLogin)
    {
        m_bAuthLogin = bAuthLogin;
    }

    public bool GetAuthLogin()
    {
        return m_bAuthLogin;
    }

    /// <summary>
    /// Checks in order: auth login gives "AuthLogin_Google", then try type GUEST gives
    /// "Login_Guest", then GOOGLEPLAY gives "Login_Google". Any other try type with auth login off
    /// returns an empty string. For example, auth login off with try type GUEST gives
    /// "Login_Guest".
    /// </summary>
    public string GetMessageKeyByTtyType()
    {
        string strKey = string.Empty;
        if ( NrTSingleton<LoginStageWorker>.Instance.GetAuthLogin() )
        {
            strKey = "AuthLogin_Google";
        }
        else if (NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() == eAuthPlatformType.AUTH_PLATFORMTYPE_GUEST)
        {
            strKey = "Login_Guest";
        }
        else if (NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() == eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY)
        {
            strKey = "Login_Google";
        }

        return strKey;
    }

    public void SetNeedClientPatch(bool _bNeedClientPatch)
    {
        m_bNeedClientPatch = _bNeedClientPatch;
    }
    public bool GetNeedClientPatch()
    {
        return m_bNeedClientPatch;
    }

    public void SetServerInfoFileSubURL(string _strServerInfoFileSubURL)
    {
        UnityEngine.Debug.Log("ServerInfoFileSubURL : " + _strServerInfoFileSubURL);
        m_strServerInfoFileSubURL = _strServerInfoFileSubURL;
    }
    
    public string GetServerInfoFileSubURL()
    {
        return m_strServerInfoFileSubURL;
    }
    #endregion GetAndSet
}

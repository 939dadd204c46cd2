/*
 * Drives the login scene as a chain of states. LoginStage owns an ActiveStateQueue, seeds it with
 * the worker's start state and updates it every frame, while each state class hands off by
 * enqueuing its successor through OwnerEnqueue. The states shown cover manual or stored-key login,
 * fetching server info, picking the least-loaded open server of the recent world, connecting,
 * patch waiting, preloading and streaming-asset patching. Shared progress lives in the
 * LoginStageWorker singleton (auth key, user serial, flags), which the states read and write
 * instead of passing data to each other. Each message handler first defers to its base handler and
 * stops if that returns false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using ValtaNix.AuthServer;
using WelmeVel.Framework.ActiveState;

using Teldetec.Framework.Stage;

using StageSceneType = Teldetec.Framework.Stage.Scene.Type;
using PlayerSettings = BS_PlayerSettings;

// --------------------------------------------------------------------------- //
// - ConnectServer
// --------------------------------------------------------------------------- //

public class ConnectingServer : LoginActiveState
{
	/// <summary>
	/// On first loading the login dialog is hidden outright. Otherwise it stays visible with its
	/// controls deactivated and disabled, and its status text is cleared only when the dialog
	/// reports no server connection yet.
	/// </summary>
	public ConnectingServer()
	{
		//stage_funnels_log
		NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog( "CONNECT_SERVER" );

		LoginDlg pDlg = UIFormManager.Instance.GetUIForm<LoginDlg>( "LoginPanel_New2" );
		if ( NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading() == true )
		{
			pDlg.gameObject.SetActive( false );
		}
		else
		{
			if ( pDlg.Get_IsServerConnect() == false )
				pDlg.Set_Status_Text( string.Empty, true );

			pDlg.active_login_controls( false );
			pDlg.enable_login_controls( false );
		}
	}

	public override bool Execute( IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	/// <summary>
	/// Picks a target server, then asks the worker to connect. Success moves on to PatchWaiting and
	/// a failed pick falls back to InputWaiting. A failed connect only shows a message box and
	/// logs, and enqueues no new state.
	/// </summary>
	public override bool SendMessageFun_None()
	{
		if ( !base.SendMessageFun_None() ) return false;

		if ( SetConnectServerInfo() == false )
		{
			OwnerEnqueue( new InputWaiting() );
			return false;
		}

		if ( NrTSingleton<LoginStageWorker>.Instance.ConnectServer() == false )
		{
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE2, null, null,
				ValtaNix.NTextManager.Instance.GetText( "systemlogin", "20" ),
				ValtaNix.NTextManager.Instance.GetText( "systemlogin", "21" ) );
			Debug.Log( "false == ConnectServer()" );
		}
		else
		{
			OwnerEnqueue( new PatchWaiting() );
		}

		return false;
	}

	/// <summary>
	/// Filters the world-list rows down to the recent world and writes the best candidate into
	/// MainFramework's server, channel, IP and port fields. Columns are read by position: 0 server
	/// unique, 1 world, 2 IP, 3 port, 4 status, 5 current users, 6 max users, 7 group. When no row
	/// survives it returns false after showing a message box whose OK callback enqueues ServerInfo.
	/// </summary>
	private bool SetConnectServerInfo()
	{
		GameObject kGameObject = GameObject.Find( "@MainFrameWork" );
		MainFramework kMainFramework = kGameObject.GetComponent<MainFramework>();
		List<MainFramework.recommend_gameserver_data> kRecommendServerList = new List<MainFramework.recommend_gameserver_data>();

		int index = 0;
		foreach ( NDataReader.Row iter_row in kMainFramework.serverSection )
		{
			if ( NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() == 0 )
			{
				NDebug.LogError( "GetRecentConnectWorldID 가 0입니다." );
			}

			// Rows of other worlds are skipped before any parsing, so only rows of the recent
			// world need numeric values in columns 0, 1, 5 and 6. int.Parse throws on a
			// non-numeric value there.
			if ( NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() != Convert.ToInt32( iter_row.GetColumn( 1 ) ) )
			{
				continue;
			}

			int server_unique = int.Parse( iter_row.GetColumn( 0 ) );
			int world_uniaue = int.Parse( iter_row.GetColumn( 1 ) );
			String server_ip = iter_row.GetColumn( 2 );
			String server_port = iter_row.GetColumn( 3 );
			String status = iter_row.GetColumn( 4 );
			int currentUser = int.Parse( iter_row.GetColumn( 5 ) );
			int maxUser = int.Parse( iter_row.GetColumn( 6 ) );
			String serverGroup = iter_row.GetColumn( 7 );

			// World ids above 100 are never candidates, but such rows are still logged below and
			// take an index before being skipped.
			bool hide = world_uniaue > 100; // 안보이는 서버 정보

			NDebug.Log( "index:{0}, server ip:{1}, port:{2}, status:{3}, 0:{4}, 1:{5}, currentUserNum:{6}/MaxUserNum:{7}", index++, server_ip, server_port, status, server_unique, world_uniaue, currentUser, maxUser );

			if ( hide == true )
			{
				continue;
			}

			if ( status == "CLOSE" )
			{
				continue;
			}

			// BLOCK servers stay available only to users whose MasterLevel is 100 or more, while
			// CLOSE servers are excluded for everyone.
			if ( NrTSingleton<CUser>.Instance.MasterLevel < 100 && status == "BLOCK" )
			{
				continue;
			}

			// Equality counts as full, so a row with 300 current and 300 max users is dropped.
			if ( currentUser >= maxUser )
			{
				// 무조건 풀서버가 아닌 곳으로 연결
				continue;
			}

			MainFramework.recommend_gameserver_data server_data = new MainFramework.recommend_gameserver_data();

			server_data.world_id = world_uniaue;
			server_data.server_unique = server_unique;
			server_data.server_ip = server_ip;
			server_data.server_port = server_port;
			server_data.currentUserNum = currentUser;

			kRecommendServerList.Add( server_data );
		}


		kMainFramework.serverSection.FirstLine();

		if ( kRecommendServerList.Count <= 0 )
		{
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE2, new ButtnEventDelegate( OnClickOK ), null,
				ValtaNix.NTextManager.Instance.GetText( "systemlogin", "20" ),
				ValtaNix.NTextManager.Instance.GetText( "systemlogin", "21" ) );
			return false;
		}

		// Sorts ascending by current user count, so index 0 is the least loaded. With candidates
		// at 120 and 80 users, the 80-user server is chosen.
		kRecommendServerList.Sort( ( server1, server2 ) => server1.currentUserNum - server2.currentUserNum );

		kMainFramework.m_server = kRecommendServerList[ 0 ].world_id;
		kMainFramework.m_channel = kRecommendServerList[ 0 ].server_unique;
		kMainFramework.ServerIP = kRecommendServerList[ 0 ].server_ip;
		// The port stays as text in the list and is converted only for the chosen server, so a bad
		// port in a row that is not chosen never throws here.
		kMainFramework.ServerPort = Convert.ToInt32( kRecommendServerList[ 0 ].server_port );

		return true;
	}

	private int _sort_recommend_gameserver( MainFramework.recommend_gameserver_data server1, MainFramework.recommend_gameserver_data server2 )
	{
		return server1.currentUserNum - server2.currentUserNum;
	}

	/// <summary>
	/// Callback of the no-server message box. It restarts from ServerInfo, which requests the
	/// server info again.
	/// </summary>
	public void OnClickOK( string strData )
	{
		OwnerEnqueue( new ServerInfo() );
	}

	private void ConnectingServer_Failed(string strData)
	{
		OwnerEnqueue( new InputWaiting() );
	}
}

// --------------------------------------------------------------------------- //
// - PatchWaiting
// --------------------------------------------------------------------------- //

public class PatchWaiting : LoginActiveState
{
	public PatchWaiting()
	{
		//stage_funnels_log
		NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog( "PREDOWNLOADING" );
	}

	public override bool Execute( IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	/// <summary>
	/// On relogin the worker goes straight to select mode and this handler enqueues nothing.
	/// Otherwise the state waits for a success message, which moves on to PreLoading.
	/// </summary>
	public override bool SendMessageFun_None()
	{
		if ( !base.SendMessageFun_None() ) return false;

		if ( NrTSingleton<LoginStageWorker>.Instance.GetRelogin() == true )
		{
			NrTSingleton<LoginStageWorker>.Instance.EnterSelectMode();
			return false;
		}
		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if ( !base.SendMessageFun_Receive_Success() ) return false;

		OwnerEnqueue( new PreLoading() );

		return false;
	}
}

// --------------------------------------------------------------------------- //
// - PreLoading
// --------------------------------------------------------------------------- //

public class PreLoading : LoginActiveState
{
	/// <summary>
	/// Preloading starts as soon as the state is constructed, before the queue runs it.
	/// </summary>
	public PreLoading()
	{
		//stage_funnels_log
		NrTSingleton<FiveRocksEventManager>.Instance.StageFunnelsLog( "PRELOADING" );

		NrTSingleton<LoginStageWorker>.Instance.PreLoad_Start();
	}

	public override bool Execute( IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	public override bool SendMessageFun_None()
	{
		if ( !base.SendMessageFun_None() ) return false;

		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if ( !base.SendMessageFun_Receive_Success() ) return false;

		// Select mode is entered here only when FirstNoticeCheck returns false.
		if ( !NrTSingleton<LoginStageWorker>.Instance.FirstNoticeCheck() )
		{
			NrTSingleton<LoginStageWorker>.Instance.EnterSelectMode();
		}

		return false;
	}
}

// --------------------------------------------------------------------------- //
// - LoginProcess
// --------------------------------------------------------------------------- //

public class LoginProcess : LoginActiveState
{
	private bool isAutoLogin;

	/// <summary>
	/// The flag stored here decides, in SendMessageFun_None, whether the stored auth key and user
	/// serial or the typed ID and password are sent.
	/// </summary>
	public LoginProcess( bool _isAutoLogin )
	{
		isAutoLogin = _isAutoLogin;

		// On first loading the loading dialog is fetched. The login dialog is swapped for it only
		// if the loading dialog exists and is not yet active in the hierarchy. Without first
		// loading, the login dialog just has its controls deactivated.
		bool isFirstLoading = NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading();
		// 게임 입장시 프로그래스바 출력
		if ( isFirstLoading != false )
		{
			LoadingNew_FirstDlg kLoadingDlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg>( "Loadingnew_First2", "UI Root (2D)", TsLoadRequest.LoadType.Resources );

			LoginDlg pLoginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>( "LoginPanel_New2" );
			if ( pLoginDlg != null )
			{
				pLoginDlg.active_login_controls( false );

				if ( kLoadingDlg != null && kLoadingDlg.gameObject.activeInHierarchy == false )
				{
					pLoginDlg.gameObject.SetActive( false );
					kLoadingDlg.Open();
				}


			}
		}
		// 프로그래스바 출력 X
		else
		{
			LoginDlg pDlg = UIFormManager.Instance.GetUIForm<LoginDlg>( "LoginPanel_New2" );
			pDlg.active_login_controls( false );
		}
	}

	public override bool Execute( IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	public override bool SendMessageFun_None()
	{
		if ( !base.SendMessageFun_None() ) return false;

		Debug.Log( "Instance.LoginProcess : " + DateTime.Now );

		string strDeviceID = string.Empty;

		// The send state is marked as waiting under this state's class name before either request
		// goes out.
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING );

		if ( isAutoLogin == true )
		{
			Debug.Log( "Auto Login : " + DateTime.Now );
			// Auto login clears the world-list retry flag. ServerInfo's constructor clears it
			// again later.
			NrTSingleton<LoginStageWorker>.Instance.SetRetryLoadWorldList( false );
			// Both paths send the bundle version as an int, so it must be a plain integer string
			// such as 105; int.Parse throws on 1.0.5. On this path the user serial must also
			// convert to a long.
			Connector.Instance.Auto_Login( NrTSingleton<LoginStageWorker>.Instance.GetAuthKey(),
			                              Convert.ToInt64( NrTSingleton<LoginStageWorker>.Instance.GetUserSN() ),
			                              int.Parse( NBuildSettings.Instance.GetApplier<PlayerSettings>().bundleVersion ), "header", "simulatordate" );
		}
		else
		{
			Debug.Log( "Manual Login : " + DateTime.Now );
			strDeviceID = NrTSingleton<LoginStageWorker>.Instance.GetDeviceID();
			Connector.Instance.Manual_Login( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID(), NrTSingleton<LoginStageWorker>.Instance.GetUserLoginPW(),
			                                (int) NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType(), (int) NrTSingleton<LoginStageWorker>.Instance.GetPlayerPlatformType(),
			                                 strDeviceID, int.Parse( NBuildSettings.Instance.GetApplier<PlayerSettings>().bundleVersion ), "header", "simulatordate" );
		}

		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if ( !base.SendMessageFun_Receive_Success() ) return false;

		// The login ID is stored as Base64 of its UTF-8 bytes, so an ID of ab is saved as YWI=.
		string newUserId = System.Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes( NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID() ) );
		PlayerPrefs.SetString( "newuserid", newUserId );

		// Auth key and user serial are written to PlayerPrefs on every successful login, before
		// the patch check.
		PlayerPrefs.SetString( "AuthKey", NrTSingleton<LoginStageWorker>.Instance.GetAuthKey() );
		PlayerPrefs.SetString( "UserSN", NrTSingleton<LoginStageWorker>.Instance.GetUserSN() );
		NDebug.Log( "GetLoginTryType : ", NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() );

        // A pending client patch ends the handler before SetAuthLogin. In that case the login is
        // not marked as authenticated and no next state is enqueued.
        if (NrTSingleton<LoginStageWorker>.Instance.GetNeedClientPatch())
        {
            NrTSingleton<LoginStageWorker>.Instance.OnClientUpdated();
            return false;
        }

        NrTSingleton<LoginStageWorker>.Instance.SetAuthLogin( true );
		AuthTypeProgress();

		return false;
	}

	/// <summary>
	/// Clears the auth key in PlayerPrefs and, after the message box is built, in the worker as
	/// well, so neither copy keeps the rejected key. The flow then returns to InputWaiting.
	/// </summary>
	public override bool SendMessageFun_Receive_Failed()
	{
		if ( !base.SendMessageFun_Receive_Failed() ) return false;

		PlayerPrefs.SetString( "AuthKey", string.Empty );

		// 실패시, 로그인 화면으로 돌아간다.
		NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE3, null, null,
           ValtaNix.NTextManager.Instance.GetText( "Systemlogin", "22" ),
           NrTSingleton<LoginStageWorker>.Instance.GetAuthKey() );
		NrTSingleton<LoginStageWorker>.Instance.SetAuthKey( string.Empty );

		OwnerEnqueue( new InputWaiting() );

		return false;
	}

	/// <summary>
	/// Chooses the next state from the login try type. Google Play goes to AuthLogin_Google, and
	/// every type other than guest goes straight to ServerInfo. Guest reaches ServerInfo only when
	/// GlobalFunc.IsDev is true. The method always returns true.
	/// </summary>
	private bool AuthTypeProgress()
	{
		switch ( NrTSingleton<LoginStageWorker>.Instance.GetLoginTryType() )
		{
		case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GUEST:
            if (GlobalFunc.IsDev())
            {
                NDebug.Log("AuthkeyCheck Success");
				OwnerEnqueue( new ServerInfo () );
            }
			break;
        case ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GOOGLEPLAY: OwnerEnqueue(new AuthLogin_Google()); break;
		default:
            OwnerEnqueue ( new ServerInfo () );
            break;
		}
		return true;
	}
}

// --------------------------------------------------------------------------- //
// - ServerInfo
// --------------------------------------------------------------------------- //

public class ServerInfo : LoginActiveState
{
	/// <summary>
	/// Shows the loading dialog on first loading and deactivates the login controls only if that
	/// dialog is active. It then clears the retry flag, so the first SendMessageFun_None will send
	/// the request.
	/// </summary>
	public ServerInfo()
	{
		bool isFirstLoading = NrTSingleton<LoginStageWorker>.Instance.GetFirstLoading();
		// 게임 입장시 프로그래스바 출력
		if ( isFirstLoading != false )
		{
			LoadingNew_FirstDlg kLoadingDlg = UIFormManager.Instance.GetUIForm<LoadingNew_FirstDlg>( "Loadingnew_First2", "UI Root (2D)", TsLoadRequest.LoadType.Resources );

			LoginDlg pLoginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>( "LoginPanel_New2" );
			if ( pLoginDlg != null && pLoginDlg.gameObject.activeInHierarchy == true )
			{
				pLoginDlg.active_login_controls( false );
			}

			if ( kLoadingDlg != null && kLoadingDlg.gameObject.activeInHierarchy == false )
			{
				kLoadingDlg.Open();
			}

		}
		// 프로그래스바 출력 X
		else
		{
			LoginDlg pDlg = UIFormManager.Instance.GetUIForm<LoginDlg>( "LoginPanel_New2" );
			pDlg.active_login_controls( false );
		}

		NrTSingleton<LoginStageWorker>.Instance.SetRetryLoadWorldList( false );
	}

	public override bool Execute( IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	public override bool SendMessageFun_None() // 연결
	{
		if ( !base.SendMessageFun_None() ) return false;

		NDebug.Log( "Instance.ServerInfo : ", DateTime.Now );

		// While the retry flag is set, no request is sent and the send state is left unchanged.
		if ( NrTSingleton<LoginStageWorker>.Instance.GetRetryLoadWorldList() == true )
		{
			return false;
		}

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( m_strClassName, LoginStageWorker.eSendMessageState.SMS_WAITING );
		Connector.Instance.ServerInfo( Convert.ToInt64( NrTSingleton<LoginStageWorker>.Instance.GetUserSN() ) );

		return true;
	}

	public override bool SendMessageFun_Receive_Success()
	{
		if ( !base.SendMessageFun_Receive_Success() ) return false;

		// Auto login bypasses server selection and connects to the recent world directly through
		// ConnectingServer.
		if ( NrTSingleton<LoginStageWorker>.Instance.GetAutoLogin() )
		{
			//자동 로그인이라면 서버 선택 우회
			OwnerEnqueue( new ConnectingServer() );
		}
		else
		{
			OwnerEnqueue( new SelectServer() );
		}

		return false;
	}

	public override bool SendMessageFun_Receive_Failed()
	{
		if ( !base.SendMessageFun_Receive_Failed() ) return false;

		// 마지막으로 접속한 서버가 있다면 해당 서버에 재접속 시도
		if ( NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() > 0 )
		{
			// Only a positive recent world id leads to a reconnect attempt.
			OwnerEnqueue( new ConnectingServer() );
		}
        else
        {
            Debug.Log("TODO!!");
        }

		return false;
	}
}

// --------------------------------------------------------------------------- //
// - PatchStream-Assets
// --------------------------------------------------------------------------- //

public class PatchStreamingAssets : LoginActiveState
{
	private MonoPatchStreamingAssets Patcher;

	/// <summary>
	/// Creates a new scene object that carries the patch component, and passes this state's
	/// ToString text to it as its key.
	/// </summary>
	public PatchStreamingAssets()
	{
		var gameObject = new GameObject( "@StreamingAssets" );
		Patcher = gameObject.AddComponent<MonoPatchStreamingAssets>();
		Patcher.SetKeyString( ToString() );
	}

	public override bool Execute( IActiveStateContainer asc )
	{
		return base.Execute( asc );
	}

	/// <summary>
	/// Success and failure both lead to WebViewCheckGet, so a failed streaming-asset patch does not
	/// stop the login flow.
	/// </summary>
	public override bool SendMessageFun_Receive_Success()
	{
		if ( !base.SendMessageFun_Receive_Success() ) return false;

		OwnerEnqueue( new WebViewCheckGet() );

		return false;
	}

	public override bool SendMessageFun_Receive_Failed()
	{
		if ( !base.SendMessageFun_Receive_Failed() ) return false;

		OwnerEnqueue( new WebViewCheckGet() );

		return false;
	}
}

// --------------------------------------------------------------------------- //
// - LoginStage
// --------------------------------------------------------------------------- //

public class LoginStage : AStage
{
	/// <summary>
	/// Runs the login states. Within this class it is seeded only with the worker's start state.
	/// </summary>
	private ActiveStateQueue m_StateQueue = new ActiveStateQueue();

	public LoginStage() : base() { }

	public override StageSceneType SceneType()
	{
		return StageSceneType.LOGIN;
	}

	/// <summary>
	/// Closes every UI form and reinitializes the worker and help singletons before seeding the
	/// queue. The start state is therefore taken from freshly initialized worker data.
	/// </summary>
	public override void OnPrepareSceneChange()
	{
		UIFormManager kUI = UIFormManager.Instance;
		kUI.CloseUIFormAll();

		NrTSingleton<LoginStageWorker>.Instance.Init();
		NrTSingleton<LoginStageGameHelp>.Instance.Init();

		m_StateQueue.Enqueue( NrTSingleton<LoginStageWorker>.Instance.GetStartLoginActive() );
	}

	public override void OnEnter()
	{
		StageSceneType type = SceneType();
		Teldetec.Framework.Stage.Scene.ChangeSceneType( type );
		NDebug.Log( "Enter login stage" );
	}

	/// <summary>
	/// Deletes the login, loading and server-select dialogs if they exist, then shuts down the
	/// worker and movie player. It also clears LoginProgress.Instance and resets the worker's start
	/// state for the next entry.
	/// </summary>
	public override void OnExit()
	{
		LoginDlg pLoginDlg = UIFormManager.Instance.FindUIForm<LoginDlg>( "LoginPanel_New2" );
		if ( pLoginDlg != null )
			pLoginDlg.Delete();

		LoadingNew_FirstDlg pLoadingDlg = UIFormManager.Instance.FindUIForm<LoadingNew_FirstDlg>( "Loadingnew_First2" );
		if ( pLoadingDlg != null )
			pLoadingDlg.Delete();

		SelectServerDlg pSelectDlg = UIFormManager.Instance.FindUIForm<SelectServerDlg>( "SelectServer_New" );
		if ( pSelectDlg != null )
			pSelectDlg.Delete();

		NrTSingleton<LoginStageWorker>.Instance.OnExit();
		NrTSingleton<MoviePlayer>.Instance.OnExit();
		LoginProgress.Instance = null;

		NrTSingleton<LoginStageWorker>.Instance.StartLoginActiveInit();
	}

	/// <summary>
	/// In each update the help and worker singletons run before the state queue and message boxes
	/// run last, so states act on worker data already updated this frame.
	/// </summary>
	protected override void OnUpdateAfterStagePrework()
	{
		NrTSingleton<LoginStageGameHelp>.Instance.Update();

		NrTSingleton<LoginStageWorker>.Instance.Update();

		m_StateQueue.Update();

		NrTSingleton<MessageBox>.Instance.Update();
	}
}

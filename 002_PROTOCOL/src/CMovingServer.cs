/*
 * Moves the client to another game server after a short delay. Activity records the target
 * server's unique number and arms a 2-second wait. The per-frame Update, called from
 * MainFramework, then looks up that server's address in the server table and asks the login worker
 * to connect. A failed connect shows a message box that leads back to the login stage, and a
 * successful one turns on the network alive check. The move then stays in a waiting state until
 * OnReceivedEncryptKey sends the login and clears every flag through Initialize.
 */
using UnityEngine;
using ValtaNix;
using Teldetec.Framework.Stage;
using PROTOCOL;

public class CMovingServer : NrTSingleton<CMovingServer>
{
	//서버 이동이 액티베틍 되었는지 확인
	private bool		m_isActivity;
	/// <summary>
	/// Unique number of the target server, matched against column 0 of the server rows; Initialize
	/// leaves it as is until the next Activity.
	/// </summary>
	private int			m_destServerUnique;
	//대기시간
	private float		m_time_waiting;
	//인크립션키 대기 여부
	private bool		m_isWaitingEncryptKey;


	private CMovingServer()
	{
	}

	/// <summary>
	/// Clears the active, waiting and timer state; OnReceivedEncryptKey calls it last, which ends
	/// the move.
	/// </summary>
	public bool Initialize()
	{
		m_isActivity = false;
		m_time_waiting = 0.0f;
		m_isWaitingEncryptKey = false;
		return true;
	}

	public void	Activity(int destServerUnique)
	{
		string message = string.Format("Moving Server ACITIVTY : destServerUnique:{0}", destServerUnique);
		DebugMSG.Log(message);
		m_isActivity				= true;
		m_destServerUnique			= destServerUnique;
		// Example: Activity at Time.time 10.0 stores 12.0, so Update starts the connection on the
		// first frame at or after 12.0.
		m_time_waiting				= Time.time + 2.0f;
	}

	public bool isActivity()
	{
		return m_isActivity;
	}

	public bool IsWaitintEncryptKey()
	{
		return m_isWaitingEncryptKey;
	}

	public void Update()
	{
		if (false == m_isActivity)
		{
			return;
		}

		if (m_time_waiting > Time.time)
		{
			return;
		}

		if (false == m_isWaitingEncryptKey)
		{
			// Set before connecting so later frames skip this block whether or not the connect
			// succeeds; in this class only Initialize sets it back to false.
			m_isWaitingEncryptKey = true;
			// These starting values are replaced at once, since get_dest_server_ip_port begins by
			// clearing them.
			string destIp = "127.0.0.1";
			int destPort = 4001;

			get_dest_server_ip_port(ref destIp, ref destPort);

			string logdebug1 = string.Format("get_dest_server ip = " + destIp);
			string logdebug2 = string.Format("get_dest_server port = " + destPort);

			DebugMSG.Log(logdebug1);
			DebugMSG.Log(logdebug2);
			
			NrTSingleton<LoginStageWorker>.Instance.SetConnectServer(m_destServerUnique, destIp, destPort);
			// On failure the box's callback reserves a move to a new LoginStage; on success the
			// alive check is switched on.
			if (false == NrTSingleton<LoginStageWorker>.Instance.ConnectServer())
			{
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2,
				                                             on_moving_loginstage, null,
				                                             ValtaNix.NTextManager.Instance.GetText("Systemlogin", "27"), ValtaNix.NTextManager.Instance.GetText("Systemlogin", "44"),
				                                             null, TsLoadRequest.LoadType.Resources);
			}
			else
			{
				CheckNetAlive.Instance.runCheck = true;
			}
		}
	}

	void on_moving_loginstage(string userdata)
	{
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new LoginStage());
	}

	public void OnReceivedEncryptKey()
	{
		string message = "OnReceivedEncryptKey()";
		DebugMSG.Log(message);

		NrTSingleton<LoginStageWorker>.Instance.send_login();
		NDebug.Log("EncryptKey Success and Send_login");
		Initialize();
	}

	/// <summary>
	/// Scans serverSection rows whose column 1 equals the login worker's recent world ID, reading
	/// column 0 as unique number, 2 as IP and 3 as port; the first row whose unique number equals
	/// m_destServerUnique sets the outputs. With no match the outputs stay empty and 0. int.Parse
	/// and Convert.ToInt32 throw on non-numeric cells.
	/// </summary>
	private void get_dest_server_ip_port(ref string ip, ref int port)
	{
		ip = string.Empty;
		port = 0;

		// Relies on a scene object named @MainFrameWork that carries the MainFramework component
		// holding the server table.
		GameObject Obj = GameObject.Find("@MainFrameWork");
		MainFramework Base = Obj.GetComponent<MainFramework>();

		foreach (ValtaNix.NDataReader.Row Row in Base.serverSection)
		{
			if (NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() != System.Convert.ToInt32(Row.GetColumn(1)))
			{
				continue;
			}
			
			int unique = int.Parse(Row.GetColumn(0));
			string destip = Row.GetColumn(2);
			int destport = int.Parse(Row.GetColumn(3));
			string state = Row.GetColumn(4);
			
			if (unique == m_destServerUnique)
			{
				ip = destip;
				port = destport;
				
				// Rewinds the section so the next enumeration of it starts from the first row
				// again.
				Base.serverSection.FirstLine(0);
				return;
			}
		}

		Base.serverSection.FirstLine(0);

		// No matching row: every row of the current world is logged as an error to show what the
		// table held.
		if (ip == string.Empty)
		{
			foreach (ValtaNix.NDataReader.Row Row in Base.serverSection)
			{
				if (NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID() != System.Convert.ToInt32(Row.GetColumn(1)))
				{
					continue;
				}

				int unique = int.Parse(Row.GetColumn(0));
				string destip = Row.GetColumn(2);
				int destport = int.Parse(Row.GetColumn(3));
				string state = Row.GetColumn(4);

				NDebug.LogError("[use auth]server : unique:{0}, ip:{1}, port:{2}, status:{3}", unique, destip, destport, state);
			}

			Base.serverSection.FirstLine(0);
			NDebug.LogError("get_dest_server_ip_port log end");
		}
	}
}

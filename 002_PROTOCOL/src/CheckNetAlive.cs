/*
 * Runs a network keep-alive watchdog and two periodic anti-cheat checks on one persistent
 * component. When runCheck changes, CheckTestActive starts or stops the keep-alive chain; each
 * request schedules a 5-second timeout check, and SetNetAliveResponse clears the unanswered count.
 * Once more than two requests go unanswered, the timeout disconnects and offers a return to the
 * login stage. From Start, ACUpdate polls AC until it reports a check, and MHUpdate checks every
 * 1.75 seconds during RTS battles that the fog-of-war object is intact, reporting AC.ACTYPE.MAP
 * otherwise.
 */
using Teldetec.Framework.Stage;
using UnityEngine;
using ValtaNix;

public class CheckNetAlive : MonoBehaviour
{
	// Private
	private int CntTrySend;
	/// <summary>
	/// CntKeepAlive counts requests sent since the last answer; CntTrySend counts requests since
	/// the check started and is reset only when a check starts.
	/// </summary>
	private int CntKeepAlive;
	/// <summary>
	/// Holds the runCheck value last acted on, so CheckTestActive reacts only to a change, not on
	/// every call.
	/// </summary>
	private bool runChecklOld = false;

	public bool runCheck = false;
	public int cntAC = 0;
	
	static public CheckNetAlive Instance
	{
	    get;
	    private set;
	}

	public void SetNetAliveResponse()
	{
		CntKeepAlive = 0;
		NDebug.Log("ChcekNetAlive: Answer!!!");
	}

	public void ReqCheckAlive()
	{
		// While the server move is in progress, nothing is sent and no timeout is scheduled, so
		// the retry chain ends here.
		if(GlobalFunc.isMovingServer) return;

		NDebug.LogWarning("ChcekNetAlive: Requested");
		CntKeepAlive++;
		CntTrySend++;
		NrTSingleton<KeepAliveSender>.Instance.SendKeepAliveReq();
		
		// Each request schedules its own timeout check for 5 seconds later.
		Invoke("CheckNetAliveTimeoutResponse", 5f);
	}
	
	void Awake()
	{
	    Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		CntKeepAlive = 0;
        DontDestroyOnLoad(this);

        // ACUpdate first runs after 30.75 to 31.25 seconds; MHUpdate starts at 30 seconds and then
        // repeats every 1.75 seconds.
        Invoke("ACUpdate", Random.Range(30.75f, 31.25f));
        InvokeRepeating("MHUpdate", 30.0f, 1.75f);
    }

	void CheckTestActive()
	{
		if(runCheck)
		{
			// When runCheck turns true, the counters reset and one request goes out; when it turns
			// false, the pending timeout is cancelled.
			if(runCheck != runChecklOld)
			{
				NDebug.LogWarning("ChcekNetAlive: Start");
				CntTrySend = 0;
				CntKeepAlive = 0;
				runChecklOld = runCheck;
				ReqCheckAlive();
			}
		}
		else
		{
			if(runCheck != runChecklOld)
			{
				NDebug.LogWarning("ChcekNetAlive: Stop");
				runChecklOld = runCheck;
				CancelInvoke("CheckNetAliveTimeoutResponse");
			}
		}
	}

	void CheckNetAliveTimeoutResponse()
	{
		// Worked example with no answers: requests 1, 2 and 3 leave CntKeepAlive at 1, 2 and 3.
		// The third timeout sees 3 > 2 and disconnects, about 15 seconds after the start.
		if( CntKeepAlive > 2)
		{
			PROTOCOL.BaseNet_Game.GetInstance().Disconnect();
			CntKeepAlive = 0;
			runCheck = false;
			NrTSingleton<MessageBox>.Instance.SetMessage( MessageBox.Type.MESSAGEBOX_TYPE2, 
														  new ButtnEventDelegate(on_moving_loginstage), 
														  null,
														  NTextManager.Instance.GetText("Systemlogin","27"),
														  NTextManager.Instance.GetText("Systemlogin","44") );
			if(GlobalFunc.isMovingServer)
				NDebug.LogWarning("ChcekNetAlive: Disconnect while moving server!");
			else
				NDebug.LogWarning("ChcekNetAlive: Disconnect!");
			NrTSingleton<CAutoRelogin>.Instance.SetActivity(false);
		}
		else if(CntTrySend <=2)
		{
			ReqCheckAlive();
		}
		else
		{
			NDebug.LogWarning("ChcekNetAlive: Timeout");
		}
	}

	/// <summary>
	/// Message-box button callback; userdata is not used.
	/// </summary>
	void on_moving_loginstage( string userdata )
	{
		StageSystem.ReserveMoveStage( new LoginStage() );
	}
	
	//=============== 공용 루틴 ===============
	private void ACUpdate()
    {
        AC.Instance.UpdateInvoke();
        // Reschedules itself every 0.08 to 0.12 seconds until AC.Instance.ischecked is true, then
        // schedules ACUpdateEnd once, 7.73 to 19.23 seconds later.
        if(AC.Instance.ischecked == true)
        {
            Invoke("ACUpdateEnd", (float)Random.Range(7.73f, 19.23f));
        }
        else
        {
            Invoke("ACUpdate", Random.Range(0.08f, 0.12f));
        }
        cntAC = AC.Instance.Count;
    }

	private void ACUpdateEnd()
	{
        // Loops as long as Instance is non-null; nothing in the body changes that, so this call
        // does not return.
        while(Instance != null)
        {
        }
	}

    private void MHUpdate()
    {
        // The check runs only before AC has flagged. It also needs a non-dummy RTS battle past
        // simulation frame 1, a positive AC count and a battle_mode other than "pvp_test".
        if(AC.Instance.ischecked == true) return;

        if(Scene.CurScene != Scene.Type.BATTLE || SimBattleStage.battleRoom == null || SimBattleStage.simulator == null || SimBattleStage.simulator.curSimFrame <= 1) return;
        if(SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.DUMMY) return;
        if(SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.RTS) return;
        if(AC.Instance.Count <= 0) return;
        if(GlobalFunc.battle_mode == "pvp_test") return;

        // The fog system must exist and be active, enabled and fogging. Its first child must be
        // active, with an enabled MeshRenderer whose shared material uses the "TT/NM_FOWPLAN"
        // shader. Any miss reports MAP at once.
        bool all = (FOWSystem.instance != null && FOWSystem.instance.gameObject.activeInHierarchy == true && FOWSystem.instance.activateFog == true && FOWSystem.instance.enabled == true);
        if(all == false)
        {
            AC.Instance.ReportAC(AC.ACTYPE.MAP);
            return;
        }

        Transform fowObj = FOWSystem.instance.transform.GetChild(0);
        all &= (fowObj != null && fowObj.gameObject != null && fowObj.gameObject.activeInHierarchy == true);
        if(all == true)
        {
            MeshRenderer fowMat = fowObj.gameObject.GetComponent<MeshRenderer>();
            all &= (fowMat.enabled == true && fowMat.renderer != null && fowMat.renderer.sharedMaterial != null && fowMat.renderer.sharedMaterial.shader != null && fowMat.renderer.sharedMaterial.shader.name == "TT/NM_FOWPLAN");
        }
        if(all == false)
        {
            AC.Instance.ReportAC(AC.ACTYPE.MAP);
            return;
        }

        // CntMH counts consecutive failed CheckACMP calls, and a pass resets it to 0. Six failed
        // ticks take it to 6, and from then on each tick reports MAP, since this path never resets
        // it.
        if(AC.Instance.CntMH > 5)
        {
            AC.Instance.ReportAC(AC.ACTYPE.MAP);
        }
        else if(FOWSystem.instance.CheckACMP() == true)
        {
            AC.Instance.CntMH = 0;
        }
        else
        {
            AC.Instance.CntMH += 1;
        }
    }
}

/*
 * A debug overlay that runs while it is visible and GlobalFunc.ViewFPS is on. It shows app memory
 * (refreshed at most every 10 seconds), Unity object memory (refreshed on button press), FPS and
 * GC figures, and during PvP battles per-player unit space, resources and ping. Ping data is
 * pushed in from outside: Set_Ping replaces the current array, Set_Ping_Stack records it into a
 * 10-slot ring, and Cal_AveragePing averages the last three slots every 2 seconds and logs the
 * result. Open fills the ring with fresh entries, so the form must be opened before the stack
 * methods are used. Set_EndStatusCheck replaces the ping text with a fixed message from then on.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ValtaNix;
using Simulator;
using PROTOCOL;
using NavMeshPlus.Plugin;

public class MemoryCheckDlg : UIForm
{
	/// <summary>
	/// Number of most recent ring slots averaged by Cal_AveragePing.
	/// </summary>
	const int m_nAverageCount = 3;
	/// <summary>
	/// Size of the ring of ping samples in array_data.
	/// </summary>
	const int m_nMax_Array = 10;

	class CPVP_Ping
	{
		/// <summary>
		/// Five entries per sample, but the display and the log read only the first four.
		/// </summary>
		public int[] ping = new int[5];

		public CPVP_Ping()
		{
			Clear();
		}

		public void Clear()
		{
			for (int i = 0; i < 5; i++)
			{
				ping[i] = 0;
			}
		}
	}

	UILabel		lb_memoryPSS;
	UILabel		lb_memoryUnity;
	UILabel		lb_fps;
	UILabel		lb_unit;
	UILabel		lb_resource;
	UILabel		lb_gc;
	UILabel		lb_ping;

	UIButton	btn_UnityMemRefresh;

	UIButton	btn_ExportProfile;

	float	time_update_memory = 0.0f;
	long	memoryPSS = 0;
	int		memoryUnity = 0;

	/// <summary>
	/// Indexed by position in the battle's player list, which therefore must hold at most four
	/// entries. Skipped positions keep values from earlier updates.
	/// </summary>
	int[]	pvpUnitNum = new int[4];
	int[]	pvpResource = new int[4];
	int[]	pvpPing = new int[4];

	// 현재 핑 상태
	CPVP_Ping RecentPing = new CPVP_Ping();
	// 평균 핑상태
	CPVP_Ping AveragePing = new CPVP_Ping();

	CPVP_Ping[] array_data = new CPVP_Ping[m_nMax_Array];

	int ArrayIndex = 0;
	int Index = 0;

	float m_TimeSecond = 0f;

	int		pvpPlayerCount = 0;

	bool IsEndStatusCheck = false;
	string m_strMsg = string.Empty;

	public MemoryCheckDlg()
	{
	}

	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref lb_memoryPSS, "Label_MemoryPSS");
		BindControl(UIObject.transform, ref lb_memoryUnity, "Label_MemoryUnity");

		BindControl(UIObject.transform, ref lb_fps, "Label_FPS");
		BindControl(UIObject.transform, ref lb_unit, "Label_UnitNum");
		BindControl(UIObject.transform, ref lb_resource, "Label_Resource");
		BindControl(UIObject.transform, ref lb_gc, "Label_GC");
		BindControl(UIObject.transform, ref lb_ping, "Label_Ping");

		BindControl(UIObject.transform, ref btn_UnityMemRefresh, "RefreshBtn");

		BindControl(UIObject.transform, ref btn_ExportProfile, "Btn_Export"); 

		lb_ping.gameObject.SetActive(true);
	}

	public override void BindUIEvents()
	{
		BindEvent( btn_UnityMemRefresh,	new EventDelegate.Callback( RefreshUnityMemory ) );
		BindEvent( btn_ExportProfile,	new EventDelegate.Callback( ExportProfile ) );

	}

	public override void SetControl()
	{
	}


	public override void Open()
	{
		base.Open();

		// The ring entries are created here, not in the constructor, so array_data holds nulls
		// until the form is opened.
		for (int i = 0; i < m_nMax_Array; ++i)
		{
			CPVP_Ping pPing = new CPVP_Ping();
			pPing.Clear();

			array_data[i] = pPing;
		}
	}

	public void RefreshUnityMemory()
	{
		memoryUnity = MemoryByUnity.GetObjectTypeTotalMemory();
	}

	public void ExportProfile()
	{
		CreateFileOfMemory.MakeFile();
	}

	public override void Update()
	{
		if ( !this.Visible )
			return;

		// ViewFPSInit is a one-shot flag: the label enabling is synced to ViewFPS once and the
		// flag is cleared, so a later ViewFPS change needs ViewFPSInit set again.
		if ( GlobalFunc.ViewFPSInit )
		{
			GlobalFunc.ViewFPSInit = false;

			lb_memoryPSS.enabled	= GlobalFunc.ViewFPS;
			lb_memoryUnity.enabled	= GlobalFunc.ViewFPS;

			btn_ExportProfile.enabled = GlobalFunc.ViewFPS;

			lb_fps.enabled			= GlobalFunc.ViewFPS;
			lb_unit.enabled			= GlobalFunc.ViewFPS;
			lb_resource.enabled		= GlobalFunc.ViewFPS;
			lb_gc.enabled			= GlobalFunc.ViewFPS;
			lb_ping.enabled			= GlobalFunc.ViewFPS;
		}

		if ( !GlobalFunc.ViewFPS )
			return;

		// For example, with time_update_memory at 0, a frame at 12.5 s samples memory and stores
		// 12.5, and the next sample waits until after 22.5 s.
		if ( Time.realtimeSinceStartup > time_update_memory + 10.0f )
		{
			time_update_memory = Time.realtimeSinceStartup;

			memoryPSS	= NrTSingleton< NrUtilManager >.Instance.getNrUtil().GetAppMemory();
		}

		if ( !btn_ExportProfile.gameObject.activeSelf )
		{
			btn_ExportProfile.gameObject.SetActive( true  );
		}

		lb_memoryPSS.text = string.Format( "Memory(PSS):{0}MB", memoryPSS );
		lb_memoryUnity.text = string.Format( "Memory(Unity):{0}MB", memoryUnity );
		lb_fps.text = string.Format( "FPS:{0}", Fps.GetFPS() );
		// GC memory is multiplied by 0.000001 and shown with an MB suffix.
		lb_gc.text = string.Format( "GC:{0} GCMEM:{1}MB", Fps.GetgcCount(), Fps.GetgcTotalMemory() * (0.000001) );

		UpdatePvPValue();
	}

	void UpdatePvPValue()
	{
		// Outside a PvP battle only the unit and resource labels are blanked; the ping label keeps
		// its last text.
		if ( SimBattleStage.battleRoom == null || SimBattleStage.battleRoom.BattleType != Simulator.SimBattleRoom.eBattleType.BT_PVP )
		{
			lb_unit.text = string.Empty;
			lb_resource.text = string.Empty;
			return;
		}

		List<long> _listPlayerID = SimBattleStage.battleRoom.GetPlayerIdList();
		for (int i = 0; i < _listPlayerID.Count; i++)
		{
			// A -1 ID marks an empty player slot, whose counters are left unchanged.
			if ( _listPlayerID[i] == -1 )
				continue;

			BattlePlayer pPlayer = SimBattleStage.battleRoom.GetPlayer( _listPlayerID[i] );
			pvpUnitNum[i] = pPlayer.Total_UnitSpace;
			pvpResource[i] = pPlayer.GetAmount();
		}

		// battleDbg_pathFindCnt
		lb_unit.text = string.Format( "Unit:{0}/{1}/{2}/{3} Req:{4} p1:{5} p2:{6}",
			pvpUnitNum[0], pvpUnitNum[1], pvpUnitNum[2], pvpUnitNum[3], NavGridMain.GetRequirePathCnt(), GlobalFunc.battleDbg_pathFindCnt[0], GlobalFunc.battleDbg_pathFindCnt[1] );
		lb_resource.text = string.Format( "Resource:{0}/{1}/{2}/{3}",
			pvpResource[0], pvpResource[1], pvpResource[2], pvpResource[3] );

		if (IsEndStatusCheck == true)
		{
			lb_ping.text = m_strMsg;
		}
		else
		{
			if (RecentPing.ping != null)
			{
				// Red-ping threshold in ms, equal to update time × sync count × 1000. For example,
				// 0.1 s × 3 would give 300, and any of the first four pings at or above it turns
				// the label red.
				int nIngameOverPingValue = (int)(GameDef.SIMULATOR_UPDATETIME * GameDef.SIMULATOR_SYNC * 1000f);

				bool isOverPing = false;

				for (int i = 0; i < 4; i++)
				{
					if (RecentPing.ping[i] >= nIngameOverPingValue)
					{
						isOverPing = true;
					}
				}

				if (isOverPing)
				{
					lb_ping.text = string.Format("[FF0000]Ping:{0}/{1}/{2}/{3}", RecentPing.ping[0], RecentPing.ping[1], RecentPing.ping[2], RecentPing.ping[3]);
				}
				else
				{
					lb_ping.text = string.Format("Ping:{0}/{1}/{2}/{3}", RecentPing.ping[0], RecentPing.ping[1], RecentPing.ping[2], RecentPing.ping[3]);
				}
			}
		}
	}

	// 현재 핑 상태를 담을 배열 값
	public void Set_Ping( int[] a_nArrayValue )
	{
		// The array is stored by reference, not copied. Set_Ping_Stack stores that same reference,
		// so ring slots share one array unless the caller passes a new one each time.
		RecentPing.ping = a_nArrayValue;
	}


	// 평균 핑상태를 계산하자
	public void Cal_AveragePing()
	{
		// Averaging needs at least three stacked samples.
		if ( Index < m_nAverageCount )
			return;

		// Time.deltaTime is added on each call, so the 2-second interval counts only frames on
		// which this method is called.
		m_TimeSecond += Time.deltaTime;
		if ( m_TimeSecond < 2f )
			return;

		m_TimeSecond = 0f;

		AveragePing.Clear();
		for (int i = 1; i <= m_nAverageCount; ++i)
		{
			for (int nData = 0; nData < 5; ++nData)
			{
				// For example, with Index 12 the slots read are 11%10=1, 10%10=0 and 9. The sums
				// are later divided by 3 with integer division.
				int nIndex = (Index - i) % m_nMax_Array;
				AveragePing.ping[nData] += array_data[nIndex].ping[nData];
			}
		}

		string lblString = string.Format("AveragePing : {0}/{1}/{2}/{3}", AveragePing.ping[0]/m_nAverageCount, AveragePing.ping[1]/m_nAverageCount, AveragePing.ping[2]/m_nAverageCount, AveragePing.ping[3]/m_nAverageCount);
		// The average is only written to the log at error level and is not shown on any label.
		Debug.LogError(lblString);
	}

	// 호출할 때 마다 배열들을 채우자
    public void Set_Ping_Stack()
	{
		// The slot wraps at 10, so the eleventh call overwrites slot 0. Index itself only grows.
		int nIndx = Index % m_nMax_Array;
		array_data[nIndx].ping = RecentPing.ping;
		Index++;
	}

	public void Set_EndStatusCheck( string msg )
	{
		// Nothing shown resets this flag, so once set, the ping label stays on msg.
		IsEndStatusCheck = true;
		m_strMsg = msg;
	}
}

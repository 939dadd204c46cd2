/*
 * Runs a recorded PvP battle as a client-side replay and tears it down again on exit.
 * OnPrepareSceneChange opens a loading dialog built from the record that set_plunder_result_info
 * stored. OnEnter then queues download, scene load, BGM, memory cleaning and start-up as tasks.
 * DownloadReplay must run before LoadScene and LoadComplete because it creates the simulator and
 * battleRoom that both of them use. Each frame the simulator is advanced until it or the battle
 * room reports the end. Playback speed is the global Time.timeScale, so it also affects every
 * other scaled timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using PROTOCOL;
using NavMeshPlus.Plugin;
using System.IO;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using UnityEngine;
using PROTOCOL.COMMON;
using Simulator;
using System.Text;

public class PVP_SimReplayStage : AStage
{
	/// <summary>
	/// Empty means play the local "replay.json" instead of downloading.
	/// </summary>
	private string replayURL = string.Empty;
	private Simulator.Simulator simulator;
#region battleRoom
	private SimBattleRoom battleRoom;
#endregion battleRoom
	/// <summary>
	/// Set after a successful load. A second DownloadReplay with the same non-empty URL then skips
	/// the download and reuses rdata.
	/// </summary>
	private bool isReplayLoaded;
	/// <summary>
	/// Accumulates scaled delta time, so it grows faster when the replay speed is above 1.
	/// </summary>
	private float elapsed;
	private ReplayData rdata = new ReplayData();
	/// <summary>
	/// Must be set through set_plunder_result_info before the stage change, because
	/// OpenLoadingPanel reads its users and map kind.
	/// </summary>
	private PVP_BATTLE_RECORD_INFO plunder_result_info;

	/// <summary>
	/// Latches the end of the replay so the end handling runs once and the simulator stops being
	/// stepped.
	/// </summary>
	private bool isEndGameProcessed;

	public PVP_SimReplayStage()
	{
		this.replayURL = string.Empty;
		this.isReplayLoaded = false;
	}
	
	public PVP_SimReplayStage(string replayURL)
	{
		this.replayURL = replayURL;
		this.isReplayLoaded = false;
	}

	public override Scene.Type SceneType()
	{
		return Scene.Type.REPLAY;
	}

	public override void OnPrepareSceneChange()
	{
		this.elapsed = 0;
		this.isEndGameProcessed=false;
			UIFormManager.Instance.CloseUIFormAll();
			this.OpenLoadingPanel();
			NrTSingleton<TerritoryMap>.Instance.Initialize();
			TObjectManager.Clear();
	}
	
	public override void OnEnter()
	{
		NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_RTS;
		StartTaskSerial(LoadUI());
		StartTaskSerial(DownloadReplay());
		StartTaskSerial(LoadScene());
		StartTaskSerial(PlayBGM());
		StartTaskSerial(CommonStageProc.MemoryCleaning());
		StartTaskSerial(LoadComplete());
		Time.timeScale = 1;
		UnityEngine.Input.multiTouchEnabled = true;
		NDebug.Log("multiTouchEnabled : {0}", UnityEngine.Input.multiTouchEnabled);
		NDebug.Log("OnEnter ReplayStage");
	}
	
	public override void OnExit()
	{

		if (simulator != null)
		{
			// Closes the hash log before the simulator and views are reset below.
			simulator.FrameHashLogger.Finish();
		}
		// Restores normal speed, since the replay may have left Time.timeScale changed.
		Time.timeScale = 1;
		NDebug.Log("OnExit ReplayStage");

		AC.Instance.ClearAll();
		
		InstantObjectManager.RemoveAll();
		NrTSingleton<BulletViewManager>.Instance.RemoveAllActiveBullet();
		BattleRoomViewer.Release();
		NavGridMain.GetService().ClearNavAgent();
		TObjectManager.Clear_AllObject();
		if (this.simulator != null)
		{
			this.simulator.ResetSimulator();
		}
		NrTSingleton<TerritoryMap>.Instance.GridCellClear();
		// Clears the shared static room reference that DownloadReplay set.
		SimBattleStage.battleRoom = null;
		BattleRoomViewer.IsRTS = false;
		NrTSingleton<CUser>.Instance.ReplayMode = CUser.eReplayMode.RM_NONE;
		TeamManager.Instance.Release();
	}

	protected override void OnUpdateAfterStagePrework()
	{
		elapsed += Time.deltaTime;
		TObjectManager.UpdateObjects();
		
		if (this.isEndGameProcessed == false)
		{
			// The end is detected before stepping, so on the frame it is found Update is not
			// called again.
			if (simulator.isEndSim==true || battleRoom.IsEndGame)
			{
				this.isEndGameProcessed=true;
				simulator.FrameHashLogger.Finish();
				NDebug.Log("Replay End");
				// Resets speed to 1 so the end dialog does not run at replay speed.
				set_replay_speed(1);

				PVP_ObserveMainDlg obj = UIFormManager.Instance.FindUIForm<PVP_ObserveMainDlg>("pvp_specmode2");
				if (obj != null)
				{
					obj.OnReplay_End();
				}
			}
		}

		if (this.isEndGameProcessed == false)
		{
			simulator.Update(Time.deltaTime);
		}

		GlobalFunc.UpdateFps();
	}
	
	private void OnClickPVPStage(string strData)
	{
		GS_MOVE_SCENE_POS_NFY dataMoveRqst = new GS_MOVE_SCENE_POS_NFY();
		dataMoveRqst.ScenePos = (byte)eCHANNEL_KIND.CK_PVP;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, dataMoveRqst);
		
		// Any load failure leads here: the server is told of the move to the PvP channel and the
		// PvP stage is reserved.
		StageSystem.ReserveMoveStage(new PvPStage());
	}

	private IEnumerator DownloadReplay()
	{
		
		string error = string.Empty;
		string json = string.Empty;

		// With no URL, the replay is read locally. In that case json stays empty for the optional
		// log write below.
		if(string.IsNullOrEmpty(replayURL))
		{
			error = Simulator.Simulator.LoadReplay(false, "replay.json", ref rdata);
		}
		else if (!this.isReplayLoaded)
		{
			WWW www = null;
			// A bad URL can throw from the constructor, so the download is abandoned and the
			// player is sent back to PvP.
			try
			{
				www = new WWW(replayURL);
			}
			catch (System.Exception ex)
			{
				NDebug.LogWarning("Not found URL : {0}", ex.Message);
				OnClickPVPStage(string.Empty);
				yield break;
			}

			Debug.Log(replayURL);

			while (!www.isDone)
			{
				yield return null;
			}

			if (string.IsNullOrEmpty(www.error))
			{
				try
				{
					// The download is a zip. Its unpacked stream is rewound and read whole as JSON
					// text.
					MemoryStream memoryReplayZip = GlobalFunc.UnZipToStream(www.bytes);
					using (memoryReplayZip)
					{
						StringBuilder warn = new StringBuilder();
						if (memoryReplayZip == null)
						{
							error = "Fail! Replay Unzip";
						}
						else
						{
							memoryReplayZip.Position = 0;
							using (StreamReader sr = new StreamReader(memoryReplayZip))
							{
								json = sr.ReadToEnd();
							}
						}

						rdata = Simulator.Simulator.DeserializeReply(false, json, warn);
						// Any deserialisation warning is treated as a failure.
						if (warn.Length > 0)
						{
							error = warn.ToString();
						}
					}
				}
				catch (Exception e)
				{
					error = e.ToString();
				}
			}
			else
			{
				error = www.error;
			}
		}

		if(!string.IsNullOrEmpty(error))
		{
			NDebug.LogError("Fail. {0}", error);
			OnClickPVPStage(string.Empty);
			yield break;
		}

		yield return null;

		this.isReplayLoaded = true;

		Debug.Log(string.Format("Replay Donwload Complete {0}",replayURL));
		// The simulator is built only after the data loaded, in client replay mode, with the
		// viewer creators as callbacks for units and battle views.
		simulator = new Simulator.Simulator(isServer: false, isReplayMode: true);
		simulator.SetInteropCallback(BattleUnitViewer.Creator, BattleViewer.Creator, null, null);
		simulator.InitBattleRoomWithReplayData (rdata);
	   
		if(simulator.FrameHashLogger.active)
		{
			File.WriteAllText( string.Format("{0}/replay_s.json",Application.persistentDataPath),json, Encoding.UTF8);
		}
		
		battleRoom = this.simulator.battleRoom;
		// Published statically so other code can reach the replay room, then cleared in OnExit.
		SimBattleStage.battleRoom = battleRoom;
		 
		// Drops any earlier viewer before creating one in RTS mode for this room.
		BattleRoomViewer.Release();
		BattleRoomViewer.IsRTS = true;
		BattleRoomViewer.Create();
		BattleRoomViewer.Instance.SetBattleRoom (battleRoom);
				
		if(FOWSystem.instance != null)
		{
			FOWSystem.instance.activateFog = true;
		}
	}

	private IEnumerator LoadScene()
	{
		yield return null;
		Scene.ChangeSceneType(SceneType());

		// The scene name comes from the ground-info table for the map id.
		NrGroundInfo spawning_info = NrTSingleton<TableGroundInfo>.Instance.Get(battleRoom.MapUnique);

		string territoryname = string.Empty;
		if(spawning_info != null)
		{
			territoryname = spawning_info.SCENE_NAME;
		}

		NDebug.Log("MapUniq = "+battleRoom.MapUnique);
		// Map ids of 10000 and above override the table with a monster scene, for example 10000
		// gives "monster1" and 10005 gives "monster6".
		if( battleRoom.MapUnique >= 10000 )
		{
			territoryname = string.Format("monster{0}", battleRoom.MapUnique - 9999);
		}
		TsLoaderManager.Instance.Load_Scene(territoryname);

		// Waits until the loader clears its async flag before looking up scene objects.
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			NDebug.Log("LoadingLevel");
			yield return null;
		}

		GameObject _pathFinderGO = GameObject.Find("@NavGridPathFind");
		if (_pathFinderGO != null)
		{
			NavGridPathFinder _pathFinder = _pathFinderGO.GetComponent<NavGridPathFinder>();
			// Turns off the over-wall detour on the loaded scene's path grid.
			_pathFinder.gridCells.useOverWallDetour = false;
			
		}

		RoadPointSystem.RoadPointMain roadPointMain = new  RoadPointSystem.RoadPointMain();
		roadPointMain.InitRoadPointClient();
		
		// A blank scene has no nav grid: the map is read from its tile file, as the battle stage does.
		if (_pathFinderGO != null)
			battleRoom.LoadMap(NavGridMain.GetService(),roadPointMain);
		else
			battleRoom.LoadMap4Server(battleRoom.MapUnique);

		// Replay inputs are applied only after the map is loaded into the battle room.
		this.simulator.InitReplayData(this.rdata);

		// Turns off the castle wall colliders of the loaded territory.
		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff( territoryname );

		yield return null;

		NDebug.Log("Scene Load Complete");
	}

	private IEnumerator LoadUI()
	{
		yield return null;
	}
		
	private IEnumerator InitializeUI()
	{
        yield return null;
        GlobalFunc.InitFpsUI();
		
		NDebug.Log("InitializeUI");
	}

	private IEnumerator LoadComplete()
	{
		yield return null;
		
		TeamManager.Instance.Initialize();

		// Starts at normal speed, then begins playback.
		set_replay_speed(1);
		this.simulator.StartClientReplay ();

		BattleRoomViewer.Instance.ShowGoldBox();

		UIFormManager.Instance.CloseUIForm<ReplayFirstDlg>(string.Empty);

		PVP_ObserveMainDlg	OberveMainDlg = UIFormManager.Instance.OpenUIForm<PVP_ObserveMainDlg>("pvp_specmode2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (OberveMainDlg != null)
		{
			// Passes this stage so the observer dialog can drive set_replay_speed and
			// get_replay_speed.
			OberveMainDlg.OnReplay_Start (this);
		}
								
		// The loading dialog opened in OnPrepareSceneChange is closed only now, once everything is
		// ready.
		PVP_LoadingDlg dlg = UIFormManager.Instance.FindUIForm<PVP_LoadingDlg>("PVP_Loading2");
		if(dlg != null) {
			dlg.Close();
		}
					
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER, false);
		NDebug.Log("LoadComplete()");
	}

	private IEnumerator PlayBGM()
	{
		yield return null;

		string[] bgm = {"sound/bgm/gg-06-battle-06-perconly-20131217"};
		int rand = UnityEngine.Random.Range (0, bgm.Length);
		AudioManager.Instance.PlayBGMSet("pvp_battle", false);
		AudioManager.Instance.PlayAMB(SceneType());
	}

	public void OpenLoadingPanel()
	{
		UIFormManager.Inst.CloseUIFormAll();
		RankingBattleAdviceManager.Instance.SetWantAdvice(false);
		// Builds one loading entry per user in the record, copying id, general kind, name and
		// team.
		PVP_USER_INFO[] _user_battle_info = new PVP_USER_INFO[plunder_result_info.UserInfo.Length];
		
		for (int i = 0; i < plunder_result_info.UserInfo.Length; ++i)
		{
			_user_battle_info[i] = new PVP_USER_INFO();

			_user_battle_info[i].UID = plunder_result_info.UserInfo[i].UserID;
			_user_battle_info[i].Kind = plunder_result_info.UserInfo[i].SelectGeneralKind;
			// Any negative id other than -1 is shown as "NPC". Note that this overwrites the name
			// in the stored record itself.
			if (_user_battle_info[i].UID != -1 && _user_battle_info[i].UID < 0)
			{
				string name = "NPC";
				plunder_result_info.UserInfo[i].NickName = name.ToCharArray();
			}
			_user_battle_info[i].NickName = plunder_result_info.UserInfo[i].NickName;
			_user_battle_info[i].Team = (byte)plunder_result_info.UserInfo[i].TeamID;
	
		}
		PVP_LoadingDlgOpen(plunder_result_info.GroundMapKind, _user_battle_info);

		TObjectManager.Clear_AllObject();
		NrTSingleton<PortraitManager>.Instance.ClearAll();
	}

	void PVP_LoadingDlgOpen(int groundMapKind_, PVP_USER_INFO[] userinfos_ )
	{
		
		PVP_LoadingDlg dlg = UIFormManager.Instance.GetUIForm<PVP_LoadingDlg>("PVP_Loading2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(dlg != null) {
			dlg.Open();
			dlg.ShowLoadingSpin(true);
			dlg.InitLoadingData(groundMapKind_, userinfos_, true);
		}
	}

	/// <summary>
	/// Sets the global time scale, for example 2 plays the replay twice as fast.
	/// </summary>
	public void set_replay_speed(float speed)
	{
		Time.timeScale = speed;
	}
	public float get_replay_speed()
	{
		return Time.timeScale;
	}
	public void set_plunder_result_info(PVP_BATTLE_RECORD_INFO _plunder_result_info)
	{
		this.plunder_result_info = _plunder_result_info;
	}

	public PVP_BATTLE_RECORD_INFO get_plunder_result_info()
	{
		return this.plunder_result_info;
	}
}

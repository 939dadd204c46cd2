/*
 * Drives the defense-battle stage. Before the scene changes it closes every UI form and resets
 * BattleRoom and the object manager. On entry it queues coroutine steps that load the scene and
 * main UI, start music, reserve offense units, build defense buildings, set up the UI, clean
 * memory and finish loading. Each frame after stage prework it updates the objects and then the
 * battle, resource, quest, guide and result managers. On exit it drops the frame limit applied
 * while loading.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;
using System;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

public class BattleDefenseStage : Teldetec.Framework.Stage.AStage
{
	public BattleDefenseStage ()
	{
	}

	public override Scene.Type SceneType ()
	{
		return Scene.Type.BATTLE_DEFENSE;
	}

	public override void OnPrepareSceneChange ()
	{
		UIFormManager.Instance.CloseUIFormAll ();
		NrTSingleton<BattleRoom>.Instance.Initialize ();
		TObjectManager.PrepareBattleDefenseStage ();
	}

	public override void OnEnter ()
	{
		// Steps are queued in this order. ReserveOffenseUnit holds until BattleRoom is ready
		// before reserving, and LoadComplete, which applies the frame limit, comes after
		// MemoryCleaning.
		StartTaskSerial (LoadScene ());
		StartTaskSerial (LoadUI ());
		StartTaskSerial (PlayBGM ());
		StartTaskSerial (ReserveOffenseUnit ());
		StartTaskSerial (CreateDefenseBuildingObject ());
		StartTaskSerial (InitializeUI());
		StartTaskSerial (CommonStageProc.MemoryCleaning ());
		StartTaskSerial (LoadComplete ());
		StartTaskSerial (StartBattle ());
		NDebug.Log ("OnEnter BattleDefenseStage");
	}
	
	public override void OnExit ()
	{
		NDebug.Log ("OnExit BattleDefenseStage");
		// Counterpart of the LimitFrame call made in LoadComplete.
		FrameLimitManager.Instance.TakeOffFrame ();
		AC.Instance.ClearAll ();
	}

	protected override void OnUpdateAfterStagePrework ()
	{
		TObjectManager.UpdateObjects ();
		NrTSingleton<BattleRoom>.Instance.Update ();
		NrTSingleton<CountingNumeric>.Instance.Update ();
		NrTSingleton<CResourceGathering>.Instance.Update ();
		NrTSingleton<ResourceUIManager>.Instance.Update ();
		NrTSingleton<QuestManager>.Instance.Update ();
        NrTSingleton<NpcGuide>.Instance.Update();
		NrTSingleton<BattleResultDlgManager>.Instance.Update();
	}

	private IEnumerator LoadScene ()
	{
		// Each step first yields null, so its work starts on a later frame than the one that
		// queued it.
		yield return null;
		Scene.ChangeSceneType (SceneType ());
	}

	private IEnumerator LoadUI ()
	{
		yield return null;
		
		// OpenUIForm can return null, so the show type is set only when the dialog was created.
		MainDlg dlg = UIFormManager.Instance.OpenUIForm<MainDlg>("yMainUI_New6", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if(null != dlg)
		{
			dlg.SetShowType(MainDlg.eShowType.DEFENSE_BATTLE);
		}
	}

	private IEnumerator InitializeUI ()
	{
		yield return null;
		NrTSingleton<BattleRoom>.Instance.InitializeUI ();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI ();
		NDebug.Log ("InitializeUI");
	}
	
	private IEnumerator ReserveOffenseUnit ()
	{
		yield return null;
		// Polls once per frame until BattleRoom reports it can create objects. There is no
		// timeout, so this step stalls for as long as that flag stays false.
		while (true) {
			if (NrTSingleton<BattleRoom>.Instance.IsReadyCreateObject) {
				break;
			}
			yield return null;
		}
		List<ReserveUnitInfo> reserveunitinfo = new List<ReserveUnitInfo> ();
		// Outside the tutorial, two fixed entries are reserved: kinds 1004 and 1005, each with 1
		// and 5 as the other two arguments. In the tutorial, the kinds and the third argument come
		// from TutorialInfo instead.
		if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial ()) {
			reserveunitinfo.Add (new ReserveUnitInfo (1004, 1, 5, null));
			reserveunitinfo.Add (new ReserveUnitInfo (1005, 1, 5, null));
		} else {
			int OffenseUnitKind1 	= NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitKind1;
			int OffenseUnitNum1 	= NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitNum1;
			
			int OffenseUnitKind2 	= NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitKind2;
			int OffenseUnitNum2 	= NrTSingleton<QuestManager>.Instance.TutorialInfo.OffenseUnitNum2;
			
			reserveunitinfo.Add (new ReserveUnitInfo (OffenseUnitKind1, 1, OffenseUnitNum1, null));
			reserveunitinfo.Add (new ReserveUnitInfo (OffenseUnitKind2, 1, OffenseUnitNum2, null));
		}
		
		// Both entries go to the offense side in a single ReserveUnit call.
		NrTSingleton<BattleRoom>.Instance.ReserveUnit (BattleRoom.eAlly.Offense, reserveunitinfo);
	}
	
	private IEnumerator CreateDefenseBuildingObject ()
	{
		yield return null;
		NrTSingleton<BattleRoom>.Instance.CreateDefenseBuildingObject ();
		NrTSingleton<BattleRoom>.Instance.InitLootResource ();
	}

	private IEnumerator StartBattle ()
	{
		yield return null;
		NDebug.Log ("StartBattle");
	}

	private IEnumerator LoadComplete ()
	{
		yield return null;
		NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial (string.Empty);
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		FrameLimitManager.Instance.LimitFrame ();
	}
	
	private IEnumerator PlayBGM ()
	{
		yield return null;
		
		string[] bgm_siege = new string[]{
			"sound/bgm/01_battle_01",
			"sound/bgm/02_battle_02",
			"sound/bgm/03_battle_03",
			"sound/bgm/04_battle_04",
			"sound/bgm/05_battle_05",
			"sound/bgm/06_battle_06",
			"sound/bgm/07_battle_07",
			"sound/bgm/08_battle_08",
			"sound/bgm/09_battle_09",
			"sound/bgm/10_battle_10"
		};
		
		int rand = UnityEngine.Random.Range(0, bgm_siege.Length);
		AudioManager.Instance.PlayBGMSet("siege_battle", false);
		AudioManager.Instance.PlayAMB(SceneType ());
	}

	private IEnumerator LoadTestBattle ()
	{
		yield return null;
	}
}

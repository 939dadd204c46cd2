/*
 * Sets up and tears down the stage used for editing a quest territory. OnPrepareSceneChange closes
 * every UI form, shows the loading panel and resets the territory map and object manager. OnEnter
 * then hands seven coroutines to StartTaskSerial in a fixed order: scene, music, UI, buildings, UI
 * state, memory cleanup and completion. Both LoadScene and LoadAllObject poll
 * CQuestTerritoryEdit.AllDataReceived once per frame before using its data. InitializeUI switches
 * the edit and quest-edit flags on, and OnExit switches them back off.
 */
using Teldetec.Framework.Stage;
using System;
using System.Collections;
using UnityEngine;

public class QuestTerritoryEditStage : AStage
{
	public override Scene.Type SceneType()
	{
		return Scene.Type.SpecialTerritoryEditScene;
	}

	public override void OnPrepareSceneChange()
	{
		// Clears the previous scene's forms and objects before the new scene loads, so none of
		// them carry over.
		UIFormManager.Instance.CloseUIFormAll();
		GlobalFunc.OpenLoadingPanel(false);
		NrTSingleton<TerritoryMap>.Instance.Initialize();
		TObjectManager.Clear();
		NDebug.Log("QuestTerritoryEditStage.OnPrepareSceneChange()");
	}

	public override void OnEnter()
	{
		base.StartTaskSerial(this.LoadScene());
		base.StartTaskSerial(this.PlayBGM());
		base.StartTaskSerial(this.LoadUI());
		base.StartTaskSerial(this.LoadAllObject());
		base.StartTaskSerial(this.InitializeUI());
		base.StartTaskSerial(CommonStageProc.MemoryCleaning());
		base.StartTaskSerial(this.LoadComplete());
	}

	public override void OnExit()
	{
		NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode = false;
		NrTSingleton<TerritoryMap>.Instance.IsQuestEditMode = false;
	}

	protected override void OnUpdateAfterStagePrework()
	{
		TObjectManager.UpdateObjects();
		NrTSingleton<NpcGuide>.Instance.Update();
	}

	/// <summary>
	/// Waits for the edit data, resolves the scene name from the map id, loads that scene and then
	/// applies map data that needs the loaded scene.
	/// </summary>
	private IEnumerator LoadScene()
	{
		yield return null;
		Scene.ChangeSceneType(this.SceneType());
		// Polls every frame with no timeout, so the scene never loads if the edit data never
		// arrives.
		while (true)
		{
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.AllDataReceived)
			{
				break;
			}
			yield return null;
		}
		NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq());
		// Stays empty when the ground table has no entry for the map id and the id is below 10000.
		string territoryName = string.Empty;
		if (info != null)
		{
			territoryName = string.Format(info.SCENE_NAME, new object[0]);
		}
		// Ids of 10000 and up replace any table name with a numbered monster scene, for example
		// 10000 gives "monster1" and 10005 gives "monster6".
		if (NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq() >= 10000)
		{
			territoryName = string.Format("monster{0}", NrTSingleton<CQuestTerritoryEdit>.Instance.GetMapUniq() - 9999);
		}
		TsLoaderManager.Instance.Load_Scene(territoryName);
		// Yields every frame while the asynchronous scene load is still running.
		while (TsLoaderManager.Instance.SceneAsyncStart)
		{
			NDebug.Log("LoadingLevel");
			yield return null;
		}
		// Reads the cell attributes and turns off the castle wall colliders only after the load,
		// under the same name used to load the scene.
		NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryName);
		NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryName);
		// The fog of war is turned off only if a fog system exists in the scene.
		if (FOWSystem.instance != null)
		{
			FOWSystem.instance.activateFog = false;
		}
		yield break;
	}

	private IEnumerator LoadUI()
	{
		yield return null;
		// The panel may be null, and then no child state is changed.
		EditModeDlg EditMode = UIFormManager.Instance.OpenUIForm<EditModeDlg>("EditMode_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
		UIPanel panel = EditMode.GetPanel();
		if (null != panel)
		{
			Transform trans = null;
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingColorConfirm");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingLevelConfirm");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingList");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_AllMove");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_Exit");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			// This is the only control hidden here; every other child found is shown.
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_OneMove");
			if (null != trans)
			{
				trans.gameObject.SetActive(false);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Button_Save");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Checkbox_SelectMove");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Label");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "Sprite_MainBG");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingHpLevelConfirm");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
			// This child is looked up under the dialog's Trans_Quest transform rather than under
			// the panel.
			trans = NkUtil.GetChild(EditMode.Trans_Quest.gameObject.transform, "Checkbox_SelectStatus");
			if (null != trans)
			{
				trans.gameObject.SetActive(true);
			}
		}
		yield break;
	}

	private IEnumerator InitializeUI()
	{
		yield return null;
		NrTSingleton<CTerritory>.Instance.UpdateUI();
		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		NrTSingleton<QuestManager>.Instance.TutorialInfo.RestoreUIState();
		// Saves the selected quest before clearing it, so the previous choice is still available.
		NrTSingleton<QuestManager>.Instance.PrevSelectedQuest = NrTSingleton<QuestManager>.Instance.SelectedQuest;
		NrTSingleton<QuestManager>.Instance.SelectedQuest = string.Empty;
		NrTSingleton<QuestManager>.Instance.TutorialInfo.QuestStep = 0;
		NrTSingleton<CQuestTrigger>.Instance.Init();
		NrTSingleton<QuestManager>.Instance.TutorialInfo.HideFinger();
		NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnablePickBuilding = true;
		NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnablePickGround = true;
		NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnitDBUpdate = true;
		NrTSingleton<QuestManager>.Instance.TutorialInfo.IsShowDropPos = false;
		NrTSingleton<CQuestTerritoryEdit>.Instance.InitEditMode();
		// These two flags stay set until OnExit clears them.
		NrTSingleton<CQuestTerritoryEdit>.Instance.IsEditMode = true;
		NrTSingleton<TerritoryMap>.Instance.IsQuestEditMode = true;
		yield break;
	}

	private IEnumerator LoadAllObject()
	{
		yield return null;
		while (true)
		{
			if (NrTSingleton<CQuestTerritoryEdit>.Instance.AllDataReceived)
			{
				break;
			}
			yield return null;
		}
		// Builds the building objects only after all edit data has been received.
		NrTSingleton<CQuestTerritoryEdit>.Instance.CreateAllBuildingObject();
		yield break;
	}

	private IEnumerator PlayBGM()
	{
		yield return null;
		NDebug.Log("PlayBGM");
		yield break;
	}

	private IEnumerator LoadComplete()
	{
		yield return null;
		GlobalFunc.DeleteLoadingPanel();
		// Passes the user's master level so the GM button can depend on it.
		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
		yield break;
	}
}

/*
 * Runs the territory edit stage: it loads the player's territory scene and cell attributes, opens
 * the edit dialog with a fixed set of controls, turns on the edit mode, creates the buildings once
 * territory data has arrived and registers the moats. OnEnter queues the loading coroutines in
 * order. LoadAllObject waits on CTerritory's data flag before creating buildings, and LoadComplete
 * then reads the resulting building list. OnExit turns off the edit and extend flags set during
 * entry and releases the moat manager.
 */
using Teldetec.Framework.Stage;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerritoryEditStage : AStage
{
    public TerritoryEditStage()
    { }

    //--------------------
    public override Scene.Type SceneType()
    {
        return Scene.Type.TERRITORY_EDIT;
    }

    //--------------------
    public override void OnPrepareSceneChange()
    {
        UIFormManager.Instance.CloseUIFormAll();

        // 로딩 화면 표시
        GlobalFunc.OpenLoadingPanel(false);

        // 지형맵 객체 정리
        NrTSingleton<TerritoryMap>.Instance.Initialize();

        // 기타 다양한 객체 정리
        TObjectManager.Clear();

        NDebug.Log("TerritoryEditStage.OnPrepareSceneChange()");
    }

    //--------------------
    public override void OnEnter()
    {
        StartTaskSerial(LoadScene());
        StartTaskSerial(PlayBGM());
        StartTaskSerial(LoadUI());
        StartTaskSerial(InitializeUI());
        StartTaskSerial(LoadAllObject());
        StartTaskSerial(CommonStageProc.MemoryCleaning());
        StartTaskSerial(LoadComplete());
    }

    //--------------------
    public override void OnExit()
    {
        // Both flags are cleared so that stages entered later don't inherit edit or extend
        // behaviour. InitializeUI is what sets IsEditMode on entry.
        NrTSingleton<CTerritoryEdit>.Instance.IsExtendMode = false;
        NrTSingleton<CTerritoryEdit>.Instance.IsEditMode = false;

        // Auto Clear
        AC.Instance.ClearAll();

        MonoBehaviourSingleTon<TMoatManager>.Instance.Release();
    }

    //--------------------
    protected override void OnUpdateAfterStagePrework()
    {
        TObjectManager.UpdateObjects();

        // 튜토리얼 가이드 관리자
        NrTSingleton<NpcGuide>.Instance.Update();
    }

    //--------------------
    private IEnumerator LoadScene()
    {
        yield return null;
        Scene.ChangeSceneType(SceneType());

        // The map unique comes from CTerritory, so territory state must be set before this stage
        // is entered.
        NrGroundInfo info = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
        // When there is no table entry, the scene load stops here and the remaining stage tasks
        // continue.
        if (info == null)
        {
            yield break;
        }

        var territoryName = string.Format(info.SCENE_NAME);

        TsLoaderManager.Instance.Load_Scene(territoryName);
        while (TsLoaderManager.Instance.SceneAsyncStart)
        {
            NDebug.Log("LoadingLevel");
            yield return null;
        }
        // Cell attributes are read by scene name after the load loop finishes, followed by turning
        // off the castle wall colliders for that scene.
        NrTSingleton<TerritoryMap>.Instance.LoadCellAtb(territoryName);
        NrTSingleton<CTerritory>.Instance.CastleWallColliderOff(territoryName);
        yield return null;

        // 전장 시야 FoW - Edit Mode is off
        if (FOWSystem.instance != null)
        {
            // Fog is always off in edit mode, whatever the map type.
            FOWSystem.instance.activateFog = false;
        }
    }

    //--------------------
    private IEnumerator LoadUI()
    {
        yield return null;

        // Each control is looked up by child name, and a missing child is skipped. The confirm
        // panels, the one-move button and the status checkbox are hidden, while the list,
        // move-all, exit, save, select-move checkbox, label and background are shown.
        EditModeDlg EditMode = UIFormManager.Instance.OpenUIForm<EditModeDlg>("EditMode_New3");
        UIPanel panel = EditMode.GetPanel();
        if (null != panel)
        {
            Transform trans = null;

            trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingColorConfirm");
            if (null != trans)
            {
                trans.gameObject.SetActive(false);
            }

            trans = NkUtil.GetChild(panel.gameObject.transform, "BuildingLevelConfirm");
            if (null != trans)
            {
                trans.gameObject.SetActive(false);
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
                trans.gameObject.SetActive(false);
            }

            trans = NkUtil.GetChild(panel.gameObject.transform, "Checkbox_SelectStatus");
            if (null != trans)
            {
                trans.gameObject.SetActive(false);
            }            
        }
        
    }

    //--------------------
    private IEnumerator InitializeUI()
    {
        yield return null;

        NrTSingleton<CTerritory>.Instance.UpdateUI();
        NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();

        // 에디터 모드 초기화
        NrTSingleton<CTerritoryEdit>.Instance.InitEditMode();

        // 에디터 진입
        NrTSingleton<CTerritoryEdit>.Instance.IsEditMode = true;
    }

    //--------------------
    private IEnumerator LoadAllObject()
    {
        yield return null;

        // 건물, 영웅생성할 때까지 대기
        while (true)
        {
            // Polls once per frame with no timeout, so the stage stays here until CTerritory
            // reports that all data has arrived.
            if (NrTSingleton<CTerritory>.Instance.AllDataReceived)
                break;
            yield return null;
        }

        // 건물 생성 
        if (true == NrTSingleton<CTerritory>.Instance.GetTerritoryChange())
            NrTSingleton<CTerritory>.Instance.CreateAllBuildingObjectExtend();
        else
            NrTSingleton<CTerritory>.Instance.CreateAllBuildingObject();


        List<CTerritoryBuilding> camps = NrTSingleton<CTerritory>.Instance.GetCampBuildings(false, false, false, false);
        foreach (var camp in camps)
        {
            // Clears the data held by every camp building that this call returns.
            camp.GetCampData().Clear();
        }

    }

    //--------------------
    private IEnumerator PlayBGM()
    {
        yield return null;

        NDebug.Log("PlayBGM");
    }

    //--------------------
    private IEnumerator LoadComplete()
    {
        yield return null;

        // 로딩 화면 끄기
        GlobalFunc.DeleteLoadingPanel();

        // 맵 기호 (GM 버튼) 설정
        GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);

        // 해자 클리어 및 추가
        MonoBehaviourSingleTon<TMoatManager>.Instance.ClearMoatList();

        // Moats are found in CTerritory's building list and registered by their building objects.
        // TMoatManager.Initialize runs only after the whole list has been scanned.
        List<CTerritoryBuilding> BuildingList = NrTSingleton<CTerritory>.Instance.buildingList;
        for (int i = 0; i < BuildingList.Count; i++)
        {
            if (GameDef.IsMoat(BuildingList[i].kind) == false)
                continue;

            MonoBehaviourSingleTon<TMoatManager>.Instance.AddMoatList(BuildingList[i].buildingObj);
        }

        MonoBehaviourSingleTon<TMoatManager>.Instance.Initialize();
    }
}

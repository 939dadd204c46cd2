/*
 * Handles clicks on the build selection screen and the building placement controls: extending to a
 * castle map, placing a temporary building, buying a general, switching tabs, and confirming or
 * continuing a placement. Most handlers read a kind or index from a UIButtonEx's data, check it
 * with CTerritory, and show a System notice on refusal. Two flows take two steps and share state
 * between them. OnClickCastle stores ChangeMapUniq for its confirm callback OnClickExtendYes, and
 * OnClickBuyGeneral opens the notify dialog whose OK button reaches OnClickGeneralBuyOK, which
 * checks again before buying. Parameterless public overloads take the sender from
 * UIButtonEx.current and forward it to the GameObject versions.
 */
using UnityEngine;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using PROTOCOL;
using PROTOCOL.GAME;
using ValtaNix;
using DEFINE;

public class UIEventBuildSelect : MonoBehaviour
{
    void Awake()
    {

    }

    void Start()
    {
		MakeUI();
    }

    void Update()
    {

    }

    void MakeUI()
    {

    }

    /// <summary>
    /// Closes the sender's panel, then asks CTerritory to reselect the building.
    /// </summary>
    void OnClickClose(GameObject sender)
    {
		UITool.ClosePanel(sender);
		
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
    }

    void OnClickCastle(GameObject sender)
    {
        UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
        if (null == uibutton)
            return;

        if (null == uibutton.data)
            return;

        // The data must be an int. The cast to byte keeps only the low eight bits, so an index
        // above 255 wraps: for example, 258 becomes 2.
        byte index = (byte)((int)uibutton.data);

        NrGroundInfo nrGroundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(index);
        if (null != nrGroundInfo)
        {
            // 확장 재료 부족
            if (nrGroundInfo.REQUIRE_RESOURCE_TREE > NrTSingleton<CTerritory>.Instance.GetRice())
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "330"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                return ;
            }

            if (nrGroundInfo.REQUIRE_PALACE_LV > NrTSingleton<CTerritory>.Instance.GetPalaceLevel())
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "344"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                return;
            }

            if (NrTSingleton<CTerritory>.Instance.MapUniq == index)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "345"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
                return;
            }

            // Kept on CTerritory because the confirm callback receives only a string;
            // OnClickExtendYes reads it back from there.
            NrTSingleton<CTerritory>.Instance.ChangeMapUniq = (short)index;
            string Button = ValtaNix.NTextManager.Instance.GetText("System", "346");
            string param = ValtaNix.NTextManager.Instance.GetText("System", "347");
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE4,
                                                        new ButtnEventDelegate(OnClickExtendYes), null,
                                                        Button,
                                                        param,
                                                        null);
        }
        else
        {
            // An index with no ground info row gets its own notice.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "348"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
        }
    }

    /// <summary>
    /// Moves the existing kind 17 buildings onto the kind 17 positions listed for the new map, then
    /// switches the map id and reserves TerritoryExtendStage. Buildings and positions are paired in
    /// list order: with table entries A then B, the first kind 17 building gets A's cell and the
    /// second gets B's.
    /// </summary>
    void OnClickExtendYes(string userdata)
    {
        short mapUniq = NrTSingleton<CTerritory>.Instance.ChangeMapUniq;

        List<NrFirstBuildingInfo> list = NrTSingleton<TableFirstBuildingInfo>.Instance.Get((int)mapUniq);

        List<NrFirstBuildingInfo> towerListInfo = new List<NrFirstBuildingInfo>();

        if (null != list)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i].i32BuildingKind == 17)
                {
                    towerListInfo.Add(list[i]);
                }
            }
        }

        short count = 0;

        foreach (CTerritoryBuilding city in NrTSingleton<CTerritory>.Instance.GetBuildingList())
        {
            if (city.kind == 17)
            {
                city.SetCell(towerListInfo[count].i16PosX, towerListInfo[count].i16PosY);
                ++count;
            }
        }

        NrTSingleton<CTerritory>.Instance.SetMapUniq(mapUniq);
        NDebug.Log(string.Format("SetMapUniq = {0}", mapUniq));
        StageSystem.ReserveMoveStage(new TerritoryExtendStage());
    }

    /// <summary>
    /// Parses the string as a byte castle index and sends the castle extend request. Convert.ToByte
    /// throws on text that is not numeric or is outside 0–255.
    /// </summary>
    void OnClickTerritoryExtend(string UserData)
    {
        GS_CASTLE_EXTEND_REQ send = new GS_CASTLE_EXTEND_REQ();
        send.CASTLEIDX = System.Convert.ToByte(UserData);
        SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CASTLE_EXTEND_REQ, (object)send);			//요청 패킷전송
    }

    /// <summary>
    /// Negative kinds are ignored. CanBuild reports through out flags why a build is refused. The
    /// checks below pick one notice in a fixed order: limit reached, beacon building, then a
    /// positive iOverTowerCount, then a positive iOverBatCount.
    /// </summary>
    void OnClickBuild(GameObject sender)
    {
        UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
        int buildingKind = (int)uibutton.data;

        if (0 > buildingKind) return;

        bool bCanBuyBuilding;               // 건물을 이 맵에 살수 있는가
        bool bMaxAlready;                   // 건설 제한에 걸렸나
        bool bUnusedFlag;
        bool bCanBeaconBuilding;            // 건물이 비콘상의 건물인가
        int iCurrentNum;                    // 지어져 있는 건물의 숫자
        int iOverTowerCount;                // 한계를 초과해서 건설된 대공탑의 숫자
        int iOverBatCount;

        bCanBuyBuilding = NrTSingleton<CTerritory>.Instance.CanBuild(buildingKind,
                                                                    out bMaxAlready,
                                                                    out bUnusedFlag,
                                                                    out bCanBeaconBuilding,
                                                                    out iCurrentNum,
                                                                    out iOverTowerCount,
                                                                    out iOverBatCount);

        if (false == bCanBuyBuilding && true == bMaxAlready)
        {
            // These six kinds share the Interface 1539 notice for the limit; every other kind uses
            // System 349.
            if (buildingKind == 26 ||
                 buildingKind == 42 ||
                 buildingKind == 44 ||
                 buildingKind == 25 ||
                 buildingKind == 43 ||
                 buildingKind == 45)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1539"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }
            else
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "349"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }

            return ;
        }

        if (false == bCanBuyBuilding && true == bCanBeaconBuilding )
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "350"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            return ;
        }

        // Both over-count refusals also play the error sound with the OVERLAP play type.
        if (false == bCanBuyBuilding && 0 < iOverTowerCount )
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "351"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE",
                true, AudioManager.ePlayType.OVERLAP);
            return ;
        }

        if (false == bCanBuyBuilding && 0 < iOverBatCount)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "352"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/UI_SFX_ERROR_MESSAGE",
                true, AudioManager.ePlayType.OVERLAP);
            return ;
        }

        //---튜토리얼 컨디션
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuild)
            {
                PublicMethod.CameraMoveToTerrainPos(NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosX, NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosY);
                NrTSingleton<CTerritory>.Instance.CreateTempBuilding( NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildKind,
                                                                     NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildSubkind,
                                                                     NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosX,
                                                                     NrTSingleton<QuestManager>.Instance.TutorialInfo.BuildPosY);
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
            }
        }
        else
        {
            // Outside a tutorial the temporary building, with subkind 0, goes at the terrain point
            // under the screen centre, with x and z truncated to int.
            Vector3 v3center = MainCameraController.GetTerrainPosFromScreenCenter();
            NrTSingleton<CTerritory>.Instance.CreateTempBuilding( buildingKind, 0, (int)v3center.x, (int)v3center.z);
        }

        // The dialog closes after either branch, including a tutorial step where building is
        // disabled.
        UIFormManager.Instance.CloseUIForm<BuildSelectDlg>();
    }


    /// <summary>
    /// Checks the general and shows the locked notice only when CanBuyGeneral reports bLocked. It
    /// then fills the notify dialog: the title is the System 214 template with generalname replaced
    /// by the unit's Name, and the body is generalexplain. The purchase itself happens in
    /// OnClickGeneralBuyOK.
    /// </summary>
    void OnClickBuyGeneral(GameObject sender)
    {
        UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
        int generalKind = (int)uibutton.data;

        BaseTable.NrUnitInfo nrCharKindInfo
            = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalKind, BaseTable.NrUnitInfoType.KIND);

        if (null == nrCharKindInfo)
            return ;

        bool bCanBuyGeneral, bLocked;

        if (false == NrTSingleton<CTerritory>.Instance.CanBuyGeneral(generalKind, out bLocked, out bCanBuyGeneral))
        {
            if (bLocked)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "353"), GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            }
            return ;
        }

        {
            // 인큐베이터를 제외한 유닛을 생산할수 없는 장소에서도 제한을 받아야 하므로 인큐베이터의 갯수를 받아 옵니다.
            BaseTable.NrUnitInfo nrCharKindInfo2
                = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get((int)BattleDefine.CharOfSpecificKinds.SOLOIST_1_TYPE, BaseTable.NrUnitInfoType.KIND);

            NrTSingleton<CTerritory>.Instance.GetPopulation(nrCharKindInfo2.Code);
            
        }
                                                                                                        

        GeneralBuyNotifyDlg buyDlg = UIFormManager.Instance.GetUIForm<GeneralBuyNotifyDlg>("GeneralBuyNotify_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != buyDlg)
        {
            string buffer = ValtaNix.NTextManager.Instance.GetText("System", "214");

            string strtitle = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strtitle,
                                                            new object[] { buffer,
												                            "generalname", nrCharKindInfo.Name });
            string title = strtitle;

            string description = nrCharKindInfo.generalexplain;

            buyDlg.SetMessage(generalKind, title, description);
            buyDlg.Open();
        }
    }

    /// <summary>
    /// Parses the characters from index 14 to the end of the sender's name as an int; for example,
    /// a 16-character name ending in "25" gives 25. Substring throws if the name is shorter than 14
    /// characters, and int.Parse throws on non-digits.
    /// </summary>
    int GetKindFromSenderName(GameObject sender)
    {
        string kind = sender.name.Substring(14);
        int kindID = int.Parse(kind);
        return kindID;
    }

    /// <summary>
    /// Each tab toggle passes its fixed tab name and the current toggle state to ToggleTab.
    /// </summary>
    public void OnCheck_Army()
    {
        ToggleTab("Army", UIToggle.current.value);
    }

    public void OnCheck_Castle()
    {
        ToggleTab("Castle", UIToggle.current.value);
    }

    public void OnCheck_Defense()
    {
        ToggleTab("Defense", UIToggle.current.value);
    }

    public void OnCheck_Resource()
    {
        ToggleTab("Resource", UIToggle.current.value);
    }

    public void OnCheck_Treasure()
    {
        ToggleTab("Treasure", UIToggle.current.value);
    }

    public void OnCheck_General()
    {
        ToggleTab("General", UIToggle.current.value);
    }

    public void OnCheck_Item()
    {
        ToggleTab("Item", UIToggle.current.value);
    }

    public void OnCheck_Protect()
    {
        ToggleTab("Protect", UIToggle.current.value);
    }

    /// <summary>
    /// Confirms the placement only outside a tutorial or when the tutorial allows it, and only
    /// while the button's Possible sprite is active in the hierarchy. It then releases the selected
    /// object, empties the selection list and resets the build direction to NONE.
    /// </summary>
    void OnClickMakeOK(GameObject sender)
    {
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableMakeOk)
        {
            return;
        }

		UIButtonEx uibutton	= sender.GetComponent<UIButtonEx>();
		if (null == uibutton)
			return ;
		
		UISprite uisprite = UITool.GetControl<UISprite>(uibutton.gameObject, "Possible");
		if (false == uisprite.gameObject.activeInHierarchy)
        {
            return;
        }

        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.ReleaseMine();
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
        NrTSingleton<CTerritory>.Instance.direction_build = GameDef.eDIRECTION.NONE;
    }

    /// <summary>
    /// Throws away the temporary building.
    /// </summary>
    void OnClickMakeCancel(GameObject sender)
    {
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
    }

    /// <summary>
    /// Shared by the four direction buttons. In TERRITORY it confirms the placement as
    /// OnClickMakeOK does, but sets direction_build to the chosen direction instead of NONE. In the
    /// edit scenes it passes the building, its kind and level, and the direction to CTerritoryEdit.
    /// Other scenes do nothing. SelectObj must be a TBuildingObj, or the cast throws.
    /// </summary>
    private void onclickcontinuemake(GameObject sender, GameDef.eDIRECTION _direction)
    {
        TBuildingObj bld = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;

        int kind, level;

        kind = bld.kind;
        level = bld.level;

        if (Scene.CurScene == Scene.Type.TERRITORY)
        {
            bld.ReleaseMine();
            NrTSingleton<TSelectBuildingManager>.Instance.SelectObjList.Clear();
            NrTSingleton<CTerritory>.Instance.direction_build = _direction;
        }
        else if (Scene.CurScene == Scene.Type.TERRITORY_EDIT || Scene.Type.TERRITORY_DEDE == Scene.CurScene)
        {
            NrTSingleton<CTerritoryEdit>.Instance.ClickBarricadeContinueButton(bld, kind, level, _direction);
        }
    }

    /// <summary>
    /// Each wrapper logs its name and passes its fixed direction.
    /// </summary>
    void OnClickContinueMake_NE(GameObject sender)
    {
        NDebug.Log("OnClickContinueMake_NE");
        onclickcontinuemake(sender, GameDef.eDIRECTION.NE);
    }

    void OnClickContinueMake_SE(GameObject sender)
    {
        NDebug.Log("OnClickContinueMake_SE");
        onclickcontinuemake(sender, GameDef.eDIRECTION.SE);
    }

    void OnClickContinueMake_SW(GameObject sender)
    {

        NDebug.Log("OnClickContinueMake_SW");
        onclickcontinuemake(sender, GameDef.eDIRECTION.SW);
    }

    void OnClickContinueMake_NW(GameObject sender)
    {
        NDebug.Log("OnClickContinueMake_NW");
        onclickcontinuemake(sender, GameDef.eDIRECTION.NW);
    }

    /// <summary>
    /// Parameterless entry point for UI event binding; takes the sender from UIButtonEx.current.
    /// </summary>
    public void OnClickGeneralBuyOK()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickGeneralBuyOK(sender);
    }

    /// <summary>
    /// The panel closes before any check, so it closes even when the purchase is refused.
    /// CanBuyGeneral is called again, with the extra true argument, right before tryToBuyGeneral.
    /// </summary>
    void OnClickGeneralBuyOK(GameObject sender)
    {
        UITool.ClosePanel(sender);

        UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
        int generalKind = (int)uibutton.data;

        BaseTable.NrUnitInfo nrCharKindInfo
            = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalKind, BaseTable.NrUnitInfoType.KIND);

        if (null == nrCharKindInfo)
            return;

        bool bCanBuyGeneral, bLocked;

        if (false == NrTSingleton<CTerritory>.Instance.CanBuyGeneral(generalKind, out bLocked, out bCanBuyGeneral, true))
            return ;

        NrTSingleton<TerritoryWorker>.Instance.tryToBuyGeneral(generalKind);
    }
    
    /// <summary>
    /// Looks up the BuildSelect dialog on each call and does nothing if it is not loaded.
    /// </summary>
    public static void ToggleTab(string name, bool bchecked)
    {
        BuildSelectDlg uiForm = UIFormManager.Instance.GetUIForm<BuildSelectDlg>("BuildSelect_New4", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null != uiForm)
        {
            uiForm.ToggleTab(name, bchecked);
        }
    }

    /// <summary>
    /// Parameterless overload for UI binding; forwards UIButtonEx.current's object to the sender
    /// version.
    /// </summary>
    public void OnClickBuild()
    {
        GameObject sender = UIButtonEx.current.gameObject;

        OnClickBuild(sender);
    }

    /// <summary>
    /// Same forwarding as above, for the castle button.
    /// </summary>
    public void OnClickCastle()
    {
        GameObject sender = UIButtonEx.current.gameObject;

        OnClickCastle(sender);
    }
}

/*
 * Builds and refreshes the bottom-left command panel of the PvP attack screen from the battle
 * tables and the player's simulator state. With nothing selected, UpdateReservedBuildCountUI fills
 * the default grid with one row per placeable building. When the selected building changes,
 * Update_MakeUnitUI clears the building grid, has SetMakeBtn_Data assign unit and tech kinds to
 * its rows, styles each row through SetTechButton or SetUnitButton, and lays out the production
 * queue with UpdateCancelUnitButton. A row is greyed by filling its "FilledSprite
 * (GaugeBlackBack)" to 1 and made inert by clearing its OnRelease message's function name. The
 * other methods update the selected building's name, HP, remaining production time and top-right
 * effects.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;
using Simulator;

public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Rebuilds the default grid of buildings the player can place. Each row gets its cost, its
    /// level-1 body icon, click bindings and a grey-out state. The grey-out depends on whether the
    /// required building exists and on the quest limit and disable lists.
    /// </summary>
    public void UpdateReservedBuildCountUI( Simulator.BattlePlayer _player )
    {
        BottomLeftCtrl tempBottomLeft = _bottomLeftCtrl;

        // A null player or one whose game is over leaves the current UI untouched.
        if( _player == null || _player.GameOver == true )
            return; // 처음 세팅할때 UI::Update에서 _player를 넘겨줌.

        // 선택된 기지가 있으면 아무것도 하지 않는다.
        cam = GlobalFunc.GetCamera();
        // The list only makes sense with no selection. With any selected object, single or
        // multiple, the building or unit panel owns the grid instead.
        if( cam.GetCount_SelectGameObjList() > 0 || cam.SelectGameObject != null )
            return;

        // A CPU-controlled player skips clearing the grid but still switches the grid type below,
        // so later lookups by gridtype use the default grid.
        if( !_player.cpuMode ) InitGridList( eGridType.DEFAULT );

        gridtype = eGridType.DEFAULT;

        int nCountBuildings = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.GetCount( SimBattleStage.battleRoom.Type );
        UIGrid grid = tempBottomLeft.GirdList[eGridType.DEFAULT];
        UIScrollView scrollView = tempBottomLeft._scrollView;

        Object ob = Load_Non_Instantiate( "Interface/PvPBuildingInfo3", "UI Root (2D)", TsLoadRequest.LoadType.None );

        GameObject gameObjBuildingListPattern = ob as GameObject;

        // Grows the grid by nCountBuildings - 1 copies of the row prefab whenever it is short. For
        // example, a count of 6 on a grid holding 1 child adds 5 rows to reach 6. Rows beyond the
        // table's count are handled after the main loop.
        if( grid.gameObject.transform.childCount < nCountBuildings )
        {
            for( int i = nCountBuildings - 1, j = 0; j < i; ++j )
            {
                NGUITools.AddChild( grid.gameObject, gameObjBuildingListPattern );
            }
        }

        // Only buildings for this nation and room type are listed. Row i of the grid is paired
        // with entry i of this list.
        List<BaseTable.NrPvpBuilding> buildingList = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.GetBuildList( (int)player.Nation, SimBattleStage.battleRoom.Type );

        // 보급소 뺸 건물들 처리 
        Transform transGrid = grid.transform;
        for( int i = 0; i < buildingList.Count; i++ )
        {
            Transform childTrans = transGrid.GetChild( i );
            
            childTrans.gameObject.SetActive( true );

            UIFilledSprite CoolTimeSprite = null;
            // Each pass starts from an ungreyed row. The cooldown overlay is reset to 0 here and
            // only filled again by the checks further down.
            BindControl<UIFilledSprite>( childTrans, ref CoolTimeSprite, "FilledSprite (GaugeBlackBack)" );
            CoolTimeSprite.gameObject.SetActive( true );
            CoolTimeSprite.fillAmount = 0;

            UIButtonEx buttonEx = childTrans.gameObject.GetComponent<UIButtonEx>();
            BindEvent( buttonEx, new EventDelegate.Callback( OnClickBuildingSelect ) );

            BaseTable.NrPvpBuilding buildingInfo = buildingList[i];
            // The building entry is stored on the button itself, so the click handler
            // OnClickBuildingSelect can read which building was chosen.
            buttonEx.data = buildingInfo;
            buttonEx.option = UIButton.ButtonOptions.Normal;

            UIToggle toggle = childTrans.gameObject.GetComponent<UIToggle>();
            toggle.option = UIToggle.ToggleOptions.Normal;
            UIButtonMessage[] messageComponents = childTrans.gameObject.GetComponents<UIButtonMessage>();
            foreach( UIButtonMessage uibutton in messageComponents )
            {
                // Routes every UIButtonMessage on the row to the scene object named
                // "UIEventMakeUnit", looked up again for each row on each refresh.
                uibutton.target = GameObject.Find( "UIEventMakeUnit" );
            }

            
            // The shared Label_price field on the control is passed by ref with this row's
            // transform, so it serves as a per-row scratch reference rather than one fixed label.
            BindControl<UILabel>( childTrans, ref tempBottomLeft.Label_price, "Label_price" );
            // m_sbTempString is shared by every formatter in this class. Clearing its length first
            // keeps earlier text from being prepended; "{0:N0}" adds group separators, e.g. 1500
            // becomes "1,500".
            m_sbTempString.Length = 0;
            tempBottomLeft.Label_price.text = m_sbTempString.AppendFormat( "{0:N0}", buildingInfo.cost ).ToString();

            // 건물모양만 가지고 올꺼니..
            BaseTable.NrBuildingInfoType temp = (BaseTable.NrBuildingInfoType)0;

            if( SimBattleStage.battleRoom != null )
            {
                temp = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType( SimBattleStage.battleRoom.Type );
            }
            string patternName = "";
            // Looks up the building at level 1, so the icon always shows the first-level shape
            // whatever level the player could reach.
            BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( (int)buildingInfo.buildingkind, 1, temp );

            if( info != null )
            {
                //모양은 레벨1
                m_sbTempString.Length = 0;
                // For a code "Barrack" this yields "Body_barrack_01": the code is lowercased and
                // the level is zero-padded to two digits.
                patternName = m_sbTempString.AppendFormat( "Body_{0}_{1:D2}", info.Code.ToLower(), 1 ).ToString();
            }
            else
            {
                NDebug.LogError( "Error!! BuildingKind {0}", buildingInfo.buildingkind );
                // A missing building definition returns from the whole method. Later rows, hiding
                // of spare rows, grid reposition and panel refresh are all skipped for this call.
                return;
            }

            m_sbTempString.Length = 0;
            childTrans.name = m_sbTempString.AppendFormat( "BuildingPanel_{0}", buildingInfo.buildingcode ).ToString();

            //icon_sprite
            BindControl<UISlicedSprite>( childTrans, ref tempBottomLeft.Sprite_building, "Background" );
            // Without a background sprite on the row, the method also stops here for all remaining
            // rows.
            if( null == tempBottomLeft.Sprite_building ) return;

            if( info != null )
            {
                // If the row's sprite has no atlas yet, the attack atlas is loaded and assigned.
                // When that load fails, the atlas stays null for the GetSprite call below.
                if( tempBottomLeft.Sprite_building.atlas == null )
                {
                    GameObject toObject = TsLoaderManager.Instance.Load_Object( "ArtResources/UI/Atlas/NewImageAtlas_Attack" );
                    if( null != toObject )
                    {
                        UIAtlas tempobj = toObject.GetComponent<UIAtlas>();
                        if( tempobj != null )
                        {
                            tempBottomLeft.Sprite_building.atlas = tempobj;
                        }
                    }
                }

                // The scale is reset to 1,1,1 only when the atlas really contains the sprite name.
                // The name is assigned either way.
                UISpriteData tempSpriteExists = tempBottomLeft.Sprite_building.atlas.GetSprite( patternName );

                if( tempSpriteExists != null )
                {
                    Vector3 imageScale = Vector3.zero;
                    imageScale.x = 1;
                    imageScale.y = 1;
                    imageScale.z = 1;
                    tempBottomLeft.Sprite_building.transform.localScale = imageScale;
                }

                tempBottomLeft.Sprite_building.spriteName = patternName;
                tempBottomLeft.Sprite_building.gameObject.SetActive( true );
            }

            // require maker building
            BaseTable.NrPvpBuilding PVPBuildingInfo;
            PVPBuildingInfo = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get( buildingInfo.buildingkind, SimBattleStage.battleRoom.Type );

            // Greys the row when the building's required building does not exist yet; otherwise it
            // stays clear.
            CoolTimeSprite.fillAmount = ( _player.IsBuildingExistence( PVPBuildingInfo.require_buildingkind ) == true ) ? 0.0f : 1.0f;

            // Kinds in QuestLimitKindList hide their row completely, even though the row was just
            // set up.
            for( int k = 0; k < QuestLimitKindList.Count; k++ )
            {
                if( buildingInfo.buildingkind != QuestLimitKindList[k] )
                    continue;

                childTrans.gameObject.SetActive( false );
            }

            // Kinds in QuestDisEnableKindList stay visible but cannot be pressed: the button is
            // disabled and fully greyed. This overrides the requirement check just above.
            for( int k = 0; k < QuestDisEnableKindList.Count; k++ )
            {
                if( buildingInfo.buildingkind != QuestDisEnableKindList[k] )
                    continue;

                buttonEx.option = UIButton.ButtonOptions.Disable;
                buttonEx.enabled = false;
                CoolTimeSprite.fillAmount = 1.0f;

                continue;
            }
        }

        // 보급소 빠진 건물들 처리 
        for( int i = buildingList.Count; i < transGrid.childCount; i++ )
        {
            // Spare rows past the building list are hidden only if their button carries no data. A
            // spare row that still holds data from an earlier use keeps its current active state.
            Transform childTrans = transGrid.GetChild( i );
            UIButtonEx buttonEx = (UIButtonEx)childTrans.gameObject.GetComponent<UIButtonEx>();
            if( buttonEx.data == null )
                childTrans.gameObject.SetActive( false );
        }

        // Layout and scroll reset run only when the table lists at least one building for this
        // room type.
        if( nCountBuildings != 0 )
        {
            grid.Reposition();
            scrollView.enabled = true;
            scrollView.ResetPosition();
        }
        // Passing null clears the magic panel, since no building is selected on this path.
        ShowMagicUI( null );
        UIObject.GetComponent<UIPanel>().Refresh();
    }

    /// <summary>
    /// Rebuilds the building grid for the given building, and only when that building is the
    /// current selection. The order matters: the grid is cleared, rows are filled and styled, the
    /// queue is built, and only then is the grid laid out and the panel refreshed.
    /// </summary>
    public void Update_MakeUnitUI(TBuildingObj building)
    {
        if( building == null )
        {
            return;
        }
        TBuildingObj SelectObj = (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if( SelectObj == null )
        {
            return;
        }

        // Calls for a building other than the selected one are ignored, so production updates from
        // unselected buildings do not overwrite the visible panel.
        if( building != SelectObj )
        {
            return;
        }
        // The fill helpers below read gridtype to pick their grid, so it must be set before they
        // run.
        gridtype = eGridType.BUILDING;

        //  그리드 비활성/ 비우기
        InitGridList( gridtype );

        SetMakeUnitButton(_bottomLeftCtrl, building);

        //  중단 및 장전
        UpdateCancelUnitButton( building );

        UIGrid tempGrid = _bottomLeftCtrl.GirdList[gridtype];
        tempGrid.Reposition();

        GetScrollView().enabled = true;

        GetScrollView().ResetPosition();

        ShowMagicUI( building );

        UIObject.GetComponent<UIPanel>().Refresh();
    }
    
    #region UpdateMakeUnitUI Utility func
    /// <summary>
    /// Styles one tech-upgrade row. Cost and icon are set first, then a chain of checks runs that
    /// can only grey the row, make its release inert, or hide it. Because fillAmount and the
    /// message handlers are reset at the start, each call begins from a fully usable row, and any
    /// single failing check wins.
    /// </summary>
    void SetTechButton( int _kind, Transform transChild, BottomLeftCtrl _ctrl, TBuildingObj building, BaseTable.NrPvpTech _techinfo )
    {
        BindControl<UILabel>( transChild, ref _ctrl.Label_price, "Label_price", 0 );
        m_sbTempString.Length = 0;
        _ctrl.Label_price.text = m_sbTempString.AppendFormat( "{0:N0}", _techinfo.upgrade_amount ).ToString();

        UILabel Label_NeedSpace = null;
        // The population label is a unit-only field and is hidden for techs.
        BindControl<UILabel>( transChild, ref Label_NeedSpace, "Label_PopulationNum", 0 );
        Label_NeedSpace.gameObject.SetActive( false );

        Transform remainTimeTrans = NkUtil.GetChildNoRecursive( transChild, "UntilNextLife" );
        remainTimeTrans.gameObject.SetActive( false );
        m_sbTempString.Length = 0;
        string patternName = m_sbTempString.AppendFormat( "{0}", _techinfo.imageName ).ToString();

        //icon_sprite
        BindControl<UISlicedSprite>( transChild, ref _ctrl.Sprite_building, "Background" );
        if( null == _ctrl.Sprite_building )
            return;

        if( _ctrl.Sprite_building.atlas != null )
        {
            // The icon is set only if the row's sprite already has an atlas; unlike the building
            // list, no atlas is loaded here.
            UISpriteData tempSpriteExists = _ctrl.Sprite_building.atlas.GetSprite( patternName );
            if( tempSpriteExists != null )
            {
                Vector3 imageScale = Vector3.zero;
                imageScale.x = 1;
                imageScale.y = 1;
                imageScale.z = 1;
                _ctrl.Sprite_building.transform.localScale = imageScale;
            }

            _ctrl.Sprite_building.spriteName = patternName;
            _ctrl.Sprite_building.gameObject.SetActive( true );
        }

        UIFilledSprite CoolSprite_MakeUnitInfo = null;
        BindControl<UIFilledSprite>( transChild, ref CoolSprite_MakeUnitInfo, "FilledSprite (GaugeBlackBack)" );
        CoolSprite_MakeUnitInfo.fillAmount = 0;
        UIButtonMessage Btn_Message = null;
        UIButtonMessage[] messageComponents = transChild.GetComponents<UIButtonMessage>();
        foreach( UIButtonMessage uibutton in messageComponents )
        {
            // Press always starts OnPressMake. The OnRelease component is kept in Btn_Message
            // because clearing its function name is how the checks below block the action while
            // the press feedback still runs.
            if( uibutton.trigger == UIButtonMessage.Trigger.OnPress )
            {
                uibutton.functionName = "OnPressMake";
            }
            else if( uibutton.trigger == UIButtonMessage.Trigger.OnRelease )
            {
                Btn_Message = uibutton;
                uibutton.functionName = "OnReleaseMake";
            }
        }

        // Common techs can be queued in only one building at a time. While one is waiting, no row
        // for it will start it, and the row is hidden in every building except the one holding the
        // queued upgrade.
        if( _techinfo.upgrade_common != 0 )
        {
            if( player.GetWaitUnitCount( _kind ) > 0 ) // 대기중이라면(같은 테크건물은 금지)
            {
                Btn_Message.functionName = string.Empty; // 눌러도 동작하지 않음

                if( player.GetWaitTechBuildingID( _kind ) != building.ID ) // 대기중인 공격력 강화가 이 건물이 아니라면
                {
                    transChild.gameObject.SetActive( false );
                }
                else if( player.GetMakingUnitKind( building.ID ) != _kind ) // 따로 생산중인건 버튼 비활성화
                {
                    CoolSprite_MakeUnitInfo.fillAmount = 1.0f; // 버튼 비활성화
                }
            }
        }
        else
        {
            // For other techs, -1 means this building is not producing. While it produces, only
            // the row of the kind being produced stays visible, and it cannot be started again.
            int nTempWaitKind = player.GetMakingUnitKind( building.ID );
            if( nTempWaitKind != -1 )
            {
                if( nTempWaitKind != _kind )
                {
                    transChild.gameObject.SetActive( false );
                }
                else
                {
                    Btn_Message.functionName = string.Empty;
                }
            }
        }

        if( _techinfo.choiceTech > 0 )//동일한 차후 발전이 존재한다면
        {
            // A tech with a choiceTech group is hidden once the player's recorded count for that
            // group is above zero.
            if( player.upgrade_choice.ContainsKey( _techinfo.choiceTech ) )//특정 업그레이드가 진행이 되야하는지
            {
                if( player.upgrade_choice[_techinfo.choiceTech] > 0 )
                    transChild.gameObject.SetActive( false );
            }
        }

        // The building that enables this tech must exist somewhere for the player; otherwise the
        // row is greyed and inert.
        if( player.IsExistencebuilding( _techinfo.require_enable_building_kind ) == false )
        {
            CoolSprite_MakeUnitInfo.fillAmount = 1.0f;
            Btn_Message.functionName = string.Empty;
        }

        // 필요테크가 이미 완료되어있는 테크가 아니고, 해당 건물에서도 완료된 테크가 아니라면
        if( player.isComplete_Upgrade( _techinfo.require_tech_kind ) == false &&
            player.isComplete_Upgrade( (int)building.ID, _techinfo.require_tech_kind ) == false )
        {
            if( _techinfo.first_open != 0 )//처음부터 가능한 테크들은 회색 으로 표시하고 버튼을 누를수 없게 만든다.
            {
                CoolSprite_MakeUnitInfo.fillAmount = 1.0f;
                Btn_Message.functionName = string.Empty;
            }

            // With the prerequisite unmet, only level-1 techs remain visible. Any tech of level 2
            // or higher is hidden.
            if( _techinfo.techLv > 1 )
            {
                // 필요 테크를 가지고 있지 않은 레벨이 2 이상이면 비활성화 상태로 둔다.
                transChild.gameObject.SetActive( false );
            }
        }

        // A tech already completed for the player is hidden, and it is also hidden if the selected
        // building's simulator unit lists it as complete.
        if( player.isComplete_Upgrade( _techinfo.techKind ) == true )
        {
            transChild.gameObject.SetActive( false );
        }

        // 선택한 건물을 검색하여 완료한 테크인지 한번 더 확인
        Simulator.BattleUnit buildingUnit = SimBattleStage.battleRoom.GetUnit( building.ID );
        if( buildingUnit != null )
        {
            if( buildingUnit.upgradeComplete.ContainsKey( _techinfo.techKind ) )
            {
                transChild.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Styles one unit row. Generals and ordinary units differ: generals show a remake cooldown
    /// gauge and a first-time or remake price, while ordinary units show the population space they
    /// occupy.
    /// </summary>
    void SetUnitButton( int _kind, Transform transChild, BottomLeftCtrl _ctrl )
    {
        UIButtonMessage Btn_Message = null;
        UIButtonMessage[] messageComponents = transChild.GetComponents<UIButtonMessage>();
        foreach( UIButtonMessage uibutton in messageComponents )// 버튼이 눌릴 상황을 위해 정보 수집
        {
            if( uibutton.trigger == UIButtonMessage.Trigger.OnPress )
            {
                uibutton.functionName = "OnPressMake";
            }
            else if( uibutton.trigger == UIButtonMessage.Trigger.OnRelease )
            {
                uibutton.functionName = "OnReleaseMake";
                Btn_Message = uibutton;
            }
        }


        // The icon check below needs the level-1 unit entry; the price entry supplies cost, remake
        // cost and the unit code used in the icon name.
        BaseTable.NrUnitInfo UnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( _kind, 1, SimBattleStage.battleRoom.Type );
        BaseTable.NrPvPMakeUnitInfo UnitPrice = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get( _kind, SimBattleStage.battleRoom.Type );

        BindControl<UILabel>( transChild, ref _ctrl.Label_price, "Label_price" );

        UIFilledSprite CoolSprite_MakeUnitInfo = null;
        BindControl<UIFilledSprite>( transChild, ref CoolSprite_MakeUnitInfo, "FilledSprite (GaugeBlackBack)" );
        CoolSprite_MakeUnitInfo.fillAmount = 0;

        // 유닛 하우스만 필요 공간이 존재함 (유닛간 공간을 차지하는 범위 존재)
        UILabel Label_NeedSpace = null;
        BindControl<UILabel>( transChild, ref Label_NeedSpace, "Label_PopulationNum" );
        // 다음 생산까지 재생산 대기시간..(UI)
        Transform remainTimeTrans = NkUtil.GetChildNoRecursive( transChild, "UntilNextLife" );

        if( GameDef.IsGeneral( _kind ) == true )
        {
            // In room types other than Catch and Station, a general is offered only if the
            // player's own general info has it; otherwise the row is hidden and nothing else is
            // set.
            if( SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.Catch &&
                SimBattleStage.battleRoom.Type != Simulator.SimBattleRoom.eType.Station
                )
            {
                Simulator.PVP_REINFORCEMENT_INFO generalInfo = NrTSingleton<MyInfoManager>.Instance.GetGeneralInfo( _kind );

                if( generalInfo == null )
                {
                    transChild.gameObject.SetActive( false );
                    return;
                }
            }

            // The first row registered for a general kind is kept; later rows for the same kind
            // are not stored.
            if( m_dicGeneral_Proceed_Info.ContainsKey( _kind ) == false )
                m_dicGeneral_Proceed_Info.Add( _kind, transChild );

            // A general in the player's BeDeceived_GeneralList is greyed and its release action
            // cleared.
            for( int i = 0; i < player.BeDeceived_GeneralList.Count; ++i )
            {
                if( _kind == player.BeDeceived_GeneralList[i].Kind )
                {
                    CoolSprite_MakeUnitInfo.fillAmount = 1.0f;
                    Btn_Message.functionName = string.Empty;
                }
            }


            remainTimeTrans.gameObject.SetActive( true );

            UIFilledSprite CoolSprite_RemainTimeGauge = null;
            BindControl<UIFilledSprite>( remainTimeTrans, ref CoolSprite_RemainTimeGauge, "FilledSprite (GaugeBlackBack)" );
            CoolSprite_RemainTimeGauge.fillAmount = 0;

            UILabel Label_Time = null;
            BindControl<UILabel>( remainTimeTrans, ref Label_Time, "Label_RemainTime" );
            Label_Time.gameObject.SetActive( false );

            // The remake gauge is registered once per kind, so the same gauge can be found by kind
            // later on.
            if( GeneralRemakeCoolTimeList.ContainsKey( _kind ) == false )
                GeneralRemakeCoolTimeList.Add( _kind, CoolSprite_RemainTimeGauge );

            // The first summon of a general uses cost; later ones use remake_cost and are greyed
            // while that general is still on the field.
            if( player.isFirstGeneral( _kind ) == true )
            {
                m_sbTempString.Length = 0;
                _ctrl.Label_price.text = m_sbTempString.AppendFormat( "{0:N0}", UnitPrice.cost ).ToString();
            }
            else
            {
                m_sbTempString.Length = 0;
                _ctrl.Label_price.text = m_sbTempString.AppendFormat( "{0:N0}", UnitPrice.remake_cost ).ToString();

                if( player.GetGeneral( _kind ) != null )
                {
                    CoolSprite_MakeUnitInfo.fillAmount = 1.0f;
                }
            }
            Label_NeedSpace.gameObject.SetActive( false );
        }
        else
        {
            remainTimeTrans.gameObject.SetActive( false );

            m_sbTempString.Length = 0;
            _ctrl.Label_price.text = m_sbTempString.AppendFormat("{0:N0}", UnitPrice.cost).ToString();

            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( _kind, SimBattleStage.battleRoom.Type );
            m_sbTempString.Length = 0;
            // Shows the unit's Space value from the unit table, e.g. 2 for a unit taking two
            // population slots.
            Label_NeedSpace.text = m_sbTempString.AppendFormat("{0}", info.Space).ToString();

            Label_NeedSpace.gameObject.SetActive( true );
        }


        m_sbTempString.Length = 0;
        // Unit icons follow "Pot_<unitCode>_attackMain". The sprite is changed only when both the
        // level-1 unit entry and the atlas exist.
        string patternName = m_sbTempString.AppendFormat( "Pot_{0}_attackMain", UnitPrice.unitCode ).ToString();

        //icon_sprite
        BindControl<UISlicedSprite>( transChild, ref _ctrl.Sprite_building, "Background" );
        if( null == _ctrl.Sprite_building )
            return;

        if( UnitInfo != null && _ctrl.Sprite_building.atlas != null )
        {
            UISpriteData tempSpriteExists = _ctrl.Sprite_building.atlas.GetSprite( patternName );

            if( tempSpriteExists != null )
            {
                Vector3 imageScale = Vector3.zero;
                imageScale.x = 1;
                imageScale.y = 1;
                imageScale.z = 1;
                _ctrl.Sprite_building.transform.localScale = imageScale;
            }

            _ctrl.Sprite_building.spriteName = patternName;
            _ctrl.Sprite_building.gameObject.SetActive( true );
        }
    }
    /// <summary>
    /// Assigns kinds to the rows of a production grid in two passes. Only rows whose button already
    /// carries data take part; empty rows are never filled here.
    /// </summary>
    void SetMakeBtn_Data( Transform _trans, int _buildkind )
    {
        if( player == null )    return;
        if( _trans == null )    return;

        int nTotalChild = _trans.childCount;

        // 우선 유닛들 데이터
        int nCurChildNumber = 0;
        // First pass: the n-th used row receives the unit kind at index n, counting from 1, for
        // this nation, building kind and room type.
        for( int i = 0; i < nTotalChild; ++i )
        {
            Transform childTrans = _trans.GetChild( i );

            UIButtonEx buttonEx = childTrans.GetComponent<UIButtonEx>();

            // 자식이 비어 있으면 다음으로..
            if( buttonEx.data == null ) continue;
            
            buttonEx.data = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.GetKind( ++nCurChildNumber, (int)player.Nation, _buildkind, SimBattleStage.battleRoom.Type );
        }


        // 다음으로 테크 데이터
        nCurChildNumber = 0;
        // Second pass: rows that now hold a negative int are given tech kinds from their own
        // counter, which restarts at 1. For example, if rows 4 and 5 came out negative, they
        // receive tech indexes 1 and 2.
        for( int i = 0; i < nTotalChild; ++i )
        {
            Transform childTrans = _trans.GetChild( i );
            

            UIButtonEx buttonEx = childTrans.GetComponent<UIButtonEx>();

            // 자식이 비어 있거나 유닛이면 다음으로.. (음수면 테크가 확실함)
            if( buttonEx.data == null || (int)buttonEx.data >= 0 ) continue;

            buttonEx.data = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetKind( ++nCurChildNumber, (int)player.Nation, _buildkind, SimBattleStage.battleRoom.Type );
            
        }
    }

    /// <summary>
    /// Fills and styles every row of the current gridtype's grid for the selected building.
    /// TechCoolTimelist is cleared and rebuilt with the visible tech rows, keyed by kind.
    /// </summary>
    void SetMakeUnitButton( BottomLeftCtrl _ctrl, TBuildingObj building )
    {
        Transform transChildTrans = _ctrl.GirdList[gridtype].transform;
        if( player == null || transChildTrans == null || building == null ) return;

        int nTotalChild = transChildTrans.childCount;

        SetMakeBtn_Data( transChildTrans, building.kind );
        
        TechCoolTimelist.Clear();
        for( int i = 0; i < nTotalChild; ++i )
        {
            Transform childTrans = transChildTrans.GetChild( i );

            UIButtonEx buttonEx = childTrans.GetComponent<UIButtonEx>();
            // Rows left empty or negative after SetMakeBtn_Data have nothing to offer and are
            // hidden.
            if( buttonEx.data == null || (int)buttonEx.data < 0 )
            {
                childTrans.gameObject.SetActive( false );
                continue;
            }

            buttonEx.option = UIButton.ButtonOptions.Normal;

            // The kind is read by unboxing the data as an int, so any other stored type is logged
            // here.
            if( typeof( int ).ToString() != buttonEx.data.GetType().ToString() )
            {
                Debug.LogError( "buttonEx.data " + buttonEx.data.GetType().ToString() );
            }

            UIToggle toggle = childTrans.gameObject.GetComponent<UIToggle>();
            toggle.option = UIToggle.ToggleOptions.Normal;

            int kind = (int)buttonEx.data;

            // 최상위 업그레이드 중에 기본 공격력강화 테크이면서 생산중이면 continue;
            if( player.IsUnit_UpgradeCheck( kind ) == false ) 
            {
                childTrans.gameObject.SetActive( false );
                continue;
            }

            // 퀘스트에 의해 사라지는 부분들
            {
                bool bNeedLimt = false;

                for( int k = 0; k < QuestLimitKindList.Count; k++ )
                {
                    if( kind == QuestLimitKindList[k] )
                    {
                        childTrans.gameObject.SetActive( false );
                        bNeedLimt = true;
                    }
                }

                if( bNeedLimt == true )
                    continue;
            }

            // Each row is shown here first; the tech or unit setter may hide it again.
            childTrans.gameObject.SetActive( true );
            BaseTable.NrPvpTech upgradeItemInfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get( kind, SimBattleStage.battleRoom.Type );

            // A kind found in the tech table is treated as a tech; anything else goes to
            // SetUnitButton as a unit.
            if( upgradeItemInfo != null )
            {
                SetTechButton( kind, childTrans, _ctrl, building, upgradeItemInfo );

                if( TechCoolTimelist.ContainsKey( kind ) == false )
                    TechCoolTimelist.Add( kind, childTrans );

                continue;
            }

            SetUnitButton( kind, childTrans, _ctrl );
        }
    }

    /// <summary>
    /// Lays out the production queue of the given building in the cancel grid. Child 0 is left out
    /// of the loop; queue entry i uses child i + 1. For example, with 3 waiting entries children
    /// 1–3 are shown and children 4 and up are hidden.
    /// </summary>
    void UpdateCancelUnitButton(TBuildingObj _building)
    {
        Transform transChildTrans = _bottomLeftCtrl.CancelGirdList[gridtype].transform;
        Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit( _building.ID );
        if( player == null || battleUnit == null )
            return;

        // 저장되어 있는 유닛의 종류 + 1(현재 생산 유닛) 만큼 활성화 + 유닛 수 카운트
        List<WaitUnitInfo> waitList = battleUnit.GetWaitList();
        bool isWaitKind = ( waitList.Count > 0 );

        // The whole cancel grid is shown only while the queue has entries.
        _bottomLeftCtrl.CancelGirdList[gridtype].gameObject.SetActive( isWaitKind );

        for( int i = 0; i < waitList.Count; i++ )
        {
            Transform childTrans = transChildTrans.GetChild( i + 1 ); // + 들어가 있으면 생산 중인 것을 속도 올릴 때 사용

            UIButtonEx ex = (UIButtonEx)childTrans.GetComponent<UIButtonEx>();
            if( null == ex  )
                continue;

            if( ex.data == null )
                continue;

            childTrans.gameObject.SetActive( true );

            // The data first holds the queue index, but if the queued kind has a replacement in
            // upgrade_changeUnit, the replacement kind is stored instead.
            ex.data = i;

            int nUnitKind = waitList[i].UnitKind;
            if( player.upgrade_changeUnit.ContainsKey( nUnitKind ) )
            {
                ex.data = player.upgrade_changeUnit[nUnitKind];
                nUnitKind = player.upgrade_changeUnit[nUnitKind];
            }

            BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( nUnitKind, SimBattleStage.battleRoom.Type );

            string patternName = string.Empty;
            // A kind missing from the unit table is treated as a tech and shows the tech's image
            // name; units use the "Pot_<code>_attackMain" face.
            if( info == null )
            {
                //nUnitKind테크 종류
                BaseTable.NrPvpTech techinfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get( nUnitKind, SimBattleStage.battleRoom.Type );
                patternName = techinfo.imageName;
            }
            else
            {
                m_sbTempString.Length = 0;
                patternName = m_sbTempString.AppendFormat( "Pot_{0}_attackMain", info.Code ).ToString();
            }

            UISprite btnSprite_MakerUnit = null;
            BindControl<UISprite>( childTrans, ref btnSprite_MakerUnit, "Sprite_Face" );
            btnSprite_MakerUnit.spriteName = patternName;

            UILabel Label_SpawnCount = null;
            BindControl<UILabel>( childTrans, ref Label_SpawnCount, "Label_count" );
            Label_SpawnCount.gameObject.SetActive( false );
        }


        for( int i = waitList.Count + 1; i < transChildTrans.childCount; i++ )// 비활성화
        {
            Transform childTrans = transChildTrans.GetChild( i );
            childTrans.gameObject.SetActive( false );
        }

        _bottomLeftCtrl.CancelGirdList[gridtype].Reposition();

        // With nothing left to produce, the extra background and timer are hidden, and the
        // building returns to BS_NONE. A building in BS_TECH or BS_REMOVE keeps its state.
        if( battleUnit.GetWaitUnitTotalCount() == 0 )
        {
            _bottomLeftCtrl.Gameobj_AdditionalBg_Unit.SetActive( false );
            _bottomLeftCtrl.Label_RemainTime.gameObject.SetActive( false ); // 시간 초기화
            if( _building.GetBuildingState() != TBuildingObj.eBuildingState.BS_TECH &&
                _building.GetBuildingState() != TBuildingObj.eBuildingState.BS_REMOVE ) // 현재 테크 강화중이면 생략.
            {
                _building.SetBuildingState( TBuildingObj.eBuildingState.BS_NONE );

            }
        }
        // 생산 유닛손들 연결 끝
        else
        {
            _bottomLeftCtrl.Gameobj_AdditionalBg_Unit.SetActive( true );
        }
    }

    #endregion


    //------------------------------------------------------------------------------

    public void ShowSelectUI( bool active )
    {
        BottomLeftCtrl temp = _bottomLeftCtrl;

        temp.Gameobj_ButtonBasicInfo.SetActive( active );          
    }

    /// <summary>
    /// Shorthand that always refreshes the building list afterwards.
    /// </summary>
    public void InitBuildingSelectUI(BaseTable.NrBuildingInfo buildingInfo, bool active)
    {
        InitBuildingSelectUI( buildingInfo, active, true );
    }

    /// <summary>
    /// Shows the selected building's name and its level-1 body sprite in the general slot. When
    /// active is false, it clears the grid toggles and hides the production background and cancel
    /// button.
    /// </summary>
    public void InitBuildingSelectUI(BaseTable.NrBuildingInfo buildingInfo, bool active, bool isUIupdate)
    {
        BottomLeftCtrl temp = _bottomLeftCtrl;
        if ( buildingInfo != null)
        {
            temp.Label_GeneralName.text = buildingInfo.Name;

            UISprite generalCharSprite = null;
            BindControl<UISprite>( temp.Gameobj_General.transform, ref generalCharSprite, "Sprite_Face" );

            m_sbTempString.Length = 0;
            string patternName = m_sbTempString.AppendFormat( "Body_{0}_{1:D2}", buildingInfo.Code.ToLower(), 1 ).ToString();
            generalCharSprite.spriteName = patternName;
        }

        // 건물 선택 해제시 유닛그리드 비우기. 관련 ui 비활성화
        if (active == false)
        {
            InitGirdToggle();

            temp.Gameobj_AdditionalBg_Unit.SetActive(false);
            temp.Gameobj_BuildingCancel.SetActive(false);
        }

        // UpdateReservedBuildCountUI returns early while anything is still selected, so this
        // refresh only takes effect once the selection is gone.
        if( isUIupdate )
            UpdateReservedBuildCountUI( player );
    }

    public void Refresh_BuildingHp( TBaseObj TargetObj )
    {
        BottomLeftCtrl temp = _bottomLeftCtrl;
        UIProgressBar Gauge_HpBar = temp.Progress_HPbar;

        // A null target leaves the bar at its last value.
        if (TargetObj != null)
        {
            Gauge_HpBar.value = TargetObj.GetCurrentHPValue();
        }
    }

    #region RemainTime 출력 함수
    public void SetRemainTime( TBuildingObj _building )
    {
        SetRemainTime( _building, true );
    }

    /// <summary>
    /// Shows the production countdown for the selected barrack only. Non-barrack selections hide
    /// the label, and calls for any other building are ignored.
    /// </summary>
    public void SetRemainTime( TBuildingObj _building, bool active )
    {
        if( _building == null || _building != (TBuildingObj)NrTSingleton<TSelectBuildingManager>.Instance.SelectObj )
            return;

        BottomLeftCtrl temp = _bottomLeftCtrl;
        TBaseObj selectObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        if (selectObj != null)
        {
            if (GameDef.IsBarrack(selectObj.kind) == false)
            {
                temp.Label_RemainTime.gameObject.SetActive(false);
                return;
            }
        }

        // The label is made visible before the simulator unit is checked, so a missing unit leaves
        // it visible with its old text.
        temp.Label_RemainTime.gameObject.SetActive( active );

        Simulator.BattleUnit battleUnit = SimBattleStage.battleRoom.GetUnit( _building.ID );
        if( battleUnit == null ) return;


        if( (int)battleUnit.TotalWaitTime > 0 )
        {
            // The shown time is Barrack_MakeUnitTime truncated to an int. A negative value keeps
            // the previous text.
            int nTime = (int)battleUnit.Barrack_MakeUnitTime;
            if( nTime < 0 )
                return;
            temp.Label_RemainTime.text = PublicMethod.BattleConvertTimeShortString( nTime, true );
        }
        else
        {
            temp.Label_RemainTime.gameObject.SetActive( false );
        }

    }

    #endregion

    /// <summary>
    /// Spawns a one-shot effect on the general's slot in the top-right grid and destroys it 2
    /// seconds later. Slots are offset by one: index 2 uses child 3, so the grid needs more than 3
    /// children or nothing happens.
    /// </summary>
    public void ShowGeneralUIEffect( int _kind, string str )
    {
        var temp = _topRightCtrl;

        Transform gridTrans = temp.Gird_GeneralControl.transform;
        int nIndex = GetSelectUnitIndexbyKind( _kind );
        if( gridTrans.childCount <= nIndex + 1 )
            return;

        Transform childTrans = gridTrans.GetChild( nIndex + 1 );

        string fileName = str;
        Object ob = TsLoaderManager.Instance.Load_Object( fileName, TsLoadRequest.LoadType.None );
        GameObject temp_obj = Instantiate( ob ) as GameObject;

        if( temp_obj != null )
        {
            temp_obj.transform.parent = childTrans.transform;
            temp_obj.transform.localPosition = new Vector3( 0, 0, 0 );

            Destroy( temp_obj, 2.0f );
        }
    }

    /// <summary>
    /// Same one-shot 2-second effect as the general version, attached to the palace transform.
    /// </summary>
    public void ShowPalaceUIEffect( string str )
    {
        var temp = _topRightCtrl;


        Transform childTrans = temp.Trans_Palace;

        string fileName = str;
        Object ob = TsLoaderManager.Instance.Load_Object( fileName, TsLoadRequest.LoadType.None );
        GameObject temp_obj = Instantiate( ob ) as GameObject;

        if( temp_obj != null )
        {
            temp_obj.transform.parent = childTrans;
            temp_obj.transform.localPosition = new Vector3( 0, 0, 0 );

            Destroy( temp_obj, 2.0f );
        }
    }

    /// <summary>
    /// Changes the palace fill sprite only when its hierarchy state differs from the request. Since
    /// activeInHierarchy also reflects the parents, a sprite under an inactive parent still
    /// receives SetActive(true).
    /// </summary>
    public void ControlPalaceFillSprite( bool active )
    {
        var temp = _topRightCtrl;

        if( active == true )
        {
            if( temp.FilledSprite_Palace.gameObject.activeInHierarchy == false )
                temp.FilledSprite_Palace.gameObject.SetActive( true );
        }
        else
        {
            if( temp.FilledSprite_Palace.gameObject.activeInHierarchy == true )
                temp.FilledSprite_Palace.gameObject.SetActive( false );
        }
    }
}

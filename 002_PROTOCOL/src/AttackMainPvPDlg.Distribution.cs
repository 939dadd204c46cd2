/*
 * Runs the PvP battle screen's bottom-left panel, which splits a selected general's follower
 * production between unit kinds, and also handles auto-production, upgrade-tech lookups and the
 * selection info box. SoldierDistribution and SetDistribution build the shared UnitRateDataList
 * from the general's table unit list. Each kind is mapped through player.upgrade_changeUnit, and
 * only kinds that have a rate are kept. Plus and Minus move the selected kind by 20 through
 * percent_change, which spreads what is left of 100 over the other kinds and redraws the grid
 * through Update_DistributeUI. Save sends the list as GS_PVP_CAMPUNITPLAN_REQ and, in solo play,
 * also queues it into the local simulator two frames ahead. OrderMakeUnit acts only after
 * AutoMakeCheckTime has set CanUnitAutoMake, which picks a general and a unit kind and requests
 * one unit from a nearby building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using Simulator;

public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Redraws every button in the GENERAL grid for the current distribution. When isOpen is true,
    /// it first reloads each button's unit kind from the table and clears every toggle. Plus and
    /// Minus call it with false, so only labels and sprites are refreshed and the user's toggle
    /// choice is kept.
    /// </summary>
    void Update_DistributeUI( bool isOpen )
    {
        BottomLeftCtrl _LeftictrlPtr = _bottomLeftCtrl;

        // Clears the shared StringBuilder, because it is reused for the rate label and the sprite
        // name further down.
        m_sbTempString.Length = 0;
        gridtype = eGridType.GENERAL;
        InitGridList( gridtype );

        Transform trans = _bottomLeftCtrl.GirdList[gridtype].transform;
        // Without the grid's transform there are no children to walk, so nothing is drawn.
        if (null == trans)
            return;

        int GridChildCount = trans.childCount;

        if( isOpen == true )
        {
            // Keys run 0, 1, 2… in the order GetUnitList returns the kinds, so a key acts as a
            // position in that list.
            Dictionary< int, int > unitlist = new Dictionary< int, int > ();

            int cnt = 0;
            foreach( int _kind in NrTSingleton< BaseTable.TablePvpGeneralUnitInfo >.Instance.GetUnitList( selObj.kind, SimBattleStage.battleRoom.Type ) )
            {
                unitlist.Add ( cnt++, _kind );
            }

            cnt = 0;
            for (int i = 0; i < GridChildCount; i++)
            {
                Transform _child = trans.GetChild(i);

                UIButtonEx _button = _child.GetComponent<UIButtonEx>();
                if( null == _button.data )
                    continue;

                // A child at index i that carries data takes the kind stored at key i - 1. A
                // KeyNotFoundException is thrown if a data-bearing child has no matching key.
                _button.data = unitlist[ i - 1 ];
            }
        }

        for( int i = 0; i < GridChildCount; ++i )
        {
            Transform _child = trans.GetChild(i);
            UIButtonEx _button = _child.GetComponent<UIButtonEx>();
            if( null == _button.data )
                continue;

            // The button's data is the unit kind. It is swapped below for the upgraded kind, so
            // clicks and later redraws use the changed unit.
            int Kind = (int)_button.data;

            // 병종변경여부 체크
            if (player.upgrade_changeUnit.ContainsKey(Kind))
            {
                _button.data = player.upgrade_changeUnit[Kind];
                Kind = player.upgrade_changeUnit[Kind];
            }

            // Label_price is a single field on the shared control that is rebound to each child in
            // turn. It therefore only ever points at the label of the child currently being drawn.
            this.BindControl< UILabel > (
                _child, ref _LeftictrlPtr.Label_price
                , "Label_price"
                );
            
            // Writes this kind's rate as a whole-number percentage, for example a rate of 40 shows
            // as "40%". If no entry matches, the label keeps its old text.
            foreach (CampUnitData data in UnitRateDataList)
            {
                if (data.kind == Kind)
                {
                    m_sbTempString.Length = 0;
                    _LeftictrlPtr.Label_price.text = m_sbTempString.AppendFormat("{0:N0}%", data.rate).ToString();
                }
            }
            if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.eTUTORIAL_RTS && NrTSingleton<QuestManager>.Instance.IsRTS_Tutorial())
            {
                // During the RTS tutorial quest, only kinds 1004 and 1005 stay visible. Every
                // other child is hidden and skipped before it gets a click handler.
                if (Kind != 1004 && Kind != 1005)
                {
                    _child.gameObject.SetActive(false);
                    continue;
                }
            }

            _button.option = UIButton.ButtonOptions.NewType; // 스위치 타입으로 변경
            if (_button.data == null)
                continue;

            BindEvent(_button, OnclickDistributionUnit);

            // toggle 생성 : 기능 변경 버튼 X
            UIToggle toggle = _child.gameObject.GetComponent<UIToggle>();
            toggle.option = UIToggle.ToggleOptions.NewType;
            if (isOpen)
            {
                // optionCanBeNone is turned on only around the assignment so the toggle can be
                // forced off. It is then turned back off, so from then on a click cannot leave the
                // group with nothing selected.
                toggle.optionCanBeNone = true;
                toggle.value = false;
                toggle.optionCanBeNone = false;
            }

            BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(Kind, 1, SimBattleStage.battleRoom.Type);
            BaseTable.NrPvPMakeUnitInfo unit_info = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(Kind, SimBattleStage.battleRoom.Type);

            UILabel label_PopulationNum = null;
            this.BindControl<UILabel>(_child, ref label_PopulationNum
                , "Label_PopulationNum"
                );
            // Shows how much population space one unit of this kind takes, read from its level-1
            // unit info.
            label_PopulationNum.text = _info.Space.ToString();
            label_PopulationNum.gameObject.SetActive(true);
            //////////////////////////////////////////////////////////////////////////

            UISprite sprite = null;
            this.BindControl<UISprite>(_child, ref sprite
                , "Sprite_rice"
                );
            sprite.gameObject.SetActive(false);
            //
            this.BindControl<UISprite>(_child, ref sprite
                , "Sprite_priceShadow"
                );
            sprite.gameObject.SetActive(false);

            m_sbTempString.Length = 0;
            // The portrait sprite name is built from the make-unit table's unitCode. For example,
            // unitCode 12 gives "Pot_12_attackMain".
            string sprite_name = m_sbTempString.AppendFormat( "Pot_{0}_attackMain", unit_info.unitCode ).ToString();

            this.BindControl<UISlicedSprite>(_child, ref _LeftictrlPtr.Sprite_building
                , "Background"
                );

            // A missing Background leaves this method entirely, not just this child, so any later
            // children are left undrawn.
            if (null == _LeftictrlPtr.Sprite_building)
            {
                // is error!!!!
                return;
            }

            if (null != _info && null != _LeftictrlPtr.Sprite_building.atlas)
            {
                // The scale is reset to 1 only when the atlas actually holds the portrait. The
                // sprite name is assigned either way.
                UISpriteData data = _LeftictrlPtr.Sprite_building.atlas.GetSprite(sprite_name);

                if( null != data )
                {
                    Vector3 scale = Vector3.zero;
                    scale.x = 1.0f;
                    scale.y = 1.0f;
                    scale.z = 1.0f;
                
                    _LeftictrlPtr.Sprite_building.transform.localScale = scale;
                }

                _LeftictrlPtr.Sprite_building.spriteName = sprite_name;
                _LeftictrlPtr.Sprite_building.gameObject.SetActive(true);
            }

            // 업그레이드 정보는 사용 하지 않는다.

            //////////////////////////////////////////////////////////////////////////
            UIFilledSprite _filledSprite = null;
            this.BindControl<UIFilledSprite>(_child, ref _filledSprite
                , "FilledSprite (GaugeBlackBack)"
                );
            // Clears the cooldown gauge on every distribution button, because the same child
            // layout is also used for tech cooldowns (see UpGrade_CoolTime).
            _filledSprite.fillAmount = 0.0f;
        }
    }

    /// <summary>
    /// Click handler for a distribution button. It makes that button keep focus and records its
    /// unit kind as the target for Plus and Minus.
    /// </summary>
    private void OnclickDistributionUnit()
    {
        GameObject g = UIButtonEx.current.gameObject;
        UIButtonEx button = g.GetComponent<UIButtonEx>();
        button.option = UIButton.ButtonOptions.StayFocus;


        // Plus, Minus and percent_change all read this field to decide which kind's rate to
        // change.
        selectdistributionunitkind = (int)button.data;
       
    }

    public int SelectDistributionUnitKind { 
        get { return selectdistributionunitkind; } 
    }

    /// <summary>
    /// Clears every kind of selection: the multi-select list, the current and previous selection,
    /// and the building pick. It also marks the selected object as cancelled and hides the
    /// selection UI and the cancel button.
    /// </summary>
    private void OnClickDeSelect()
    {
        cam = GlobalFunc.GetCamera();
        if (cam.GetCount_SelectGameObjList() > 0)
            cam.DeSelect_AllObj();
        if( selObj != null )
            selObj.isCancel = true;
        isGeneralSelect = false;
        ShowSelectUI(false);
        cam.DeSelect_SelObj();
        cam.DeSelect_PreSelObj();
        InitBuildingSelectUI(null, false); // 건물선택 체크 지우기
        ActiveSelectCancel(false);
    }

    public void ActiveSelectCancel( bool bActive  )
    {
        // SetActive is called only when the state really changes, so repeated calls with the same
        // value do nothing.
        if (_bottomLeftCtrl.Gameobj_SelectCancel.activeInHierarchy != bActive)
            _bottomLeftCtrl.Gameobj_SelectCancel.SetActive(bActive);

    }

    /// <summary>
    /// Opening first rebuilds the distribution data, and closing resets the grid to DEFAULT.
    /// Opening while no general is selected stops there, so the panel stays hidden. Closing always
    /// hides the panel and the GENERAL grid.
    /// </summary>
    public void ActiveDistribution(bool bActive)
    {
        if (bActive)
            SoldierDistribution();
        else
            InitGridList(eGridType.DEFAULT);

        if ( (selObj == null || !GameDef.IsGeneral(selObj.kind) ) 
            && bActive == true )
            return;

        ShowDistribute(bActive);
        _bottomLeftCtrl.GirdList[eGridType.GENERAL].gameObject.SetActive(bActive);
    }
    
    /// <summary>
    /// Sets up the panel for the selected general. It loads the general's rates, redraws the grid,
    /// and toggles on the default kind 1004. A non-general selection resets the grid, and a general
    /// with no entry in AllGeneralFollowUnit leaves everything unchanged.
    /// </summary>
    private void SoldierDistribution()
    {
        if (selObj == null || !GameDef.IsGeneral(selObj.kind))
        {
            InitGridList(eGridType.DEFAULT);
            return;
        }

        if (!BattleRoomViewer.Instance.AllGeneralFollowUnit.ContainsKey(selObj.kind))
            return;

        // Every time the panel opens, the selection starts at kind 1004, matching the toggle
        // switched on near the end of this method.
        selectdistributionunitkind = 1004;

        // Save stays disabled, both its button state and its collider, until Plus or Minus enables
        // it after an actual change.
        _bottomLeftCtrl.m_tDistribute.Button_Save.SetState(UIButtonColor.State.Disabled, true);
        BoxCollider boxCollider = _bottomLeftCtrl.m_tDistribute.Button_Save.GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        ++quest_ClickCount_Distribution;

        // Remembers which general is being edited. The no-argument Send_UnitDistribution_RateData
        // sends Distribution_General_kind.
        Distribution_General_ID = selObj.ID;
        Distribution_General_kind = selObj.kind;
        UnitRateDataList.Clear ();
 
        List<int> _list = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(selObj.kind, SimBattleStage.battleRoom.Type);

        // Maps each table kind to its upgraded replacement if the player has one. For example, if
        // upgrade_changeUnit maps 1004 to 2004, the list holds 2004 in 1004's place.
        List< int > changelist = new List< int> ();
        for( int i = 0 ; i < _list.Count; ++i )
        {
            int unitkind = _list[ i ];
            if (player.upgrade_changeUnit.ContainsKey(unitkind)) 
                changelist.Add (player.upgrade_changeUnit[ unitkind ]);
            else 
                changelist.Add ( unitkind );
        }

        for( int i = 0 ; i < changelist.Count; ++i )
        {
            int unitkind = changelist[ i ];
            Dictionary<int, float> rate = BattleRoomViewer.Instance.AllGeneral_FollowUnitRate[selObj.kind];
            if ( rate.ContainsKey( unitkind ) )
            {
                // Rates arrive as floats but are stored truncated to int, so 33.9 becomes 33.
                // Kinds with no rate entry are left out of the distribution.
                UnitRateDataList.Add(new CampUnitData(unitkind, (int)rate[unitkind]));
            }
        }

        Update_DistributeUI(true);

        m_sbTempString.Length = 0;
        // The default kind's button is looked up by name, for example "Distribute_Unit1004". The
        // grid is repositioned before this search.
        string SelectedKindName = m_sbTempString.AppendFormat("Distribute_Unit{0}", selectdistributionunitkind).ToString();

        _bottomLeftCtrl.GirdList[eGridType.GENERAL].Reposition();

        Transform target = NkUtil.GetChildNoRecursive(_bottomLeftCtrl.GirdList[eGridType.GENERAL].transform, SelectedKindName);

        UIToggle toggle = target.GetComponent<UIToggle>();
        toggle.value = true;

        _bottomLeftCtrl._scrollView.enabled = true;
        _bottomLeftCtrl._scrollView.ResetPosition();
    }

    /// <summary>
    /// Rebuilds UnitRateDataList for general kind _kind from a given rate table and sends it for
    /// selkind, without touching any UI. The mapping and filtering are the same as in
    /// SoldierDistribution.
    /// </summary>
    public void SetDistribution( int _kind, int selkind, Dictionary<int, float> UnitRate)
    {
        if (!BattleRoomViewer.Instance.AllGeneralFollowUnit.ContainsKey(_kind))
            return;

        UnitRateDataList.Clear();

        List<int> _list = NrTSingleton<BaseTable.TablePvpGeneralUnitInfo>.Instance.GetUnitList(_kind, SimBattleStage.battleRoom.Type);

        List<int> changelist = new List<int>();
        for (int i = 0; i < _list.Count; ++i)
        {
            int unitkind = _list[i];
            if (player.upgrade_changeUnit.ContainsKey(unitkind))
                changelist.Add(player.upgrade_changeUnit[unitkind]);
            else
                changelist.Add(unitkind);
        }

        for (int i = 0; i < changelist.Count; ++i)
        {
            int unitkind = changelist[i];
            if (UnitRate.ContainsKey(unitkind))
            {
                UnitRateDataList.Add(new CampUnitData(unitkind, (int)UnitRate[unitkind]));
            }
        }

        Send_UnitDistribution_RateData( selkind );
    }

    /// <summary>
    /// Raises the selected kind by 20 percentage points. percent_change caps it at 100 and takes
    /// the difference from the other kinds. Any click, even one that changes nothing, enables Save.
    /// </summary>
    private void Onclick_Distribute_Plus()
    {
        foreach (CampUnitData _data in UnitRateDataList)
        {
            if (_data.kind == selectdistributionunitkind)
            {
                percent_change(selectdistributionunitkind, _data.rate + 20);
            }
        }

        ++quest_ClickCount_Plus;

        if (!_bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled)
            _bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled = true;
    }

    private void Onclick_Distribute_Minus()
    {
        // While quest_limitbtn_minus is set, Minus does nothing at all: no rate change, no click
        // count, and Save is not enabled.
        if (quest_limitbtn_minus == true)
            return;

        foreach (CampUnitData _data in UnitRateDataList)
        {
            if (_data.kind == selectdistributionunitkind)
            {
                // A kind already at 0 is left alone, so Minus never asks for a negative rate. A
                // rate of 10 asks for -10, which percent_change clamps to 0.
                if (_data.rate > 0)
                {
                    percent_change(selectdistributionunitkind, _data.rate - 20);
                }
            }
        }

        ++quest_ClickCount_Minus;

        if (!_bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled)
            _bottomLeftCtrl.m_tDistribute.Button_Save.isEnabled = true;
    }

    /// <summary>
    /// Sends the current distribution for Distribution_General_kind, clears the building selection,
    /// and refreshes the reserved-build counts. Save is then disabled again until the next Plus or
    /// Minus.
    /// </summary>
    private void OnClick_Distribute_Save()
    {
        Send_UnitDistribution_RateData( );
        InitBuildingSelectUI( null, false );
        UpdateReservedBuildCountUI(player);


        _bottomLeftCtrl.m_tDistribute.Button_Save.SetState(UIButtonColor.State.Disabled, true);
        BoxCollider boxCollider = _bottomLeftCtrl.m_tDistribute.Button_Save.GetComponent<BoxCollider>();
        boxCollider.enabled = false;

    }

    /// <summary>
    /// Sets ChangeKind to percentage, clamped to 0–100, and shares the rest of 100 among the other
    /// kinds in proportion to their rate_float. The last kind in the adjusted list gets whatever is
    /// left, so the integer rates add up to 100. For example, A=40, B=40, C=20 with A set to 60
    /// leaves 40 for B and C (RateSum 60): B becomes 40*40/60 = 26.67, stored as 26, and C gets 40
    /// - 26 = 14.
    /// </summary>
    private void percent_change(int ChangeKind, int percentage)
    {
        int lowestValue = 0;
        int highestValue = 100;
        int Sum_FixValue = 0;

        // percentage 값의 범위는 [lowestValue ~ highestValue]
        percentage = Math.Min(percentage, highestValue);
        percentage = Math.Max(percentage, lowestValue);

        // 생산량이 0 ~ 100이 아닌 유닛들을 리스트에 담아둠
        List<CampUnitData> NoneEdgeValueList = new List<CampUnitData>();

        foreach (CampUnitData _data in UnitRateDataList)
        {
            // 변경시키고자 하는 유닛의 생산량 설정
            if (_data.kind == ChangeKind)
            {
                _data.rate = percentage;
                _data.rate_float = percentage;
                // This is the share left for the other kinds. If ChangeKind is not in the list, it
                // stays 0 and every adjusted kind is pushed toward zero.
                Sum_FixValue = 100 - _data.rate;
            }
            // 생산량이 0 ~ 100 이 아닌 것 들만 골라서 리스트에 담아둠
            else if (_data.rate > lowestValue)
            {
                NoneEdgeValueList.Add(_data);
            }
        }

        // 생산량이 0 ~ 100 이 아닌 유닛들이 없다면
        if (NoneEdgeValueList.Count == 0)
        {
            // When no other kind has a share, for example when the changed kind was at 100, the
            // zero-rate kinds are brought in so the freed share has somewhere to go. For example,
            // with A at 100 and B and C at 0, lowering A to 80 splits 20 between B and C.
            foreach (CampUnitData _data in UnitRateDataList)
            {
                if (_data.rate > lowestValue)
                    continue;
                NoneEdgeValueList.Add(_data);
            }
        }

        if (NoneEdgeValueList.Count > 0)
        {
            // 이제 조정할 유닛들이 있는 상태

            // 생산율 총합 구하기
            int RateSum = 0;
            foreach (CampUnitData _data in NoneEdgeValueList)
            {
                // Zero rates are raised to 1 before summing. This keeps RateSum above zero for the
                // division below and gives kinds pulled in by the fallback an equal starting
                // weight.
                if (_data.rate < 1)
                {
                    _data.rate = 1;
                    _data.rate_float = 1f;
                }
                RateSum += _data.rate;
            }

            int Fix_Int_Remain = Sum_FixValue;           // INT 남은 비율
            float Fix_Float_Remain = Sum_FixValue;       // FLOAT 남은 비율
            int SelectCount = NoneEdgeValueList.Count;          // 조정할 유닛 수

            // [개수] - 1 번 까지만 보정 (마지막 한개 보정은 나머지로 채워짐)
            int i = 0;
            // Every kind except the last is scaled and truncated. The truncation losses pile up in
            // Fix_Int_Remain, and the last kind absorbs them.
            for (; i < SelectCount - 1; ++i)
            {
                // 비율을 유지하면서 현재 설정된 비율보다 줄어들거나 커짐
                float result_float = NoneEdgeValueList[i].rate_float * Sum_FixValue / RateSum;

                // 보정된 값이 0 ~ 100의 범위에 있도록 보정
                result_float = Math.Min(result_float, highestValue);
                result_float = Math.Max(result_float, lowestValue);

                int result_int = (int)result_float;

                // INT, FLOAT 값 보정
                NoneEdgeValueList[i].rate_float = result_float;
                NoneEdgeValueList[i].rate = result_int;

                // RATE 값 조정
                Fix_Float_Remain -= result_float;
                Fix_Int_Remain -= result_int;
            }

            // 남은 비율 적용
            NoneEdgeValueList[i].rate = Fix_Int_Remain;
            NoneEdgeValueList[i].rate_float = Fix_Float_Remain;
        } // -- 보정작업 End

        // 보정된 리스트
        foreach (CampUnitData _data in UnitRateDataList)
        {
            // Copies the adjusted values back by kind. When NoneEdgeValueList holds the same
            // objects as UnitRateDataList, this copy is a no-op.
            foreach (CampUnitData _noedge in NoneEdgeValueList)
            {
                if (_data.kind == _noedge.kind)
                {
                    _data.rate = _noedge.rate;
                    _data.rate_float = _noedge.rate_float;
                }
            }
        }

        // 갱신
        Update_DistributeUI(false);
    }


    /// <summary>
    /// Sends the distribution for Distribution_General_kind. Kinds and rates go into parallel
    /// arrays in list order, with rates cast to short.
    /// </summary>
    private void Send_UnitDistribution_RateData( )
    {
        PROTOCOL.GAME.GS_PVP_CAMPUNITPLAN_REQ _req = new PROTOCOL.GAME.GS_PVP_CAMPUNITPLAN_REQ();

        _req.i64UserID = NrTSingleton<CUser>.Instance.UID;             // 유저아이디
        _req.i32RoomID = SimBattleStage.battleRoom.RoomID;                  // 방ID
        _req.i32GeneralKind = Distribution_General_kind;    // 장군병종(Kind)

        int count = 0;
        foreach(CampUnitData _data in UnitRateDataList)
        {
            _req.i32UnitKind[count] = _data.kind;
            _req.i16Rate[count] = (short)_data.rate;
            ++count;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMPUNITPLAN_REQ, _req );
        // 싱글
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            // In solo play, every filled slot is also queued into the local simulator at the
            // current frame plus 2. Empty slots (kind 0) among the 20 checked are skipped.
            for (int i = 0; i < 20; i++)
            {
                if (_req.i32UnitKind[i] != 0)
                    SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgGeneralUnitProbability(NrTSingleton<CUser>.Instance.UID, SimBattleStage.simulator.curSimFrame + 2, _req.i32GeneralKind, _req.i32UnitKind[i], _req.i16Rate[i]));
            }         
        }
    }
    /// <summary>
    /// Same as the no-argument overload, except the general kind comes from the caller.
    /// SetDistribution uses it to send a general that is not the one being edited.
    /// </summary>
    private void Send_UnitDistribution_RateData(int generalkind)
    {
        PROTOCOL.GAME.GS_PVP_CAMPUNITPLAN_REQ _req = new PROTOCOL.GAME.GS_PVP_CAMPUNITPLAN_REQ();

        _req.i64UserID = NrTSingleton<CUser>.Instance.UID;             // 유저아이디
        _req.i32RoomID = SimBattleStage.battleRoom.RoomID;                 // 방ID
        _req.i32GeneralKind = generalkind;    // 장군병종(Kind)

        int count = 0;
        foreach (CampUnitData _data in UnitRateDataList)
        {
            _req.i32UnitKind[count] = _data.kind;
            _req.i16Rate[count] = (short)_data.rate;
            ++count;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_CAMPUNITPLAN_REQ, _req);
        // 싱글
        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            for (int i = 0; i < 20; i++)
            {
                if (_req.i32UnitKind[i] != 0)
                    SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgGeneralUnitProbability(NrTSingleton<CUser>.Instance.UID, SimBattleStage.simulator.curSimFrame + 2, _req.i32GeneralKind, _req.i32UnitKind[i], _req.i16Rate[i]));
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 자동생산 제어 

    void OnclickAutoMake()
    {
        BottomLeftCtrl _LeftCtrlPtr = _bottomLeftCtrl;
        cam = GlobalFunc.GetCamera();

        // 특성공격메모리달성전까지 자동생산 못누르게 하는 부분
        if (cam.DisableClientControl)
        {
            // While client control is disabled, the icon's alpha flips between 0 and 1 on each
            // click and IsAutoMake is left unchanged.
            _LeftCtrlPtr.Sprite_AutoMake.alpha = _LeftCtrlPtr.Sprite_AutoMake.alpha == 0 ? 1 : 0;
            return;
        }

        ++quest_ClickCount_AutoMake;

        IsAutoMake = !IsAutoMake;
        _LeftCtrlPtr.Sprite_AutoMake.alpha = IsAutoMake == true ? 1 : 0;
        string message = IsAutoMake == true ? NTextManager.Instance.GetText("PvP", 282) : NTextManager.Instance.GetText("PvP", 281);
        GlobalFunc.SetSystemMessage(message);
        // A time far from the current realtime makes the next AutoMakeCheckTime see a gap of more
        // than one second, so production is allowed on the first check after a toggle.
        AutoMakechecktime = 99999;
        if (IsAutoMake == false && CanUnitAutoMake == true)
        {
            CanUnitAutoMake = false;
        }
    }

    /// <summary>
    /// Grants one auto-make chance when more than a second has passed since the last grant, and
    /// withdraws it otherwise. For example, a grant at t=10.0 lets the next one happen only after
    /// t=11.0.
    /// </summary>
    private void AutoMakeCheckTime()
    {
        // 자동생산 체크중이 아닐경우 제외
        if (IsAutoMake == false)
            return;

        if (Math.Abs(AutoMakechecktime - Time.realtimeSinceStartup) > 1f)
        {
            CanUnitAutoMake = true;
            AutoMakechecktime = Time.realtimeSinceStartup;
        }
        else
        {
            CanUnitAutoMake = false;
        }
    }

    /// <summary>
    /// Produces one unit for the general with the lowest generalUnitSpace among auto-making
    /// generals that still have room. The unit kind chosen is the one whose share of that general's
    /// space lags most behind its configured probability. It then sends a create request to a
    /// nearby production building.
    /// </summary>
    private void OrderMakeUnit()
    {
        if (CanUnitAutoMake == false)
            return;

        // CanUnitProduction에서 쓸 데이터
        BaseTable.NrPvPMakeUnitInfo _upm_info = null;

        // CanUnitProduction에서 쓸 Data
        BaseTable.NrUnitInfo _info = null;

        // 생산할수 있는 유닛 종류들
        List<int> CanProductionGeneralist = new List<int>();

        // 결정된 생산대상 General
        Simulator.BattleUnit Call_GeneralUnit = null;

        // 자신의 General 중 가장 낮은 생산율을 가진 General 을 찾음
        List<Simulator.BattleUnit> _bulist = player.GetGeneralList();

        int Min_ProductionValue = 99999;
        for (int i = 0; i < _bulist.Count; ++i)
        {
            Simulator.BattleUnit _bu = _bulist[i];
            if (_bu.isAutoMaker() == false)
                continue;

            // 현재 유닛점유율이 최대범위를 넘을 경우 제외
            if (_bu.generalUnitSpace + 1 > _bu.generalMaxUnitSpace)
                continue;

            // The <= means that on equal space the later general in the list is picked.
            if (_bu.generalUnitSpace <= Min_ProductionValue)
            {
                Call_GeneralUnit = _bu;
                Min_ProductionValue = _bu.generalUnitSpace;
            }
        }

        // 생산 대상 전투원이 없을 경우 끝
        if (Call_GeneralUnit == null)
            return;

        // 생산 대상 Generral이 결정됨

        // 각종 제약사항을 끝내고 생산시킬 생산우선리스트를 구함
        foreach (int _uk in player.GeneralUnit_Probability[Call_GeneralUnit.Kind].Keys)
        {
            // 현재 생산대상 유닛
            _upm_info = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_uk, SimBattleStage.battleRoom.Type);
            _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_uk, 1, SimBattleStage.battleRoom.Type);

            // 미소지 Money 계산시 특성공격 셋팅 고려를 위해 Simulator.cs 의 CanUnitProduction 함수 참조 할 수 없음

            // 사업자 최종 증원량 체크
            int FinalAddSpace = player.GetTotalUnitSpace() + _info.Space;
            int FinalCapacity = player.MaxCapacity;

            if (player.GetAmount() < _upm_info.cost)
            {
                continue;
            }
            if (FinalAddSpace > FinalCapacity)
            {
                continue;
            }

            // 생산 대상 건물 여부 체크
            if (player.IsExistence_MakeUnitBuilding(_upm_info.requireBuildingKind, true) == false)
            {
                continue;
            }

            // 생산 장군 범위 체크
            if (Call_GeneralUnit.generalUnitSpace + 1 > Call_GeneralUnit.generalMaxUnitSpace)
            {
                continue;
            }

            // 유닛 승급여부 체크
            if (player.IsUnit_UpgradeCheck(_uk) == false)
                continue;

            CanProductionGeneralist.Add(_uk);
        }

        // 보정된 생산배분율 리스트가 없을때 예외사항 처리
        if (player.GeneralUnit_Probability.ContainsKey(Call_GeneralUnit.Kind) == false)
        {
            Debug.LogError("AutoMake Error!! GeneralKind " + Call_GeneralUnit.Kind);
            return;
        }

        // 우선순위의 대상 유닛 리스트
        Dictionary<int, float> ProbabilityValue = new Dictionary<int, float>();

        // 생산후 환경에 따른 [장군의 우선순위값]을 구함
        for (int i = 0; i < CanProductionGeneralist.Count; i++)
        {
            int UnitKind = CanProductionGeneralist[i];

            // 예외 사항 처리
            if (player.GeneralUnit_Probability[Call_GeneralUnit.Kind].ContainsKey(UnitKind) == false)
            {
                Debug.LogError("AutoMake Error!! UnitKind " + UnitKind);
                continue;
            }

            // Kinds with a zero or negative probability are never auto-produced.
            if (player.GeneralUnit_Probability[Call_GeneralUnit.Kind][UnitKind] <= 0.0f)
            {
                continue;
            }

            // 생산배분율이 골고루 되어 있는상태에서 소집되는 유닛의 부하량의 비율에 따라 우선순위가 정해짐
            float GeneralUnitSpace_Percentage = Call_GeneralUnit.GetGneralaSoldierSpace(UnitKind) / (float)Call_GeneralUnit.generalMaxUnitSpace * (float)100.0;

            // 생산배분율이 골고루 되어있는 상태에서 실제 유닛의 부하량 비율에 따른 값이 크면 우선순위가 낮음 ex) 6 > 4
            float UnitProbablityValue = GeneralUnitSpace_Percentage / player.GeneralUnit_Probability[Call_GeneralUnit.Kind][UnitKind];
            ProbabilityValue.Add(UnitKind, UnitProbablityValue);
        }

        // 모든 적용 끝나고도 ProbabilityValue 에 유닛이 하나도 없는 경우 - 예를 들면 OnRegUnitSpace 로 최대 유닛점유율에 도달함
        if (ProbabilityValue.Count <= 0)
        {
            return;
        }

        // 제일 작은 우선순위값을 가진 유닛종류가 뭔지 찾기
        int SelectUnit = -1;
        float SelectValue = 99999;
        foreach (var _v in ProbabilityValue)
        {
            // The lowest score wins, and with <= a tie goes to the kind enumerated later.
            if (_v.Value <= SelectValue)
            {
                SelectUnit = _v.Key;
                SelectValue = _v.Value;
            }
        }

        // SelectUnit에 선택된 unitkind 가 들어감
        _upm_info = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(SelectUnit, SimBattleStage.battleRoom.Type);
        _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(SelectUnit, 1, SimBattleStage.battleRoom.Type);

        // 올 클리어 - 이 아래에서는 실패시 생산을 시도 하려하지 않는다.
        // 생산대상 건물이 선택되었으니 
        Simulator.BattleUnit ValidBuiding = player.FindNearbyBuilding(_upm_info.requireBuildingKind, Call_GeneralUnit.Pos, true);
        if (ValidBuiding == null)
            return;

        TBuildingObj tBuildingObj = (TBuildingObj)BattleRoomViewer.Instance.GetUnit(ValidBuiding.ID).get_obj();
        if (tBuildingObj == null)
            return;

        // Buildings that are being removed or are researching a tech (BS_TECH, set by
        // Refresh_UpgradeBuilding) are not used.
        if (tBuildingObj.GetBuildingState() == TBuildingObj.eBuildingState.BS_REMOVE ||
            tBuildingObj.GetBuildingState() == TBuildingObj.eBuildingState.BS_TECH)
            return;

        BaseTable.NrBuildingInfoType type = BaseTable.NrBuildingInfoType.eBUILDINGINFOTYPE_NONE;
        if (SimBattleStage.battleRoom != null)
        {
            type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }

        BaseTable.NrBuildingInfo _ValidBuildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(tBuildingObj.kind, type);
        // A missing building info is only logged. The create request is still sent.
        if (_ValidBuildingInfo == null)
        {
            NDebug.LogError("Error Type!! {0}", new object[] { tBuildingObj.kind });
        }

        PROTOCOL.GAME.GS_PVP_UNIT_CREATE_REQ _req = new PROTOCOL.GAME.GS_PVP_UNIT_CREATE_REQ();

        _req.Type = 0;
        _req.i64BuildID = tBuildingObj.ID;
        _req.i32Value = SelectUnit;
        _req.i32UnitCnt = 1;
        // The request carries the same frame offset (current frame plus 2) that the solo-play
        // simulator message uses below.
        _req.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
        _req.i64HostID = Call_GeneralUnit.ID;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_UNIT_CREATE_REQ, _req);

        // 건물 상태변경
        tBuildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_CREATE_UNIT);

        if (SimBattleStage.battleRoom.IsSoloPlay)
        {
            SimBattleStage.simulator.EnqueSyncMessage(new Simulator.SimMsgAddWaitUnit(SimBattleStage.simulator.curSimFrame + 2,
                _req.Type, tBuildingObj.ID, SelectUnit, 1, Call_GeneralUnit.ID));
        }
    }

    //////////////////////////////////////////////////////////////////////////

    public void UpGrade_CoolTime(int _kind, float amount)
    {
        // Fills the cooldown gauge of the button registered for _kind in TechCoolTimelist. An
        // amount of exactly 1 means the cooldown has finished, so the gauge is cleared instead of
        // shown full.
        if (_bottomLeftCtrl.GirdList[gridtype] == null)
        {
            Debug.LogError(string.Format("에러 발견 - kind : {0} gridtype : {1}", _kind, gridtype));
            return;
        }

        Transform trans = null;
        if (TechCoolTimelist.ContainsKey(_kind))
        {
            trans = TechCoolTimelist[_kind];
        }

        if (trans == null)
        {
            return;
        }

        UIFilledSprite _filledSprite = null;
        this.BindControl<UIFilledSprite>(trans, ref _filledSprite
            , "FilledSprite (GaugeBlackBack)"
            );

        if (amount == 1f)
        {
            _filledSprite.fillAmount = 0.0f;
            return;
        }

        _filledSprite.fillAmount = amount;

        return;
    }

    /// <summary>
    /// Puts the building back to BS_NONE when its upgrade completes or is cancelled, and to BS_TECH
    /// otherwise, which keeps OrderMakeUnit away from it. It then redraws the building's make-unit
    /// UI.
    /// </summary>
    public void Refresh_UpgradeBuilding(TBuildingObj buildingObj, bool IsUpgradeComplete, bool bCancel)
    {
        if (IsUpgradeComplete || bCancel)
        {
            buildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_NONE);
        }
        else
        {
            buildingObj.SetBuildingState(TBuildingObj.eBuildingState.BS_TECH);
        }

        Update_MakeUnitUI(buildingObj);
    }

    /// <summary>
    /// Follows the next_tech_kind chain past every tech the player has completed and returns the
    /// first one not completed, or the last in the chain. For example, if 10 is complete and its
    /// next is 11, which is not, tech 11 is returned.
    /// </summary>
    public BaseTable.NrPvpTech Get_UpgradeTech(int a_nTechKind)
    {
        BaseTable.NrPvpTech _temptech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(a_nTechKind, SimBattleStage.battleRoom.Type);

        if (_temptech == null)
            return null;

        if (player.upgrade_IsComplete.ContainsKey(_temptech.techKind) == true)
        {
            if (player.upgrade_IsComplete[_temptech.techKind] == true && _temptech.next_tech_kind != 0)//다음 업그레이드를 보여준다.
                return Get_UpgradeTech(_temptech.next_tech_kind);
        }
        return _temptech;
    }

   /// <summary>
   /// Same chain walk as Get_UpgradeTech, but it returns only the tech kind.
   /// </summary>
   public int Get_UpgradeTech_Kind(int a_nTechKind)
    {
        BaseTable.NrPvpTech _temptech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(a_nTechKind, SimBattleStage.battleRoom.Type);
        if (player.upgrade_IsComplete.ContainsKey(_temptech.techKind) == true)
        {
            if (player.upgrade_IsComplete[_temptech.techKind] == true && _temptech.next_tech_kind != 0)//다음 업그레이드를 보여준다.
                return Get_UpgradeTech_Kind(_temptech.next_tech_kind);
        }
        return _temptech.techKind;
    }

    /// <summary>
    /// Shows or hides the info box for a unit, building or tech. The position check runs first, and
    /// the box is then rebuilt only if the kind or the show flag differs from the previous call.
    /// </summary>
    public void OnSelectInfo(int _kind, bool isShow)
    {
        BottomLeftCtrl _LeftCtrlPtr = _bottomLeftCtrl;
        MoveCheck_SelectInfo(_LeftCtrlPtr);

        if (m_nBeforeSelectKind == _kind && m_bIsAlreadyShow == isShow) return;

        m_nBeforeSelectKind = _kind;
        m_bIsAlreadyShow = isShow;

        _LeftCtrlPtr.GameObj_SelectedInfo.SetActive(isShow);

        if (isShow == false) return;

        BaseTable.NrUnitInfo _info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);

        if(_info != null)
        {
            string title = NTextManager.Instance.GetText(_info.NameLangType, _info.NameLangIDX);
            _LeftCtrlPtr.Label_SelectedInfoTitle.text = title;

            string explain = NTextManager.Instance.GetText(_info.ExplainLangType, _info.ExplainLangIDX);
            string ReplacedStr = string.Empty;

            float MakeTime = 0.0f;
            // Production time comes from the make-unit table for soldiers, generals and mechanics,
            // and from the building table for buildings. Any other type keeps 0.
            switch (_info.Type)
            {
                case (int)GameDef.eUnitType.Soldier:
                case (int)GameDef.eUnitType.General:
                case (int)GameDef.eUnitType.Mechanic:
                {
                    BaseTable.NrPvPMakeUnitInfo UnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
                    if (UnitInfo != null)
                        MakeTime = UnitInfo.makeTime;
                } break;
                case (int)GameDef.eUnitType.Building:
                {
                    BaseTable.NrPvpBuilding BuildInfo = NrTSingleton<BaseTable.TablePvpBuildingInfo>.Instance.Get(_kind, SimBattleStage.battleRoom.Type);
                    if (BuildInfo != null)
                        MakeTime = BuildInfo.maketime;
                } break;
            }

            // The explanation text has its "param" placeholder replaced by the production time.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref ReplacedStr, new object[] { explain, "param", MakeTime });
            _LeftCtrlPtr.Label_SelectedInfo.text = ReplacedStr;
        }
        else
        {
            // A kind not found in the unit table is treated as a tech kind and resolved through
            // the upgrade chain, so the box describes the next tech still to be researched.
            BaseTable.NrPvpTech _techinfo = Get_UpgradeTech(_kind);

            _LeftCtrlPtr.Label_SelectedInfoTitle.text = NTextManager.Instance.GetText(_techinfo.nameLangType, _techinfo.nameLangIdx);

            string explain = NTextManager.Instance.GetText(_techinfo.explainLangType, _techinfo.explainLangIdx);
            string ReplacedStr = string.Empty;

            float MakeTime = _techinfo.upgrade_time;

            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref ReplacedStr, new object[] { explain, "param", MakeTime });
            _LeftCtrlPtr.Label_SelectedInfo.text = ReplacedStr;
        }
    }

    /// <summary>
    /// Moves the visible info box to y=250 while any of the three bottom-left panels checked below
    /// is open, and to y=180 otherwise, keeping its x and z. A hidden box is not moved.
    /// </summary>
    public void MoveCheck_SelectInfo(BottomLeftCtrl _ctrl)
    {
        if(_ctrl.GameObj_SelectedInfo.activeInHierarchy == false)
            return;

        var CurPos = _ctrl.GameObj_SelectedInfo.transform.localPosition;

        bool bMove = _ctrl.Gameobj_AdditionalBg_Unit.activeInHierarchy
            || _ctrl.Gameobj_BuildingCancel.activeInHierarchy
            || _ctrl.Gameobj_SelectCancel.activeInHierarchy;

        if( bMove )
        {
            var NewPos = new Vector3(CurPos.x, 250, CurPos.z);
            _ctrl.GameObj_SelectedInfo.transform.localPosition = NewPos;
        }
        else
        {
            var NewPos = new Vector3(CurPos.x, 180, CurPos.z);
            _ctrl.GameObj_SelectedInfo.transform.localPosition = NewPos;
        }
    }

    public bool ActiveSelectInfo()
    {
        BottomLeftCtrl _LeftCtrlPtr = _bottomLeftCtrl;
        return _LeftCtrlPtr.GameObj_SelectedInfo.activeInHierarchy;
    }

    private void OnclickMenu()
    {
        PvPMenuPopUpDlg dlg = UIFormManager.Instance.OpenUIForm<PvPMenuPopUpDlg>("AttackMain_PVP_MenuPopup", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Passes the clicked reserved-building button to the viewer, flags that a button was pressed,
    /// and plays a click effect at the button's Background sprite. Nothing happens while client
    /// control is disabled.
    /// </summary>
    private void OnClickBuildingSelect()
    {
        cam = GlobalFunc.GetCamera();
        // 특성공격메모리달성전까지 입력불가
        if (cam.DisableClientControl)
            return;

        GameObject obj = UIButtonEx.current.gameObject;

        BattleRoomViewer.Instance.OnSelectReserved(obj);
        BattleRoomViewer.Instance._IsBtnPress = true;

        string path = "Prefabs/Effects/eff_ui_click";

        UISprite sprite = null;
        this.BindControl<UISprite>(obj.transform, ref sprite
            , "Background"
            );

        InstantObjectManager.Make(path, sprite.worldCenter, 0.2f, 0.0f, obj);
    }

    /// <summary>
    /// Starts a drag that selects all generals, leaving the general-only and mechanic-only drag
    /// modes off, and builds the line renderer for it. It is blocked while client control is
    /// disabled, when the player has no generals, or during the RTS tutorial while the quest's
    /// selection limit list is non-empty.
    /// </summary>
    private void OnPressGeneralAllSelect()
    {
        cam = GlobalFunc.GetCamera();

        // 특성공격메모리달성전까지 입력불가
        if (cam.DisableClientControl)
            return;

        if (SimBattleStage.battleRoom.Type == Simulator.SimBattleRoom.eType.eTUTORIAL_RTS)
        {
            List<int> limitlist = NrTSingleton<QuestManager>.Instance.GetSelectLimitList();
            if (limitlist.Count > 0)
                return;
        }

        List<Simulator.BattleUnit> bulist = player.GetGeneralList();
        if (bulist.Count <= 0)
            return;

        isAllGeneralDrag = true;

        isGeneralDrag = false;
        isMechanicDrag = false;

        MakeLineRenderer();
    }
}

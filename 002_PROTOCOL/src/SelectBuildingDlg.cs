/*
 * Drives the action bar that appears over a selected territory building. SetControl binds every
 * button, label and panel once. SetButton (for the player's own territory) or SetButtonVisit (when
 * visiting) then chooses which buttons show for the building's kind and work state. Update
 * refreshes cost labels, the bank and mill timers, and the tutorial arrow every frame. Each
 * per-kind SetButtonXxx method starts from HideAllButton and places the buttons it wants into five
 * fixed x slots through SetButton(index, go). Click handlers fetch the selected building from the
 * CTerritory singleton at click time. They then open another form, ask for confirmation through a
 * MessageBox callback that sends a packet, or call a TerritoryWorker method.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BaseTable;

//건물이 선택되었을 때 나오는 창

public class SelectBuildingDlg : UIForm
{
    #region _control
    UIScrollView _scrollView;
    UIGrid _grid;

    /// <summary>
    /// Each _go field is the root object of one button group under the grid. Activating or
    /// deactivating it is the only way a feature is shown or hidden, and SetButton(index, go) also
    /// moves it into a slot.
    /// </summary>
    GameObject _goUseCash;
    GameObject _goInfo;
    GameObject _goExtend;
    GameObject _goReinforceUnit;
    GameObject _goReinforceWeapon;
    GameObject _goProduceWeapon;
    GameObject _goCollectCoin;
    GameObject _goGrow;
    GameObject _goHelp;
    GameObject _goHarvest;
    GameObject _goSupportUnitCondition;
    GameObject _goGeneral;
    GameObject _goProduceUnit;
    GameObject _goDivideUnit;
    GameObject _goProduceHorseUnit;
    GameObject _goUseCashHorse;
    GameObject _goExtendCaltrop;
    GameObject _goRechargePowder;
    GameObject _goRechargeAllPowder;
    GameObject _goRepairTrap;
    GameObject _goRepairAllTrap;
    GameObject _goSave;
    GameObject _goTakeOut;
    GameObject _goSaveing;
    GameObject _goExtendBuilding;
    GameObject _goGeneralEnchant;
    GameObject _goSiegeUpgrade;
    GameObject _goUseCashExtend;
    GameObject _goStartMill;
    GameObject _goCompleteMill;
    GameObject _goMarketTrade;
    GameObject _goRemoveBuilding;

    // 버튼
    UIButtonEx _buttonUseCash;
    /// <summary>
    /// Click targets bound inside each group's "Sprite_BtnFrame" child. Several of them share one
    /// handler in SetControl, so the handler must work out from the selected building which action
    /// applies.
    /// </summary>
    UIButtonEx _buttonInfo;
    UIButtonEx _buttonExtend;
    UIButtonEx _buttonReinforceUnit;
    UIButtonEx _buttonReinforceWeapon;
    UIButtonEx _buttonProduceWeapon;
    UIButtonEx _buttonCollectCoin;
    UIButtonEx _buttonGrow;
    UIButtonEx _buttonHelp;
    UIButtonEx _buttonHarvest;
    UIButtonEx _buttonSupportUnitCondition;
    UIButtonEx _buttonGeneral;
    UIButtonEx _buttonProduceUnit;
    UIButtonEx _buttonDivideUnit;
    UIButtonEx _buttonProduceHorseUnit;
    UIButtonEx _buttonUseCashHorse;
    UIButtonEx _buttonExtendCaltrop;
    UIButtonEx _buttonRechargePowder;
    UIButtonEx _buttonAllRechargePowder;
    UIButtonEx _buttonRepairTrap;
    UIButtonEx _buttonAllRepairTrap;
    UIButtonEx _buttonSave;
    UIButtonEx _buttonTakeOut;
    UIButtonEx _buttonSaveing;
    UIButtonEx _buttonExtendBuilding;
    UIButtonEx _buttonGeneralEnchant;
    UIButtonEx _buttonSiegeUpgrade;
    UIButtonEx _buttonUseCashExtend;
    UIButtonEx _buttonStartMill;
    UIButtonEx _buttonCompleteMill;
    UIButtonEx _buttonMarketTrade;
    UIButtonEx _buttonRemoveBuilding;

    // 라벨
    UILabel _labelExtend;
    /// <summary>
    /// Cost and caption labels inside the button groups. They are rewritten whenever the buttons
    /// are rebuilt, and some of them on every half-second tick in UpdateSelectBuildingInfo.
    /// </summary>
    UILabel _labelExtendCost;
    UILabel _labelUseCashCost;
    UILabel _labelUseCashHorse;
    UILabel _labelRepaireTrapCost;
    UILabel _labelAllRepaireTrapCost;
    UILabel _labelExtendCaltrop;
    UILabel _labelExtendCaltropCost;
    UILabel _labelRechargePowderCost;
    UILabel _labelAllRechargePowderCost;
    UILabel _labelSaveAvailable;
    UILabel _labelSave_ing_Available;
    UILabel _labelReinforceBuilding;
    UILabel _labelReinforceBuilding_cost;
    UILabel _labelUseCashExtend;
    UILabel _labelUseCashExtendCost;
    UILabel _labelRemoveBuilding;

    // 시간
    UILabel _labelCompleteMillTime;

    // 상단
    UILabel _labelName;
    UILabel _labelLevel;
    UIButtonEx _buttonClose;

    // 튜토리얼 화살표
    GameObject _goArrow;
    #endregion

    /// <summary>
    /// Maps a slot number 1 to 5 to a local x position under the grid. Slot numbers outside this
    /// range are ignored by SetButton, so a button assigned to slot 6 stays hidden.
    /// </summary>
    Dictionary<int, Vector3> _posList = new Dictionary<int, Vector3>();
    /// <summary>
    /// Time of the last refresh in UpdateSelectBuildingInfo. It starts at DateTime.MinValue (0
    /// ticks), so the first Update after creation always passes the half-second throttle.
    /// </summary>
    DateTime _lastUpdateTime = DateTime.MinValue;

    /// <summary>
    /// Holds the tutorial control last handled on this form, so the arrow is rebuilt only when the
    /// tutorial points at a different control or comes back from another form.
    /// </summary>
    string _enableControl = string.Empty;

    /// <summary>
    /// One-time binding of every control by child name under the grid and the "Win" header,
    /// followed by fixed layout tweaks. Every GetChildNoRecursive lookup is dereferenced straight
    /// away, so each named child must exist in the prefab. The five slot positions are also filled
    /// here, and SetButton(index, go) depends on them.
    /// </summary>
    public override void SetControl()
    {
        // The form's root panel is put at depth 2 and the scroll view's panel at depth 3, so the
        // button strip draws above the form's own widgets.
        UIPanel uiPanel = UIObject.GetComponent<UIPanel>();
        uiPanel.depth = 2;

        // 스크롤뷰
        base.BindControl(UIObject.transform, ref _scrollView, "DragPanel_SelectBuilding");
        // Turns off clipping on the scroll view's panel so that buttons placed outside the scroll
        // area stay visible.
        if (_scrollView != null)
        {
            UIPanel panel = _scrollView.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.clipping = UIDrawCall.Clipping.None;
            }
        }

        // Moves the clip offset up to y = 40 and sets the clip region height (the w component) to
        // 220 on the same scroll panel.
        UIPanel panel2 = _scrollView.GetComponent<UIPanel>();
        panel2.depth = 3;
        Vector2 clipOffset = panel2.clipOffset;
        clipOffset.y = 40f;
        panel2.clipOffset = clipOffset;
        Vector4 baseClipRegion = panel2.baseClipRegion;
        baseClipRegion.w = 220f;
        panel2.baseClipRegion = baseClipRegion;

        // 그리드
        base.BindControl(_scrollView.transform, ref _grid, "Grid");
        // Horizontal sorting is configured here, but the grid component is disabled at the end of
        // SetControl. Visible slots are positioned through _posList.
        _grid.sorting = UIGrid.Sorting.Horizontal;

        // 기능 버튼
        // 버프 내스닫기
        Transform trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_UseCash");
        // Every button group follows the same steps: find the group by name directly under the
        // grid, keep its GameObject for show and hide, then bind its button frame and any cost or
        // caption labels inside it.
        _goUseCash = trans.gameObject;
        base.BindControl(trans, ref _labelUseCashCost, "Label_Cash");
        base.BindControl(trans, ref _buttonUseCash, "Sprite_BtnFrame");

        // 정보
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Info");
        _goInfo = trans.gameObject;
        base.BindControl(trans, ref _buttonInfo, "Sprite_BtnFrame");

        // 건설/성장/보충/강화/교환
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Extend");
        _goExtend = trans.gameObject;
        base.BindControl(trans, ref _labelExtend, "Label");
        base.BindControl(trans, ref _labelExtendCost, "Label_Coin");
        base.BindControl(trans, ref _buttonExtend, "Sprite_BtnFrame");

        // 병기병무
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ReinforceUnit");
        _goReinforceUnit = trans.gameObject;
        base.BindControl(trans, ref _buttonReinforceUnit, "Sprite_BtnFrame");

        // 병법강화
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ReinforceWeapon");
        _goReinforceWeapon = trans.gameObject;
        base.BindControl(trans, ref _buttonReinforceWeapon, "Sprite_BtnFrame");

        // 병기제조
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ProduceWeapon");
        _goProduceWeapon = trans.gameObject;
        base.BindControl(trans, ref _buttonProduceWeapon, "Sprite_BtnFrame");

        // 수집
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_CollectCoin");
        _goCollectCoin = trans.gameObject;
        base.BindControl(trans, ref _buttonCollectCoin, "Sprite_BtnFrame");

        // 재배
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Grow");
        _goGrow = trans.gameObject;
        base.BindControl(trans, ref _buttonGrow, "Sprite_BtnFrame");

        // 구원요청
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Help");
        _goHelp = trans.gameObject;
        base.BindControl(trans, ref _buttonHelp, "Sprite_BtnFrame");

        // 수확
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Harvest");
        _goHarvest = trans.gameObject;
        base.BindControl(trans, ref _buttonHarvest, "Sprite_BtnFrame");

        // 지원부대현황
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_SupportUnitConditon");
        _goSupportUnitCondition = trans.gameObject;
        base.BindControl(trans, ref _buttonSupportUnitCondition, "Sprite_BtnFrame");

        // 장수배치
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_General");
        _goGeneral = trans.gameObject;
        base.BindControl(trans, ref _buttonGeneral, "Sprite_BtnFrame");

        // 병력생산
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ProduceUnit");
        _goProduceUnit = trans.gameObject;
        base.BindControl(trans, ref _buttonProduceUnit, "Sprite_BtnFrame");

        // 병력조정
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_DivideUnit");
        _goDivideUnit = trans.gameObject;
        base.BindControl(trans, ref _buttonDivideUnit, "Sprite_BtnFrame");

        // 기마대 생산
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ProduceHorseUnit");
        _goProduceHorseUnit = trans.gameObject;
        base.BindControl(trans, ref _buttonProduceHorseUnit, "Sprite_BtnFrame");

        // 기마대 감소
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_UseCash_Horse");
        _goUseCashHorse = trans.gameObject;
        base.BindControl(trans, ref _labelUseCashHorse, "Label_Cash");
        base.BindControl(trans, ref _buttonUseCashHorse, "Sprite_BtnFrame");

        // 보강
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ExtendCaltrop");
        _goExtendCaltrop = trans.gameObject;
        base.BindControl(trans, ref _labelExtendCaltrop, "Label");
        base.BindControl(trans, ref _labelExtendCaltropCost, "Label_Cash");
        base.BindControl(trans, ref _buttonExtendCaltrop, "Sprite_BtnFrame");

        // 제분시작
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_StartMill");
        _goStartMill = trans.gameObject;
        base.BindControl(trans, ref _buttonStartMill, "Sprite_BtnFrame");

        // 제분완료
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_CompleteMill");
        _goCompleteMill = trans.gameObject;
        base.BindControl(trans, ref _buttonCompleteMill, "Sprite_BtnFrame");
        base.BindControl(trans, ref _labelCompleteMillTime, "Label_Available");

        // 시장
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Market");
        _goMarketTrade = trans.gameObject;
        base.BindControl(trans, ref _buttonMarketTrade, "Sprite_BtnFrame");
        // The market group starts hidden. Only SetButtonMarket brings it back, and only when the
        // building is not working.
        _goMarketTrade.SetActive(false);

        // 철거
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Demolish");
        _goRemoveBuilding = trans.gameObject;
        base.BindControl(trans, ref _buttonRemoveBuilding, "Sprite_BtnFrame");
        // The demolish group also starts hidden. It is shown only by SetButtonRemoveBuilding, for
        // kinds that GameDef.IsCanRemoveNaturalObj accepts.
        _goRemoveBuilding.SetActive(false);
        base.BindControl(trans, ref _labelRemoveBuilding, "Label");

        // 함정
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RechargePowder");
        _goRechargePowder = trans.gameObject;
        base.BindControl(trans, ref _labelRechargePowderCost, "Label_Cash");
        base.BindControl(trans, ref _buttonRechargePowder, "Sprite_BtnFrame");

        // 전체 함정
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RechargeAllPowder");
        _goRechargeAllPowder = trans.gameObject;
        base.BindControl(trans, ref _labelAllRechargePowderCost, "Label_Cash");
        base.BindControl(trans, ref _buttonAllRechargePowder, "Sprite_BtnFrame");

        // 목책 ,방벽
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RepairTrap");
        _goRepairTrap = trans.gameObject;
        base.BindControl(trans, ref _labelRepaireTrapCost, "Label_Cash");
        base.BindControl(trans, ref _buttonRepairTrap, "Sprite_BtnFrame");

        // 전체 목책 ,방벽
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_RepairAllTrap");
        _goRepairAllTrap = trans.gameObject;
        base.BindControl(trans, ref _labelAllRepaireTrapCost, "Label_Cash");
        base.BindControl(trans, ref _buttonAllRepairTrap, "Sprite_BtnFrame");

        // 저장
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Save");
        _goSave = trans.gameObject;
        base.BindControl(trans, ref _labelSaveAvailable, "Label_Available");
        base.BindControl(trans, ref _buttonSave, "Sprite_BtnFrame");

        // 인출
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_TakeOut");
        _goTakeOut = trans.gameObject;
        base.BindControl(trans, ref _buttonTakeOut, "Sprite_BtnFrame");

        // 저장 중
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_Save_ing");
        _goSaveing = trans.gameObject;
        base.BindControl(trans, ref _labelSave_ing_Available, "Label_Available");
        base.BindControl(trans, ref _buttonSaveing, "Sprite_BtnFrame");

        // 보강
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_ExtendBuilding");
        _goExtendBuilding = trans.gameObject;
        base.BindControl(trans, ref _labelReinforceBuilding, "Label");
        base.BindControl(trans, ref _labelReinforceBuilding_cost, "Label_Cash");
        base.BindControl(trans, ref _buttonExtendBuilding, "Sprite_BtnFrame");

        // 장수보물
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_General_Enchant");
        _goGeneralEnchant = trans.gameObject;
        base.BindControl(trans, ref _buttonGeneralEnchant, "Sprite_BtnFrame");
        // The cash label inside this group is bound only to hide it. Nothing else keeps a
        // reference to it, so this button shows no price.
        UILabel labelCash = null;
        base.BindControl(trans, ref labelCash, "Label_Cash");
        labelCash.gameObject.SetActive(false);

        // 공성전략
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_SiegeUpgrade");
        _goSiegeUpgrade = trans.gameObject;
        // The siege group starts hidden and appears only through SetButtonPalace. Its cash label
        // is hidden the same way as the general-enchant label above.
        _goSiegeUpgrade.SetActive(false);
        base.BindControl(trans, ref _buttonSiegeUpgrade, "Sprite_BtnFrame");
        UILabel labelCash2 = null;
        base.BindControl(trans, ref labelCash2, "Label_Cash");
        labelCash2.gameObject.SetActive(false);

        // 사용해서 건설/성장
        trans = NkUtil.GetChildNoRecursive(_grid.transform, "Btn_UseCash_Extend");
        _goUseCashExtend = trans.gameObject;
        base.BindControl(trans, ref _labelUseCashExtend, "Label");
        base.BindControl(trans, ref _labelUseCashExtendCost, "Label_Cash");
        base.BindControl(trans, ref _buttonUseCashExtend, "Sprite_BtnFrame");

        // 상단
        Transform trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        base.BindControl(trans_win, ref _labelName, "Label_Title");
        base.BindControl(trans_win, ref _labelLevel, "Label_Lv");
        base.BindControl(trans_win, ref _buttonClose, "Btn_Close");
        this.BindEvent(_buttonClose, this.OnClickClose);

        // Grid 의 내부 그룹별로 BoxCollider 컴포넌트 추가.
        for (int i = 0; i < _grid.transform.childCount; i++)
        {
            Transform child = _grid.transform.GetChild(i);
            if (null == child) continue;

            // A child that already has a BoxCollider is reused rather than given a second one.
            // Either way it gets the same fixed center and size.
            BoxCollider newCollider = child.GetComponent<BoxCollider>();
            if (null == newCollider)
            {
                newCollider = child.gameObject.AddComponent<BoxCollider>();
            }

            if (newCollider != null)
            {
                // Every group gets a 150 by 110 box offset by (20, 3). All boxes are left disabled
                // by this setup, so they do not take clicks from here.
                Vector3 center = new Vector3(20f, 3f, 0f);
                Vector3 size = new Vector3(150f, 110f, 0f);
                newCollider.center = center;
                newCollider.size = size;
                newCollider.enabled = false;
            }
        }

        // Several buttons share a handler: Extend, Grow and ExtendCaltrop go to OnClickExtend;
        // CollectCoin and Harvest go to OnClickCollect; the three produce buttons go to
        // OnClickMakeSolider; the two single and two "all" trap buttons go to OnClickRechargeTrap
        // and OnClickAllRechargeTrap.
        this.BindEvent(_buttonUseCash, this.OnClickUseCash);
        this.BindEvent(_buttonInfo, this.OnClickInfo);
        this.BindEvent(_buttonExtend, this.OnClickExtend);
        this.BindEvent(_buttonReinforceUnit, this.OnClickUnitUpgrade);
        this.BindEvent(_buttonReinforceWeapon, this.OnClickWeaponUpgrade);
        this.BindEvent(_buttonProduceWeapon, this.OnClickMakeSolider);
        this.BindEvent(_buttonCollectCoin, this.OnClickCollect);
        this.BindEvent(_buttonGrow, this.OnClickExtend);
        this.BindEvent(_buttonHelp, this.OnClickSupportRequest);
        this.BindEvent(_buttonHarvest, this.OnClickCollect);
        this.BindEvent(_buttonSupportUnitCondition, this.OnClickSupportUnitCondition);
        this.BindEvent(_buttonGeneral, this.OnClickDeployGeneral);
        this.BindEvent(_buttonProduceUnit, this.OnClickMakeSolider);
        this.BindEvent(_buttonDivideUnit, this.OnClickDivideUnit);
        this.BindEvent(_buttonProduceHorseUnit, this.OnClickMakeSolider);
        this.BindEvent(_buttonUseCashHorse, this.OnClickBuyHorse);
        this.BindEvent(_buttonExtendCaltrop, this.OnClickExtend);
        this.BindEvent(_buttonRechargePowder, this.OnClickRechargeTrap);
        this.BindEvent(_buttonAllRechargePowder, this.OnClickAllRechargeTrap);
        this.BindEvent(_buttonRepairTrap, this.OnClickRechargeTrap);
        this.BindEvent(_buttonAllRepairTrap, this.OnClickAllRechargeTrap);
        this.BindEvent(_buttonSave, this.OnClickSave);
        this.BindEvent(_buttonTakeOut, this.OnClickTakeOut);
        this.BindEvent(_buttonSaveing, this.OnClickSave_ing);
        this.BindEvent(_buttonExtendBuilding, this.OnClickReinforceBuilding);
        this.BindEvent(_buttonGeneralEnchant, this.OnClickGeneralEnchant);
        this.BindEvent(_buttonSiegeUpgrade, this.OnClickSiegeUpgrade);
        this.BindEvent(_buttonUseCashExtend, this.OnClickUseCashExtend);
        this.BindEvent(_buttonStartMill, this.OnClickStartMill);
        this.BindEvent(_buttonCompleteMill, this.OnClickCompleteMill);
        this.BindEvent(_buttonMarketTrade, this.OnClickMarketTrade);
        this.BindEvent(_buttonRemoveBuilding, this.OnClickRemoveBuilding);

        // Slots are 146 units apart, from -219 to 365. Slot 1 is the leftmost, so a building with
        // Info, Extend and one action shows them at -219, -73 and 73.
        _posList.Clear();
        _posList.Add(1, new Vector3(-219f, 0f, 0f));
        _posList.Add(2, new Vector3(-73f, 0f, 0f));
        _posList.Add(3, new Vector3(73f, 0f, 0f));
        _posList.Add(4, new Vector3(219f, 0f, 0f));
        _posList.Add(5, new Vector3(365f, 0f, 0f));

        // With the grid and scroll view disabled, button positions come from SetButton(index, go)
        // rather than from automatic layout or dragging.
        _grid.enabled = false;
        _scrollView.enabled = false;

        // 그리드 x 위치 반전
        Vector3 args = _grid.transform.localPosition;
        // Negates the grid's local x, so a grid placed at x = 120 in the prefab ends up at x =
        // -120.
        args.x = -args.x;
        _grid.transform.localPosition = args;
    }

    /// <summary>
    /// Runs every frame. The info refresh throttles itself to every 500 ms, and the tutorial arrow
    /// rebuilds only when the tutorial's target control changes.
    /// </summary>
    public override void Update()
    {
        UpdateSelectBuildingInfo();
        SetTutorialArrow();
    }

    private void SetTutorialArrow() // 화살표 처리
    {
        // Outside a tutorial the whole form is re-enabled on every call, which undoes the locking
        // done below once the tutorial ends.
        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()) // 튜토리얼중에는 다른 버튼, HUD 에 가 막힘처리
        {
            PublicMethod.SetWidgetEnable(gameObject, true, string.Empty);
        }

        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            return;

        // UIName names the form the tutorial currently points at, and EnableControl names the one
        // child under the grid that stays usable.
        string strUIName = NrTSingleton<QuestManager>.Instance.TutorialInfo.UIName;
        string strEnableControl = NrTSingleton<QuestManager>.Instance.TutorialInfo.EnableControl;

        // Only the arrow is removed here. The widget lock and the _enableControl bookkeeping below
        // still run.
        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
        {
            if (null != _goArrow) // 화살표 명령 없으면. destroy
                DestroyImmediate(_goArrow);
        }

        // When the tutorial points at another form, this whole form is locked. _enableControl is
        // cleared so that returning to this form unlocks its control and rebuilds the arrow.
        if (strUIName != gameObject.name)
        {
            _enableControl = null;
            PublicMethod.SetWidgetEnable(gameObject, false, string.Empty);
            return;
        }

        // The arrow and lock have already been set up for this control. Returning here stops the
        // prefab from being instantiated again every frame.
        if (strEnableControl == _enableControl)
            return;

        if (null != _goArrow) // 화살표 방향 이동
            DestroyImmediate(_goArrow);

        // The lookup is direct children of the grid only, so EnableControl must match a button
        // group name such as "Btn_Extend".
        Transform trans = NkUtil.GetChildNoRecursive(_grid.transform, strEnableControl);

        // Disables every widget of this form except the named control. If the name is not found
        // under the grid, the lock still applies but no arrow is created.
        PublicMethod.SetWidgetEnable(gameObject, false, strEnableControl); // 이 컨트롤은 쓸수 있게 한다.

        if (null != trans)
        {
            string UIPrefabName = "Interface/tuto_arrow";
            // The arrow prefab is loaded without instantiating, then instantiated below and
            // parented to the target button so it moves with that slot.
            UnityEngine.Object arrow = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(UIPrefabName, "UI Root (2D)");
            if (null != arrow)
            {
                _goArrow = GameObject.Instantiate(arrow) as GameObject;
                if (null != _goArrow)
                {
                    _goArrow.layer = LayerMask.NameToLayer("D05_GUI");

                    // 부모 
                    _goArrow.transform.parent = trans;

                    // 화살표 스케일 초기화
                    Vector3 args = Vector3.zero;
                    // Resets the scale to one after parenting so the arrow is not scaled by its
                    // new parent.
                    args.x = 1;
                    args.y = 1;
                    args.z = 1;
                    _goArrow.transform.localScale = args;

                    // 화살표 위치
                    Vector3 arrow_args = Vector3.zero;
                    // Only z is taken from the target's local position. x and y are then fixed at
                    // (-20, 80) relative to the parent button, so the arrow sits just above and
                    // left of the button's origin.
                    arrow_args = trans.localPosition;
                    arrow_args.x = -20;
                    arrow_args.y = 80;
                    _goArrow.transform.localPosition = arrow_args;

                    // 각도
                    Vector3 local_rotate = Vector3.zero;
                    _goArrow.transform.localEulerAngles = local_rotate;

                    // panel depth
                    _goArrow.GetComponent<UIPanel>().depth = 5;

                    // The arrow's own panel was set to depth 5 just above, above the depths 2 and
                    // 3 used by this form's panels.
                    _goArrow.SetActive(true);
                }
            }
        }
        // Remembered even when no arrow was built, so the next frame with the same target returns
        // early.
        _enableControl = strEnableControl;
    }

    /// <summary>
    /// Entry point for the player's own territory. It sets the header, may move the camera during a
    /// tutorial step, hides every group, lets one kind-specific method show the right buttons, and
    /// finally repositions the grid.
    /// </summary>
    public void SetButton(CTerritoryBuilding territoryBuilding)
    {
        int kind = territoryBuilding.kind;
        int level = territoryBuilding.level;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, NrBuildingInfoType.NORMAL);
        if (buildingInfo != null)
        {
            _labelName.text = buildingInfo.Name;
            _labelLevel.text = string.Format("Lv.{0}", level);
        }

        // Both bytes are passed as zero together with the tutorial quest kind. When this overload
        // of IsTutorial returns true, the camera is centred on the building before the buttons are
        // laid out.
        byte territoryCenter = 0;
        byte soon2fast = 0;
        short kind1 = NrTSingleton<QuestManager>.Instance.TutorialInfo.GetTutoQuestKind();
        bool isTutoDestory = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial(territoryCenter, soon2fast, kind1);

        if (isTutoDestory == true)
        {
            SetCameraPos(territoryBuilding);
        }

        // 버튼 숨기기. 켜진거만 겹치지 않게 4개만 켜짐.
        HideAllButton();

        // Kind numbers are checked in order and the first match wins. Kinds 2001 to 2003 share the
        // trap branch. Any kind not listed and not removable falls through to SetButtonCommon.
        if (territoryBuilding.kind == 15) // 궁궐
        {
            SetButtonPalace(territoryBuilding);
        }
        else if (territoryBuilding.kind == 0) // 자원시설 : 농장
        {
            SetButtonCollect(territoryBuilding);
        }
        else if (territoryBuilding.kind == 24 || territoryBuilding.kind == 25 || territoryBuilding.kind == 26) // 자원시설 : 수확
        {
            SetButtonHarvest(territoryBuilding);
        }
        else if (territoryBuilding.kind == 10 || territoryBuilding.kind == 12) // 병력 생산 : 도열, 민병대
        {
            SetButtonMakeUnit(territoryBuilding);
        }
        else if (territoryBuilding.kind == 13) // 병력 생산 : 대장간
        {
            SetButtonMakeWeapon(territoryBuilding);
        }
        else if (territoryBuilding.kind == 40) // 병력 생산 : 마구간
        {
            SetButtonMakeCavalry(territoryBuilding);
        }
        else if (territoryBuilding.kind == 21) // 병기 학교
        {
            SetButtonReinforceUnit(territoryBuilding);
        }
        else if (territoryBuilding.kind == 22) // 병법 학교
        {
            SetButtonReinforceWeapon(territoryBuilding);
        }
        else if (territoryBuilding.kind == 9) // 주둔지
        {
            SetButtonCamp(territoryBuilding);
        }
        else if (territoryBuilding.kind == 41) // 기마 주둔지
        {
            SetButtonCavalryCamp(territoryBuilding);
        }
        else if (territoryBuilding.kind == 19) // 봉화대
        {
            SetButtonBeacon(territoryBuilding);
        }
        else if (territoryBuilding.kind == 2001 || territoryBuilding.kind == 2002 || territoryBuilding.kind == 2003) // 함정, 목책, 방벽
        {
            SetButtonTrap(territoryBuilding);
        }
        else if (territoryBuilding.kind == 3) // 금고
        {
            SetButtonBank(territoryBuilding);
        }
        else if (territoryBuilding.kind == 997) // 포탑(투기장)
        {
            SetButtonGoldTurret(territoryBuilding);
        }
        else if (territoryBuilding.kind == 46) // 제분 시설
        {
            SetButtonMill(territoryBuilding);
        }
        else if (territoryBuilding.kind == 48) // 시장
        {
            SetButtonMarket(territoryBuilding);
        }
        else if (GameDef.IsCanRemoveNaturalObj(territoryBuilding.kind) == true) // 철거 가능 자연물
        {
            SetButtonRemoveBuilding(territoryBuilding);
        }
        else // 공통
        {
            SetButtonCommon(territoryBuilding);
        }

        // Runs after the kind-specific method, so it sees the final set of active groups.
        _grid.Reposition();
    }

    // 방 문문시 버튼 처리
    public void SetButtonVisit(CTerritoryBuilding territoryBuilding)
    {
        // Removable natural objects get an empty bar when visiting; even the header text is left
        // unchanged.
        int kind = territoryBuilding.kind;
        if (GameDef.IsCanRemoveNaturalObj(kind) == true) // 철거 가능 자연물
        {
            HideAllButton();
            return;
        }

        int level = territoryBuilding.level;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, NrBuildingInfoType.NORMAL);
        if (buildingInfo != null)
        {
            _labelName.text = buildingInfo.Name;
            _labelLevel.text = string.Format("Lv.{0}", level);
        }

        // 버튼 숨기기. 켜진거만 겹치지 않게 4개만 켜짐.
        HideAllButton();

        // Visitors only get the Info button, always in slot 1.
        SetButton(1, _goInfo);

        _grid.Reposition();
    }

    // TimeCheck
    private void UpdateSelectBuildingInfo() // 건물이 선택되면 0.5 초마다 업데이트
    {
        // DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. For example, if the
        // last refresh was at 1,000,000 ms and now is 1,000,300 ms, 1,000,300 < 1,000,500 and the
        // call returns without doing anything.
        long currentTime = System.DateTime.Now.Ticks / 10000;
        long lastGettedTime = _lastUpdateTime.Ticks / 10000;
        if (currentTime < lastGettedTime + 500) // 0.5 초 mili second
        {
            return;
        }

        // Updated before any work so that a missing selection still counts as a refresh, which
        // keeps the throttle steady.
        _lastUpdateTime = System.DateTime.Now;

        // Re-read on every tick rather than cached, so the labels follow the current selection
        // even if it changed since SetButton.
        CTerritoryBuilding territoryBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null != territoryBuilding)
        {
            // The instant-finish price comes from the seconds left until GetCompleteTime. As the
            // timer runs down, this label is recomputed every half second.
            int cost = GlobalFunc.GetCostZemFromBuild(territoryBuilding.GetCompleteTime() - PublicMethod.time());
            string str = ValtaNix.NTextManager.Instance.GetText("Interface", "1864"); // {0} Z
            string allText = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allText,
                str,
                "param", cost);

            _labelUseCashCost.text = allText;
        }

        // The horse price uses max capacity minus the current horse count, so it updates even when
        // nothing is selected.
        int costHorse = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity() - NrTSingleton<CTerritory>.Instance.get_horse_num();
        int costReplaceHorse = GlobalFunc.GetCostZemFromHorse(costHorse);
        string strHorse = ValtaNix.NTextManager.Instance.GetText("Interface", "1864"); // {0} Z
        string allTextHorse = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allTextHorse,
            strHorse,
            "param", costReplaceHorse);

        _labelUseCashHorse.text = allTextHorse;

        // For kind 15, when the instant-finish group is showing and the building object's own
        // palace upgrade button is active, the Extend and UseCash groups are removed here and the
        // grid is repositioned.
        if (territoryBuilding != null && territoryBuilding.kind == 15 && // 궁궐. 업그레이드 불가능이면 강화 버튼 보이지 않게
            _goUseCash.activeInHierarchy && territoryBuilding.buildingObj.Btn_PalaceUpagrade.gameObject.activeInHierarchy)
        {
            _goExtend.SetActive(false);
            _goUseCash.SetActive(false);
            _grid.Reposition();
        }

        // Everything after this point needs a building: the bank countdown and the mill buttons.
        if (territoryBuilding == null)
            return;

        // 금고
        if (territoryBuilding.kind == 3)
        {
            bank_update(territoryBuilding);
        }

        // mill_btn_update checks the kind itself, so it is safe to call for any building.
        mill_btn_update(territoryBuilding);
    }

    /// <summary>
    /// Recomputes the deposit state and swaps between the Save and Saving groups. While waiting, it
    /// also writes the countdown.
    /// </summary>
    private void bank_update(CTerritoryBuilding building)
    {
        long minute = 0;
        long second = 0;
        bool is_waiting = false;
        bool is_fulled = false;
        bool what = bank_can_deposit(building, ref is_waiting, ref is_fulled, ref minute, ref second);
        bank_set_save_button(building, is_waiting, is_fulled);

        if (true == is_waiting)
        {
            // D2 pads both parts to two digits, so 2 minutes 5 seconds shows as "02:05" inside the
            // [ECE723] color tag.
            _labelSave_ing_Available.text = string.Format("[ECE723]{0:D2}:{1:D2}[-]", minute, second);
        }
    }

    /// <summary>
    /// Called every half second, so the start/complete mill buttons and their countdown follow the
    /// server's start time without a new selection.
    /// </summary>
    private void mill_btn_update(CTerritoryBuilding building)// 제분
    {
        if (building.kind != 46) return;

        mill_start_set_button(building);
    }

    // 버튼 전체 숨기기
    private void HideAllButton()
    {
        // Every group this form can show is turned off. SetButton(index, go) only activates, so
        // the per-kind methods rely on this to clear buttons left over from the previous building.
        _goInfo.SetActive(false);
        _goExtend.SetActive(false);
        _goGrow.SetActive(false);
        _goUseCash.SetActive(false);
        _goCollectCoin.SetActive(false);
        _goHarvest.SetActive(false);
        _goUseCashHorse.SetActive(false);
        _goProduceUnit.SetActive(false);
        _goProduceWeapon.SetActive(false);
        _goProduceHorseUnit.SetActive(false);
        _goReinforceUnit.SetActive(false);
        _goReinforceWeapon.SetActive(false);
        _goDivideUnit.SetActive(false);
        _goGeneral.SetActive(false);
        _goSupportUnitCondition.SetActive(false);
        _goHelp.SetActive(false);
        _goRepairTrap.SetActive(false);
        _goExtendCaltrop.SetActive(false);
        _goRechargePowder.SetActive(false);
        _goSave.SetActive(false);
        _goTakeOut.SetActive(false);
        _goSaveing.SetActive(false);
        _goExtendBuilding.SetActive(false);
        _goGeneralEnchant.SetActive(false);
        _goSiegeUpgrade.SetActive(false);
        _goUseCashExtend.SetActive(false);
        _goRechargeAllPowder.SetActive(false);
        _goRepairAllTrap.SetActive(false);

        _goStartMill.SetActive(false);
        _goCompleteMill.SetActive(false);
        _goMarketTrade.SetActive(false);
        _goRemoveBuilding.SetActive(false);
    }

    /// <summary>
    /// Moves the "CamTarget" object so the building sits below the screen centre. The target is the
    /// terrain point seen one eighth of the screen height above the building's projected centre.
    /// </summary>
    private void SetCameraPos(CTerritoryBuilding territoryBuilding)
    {
        // 바닥의 화면 중앙의 위치를 구한다.
        Vector3 buildingCenter = Vector3.zero;
        buildingCenter.x = territoryBuilding.buildingObj.CenterPos.x;
        buildingCenter.z = territoryBuilding.buildingObj.CenterPos.z;
        buildingCenter.y = 1.0f;

        float screen_width = Screen.width;
        float screen_height = Screen.height;

        Vector3 upOffset = Vector3.zero;
        // For a 1080-pixel-high screen the offset is 135 pixels upward in screen space.
        upOffset.y = screen_height * 0.125f;

        // The building centre is taken at y = 1 on its x/z centre, so the projection starts just
        // above ground level.
        Vector3 ScreenPos = MainCameraController.CamMain.WorldToScreenPoint(buildingCenter);
        Vector3 ScreenPos_offset = ScreenPos + upOffset;

        // The ray through the offset screen point is tested against the terrain layer up to 180
        // units away; the hit point becomes the camera target.
        Ray ray = MainCameraController.CamMain.ScreenPointToRay(ScreenPos_offset);
        int layerMask = 1 << LayerMask.NameToLayer("D00_TERRAIN");
        RaycastHit destCast;
        Physics.Raycast(ray, out destCast, 180, layerMask);

        // The move is a one-second iTween from the current position. If "CamTarget" is not found,
        // the camera is left as it is.
        GameObject targetCamera = GameObject.Find("CamTarget");
        if (null != targetCamera)
        {
            iTween.MoveTo(targetCamera, destCast.point, 1.0f);
        }
    }

    /// <summary>
    /// Places a group in a numbered slot and shows it. Indices without an entry in _posList
    /// (anything other than 1 to 5) do nothing, so the group stays hidden from HideAllButton.
    /// </summary>
    private void SetButton(int index, GameObject go)
    {
        // A caller that counts past five, such as SetButtonPalace with six buttons, loses its
        // later buttons silently at this check.
        if (_posList.ContainsKey(index) == false)
            return;

        Vector3 pos = _posList[index];
        // Only x and y come from the slot; z is kept from the group so its depth ordering stays
        // the same.
        pos.z = go.transform.localPosition.z;
        go.transform.localPosition = pos;
        go.SetActive(true);
    }

    /// <summary>
    /// Fills a cost label with the next level's price and colors it by CanUpgrade. It reads the
    /// current selection rather than a parameter, so it must run while the building being shown is
    /// still selected.
    /// </summary>
    private void setbuttonextend_common(UILabel lb_cost)
    {
        CTerritoryBuilding selectedTerritoryBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (selectedTerritoryBuilding == null)
            return;

        bool isCanUpgrade = false;
        bool isNotEnoughMoney = false;
        bool isLockedPalaceLevel = false;
        bool isLockedBuildingLevel = false;
        bool isLockedLion = false;

        // The final false argument and the four ref flags are passed to CanUpgrade; only its
        // boolean result is used here.
        isCanUpgrade = selectedTerritoryBuilding.CanUpgrade(ref isLockedPalaceLevel, ref isNotEnoughMoney,
            ref isLockedBuildingLevel, ref isLockedLion, false);

        long cost = 0;
        NrBuildingInfo buildingInfoOutput = NrTSingleton<TableBuildingInfo>.Instance.Get
            (selectedTerritoryBuilding.kind, selectedTerritoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (buildingInfoOutput != null)
        {
            // CostRice is checked after CostTree, so when both are positive the rice cost wins.
            // For example, CostTree 500 and CostRice 300 show 300. With no next-level entry the
            // label shows 0.
            if (buildingInfoOutput.CostTree > 0)
                cost = buildingInfoOutput.CostTree;

            if (buildingInfoOutput.CostRice > 0)
                cost = buildingInfoOutput.CostRice;
        }

        // N0 adds group separators with no decimals, so 12345 is shown as "12,345" under the
        // current culture.
        if (!isCanUpgrade)
            lb_cost.text = string.Format("[FF4545]{0:N0}[-]", cost);
        else
            lb_cost.text = string.Format("[ECE723]{0:N0}[-]", cost);

    }

    /// <summary>
    /// Trap version of the extend caption. While the building is working it shows the in-progress
    /// text and hides the price; otherwise it restores the caption and price through
    /// setbuttonextend_common.
    /// </summary>
    private void SetButtonExtend_Trap(int kind, CTerritoryBuilding.Status status)
    {
        if (IsWork(status) == true)
        {
            _labelExtendCaltrop.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1011"); // 업그레이드 중
            _labelExtendCaltropCost.gameObject.SetActive(false);
        }
        else
        {
            _labelExtendCaltrop.text = ValtaNix.NTextManager.Instance.GetText("System", "212"); // 보강
            _labelExtendCaltropCost.gameObject.SetActive(true);
            setbuttonextend_common(_labelExtendCaltropCost);
        }
    }

    /// <summary>
    /// Caption and price for the shared Extend button. isProduceItem switches the caption between
    /// the two text entries, and the price follows the same rice-over-tree rule and CanUpgrade
    /// coloring as setbuttonextend_common.
    /// </summary>
    private void SetButtonExtend(bool isProduceItem, int kind, CTerritoryBuilding.Status status)
    {
        if (IsWork(status) == true)
        {
            _labelExtend.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1011"); // 업그레이드 중
            _labelExtendCost.gameObject.SetActive(false);
        }
        else
        {
            // This text entry is fetched first as the default caption, then replaced when the next
            // level produces an item.
            string str = ValtaNix.NTextManager.Instance.GetText("Interface", "1013"); // 건설
            _labelExtend.text = (isProduceItem == true) ?
                ValtaNix.NTextManager.Instance.GetText("Interface", "1018") : // 성장
                str; // 건설

            _labelExtendCost.gameObject.SetActive(true);

            CTerritoryBuilding selectedTerritoryBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
            if (selectedTerritoryBuilding != null)
            {

                bool isCanUpgrade = false;
                bool isNotEnoughMoney = false;
                bool isLockedPalaceLevel = false;
                bool isLockedBuildingLevel = false;
                bool isLockedLion = false;

                isCanUpgrade = selectedTerritoryBuilding.CanUpgrade(ref isLockedPalaceLevel, ref isNotEnoughMoney,
                    ref isLockedBuildingLevel, ref isLockedLion, false);



                long cost = 0;
                NrBuildingInfo buildingInfoOutput = NrTSingleton<TableBuildingInfo>.Instance.Get
                    (selectedTerritoryBuilding.kind, selectedTerritoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

                if (buildingInfoOutput != null)
                {
                    if (buildingInfoOutput.CostTree > 0)
                        cost = buildingInfoOutput.CostTree;

                    if (buildingInfoOutput.CostRice > 0)
                        cost = buildingInfoOutput.CostRice;
                }

                if (!isCanUpgrade)
                    _labelExtendCost.text = string.Format("[FF4545]{0:N0}[-]", cost);
                else
                    _labelExtendCost.text = string.Format("[ECE723]{0:N0}[-]", cost);

            }
        }
    }

    /// <summary>
    /// Cash-priced variant used by SetButtonGoldTurret. It reads only CostCash from the next level,
    /// so a level with no cash cost shows 0, and the affordable color here is [00FF8B] instead of
    /// [ECE723].
    /// </summary>
    private void SetButtonUseCashExtend(bool isProduceItem, int kind, CTerritoryBuilding.Status status)
    {
        if (IsWork(status) == true)
        {
            _labelUseCashExtend.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1011"); // 업그레이드 중
            _labelUseCashExtendCost.gameObject.SetActive(false);
        }
        else
        {
            string str = ValtaNix.NTextManager.Instance.GetText("Interface", "1351"); // Use
            _labelUseCashExtend.text = (isProduceItem == true) ?
                ValtaNix.NTextManager.Instance.GetText("Interface", "1018") : // 성장
                str;

            _labelUseCashExtendCost.gameObject.SetActive(true);

            CTerritoryBuilding selectedTerritoryBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
            if (selectedTerritoryBuilding != null)
            {

                bool isCanUpgrade = false;
                bool isNotEnoughMoney = false;
                bool isLockedPalaceLevel = false;
                bool isLockedBuildingLevel = false;
                bool isLockedLion = false;
                isCanUpgrade = selectedTerritoryBuilding.CanUpgrade(ref isLockedPalaceLevel, ref isNotEnoughMoney,
                    ref isLockedBuildingLevel, ref isLockedLion, false);


                long cost = 0;
                NrBuildingInfo buildingInfoOutput = NrTSingleton<TableBuildingInfo>.Instance.Get
                    (selectedTerritoryBuilding.kind, selectedTerritoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

                if (buildingInfoOutput != null)
                {
                    // Only a positive CostCash replaces the zero default.
                    if (buildingInfoOutput.CostCash > 0)
                        cost = buildingInfoOutput.CostCash;

                }

                if (!isCanUpgrade)
                    _labelUseCashExtendCost.text = string.Format("[FF4545]{0:N0}[-]", cost);
                else
                    _labelUseCashExtendCost.text = string.Format("[00FF8B]{0:N0}[-]", cost);

            }
        }
    }

    /// <summary>
    /// Caption and price for the building reinforcement button. The price is the current level's
    /// ENCAHNT_GOLD, compared with the rice from GetRice rather than with a gold balance.
    /// </summary>
    private void SetButtonReinforceBuilding()
    {
        CTerritoryBuilding selectedTerritoryBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (selectedTerritoryBuilding == null)
            return;

        if (IsWork(selectedTerritoryBuilding.GetStatus()) == true)
        {
            _labelReinforceBuilding.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1011"); // 업그레이드 중
            _labelReinforceBuilding_cost.gameObject.SetActive(false);
        }
        else
        {
            _labelReinforceBuilding.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1027"); // 보강
            _labelReinforceBuilding_cost.gameObject.SetActive(true);

            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.
                Instance.Get(selectedTerritoryBuilding.kind, selectedTerritoryBuilding.level, NrBuildingInfoType.NORMAL);
            // This lookup is for the current level, not level + 1, because reinforcement applies
            // to the level the building already has.
            int needGold = buildingInfo.ENCAHNT_GOLD;

            // The [ECE723] tag is used when the cost is at most the current rice, so an exact
            // match counts as affordable; [FF4545] is used otherwise.
            if (needGold <= NrTSingleton<CTerritory>.Instance.GetRice())
            {
                _labelReinforceBuilding_cost.text = string.Format("[ECE723]{0:N0}[-]", needGold);
            }
            else
            {
                _labelReinforceBuilding_cost.text = string.Format("[FF4545]{0:N0}[-]", needGold);
            }
        }
    }

    /// <summary>
    /// Returns false only for NONE, REINFORCED and UPGRADING, and true for every other status.
    /// Callers use true to show the instant-finish button and to hide the kind's own action
    /// buttons.
    /// </summary>
    private bool IsWork(CTerritoryBuilding.Status status)
    {
        if (status == CTerritoryBuilding.Status.NONE ||
            status == CTerritoryBuilding.Status.REINFORCED ||
            status == CTerritoryBuilding.Status.UPGRADING)
        {
            return false;
        }

        return true;
    }

    // 사용하여 ~완료 비용
    private void SetUseCashCostLabel(CTerritoryBuilding territoryBuilding)
    {
        // 사용하여 ~완료
        if (territoryBuilding != null)
        {
            // Same calculation as in UpdateSelectBuildingInfo, run right away so the label is
            // correct before the first half-second tick.
            int cost = GlobalFunc.GetCostZemFromBuild(territoryBuilding.GetCompleteTime() - PublicMethod.time());
            string str = ValtaNix.NTextManager.Instance.GetText("Interface", "1864"); // {0} Z
            string allText = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allText,
                str,
                "param", cost);

            _labelUseCashCost.text = allText;
        }

        // 사용해서 기마대 1개 해산
        int costHorse = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity() - NrTSingleton<CTerritory>.Instance.get_horse_num();
        // The horse label is filled here for every kind, even when the horse group is not shown,
        // so it is ready if that group appears.
        int costReplaceHorse = GlobalFunc.GetCostZemFromHorse(costHorse);
        string strHorse = ValtaNix.NTextManager.Instance.GetText("Interface", "1864"); // {0} Z
        string allTextHorse = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allTextHorse,
            strHorse,
            "param", costReplaceHorse);

        _labelUseCashHorse.text = allTextHorse;
    }

    //1. 정보,건설,보강
    private void SetButtonCommon(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중, 효과 없는 버프
        bool isWork = IsWork(territoryBuilding.GetStatus());

        // 정보
        int idx = 0;
        // Shared slot rule for the per-kind methods: idx is increased before each placement, so
        // Info is always slot 1 and each later button takes the next free slot. For example, a
        // working building with a next level gets Info 1, UseCash 2, Extend 3.
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            // A next level that produces an item switches the extend caption to the grow text.
            bool isProduceItem = nextBuildingInfo.PRODUCE_ITEM_KIND > 0;

            SetButtonExtend(isProduceItem, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        // The reinforce button needs a positive ENCAHNT_GOLD at the current level and a building
        // that has not already been reinforced. This lookup is not null-checked, so a table entry
        // for the current level is required.
        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    /// <summary>
    /// Works out the bank's deposit state from the production start time. It returns true only when
    /// the wait is over and a new deposit would not overflow; the ref outputs tell callers which
    /// case applies. Kinds other than 3 return false and leave the outputs untouched.
    /// </summary>
    private bool bank_can_deposit(CTerritoryBuilding building, ref bool is_waiting, ref bool is_fulled, ref long minute, ref long second)
    {
        if (building.kind != 3) return false;

        BaseTable.NrBuildingInfo info = building.buildinginfo;
        // Seconds left in the deposit wait: start time plus SAFEMONEY_INSERTTIME minus the current
        // server time. Zero or less means the wait is over.
        long time = building.get_production_start_time() + info.SAFEMONEY_INSERTTIME - PublicMethod.time();

        if (time <= 0)
        {
            is_waiting = false;
            // The bank counts as full when the amount already deposited plus one more
            // SAFEMONEY_CAPACITY would exceed CapacityResource. For example, deposit 4500,
            // capacity 1000 and limit 5000 give 5500 > 5000, so it is full.
            is_fulled = (NrTSingleton<CTerritory>.Instance.get_deposit_resource() + info.SAFEMONEY_CAPACITY) > info.CapacityResource;

            return is_fulled == false;
        }
        else
        {
            is_waiting = true;
            is_fulled = false;
            // Splits the remaining seconds for display: 125 gives 2 minutes and 5 seconds.
            minute = time / 60;
            second = time % 60;
            return false;
        }
    }

    /// <summary>
    /// Both Save and Saving share slot 3, and exactly one of them is shown. During build, reinforce
    /// or upgrade both are hidden and the grid is repositioned at once.
    /// </summary>
    private void bank_set_save_button(CTerritoryBuilding territoryBuilding, bool is_waiting, bool is_fulled)
    {
        // Checked before placing, so a busy bank never shows either deposit button, even when
        // called from the half-second refresh.
        if (territoryBuilding.IsBuilding() == true || territoryBuilding.IsReinforcing() == true || territoryBuilding.IsUpgrading() == true)
        {
            _goSaveing.gameObject.SetActive(false);
            _goSave.gameObject.SetActive(false);
            _grid.Reposition();
            return;
        }


        // 저장 중, 저장
        SetButton(3, _goSaveing);
        // Placing both groups activates both, so the branch below must then turn one of them off.
        SetButton(3, _goSave);

        if (true == is_waiting)
        {
            _goSaveing.gameObject.SetActive(true);
            _goSave.gameObject.SetActive(false);
        }
        else
        {
            _goSaveing.gameObject.SetActive(false);
            _goSave.gameObject.SetActive(true);

            // The Save caption gets two parameters: param1 is a color tag, [FF4545] when full and
            // [ECE723] otherwise, and param2 is SAFEMONEY_CAPACITY with group separators.
            string str = ValtaNix.NTextManager.Instance.GetText("System", "200");

            string allText = string.Empty;
            string strValue = string.Format("{0:N0}", territoryBuilding.buildinginfo.SAFEMONEY_CAPACITY);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allText,
                str,
                "param1", (true == is_fulled) ? "[FF4545]" : "[ECE723]"
                , "param2", strValue);

            _labelSaveAvailable.text = allText;
        }

        _grid.Reposition();
    }

    /// <summary>
    /// Shows either Start Mill or Complete Mill in slot 3, based on the production start time, and
    /// hides both when the building is busy or IsResourceFull reports true.
    /// </summary>
    private void mill_start_set_button(CTerritoryBuilding building)
    {
        BaseTable.NrBuildingInfoType type = BaseTable.NrBuildingInfoType.NORMAL;
        // Inside a battle room the building table's info type comes from the room type; otherwise
        // NORMAL is used for the resource lookup.
        if (null != SimBattleStage.battleRoom)
        {
            type = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
        }

        // Asks whether the resource this kind produces is full. A true result hides both mill
        // buttons, just like a busy status does.
        bool is_empty = NrTSingleton<CTerritory>.Instance.IsResourceFull(BaseTable.TableBuildingInfo.GetResourceFromKind(building.kind, type));
        // The && binds tighter than ||: the buttons are hidden when the status is neither NONE nor
        // REINFORCED, or when the resource check is true.
        if (building.GetStatus() != CTerritoryBuilding.Status.NONE &&
            building.GetStatus() != CTerritoryBuilding.Status.REINFORCED ||
            is_empty == true)
        {
            _goStartMill.SetActive(false);
            _goCompleteMill.SetActive(false);

            return;
        }


        // 제분시작 // 제분완료
        SetButton(3, _goStartMill);
        // Both groups start active in slot 3; the time check below turns one of them off.
        SetButton(3, _goCompleteMill);

        long nStartTime = building.get_production_start_time();

        BaseTable.NrBuildingInfo info = building.buildinginfo;
        long time = nStartTime + info.SAFEMONEY_INSERTTIME - PublicMethod.time();

        // While milling time remains, Extend is also hidden and Complete Mill shows a countdown.
        // Once the time runs out, Start Mill returns.
        if (time > 0)
        {
            _goExtend.SetActive(false);

            _goStartMill.SetActive(false);
            _goCompleteMill.SetActive(true);

            // The remaining seconds are formatted by PublicMethod.ConvertTimeDigitString. This
            // label is refreshed every half second through mill_btn_update.
            _labelCompleteMillTime.text = PublicMethod.ConvertTimeDigitString(time);
        }
        else
        {
            _goStartMill.SetActive(true);
            _goCompleteMill.SetActive(false);
        }

        _grid.Reposition();
    }

    //2. 궁궐
    private void SetButtonPalace(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중, 효과 없는 버프
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        // Palace layout: Info, optional UseCash, optional Extend, optional reinforce, optional
        // general enchant, then siege. With all of them present the count reaches 6 and the siege
        // button is dropped by SetButton.
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind,
            territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        // General enchant appears only when the territory has at least one general.
        if (NrTSingleton<CTerritory>.Instance.GetGeneralCount() >= 1)
        {
            SetButton(++idx, _goGeneralEnchant);
        }

        // Always requested, so it shows only when one or more of the earlier optional buttons was
        // skipped and it therefore lands in slot 5 or lower.
        SetButton(++idx, _goSiegeUpgrade);

        SetUseCashCostLabel(territoryBuilding);
    }

    //3. 자원시설 : 농장
    private void SetButtonCollect(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중, 효과 없는 버프
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind,
            territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // Collect appears only when the building is not working. It takes the slot after Extend,
        // or after Info when there is no next level.
        if (isWork == false)
        {
            //	수집
            SetButton(++idx, _goCollectCoin);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //3. 자원시설 : 수확
    private void SetButtonHarvest(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중, 효과 없는 버프
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        // Harvest follows the same rule as Collect and uses the same click handler,
        // OnClickCollect.
        if (isWork == false)
        {
            //	수확
            SetButton(++idx, _goHarvest);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //4. 병력 생산 : 도열, 민병대
    private void SetButtonMakeUnit(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // The produce button is offered only while the building is idle; OnClickMakeSolider then
        // opens the production form for the selected building.
        if (isWork == false)
        {
            //	병사제조
            SetButton(++idx, _goProduceUnit);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //5. 병력 생산 : 대장간
    private void SetButtonMakeWeapon(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // Same slot rule as the other producers, with the weapon produce group in place of the
        // unit one.
        if (isWork == false)
        {
            //	병기제조
            SetButton(++idx, _goProduceWeapon);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //5. 병력 생산 : 마구간
    private void SetButtonMakeCavalry(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // Two buttons are added when idle, produce and horse purchase. For example, Info 1, Extend
        // 2, produce 3, horse 4 leaves only slot 5 for reinforcement.
        if (isWork == false)
        {
            //	기마병생산
            SetButton(++idx, _goProduceHorseUnit);

            //	기마감소
            SetButton(++idx, _goUseCashHorse);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //6. 병기 학교
    private void SetButtonReinforceUnit(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중, 효과 없는 버프
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind,
            territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // The unit reinforcement action opens UnitUpgradeDlg in SCHOOL mode through
        // OnClickUnitUpgrade.
        if (isWork == false)
        {
            //	병기강화
            SetButton(++idx, _goReinforceUnit);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이아니고강화됨이아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //7. 병법 학교
    private void SetButtonReinforceWeapon(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);
        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // The weapon reinforcement action opens UnitUpgradeDlg in WORKSHOP mode through
        // OnClickWeaponUpgrade.
        if (isWork == false)
        {
            //	병법강화
            SetButton(++idx, _goReinforceWeapon);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //8. 주둔지
    private void SetButtonCamp(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // Divide is always offered when idle; General is added only if at least one general
        // exists.
        if (isWork == false)
        {
            // 병력조정
            SetButton(++idx, _goDivideUnit);

            // 장수 배치
            if (0 < NrTSingleton<CTerritory>.Instance.GetGeneralCount())
            {
                SetButton(++idx, _goGeneral);
            }
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이아니고강화됨이아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //8. 기마 주둔지
    private void SetButtonCavalryCamp(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // Unlike SetButtonCamp, the General button here does not check GetGeneralCount.
        if (isWork == false)
        {
            // 병력조정
            SetButton(++idx, _goDivideUnit);

            // 장수 배치
            SetButton(++idx, _goGeneral);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //9. 봉화대
    private void SetButtonBeacon(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중        
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // When idle: support status, help request, and then General if a general exists. With
        // Extend present this fills slots 3 to 5.
        if (isWork == false)
        {
            //	지원부대 현황
            SetButton(++idx, _goSupportUnitCondition);

            //	구원요청
            SetButton(++idx, _goHelp);

            // 장수 배치
            if (0 < NrTSingleton<CTerritory>.Instance.GetGeneralCount())
            {
                SetButton(++idx, _goGeneral);
            }

        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();

        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //제분소
    private void SetButtonMill(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중        
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // The mill buttons are set by mill_start_set_button, which places them in slot 3 directly
        // and does not advance idx.
        if (isWork == false)
        {
            mill_start_set_button(territoryBuilding);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            // Uses a fixed slot 4 instead of ++idx, because the mill buttons sit in slot 3 outside
            // the idx count.
            SetButton(4, _goExtendBuilding);

            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //시장
    private void SetButtonMarket(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중        
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);
        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // The market group, hidden in SetControl, is shown here only when the building is idle.
        if (isWork == false)
        {
            SetButton(++idx, _goMarketTrade);
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    // 철거버튼
    private void SetButtonRemoveBuilding(CTerritoryBuilding territoryBuilding)
    {
        // Removable objects show Demolish in slot 1 in place of Info, and skip Extend and
        // reinforcement.
        int idx = 0;
        SetButton(++idx, _goRemoveBuilding);

        if (IsWork(territoryBuilding.GetStatus()) == true)
        {
            SetButton(++idx, _goUseCash);

            // 사용하여 ~완료
            int cost = GlobalFunc.GetCostZemFromBuild(territoryBuilding.GetCompleteTime() - PublicMethod.time());
            // This writes the cost as a plain number in a [32EC23] tag instead of the "{0} Z" text
            // used elsewhere; the half-second refresh rewrites the same label in the shared
            // format.
            _labelUseCashCost.text = string.Format("[32EC23]{0:N0}[-]", cost);

            _labelRemoveBuilding.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1011"); // 업그레이드 중
        }
        else
        {
            _labelRemoveBuilding.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1718"); // 철거
        }
    }

    //재충전/수리 버튼
    private void set_trap_recharge_button(UILabel lb_cost, CTerritoryBuilding building)
    {
        // Buildings with a positive subkind get no price, and the label keeps whatever text it had
        // before.
        if (building.subkind > 0)
        {
            return;
        }

        // The price comes from the unit table for the building's kind and level, not from the
        // building table, and is compared with the current rice.
        NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(building.kind, building.level, NrUnitInfoType.NORMAL);
        int nCost = info.RECHARGE_PRICE;
        if (NrTSingleton<CTerritory>.Instance.GetRice() < nCost)
        {
            lb_cost.text = string.Format("[FF4545]{0:N0}[-]", nCost);
        }
        else
        {
            lb_cost.text = string.Format("[ECE723]{0:N0}[-]", nCost);
        }
    }

    /// <summary>
    /// Sums RECHARGE_PRICE over every trap that qualifies. For example, three traps at 100 each,
    /// one with subkind 1, give 200; this is checked against rice the same way as a single
    /// recharge.
    /// </summary>
    private void set_trap_Allrecharge_button(UILabel lb_cost, List<CTerritoryBuilding> buildingList)
    {
        int nCost = 0;
        // An empty list leaves the total at 0, which is always affordable and is shown as 0.
        for (int i = 0; i < buildingList.Count; i++)
        {
            if (buildingList[i].subkind > 0)
            {
                continue;
            }

            NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(buildingList[i].kind, buildingList[i].level, NrUnitInfoType.NORMAL);
            nCost += info.RECHARGE_PRICE;
        }

        if (NrTSingleton<CTerritory>.Instance.GetRice() < nCost)
        {
            lb_cost.text = string.Format("[FF4545]{0:N0}[-]", nCost);
        }
        else
        {
            lb_cost.text = string.Format("[ECE723]{0:N0}[-]", nCost);
        }
    }

    //10. 함정 : 함정, 목책, 방벽
    private void SetButtonTrap(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중
        bool isWork = IsWork(territoryBuilding.GetStatus());

        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);

        // Traps use the caltrop extend group, with SetButtonExtend_Trap, instead of the shared
        // Extend group.
        if (nextBuildingInfo != null)
        {
            // 보강
            SetButton(++idx, _goExtendCaltrop);

            SetButtonExtend_Trap(territoryBuilding.kind, territoryBuilding.GetStatus());

        }

        // The recharge and repair buttons appear only for subkind 0. The kind then picks which
        // pair of groups and labels is used.
        if (territoryBuilding.subkind == 0)
        {
            switch (territoryBuilding.kind)
            {
                // Kind 2001 uses the repair pair, and its "all" cost covers the combined list from
                // GetTrapList.
                case 2001:	// 목책

                    set_trap_recharge_button(_labelRepaireTrapCost, territoryBuilding);

                    //	수리
                    SetButton(++idx, _goRepairTrap);

                    if (territoryBuilding.subkind <= 0)
                    {
                        set_trap_Allrecharge_button(_labelAllRepaireTrapCost, GetTrapList());
                        SetButton(++idx, _goRepairAllTrap);
                    }

                    break;
                // Kinds 2002 and 2003 share the powder recharge pair of groups and cost labels.
                case 2002:	// 방벽
                case 2003:

                    set_trap_recharge_button(_labelRechargePowderCost, territoryBuilding);

                    //	재충전
                    SetButton(++idx, _goRechargePowder);

                    if (territoryBuilding.subkind <= 0)
                    {
                        set_trap_Allrecharge_button(_labelAllRechargePowderCost, GetTrapList());
                        SetButton(++idx, _goRechargeAllPowder);
                    }

                    break;
            }
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    //금고
    private void SetButtonBank(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중        
        bool isWork = IsWork(territoryBuilding.GetStatus());

        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);
        if (nextBuildingInfo != null)
        {
            SetButton(++idx, _goExtend);

            int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
            bool bPalace = (nPalace > 0) ? true : false;

            SetButtonExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());
        }

        if (isWork == false)
        {
            // Saving and Save share one slot on purpose; TakeOut takes the next one.
            // bank_set_save_button then moves both deposit groups to slot 3 and shows only one of
            // them.
            SetButton(++idx, _goSaveing);
            SetButton(idx, _goSave);

            //	인출
            SetButton(++idx, _goTakeOut);

            long minute = 0;
            long second = 0;
            bool is_waiting = false;
            bool is_fulled = false;
            // Only the ref outputs are used here; they decide whether Saving or Save stays visible
            // and how the Save caption is colored.
            bool ret = bank_can_deposit(territoryBuilding, ref is_waiting, ref is_fulled, ref minute, ref second);
            bank_set_save_button(territoryBuilding, is_waiting, is_fulled);
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    // 투기장
    private void SetButtonGoldTurret(CTerritoryBuilding territoryBuilding)
    {
        // 건설중,보강중,건설대기중        
        bool isWork = IsWork(territoryBuilding.GetStatus());


        // 정보
        int idx = 0;
        SetButton(++idx, _goInfo);

        if (isWork == true)
        {
            SetButton(++idx, _goUseCash);
        }

        // 건설/보충/강화/교환
        NrBuildingInfo nextBuildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(territoryBuilding.kind, territoryBuilding.level + 1, NrBuildingInfoType.NORMAL);
        if (nextBuildingInfo != null)
        {
            // This kind upgrades with cash: instead of Extend it shows the cash extend button, and
            // only while idle.
            if (isWork == false)
            {
                SetButton(++idx, _goUseCashExtend);

                int nPalace = nextBuildingInfo.PRODUCE_ITEM_KIND;
                bool bPalace = (nPalace > 0) ? true : false;

                SetButtonUseCashExtend(bPalace, territoryBuilding.kind, territoryBuilding.GetStatus());
            }
        }

        NrBuildingInfo NowLevel_buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get
            (territoryBuilding.kind, territoryBuilding.level, NrBuildingInfoType.NORMAL);

        if (NowLevel_buildingInfo.ENCAHNT_GOLD > 0 && // 위치선택중이 아니고 강화됨이 아닐때 건물 강화 버튼
            territoryBuilding.IsReinforced() == false)
        {
            SetButton(++idx, _goExtendBuilding);

            SetButtonReinforceBuilding();
        }

        SetUseCashCostLabel(territoryBuilding);
    }

    #region Click

    /// <summary>
    /// Finishes the selected construction at once for a cash price. The building comes from
    /// TSelectBuildingManager's selected object, and the price is worked out from the remaining
    /// seconds.
    /// </summary>
    public void OnClickUseCash()// 사용
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
        if (building == null)
            return;

        // The price is computed when the button is clicked, so it matches the time left at that
        // moment rather than the last label refresh.
        int cost = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.time());
        // Packs the building index and price as "index,cost", for example "1203,45", which
        // on_build_complete_yes splits on the comma.
        string UserData = string.Format("{0},{1}", NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX, cost);

        string str = string.Empty;
        if (building.IsTree() == true)
            str = ValtaNix.NTextManager.Instance.GetText("System", "205"); // {0}에 대한 성장을 완료하려면 {1} Z 가 필요합니다. {1} Z를 지불 하고 즉시 완료 하시겠습니까?
        else
            str = ValtaNix.NTextManager.Instance.GetText("System", "206"); // {0}에 대한 건설을 완료하려면 {1} Z 가 필요합니다. {1} Z를 지불 하고 즉시 완료 하시겠습니까?

        string labelText = ValtaNix.NTextManager.Instance.GetText("System", "160"); // 확인
        // The finish request is sent here directly, before the tutorial handling and the form
        // closes that follow.
        on_build_complete_yes(UserData);

        // 튜토리얼 진행중이면 유료 아이템 구매 메시지 박스를 끈다
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_CASH, false);

        // During a tutorial the quest label form is closed as well.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            UIFormManager.Instance.CloseUIForm<QuestLabelDlg>(string.Empty);

        // These two forms are closed on every path, whether or not a tutorial is running.
        UIFormManager.Instance.CloseUIForm<BuildSelectDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);

        // Outside a tutorial the building's selection is cancelled; during a tutorial the
        // selection is kept so the next tutorial step can use it.
        if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            CTerritoryBuilding CpSelectedTerritoryBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
            if (null != CpSelectedTerritoryBuilding)
            {
                CpSelectedTerritoryBuilding.buildingObj.CancelSelect();
            }
        }
    }

    /// <summary>
    /// Parses the "index,cost" string built by OnClickUseCash and asks TerritoryWorker to finish
    /// the build for that building at that price.
    /// </summary>
    private void on_build_complete_yes(string userdata)
    {
        string[] texts = userdata.Split(new char[] { ',' });

        // The index is parsed as an int and widened to long for the GetBuilding lookup.
        long buildingIdx = int.Parse(texts[0]);
        int cost = int.Parse(texts[1]);

        NrTSingleton<TerritoryWorker>.Instance.tryToFinishBuild(NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx), cost);
    }

    /// <summary>
    /// The selected building is read from the visit-territory singleton when the current scene is
    /// VISIT_TERRITORY, and from the player's own territory otherwise.
    /// </summary>
    public void OnClickInfo() // 정보
    {
        CTerritoryBuilding building = null;
        // The scene is read once and used both to pick the source here and to pick the helper
        // below.
        Teldetec.Framework.Stage.Scene.Type curr_scene = Teldetec.Framework.Stage.Scene.CurScene;
        if (curr_scene == Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY)
            building = NrTSingleton<CVisitTerritory>.Instance.GetSelectedBuilding();
        else
            building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building == null)
            return;

        // For kind 19 the beacon unit list is refreshed before the info form opens.
        if (building.kind == 19)
        {
            NrTSingleton<CTerritory>.Instance.UpdateBeaconUnitList();
        }

        if (curr_scene == Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY)
        {
            _onclick_info_visitterritory();
        }
        else
        {
            _onclick_info_myterritory();
        }
    }

    /// <summary>
    /// Opens the building info form and hands it the building, which has already been tagged Visit
    /// or Mine by the caller.
    /// </summary>
    void SetBuildingInfo(CTerritoryBuilding NowLevel_building)
    {
        BuildingInfoDlg frm = UIFormManager.Instance.OpenUIForm<BuildingInfoDlg>("BuildingInfo3_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        frm.SetTerritoryBulding(NowLevel_building);
    }

    private void _onclick_info_visitterritory()
    {
        CTerritoryBuilding building = NrTSingleton<CVisitTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        // The territory type is set on the building before the form opens, so the info form can
        // tell a visited building from the player's own.
        building._territoryType = CTerritoryBuilding.TerritoryType.Visit;
        SetBuildingInfo(building);

        GameObject kObj = GameObject.Find("@MainFrameWork");
        MainFramework kFramework = kObj.GetComponent<MainFramework>() as MainFramework;
        if (null != kFramework && 1 == kFramework.NewBuildingInfo)
        {
            return;
        }
    }

    private void _onclick_info_myterritory()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        // Same as the visit path, but the building is read from the player's territory and tagged
        // Mine.
        building._territoryType = CTerritoryBuilding.TerritoryType.Mine;
        SetBuildingInfo(building);

        GameObject kObj = GameObject.Find("@MainFrameWork");
        MainFramework kFramework = kObj.GetComponent<MainFramework>() as MainFramework;
        if (null != kFramework && 1 == kFramework.NewBuildingInfo)
        {
            return;
        }
    }

    /// <summary>
    /// Handles Extend, Grow and ExtendCaltrop. Guards run in order: recruiting, units in training,
    /// and an uncharged trap each show a message and return. An idle building then opens the
    /// upgrade form; a building with work running offers to cancel it.
    /// </summary>
    public void OnClickExtend() // 건설/성장/보충/강화/교환
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        // Any of the three recruit commands blocks upgrading. The message text depends on whether
        // the work kind is a general.
        if ((building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_UNIT) ||
            (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_WEAPON) ||
            (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_WARHORSE)
            )
        {
            if (GameDef.IsGeneral(building.GetWorkKind()) == true)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1301"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);       // 장수 생산 중에는 건설/업그레이드를 할 수 없습니다.
            }
            else
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "456"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);       // 생산 중에는 건설/업그레이드를 할 수 없습니다.
            }

            return;
        }

        // A training worker with at least one unit kind queued also blocks upgrading. Only kinds
        // 10, 12, 40 and 13 get a message, but every kind returns here.
        TerritoryUnitTrainingWorker cpUnitTrainingWorker = building.getUnitTrainingWorker();
        if (cpUnitTrainingWorker != null && cpUnitTrainingWorker.getTrainingUnitKindNum() > 0)
        {
            if ((building.kind == 10) ||
                (building.kind == 40) ||
                (building.kind == 12))
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1155"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);         // 병력생산중에는 건설/업그레이드를 할 수 없습니다.    
            }

            if ((building.kind == 13))
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1156"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);         // 병기생산중에는 건설/업그레이드를 할 수 없습니다.
            }

            return;
        }

        // 함정/목책/방벽
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(building.kind, building.level, NrUnitInfoType.NORMAL);

        // A trap with subkind 0 must be recharged before it can be extended. This lookup is not
        // null-checked, so a unit table entry is required for every kind that reaches this point.
        if (unitInfo.istrap > 0 && building.subkind == 0)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "273"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);     // 재충전이 완료되면 보강이 가능합니다.
            return;
        }

        // Idle means not upgrading, not building and not reinforcing. In the tutorial, when the
        // arrow is on, this click also advances the tutorial step.
        if (!building.IsUpgrading() && !building.IsBuilding() && !building.IsReinforcing())
        {
            Upgrade(building);

            //건설업그레이드 버튼을 누를 경우 체크
            if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
            {
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();
            }
        }
        else
        {
            // The selection is released before the cancel prompt, so the prompt's callback looks
            // the building up by the IDX passed as user data.
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();

            string title = string.Empty;
            string desc = string.Empty;
            // Buildings whose current level produces an item get the grow wording. The others name
            // their current work from a building, then upgrading, then reinforcing check.
            if (building.buildinginfo.PRODUCE_ITEM_KIND > 0) // 성장 : 농장, 벌목터
            {
                string str1 = ValtaNix.NTextManager.Instance.GetText("Interface", "1018");  // 성장

                string proAllText1 = ValtaNix.NTextManager.Instance.GetText("System", "201");
                string proStr1 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr1, proAllText1,
                    "param", str1);

                title = proStr1;

                string proAllText2 = ValtaNix.NTextManager.Instance.GetText("System", "202");
                string proStr2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr2, proAllText2,
                    "param", str1);

                desc = proStr2;
            }
            else // 건설/업그레이드
            {
                // "error" stays only if none of the three states holds, which the idle check above
                // already rules out.
                string work_status = "error";
                if (building.IsBuilding())
                    work_status = ValtaNix.NTextManager.Instance.GetText("System", "203"); // 건설
                else if (building.IsUpgrading())
                    work_status = ValtaNix.NTextManager.Instance.GetText("Interface", "1013"); // 업그레이드
                else if (building.IsReinforcing())
                    work_status = ValtaNix.NTextManager.Instance.GetText("Interface", "1270"); // 건물 강화

                string proAllText1 = ValtaNix.NTextManager.Instance.GetText("System", "201");
                string proStr1 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr1, proAllText1,
                    "param", work_status);

                title = proStr1;

                string proAllText2 = ValtaNix.NTextManager.Instance.GetText("System", "204");
                string proStr2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr2, proAllText2,
                    "param", work_status);

                desc = proStr2;
            }

            // Confirming calls DeleUpgradeCancel with building.IDX as text.
            NrTSingleton<MessageBox>.Instance.SetMessage
                (MessageBox.Type.MESSAGEBOX_TYPE1, DeleUpgradeCancel, null, title, desc, building.IDX.ToString());
        }

        //업그레이드 버튼을 누르는 게임상 이벤트
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickUpgradeButton);

        // msg : 양도 체크
        MakeUnitDlg frm = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4");
        // Runs on both the upgrade and the cancel paths, after the NPC guide event, so an open
        // production form refreshes its data.
        if (null != frm)
        {
            frm.UpdateData();
        }
    }

    /// <summary>
    /// Cancels whatever work the building is doing. The command type is chosen by the first state
    /// that holds: building, then upgrading, then reinforcing. If none holds, it logs and sends
    /// nothing.
    /// </summary>
    private void DeleUpgradeCancel(string userdata)
    {
        if (userdata == null)
        {
            NDebug.Log("null == userdata");
            return;
        }

        long buildingIdx = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx);
        if (building == null)
        {
            NDebug.Log("building is null.");
            return;
        }

        GameDef.eCOMMAND_TYPE cmd = GameDef.eCOMMAND_TYPE.COMMAND_IDLE;
        bool isBuilding = building.IsBuilding();
        bool isUpgrading = building.IsUpgrading();
        bool isReforce = building.IsReinforcing();

        // The checks are read from the building at confirmation time, so if the work finished
        // while the prompt was open, the else branch logs and returns.
        if (isBuilding)
        {
            cmd = GameDef.eCOMMAND_TYPE.COMMAND_BUILD;
        }
        else if (isUpgrading)
        {
            cmd = GameDef.eCOMMAND_TYPE.COMMAND_UPGRADE;
        }
        else if (isReforce)
        {
            cmd = GameDef.eCOMMAND_TYPE.COMMAND_REINFORCE_BUILDING;
        }

        else
        {
            NDebug.Log("else DeleUpgradeCancel");
            return;
        }


        // The server request carries the building IDX and the command being cancelled.
        PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ sendData = new PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ();
        sendData.BIDX = building.IDX;
        sendData.CommandType = cmd;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_CANCEL_REQ, sendData);
    }

    /// <summary>
    /// Opens the upgrade info form for the building. SelectBuilding is called before
    /// SetBuildingUpgradeInfo, and both get the same building.
    /// </summary>
    private void Upgrade(CTerritoryBuilding NowLevel_building)
    {
        if (NowLevel_building == null)
        {
            NDebug.LogWarning("_building is null");
            return;
        }

        // The form result is used without a null check, so the load must succeed.
        BuildingUpgradeInfoDlg frm = UIFormManager.Instance.OpenUIForm<BuildingUpgradeInfoDlg>("BuildingUpgradeInfo3_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        frm.SelectBuilding(NowLevel_building);
        frm.SetBuildingUpgradeInfo(NowLevel_building);

    }

    /// <summary>
    /// Opens the shared unit upgrade form in SCHOOL mode and lets it position its panel for the
    /// selected item.
    /// </summary>
    public void OnClickUnitUpgrade()
    {
        UnitUpgradeDlg type = UIFormManager.Instance.OpenUIForm<UnitUpgradeDlg>("UnitUpgrade_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != type)
        {
            type.UpdateData(UnitUpgradeDlg.eType.SCHOOL);
            type.PanelPositionSetting_AccordingTo_SelectedItem();
        }
    }

    /// <summary>
    /// Same form as OnClickUnitUpgrade, opened in WORKSHOP mode.
    /// </summary>
    public void OnClickWeaponUpgrade()
    {
        UnitUpgradeDlg type = UIFormManager.Instance.OpenUIForm<UnitUpgradeDlg>("UnitUpgrade_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        if (null != type)
        {
            type.UpdateData(UnitUpgradeDlg.eType.WORKSHOP);
            type.PanelPositionSetting_AccordingTo_SelectedItem();
        }
    }

    /// <summary>
    /// Handles all three produce buttons. The selected building is handed to UIEventMakeUnit before
    /// the form opens, so the form sees which producer was clicked.
    /// </summary>
    public void OnClickMakeSolider()
    {
        // A null selection is passed through unchanged; there is no guard here.
        UIEventMakeUnit.SelectBuilding(NrTSingleton<CTerritory>.Instance.GetSelectedBuilding());
        UIFormManager.Instance.OpenUIForm<MakeUnitDlg>("MakeUnit_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");

        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsCheckUnit)
        {
            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();
        }

        //병력생산버튼을 누를 경우의 게임상 이벤트
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickMakeUnitButton);
    }

    /// <summary>
    /// Handles both Collect and Harvest. A request is sent only when IsCollect is true, but the
    /// selection is released either way, which closes the action for this building.
    /// </summary>
    public void OnClickCollect() // 수집/수확
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building == null)
            return;

        if (building.IsCollect())
            building.CollectRequest();

        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
    }

    public void OnClickSupportRequest() // 지원요청
    {
        // Support request and support status do nothing in the VISIT_TERRITORY scene, because the
        // beacon forms act on the player's own territory.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY)
            return;

        UIFormManager.Instance.OpenUIForm<BeaconSettingDlg>("Beacon_Setting_New3", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    public void OnClickSupportUnitCondition() // 지원부대 현황
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.VISIT_TERRITORY)
            return;

        UIFormManager.Instance.OpenUIForm<BeaconRecordDlg>("Beacon_Record_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
    }

    /// <summary>
    /// Passes the selected camp's IDX to the general control form. The selection and the opened
    /// form are used without null checks.
    /// </summary>
    public void OnClickDeployGeneral() // 장수배치
    {
        CTerritoryBuilding camp = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        ControlGeneralNewDlg frm = UIFormManager.Instance.OpenUIForm<ControlGeneralNewDlg>("ControlGeneral_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        frm.set_campdata(camp.IDX);
    }

    /// <summary>
    /// Same pattern as OnClickDeployGeneral, opening the soldier control form for the camp.
    /// </summary>
    public void OnClickDivideUnit() // 병력조정
    {
        CTerritoryBuilding camp = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        ControlSoldierDlg frm = UIFormManager.Instance.OpenUIForm<ControlSoldierDlg>("ControlSoldier_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
        frm.set_campdata(camp.IDX);
    }

    /// <summary>
    /// Buys the missing horses outright. The count is capacity minus current horses, and the price
    /// comes from GlobalFunc.GetCostZemFromHorse for that count.
    /// </summary>
    public void OnClickBuyHorse() // 기마 1기 해산
    {
        int maxCapacity = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
        int retHorseNum = 0;
        // For example, capacity 10 with 7 horses gives 3.
        retHorseNum = maxCapacity - NrTSingleton<CTerritory>.Instance.get_horse_num();

        // 총 해산 비용 = 비용 x 기마대 수
        int cost = GlobalFunc.GetCostZemFromHorse(retHorseNum);
        // A price of zero or less shows a message and stops, so no request goes out when nothing
        // needs to be bought.
        if (cost <= 0)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE); // 현재 기마병은 존재하지 않습니다.
            return;
        }

        string str1 = ValtaNix.NTextManager.Instance.GetText("System", "207"); // 기마병은 일반적으로 수송마를 완료하는데 시간이 필요하지만, {0} 마리를 즉시 완료 시키는 데에는 {1} Z 가 필요합니다. 완료하시겠습니까?
        string allText1 = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allText1,
            str1,
            "param", retHorseNum);

        // The order here is "cost,count", the reverse of the build finish string, and
        // on_buy_horse_yes reads it in the same order.
        string UserData = string.Format("{0},{1}", cost, retHorseNum);

        string title = ValtaNix.NTextManager.Instance.GetText("System", "208"); // 기마병 완료

        on_buy_horse_yes(UserData);
    }

    /// <summary>
    /// Splits "cost,count" and asks TerritoryWorker to buy that many horses at that price.
    /// </summary>
    private void on_buy_horse_yes(string userdata)
    {
        string[] texts = userdata.Split(new char[] { ',' });

        int cost = int.Parse(texts[0]);
        int horse_num = int.Parse(texts[1]);

        NrTSingleton<TerritoryWorker>.Instance.tryToBuyHorse(horse_num, cost);
    }

    /// <summary>
    /// Recharges or repairs one trap. It needs a unit table entry, a nonzero istrap, and a subkind
    /// that is not positive; otherwise it returns without a message.
    /// </summary>
    public void OnClickRechargeTrap() // 재충전/수리
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(building.kind, building.level, NrUnitInfoType.NORMAL);
        if (unitInfo == null)
        {
            return;
        }

        if (unitInfo.istrap == 0)
        {
            return;
        }

        if (building.subkind > 0)
        {
            return;
        }

        // The single building is wrapped in a list because tryToRechargeTrap takes a list, the
        // same as the "all" path.
        List<CTerritoryBuilding> buildingList = new List<CTerritoryBuilding>();
        buildingList.Add(building);

        NrTSingleton<TerritoryWorker>.Instance.tryToRechargeTrap(buildingList);
    }

    /// <summary>
    /// Builds the list of trap buildings: kind 2002 first, then 2003, then 2001, appended onto the
    /// list returned for 2002.
    /// </summary>
    private List<CTerritoryBuilding> GetTrapList()
    {
        // 함정, 목책, 방벽
        List<CTerritoryBuilding> TrapList = NrTSingleton<CTerritory>.Instance.GetBuildings(2002);

        List<CTerritoryBuilding> fireList = NrTSingleton<CTerritory>.Instance.GetBuildings(2003);

        List<CTerritoryBuilding> xBowList = NrTSingleton<CTerritory>.Instance.GetBuildings(2001);

        List<CTerritoryBuilding> ret_list = TrapList;
        for (int i = 0; i < fireList.Count; i++)
        {
            ret_list.Add(fireList[i]);
        }

        for (int i = 0; i < xBowList.Count; i++)
        {
            ret_list.Add(xBowList[i]);
        }

        return ret_list;
    }

    /// <summary>
    /// Filters the combined trap list with the same three checks as OnClickRechargeTrap, then sends
    /// every survivor in one tryToRechargeTrap call.
    /// </summary>
    public void OnClickAllRechargeTrap() // 모두 재충전/수리
    {
        List<CTerritoryBuilding> totalList = GetTrapList();

        List<CTerritoryBuilding> buildingList = new List<CTerritoryBuilding>();
        // Entries without a unit table entry, with istrap 0, or with a positive subkind are
        // skipped, so an empty result list can still be passed on.
        for (int i = 0; i < totalList.Count; i++)
        {
            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(totalList[i].kind, totalList[i].level, NrUnitInfoType.NORMAL);
            if (unitInfo == null)
            {
                continue;
            }

            if (unitInfo.istrap == 0)
            {
                continue;
            }

            if (totalList[i].subkind > 0)
            {
                continue;
            }

            buildingList.Add(totalList[i]);
        }

        NrTSingleton<TerritoryWorker>.Instance.tryToRechargeTrap(buildingList);
    }

    /// <summary>
    /// Starts a deposit into the bank. Each deposit moves one fixed SAFEMONEY_CAPACITY amount, and
    /// two checks must pass before the confirmation prompt appears.
    /// </summary>
    public void OnClickSave() // 저장
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NORMAL);

        int nCurResource = NrTSingleton<CTerritory>.Instance.GetRice();
        int nCurSafeResource = NrTSingleton<CTerritory>.Instance.get_deposit_resource();

        //! 저장 최소량보다 자원이 적으면.
        if (nCurResource < buildingInfo.SAFEMONEY_CAPACITY)
        {
            // Reached when rice is below one deposit unit. For example, capacity 1000 with 800
            // rice stops here.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "330"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE); // 저장하기에 {0}량이 부족합니다.
            return;
        }

        //! 최대 저장량이 초과되면
        if ((nCurSafeResource + buildingInfo.SAFEMONEY_CAPACITY) > buildingInfo.CapacityResource)
        {
            // Reached when one more unit would push the stored amount past CapacityResource; this
            // is the same rule bank_can_deposit uses for is_fulled.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "280"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE); // 저장 가능량 최대치를 초과하였습니다.
            return;
        }

        string str1 = ValtaNix.NTextManager.Instance.GetText("System", "210"); // {0}을 저장 창고에 이동하려고 합니다. 완료까지 일정시간이 필요합니다.
        string allText1 = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allText1,
            str1,
            "param", string.Format("{0:N0}", buildingInfo.SAFEMONEY_CAPACITY));

        // The prompt carries no user data. The callback reads the selection again when the user
        // confirms.
        NrTSingleton<MessageBox>.Instance.SetMessage
            (MessageBox.Type.MESSAGEBOX_TYPE1, on_deposit_resource, null, ValtaNix.NTextManager.Instance.GetText("System", "38"), allText1, null);
    }

    /// <summary>
    /// Sends the deposit request for the bank that is selected when the prompt is confirmed. If the
    /// selection has been released by then, nothing is sent.
    /// </summary>
    private void on_deposit_resource(string userdata)
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        PROTOCOL.GAME.GS_DEPOSIT_RESOURCE_REQ sendData = new PROTOCOL.GAME.GS_DEPOSIT_RESOURCE_REQ();
        sendData.buildid = building.IDX;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_DEPOSIT_RESOURCE_REQ, sendData);
    }

    /// <summary>
    /// Starts a withdrawal of the whole stored amount back into the resource stock, after two
    /// checks.
    /// </summary>
    public void OnClickTakeOut() // 인출
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        int nCurResource = NrTSingleton<CTerritory>.Instance.GetRice();
        int nMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_RICE);
        int nCurSafeResource = NrTSingleton<CTerritory>.Instance.get_deposit_resource();

        //! 저장된 양이 없으면
        if (nCurSafeResource <= 0)
        {
            // Nothing stored, so there is nothing to withdraw.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "275"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE); // 저장된 {0}이 없습니다.
            return;
        }

        if ((nCurResource + nCurSafeResource) > nMaxResource)
        {
            // Withdrawing must not push the stock past its maximum. For example, 9000 held, 2000
            // stored and a maximum of 10000 gives 11000 and is refused.
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "276"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE); // 보유한 {0}량이 최대값을 넘으면 인출이 불가능합니다.
            return;
        }

        // 인출하기 전 확인
        string str1 = ValtaNix.NTextManager.Instance.GetText("System", "279"); // {0}을/를 자원 상자로 이동하려고 합니다. 이동중일때는 자원 약탈이 불가능합니다. 계속하시겠습니까?
        string allText1 = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref allText1,
            str1,
            "param", string.Format("{0:N0}", nCurSafeResource));

        // Confirming calls on_withdraw_resource; the prompt shows the stored amount with group
        // separators.
        NrTSingleton<MessageBox>.Instance.SetMessage
            (MessageBox.Type.MESSAGEBOX_TYPE1, on_withdraw_resource, null, ValtaNix.NTextManager.Instance.GetText("System", "39"), allText1, null);
    }

    /// <summary>
    /// The withdraw request carries no building id. The selection is only checked to decide whether
    /// to send it at all.
    /// </summary>
    private void on_withdraw_resource(string userdata)
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        PROTOCOL.GAME.GS_WITHDRAW_RESOURCE_REQ sendData = new PROTOCOL.GAME.GS_WITHDRAW_RESOURCE_REQ();

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_WITHDRAW_RESOURCE_REQ, sendData);
    }

    /// <summary>
    /// The Saving button only shows a notice; the deposit wait is enforced through
    /// bank_can_deposit.
    /// </summary>
    public void OnClickSave_ing() // 저장 중
    {
        string strMsg = string.Format(ValtaNix.NTextManager.Instance.GetText("System", "209"));
        GlobalFunc.SetSystemMessage(strMsg, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
    }

    /// <summary>
    /// Starts or cancels building reinforcement. The recruit guard matches OnClickExtend. Kinds
    /// whose current level has no reinforcement cost are ignored without a message.
    /// </summary>
    public void OnClickReinforceBuilding() // 건물 보강
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        if ((building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_UNIT) ||
            (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_WEAPON) ||
            (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_WARHORSE)
            )
        {
            if (GameDef.IsGeneral(building.GetWorkKind()) == true)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1302"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);       // 장수 생산 중에는 건물 보강을 할 수 없습니다.
            }
            else
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "272"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);       // 생산 중에는 건물 보강을 할 수 없습니다.
            }

            return;
        }

        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NORMAL);
        if (buildingInfo == null)
        {
            return;
        }

        // A zero or negative ENCAHNT_GOLD means reinforcement is not available for this level.
        if (buildingInfo.ENCAHNT_GOLD <= 0)
        {
            return;
        }

        // An idle building gets the cost prompt. A building with work running gets a cancel prompt
        // that always cancels as reinforcement.
        if (!building.IsUpgrading() && !building.IsBuilding() && !building.IsReinforcing())
        {
            ReinforceBuilding(building);
        }
        else
        {
            // The selection is released before the prompt, so the callback finds the building
            // through the IDX text.
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();

            string title = ValtaNix.NTextManager.Instance.GetText("System", "277"); // 건물보강을 취소하시겠습니까?
            string desc = ValtaNix.NTextManager.Instance.GetText("System", "278"); // 즉시 취소하려면 비용이 발생합니다. 취소하는 경우 완료된 시점 이후부터는 취소되지 않습니다. 계속하시겠습니까?

            NrTSingleton<MessageBox>.Instance.SetMessage
                (MessageBox.Type.MESSAGEBOX_TYPE1, DeleReinforceBuildingCancel, null, title, desc, building.IDX.ToString());
        }
    }

    /// <summary>
    /// Sends a cancel for reinforcement on the building named by the user data. Null text or an
    /// unknown IDX ends the call quietly.
    /// </summary>
    private void DeleReinforceBuildingCancel(string userdata)
    {
        if (userdata == null)
        {
            return;
        }

        long buildingIdx = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx);
        if (building == null)
        {
            return;
        }

        PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ sendData = new PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ();
        sendData.BIDX = building.IDX;
        sendData.CommandType = GameDef.eCOMMAND_TYPE.COMMAND_REINFORCE_BUILDING;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_CANCEL_REQ, sendData);
    }

    /// <summary>
    /// Shows the demolition prompt. A working building is offered a cancel of the removal; an idle
    /// one is shown the cost and time from the current level's table entry.
    /// </summary>
    private void RemoveBuilding(CTerritoryBuilding building)
    {
        // The same IsWork rule decides between cancel and start, so a building that is UPGRADING
        // goes down the start path.
        if (IsWork(building.GetStatus()) == true)
        {
            string str1 = ValtaNix.NTextManager.Instance.GetText("Interface", "229"); // 취
            string str2 = ValtaNix.NTextManager.Instance.GetText("System", "204"); // {0}중입니다.
            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NORMAL);
            string proAllText = string.Empty;
            string proAllText2 = ValtaNix.NTextManager.Instance.GetText("Interface", "1719");
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proAllText, str2, "param", proAllText2);

            NrTSingleton<MessageBox>.Instance.SetMessage
                (MessageBox.Type.MESSAGEBOX_TYPE1, RemoveBuildingCancel, null, str1, proAllText, building.IDX.ToString());
        }
        else
        {
            string title = ValtaNix.NTextManager.Instance.GetText("Interface", "1719");       // 철거
            string desc = ValtaNix.NTextManager.Instance.GetText("Interface", "1720");        // 철거 비용과 소요 시간 안내
            NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NORMAL);
            string strAllText = string.Empty;
            string strCost = string.Format("{0:N0}", buildingInfo.i32DestroyCost);

            // Destroy time is given in seconds and shown in whole minutes: 150 seconds shows as 2.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strAllText, desc, "param1", strCost, "param2", buildingInfo.i32DestroyTime / 60);
            NrTSingleton<MessageBox>.Instance.SetMessage
                (MessageBox.Type.MESSAGEBOX_TYPE1, RemoveBuildingOK, null, title, strAllText, building.IDX.ToString());
        }
    }

    /// <summary>
    /// Confirms demolition for the building named by the user data. The palace level must meet the
    /// table's RequirePalaceLevel, or a notice is shown and nothing is sent.
    /// </summary>
    private void RemoveBuildingOK(string userdata)
    {
        if (userdata == null)
        {
            return;
        }

        long buildingIdx = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx);
        if (building == null)
        {
            return;
        }

        NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NORMAL);
        if (info == null)
        {
            return;
        }

        // For example, RequirePalaceLevel 5 with the palace at 4 shows the notice with 5 filled in
        // and stops.
        if (NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < info.RequirePalaceLevel)
        {
            string allText1 = ValtaNix.NTextManager.Instance.GetText("Notify", "240"); // The {0} level or higher (Palace required) are required.
            string strPalaceLvCondition = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strPalaceLvCondition, allText1,
                "param", info.RequirePalaceLevel);
            GlobalFunc.SetSystemMessage(strPalaceLvCondition, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        // The cell coordinates are narrowed to short for the removal call; the last two arguments
        // are null.
        NrTSingleton<TerritoryWorker>.Instance.tryToRemove((short)building.cell.X, (short)building.cell.Y, building.kind, building.level, null, null);
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        // The label switches to the in-progress text right away, and RemoveBuildingCancel switches
        // it back.
        _labelRemoveBuilding.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1011"); // 업그레이드 중
    }

    /// <summary>
    /// Sends a cancel with COMMAND_REMOVE for the building named by the user data, then restores
    /// the demolish caption.
    /// </summary>
    private void RemoveBuildingCancel(string userdata)
    {
        if (userdata == null)
        {
            return;
        }

        long buildingIdx = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx);
        if (building == null)
        {
            return;
        }

        PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ sendData = new PROTOCOL.GAME.GS_COMMAND_CANCEL_REQ();
        sendData.BIDX = building.IDX;
        sendData.CommandType = GameDef.eCOMMAND_TYPE.COMMAND_REMOVE;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_COMMAND_CANCEL_REQ, sendData);

        _labelRemoveBuilding.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1718"); // 철거
    }

    /// <summary>
    /// Builds the reinforcement prompt: param1 is the gold cost, param2 the time in minutes
    /// (ENCAHNT_TIME / 60), and param3 the extra durability. Confirming calls DeleReinforceBuilding
    /// with the building IDX.
    /// </summary>
    private void ReinforceBuilding(CTerritoryBuilding building)
    {
        string str1 = ValtaNix.NTextManager.Instance.GetText("Interface", "1279"); // 건물강화
        string str2 = ValtaNix.NTextManager.Instance.GetText("Interface", "79"); // 보강 비용, 시간, 내구도 증가 안내
        NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.NORMAL);

        string proStr2 = string.Empty;
        // The table entry is used without a null check; OnClickReinforceBuilding has already
        // confirmed it exists before calling here.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr2, str2,
            "param1", string.Format("{0:N0}", buildingInfo.ENCAHNT_GOLD),
            "param2", (buildingInfo.ENCAHNT_TIME / 60),
            "param3", string.Format("{0:N0}", buildingInfo.ENCAHNT_HP));

        string desc = proStr2;
        NrTSingleton<MessageBox>.Instance.SetMessage
            (MessageBox.Type.MESSAGEBOX_TYPE1, DeleReinforceBuilding, null, str1, desc, building.IDX.ToString());
    }

    /// <summary>
    /// Looks the building up again by IDX, asks TerritoryWorker to reinforce it at its cell, kind
    /// and level, and then releases the selection.
    /// </summary>
    private void DeleReinforceBuilding(string userdata)
    {
        if (userdata == null)
        {
            return;
        }

        long buildingIdx = System.Convert.ToInt64(userdata);
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(buildingIdx);
        if (building == null)
        {
            return;
        }

        NrTSingleton<TerritoryWorker>.Instance.tryToReinforce((short)building.cell.X, (short)building.cell.Y, building.kind, building.level, null, null, false);
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
    }

    /// <summary>
    /// Opens the general info form and releases the selection, so the action bar no longer points
    /// at the palace.
    /// </summary>
    private void OnClickGeneralEnchant()
    {
        UIFormManager.Instance.OpenUIForm<GeneralInfoDlg>("GeneralInfo_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
    }

    /// <summary>
    /// Opens the siege upgrade form unless the kind 15 building is recruiting units, in which case
    /// a fixed notice is shown and nothing opens.
    /// </summary>
    private void OnClickSiegeUpgrade()
    {
        // The building is found by kind rather than through the selection, so the check targets
        // the kind 15 building even if the bar was opened some other way.
        CTerritoryBuilding palace = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind(15);
        if (palace.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_UNIT)
        {
            GlobalFunc.SetSystemMessage("장수 강화 중에는 전술을 연구할 수 없습니다.", GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
            return;
        }

        // The form is fetched by its UI_NAME and opened, then the selection is released.
        SiegeUpgradeInfoDlg frm = UIFormManager.Instance.GetUIForm<SiegeUpgradeInfoDlg>(SiegeUpgradeInfoDlg.UI_NAME);
        frm.Open();
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
    }

    /// <summary>
    /// Sends a start request for the selected mill. The buttons switch only when the server's start
    /// time changes the result of mill_start_set_button.
    /// </summary>
    private void OnClickStartMill()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (building == null)
            return;

        // 제분 시작한 시간을 기반해서 업그레이드 진행 상황이 달라지기 때문에
        // 서버로부터 시간을 받아와서 처리
        PROTOCOL.GAME.GS_START_MILL_REQ sendData = new PROTOCOL.GAME.GS_START_MILL_REQ();
        sendData.buildid = building.IDX;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_START_MILL_REQ, sendData);
    }

    private void OnClickCompleteMill()
    {
    }

    /// <summary>
    /// Fetches the market form under the 2D UI root and opens it; the selection is kept.
    /// </summary>
    private void OnClickMarketTrade()
    {
        MarketDlg frm = UIFormManager.Instance.GetUIForm<MarketDlg>(MarketDlg.PREFNAME, "UI Root (2D)");
        frm.Open();
    }

    /// <summary>
    /// Passes the selected building to RemoveBuilding, which decides between the start prompt and
    /// the cancel prompt.
    /// </summary>
    private void OnClickRemoveBuilding()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building == null)
            return;

        RemoveBuilding(building);
    }

    /// <summary>
    /// Click handler for the cash extend button. It runs the same guards and branches as
    /// OnClickExtend, but uses different text entries for the recruit message and the cancel
    /// description. The actual upgrade form is the same one Upgrade opens.
    /// </summary>
    private void OnClickUseCashExtend()
    {
        CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        if (building == null)
            return;

        // Recruiting blocks the cash upgrade as well. Unlike OnClickExtend, there is no
        // training-worker check here.
        if ((building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_UNIT) ||
            (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_WEAPON) ||
            (building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COMMAND_RECRUIT_WARHORSE)
            )
        {
            if (GameDef.IsGeneral(building.GetWorkKind()) == true)
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Interface", "1301"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);       // 장수 생산 중에는 건설/업그레이드를 할 수 없습니다.
            }
            else
            {
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "272"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);       // 생산 중에는 건설/업그레이드를 할 수 없습니다.
            }

            return;
        }

        // 함정/목책/방벽
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(building.kind, building.level, NrUnitInfoType.NORMAL);

        if (unitInfo.istrap > 0 && building.subkind == 0)
        {
            GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "273"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);     // 재충전이 완료되면 보강이 가능합니다.
            return;
        }

        // An idle building opens the same upgrade form as the normal Extend path; the tutorial
        // step is advanced when the arrow is on.
        if (!building.IsUpgrading() && !building.IsBuilding() && !building.IsReinforcing())
        {
            Upgrade(building);

            //건설업그레이드 버튼을 누를 경우 체크
            if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow)
            {
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial();
            }
        }
        else
        {
            NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();

            string title = string.Empty;
            string desc = string.Empty;
            if (building.buildinginfo.PRODUCE_ITEM_KIND > 0) // 성장 : 농장, 벌목터
            {
                string str1 = ValtaNix.NTextManager.Instance.GetText("Interface", "1018");  // 성장

                string proAllText1 = ValtaNix.NTextManager.Instance.GetText("System", "201");
                string proStr1 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr1, proAllText1,
                    "param", str1);

                title = proStr1;

                string proAllText2 = ValtaNix.NTextManager.Instance.GetText("System", "202");
                string proStr2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr2, proAllText2,
                    "param", str1);

                desc = proStr2;
            }
            else // 건설/업그레이드
            {
                string work_status = "error";
                if (building.IsBuilding())
                    work_status = ValtaNix.NTextManager.Instance.GetText("System", "203"); // 건설
                else if (building.IsUpgrading())
                    work_status = ValtaNix.NTextManager.Instance.GetText("Interface", "1013"); // 업그레이드
                else if (building.IsReinforcing())
                    work_status = ValtaNix.NTextManager.Instance.GetText("Interface", "1270"); // 건물 강화

                string proAllText1 = ValtaNix.NTextManager.Instance.GetText("System", "201");
                string proStr1 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr1, proAllText1,
                    "param", work_status);

                title = proStr1;

                string proAllText2 = ValtaNix.NTextManager.Instance.GetText("System", "202");
                string proStr2 = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref proStr2, proAllText2,
                    "param", work_status);

                desc = proStr2;
            }

            // Confirming also calls DeleUpgradeCancel, so the cancel request is chosen by the
            // building's current work state.
            NrTSingleton<MessageBox>.Instance.SetMessage
                (MessageBox.Type.MESSAGEBOX_TYPE1, DeleUpgradeCancel, null, title, desc, building.IDX.ToString());
        }

        //업그레이드 버튼을 누르는 게임상 이벤트
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickUpgradeButton);

        // msg : 양도 체크
        MakeUnitDlg frm = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4");
        if (null != frm)
        {
            frm.UpdateData();
        }
    }

    /// <summary>
    /// Releases the selection in TSelectBuildingManager before closing the form, so the building is
    /// no longer marked as selected once the bar is gone.
    /// </summary>
    private void OnClickClose() // x
    {
        NrTSingleton<TSelectBuildingManager>.Instance.ReleaseSelectBuilding();
        UIFormManager.Instance.CloseUIForm<SelectBuildingDlg>("SelectBuilding");
    }
    #endregion
}

using UnityEngine;
using System.Collections.Generic;

public class UnitConditionDlg : UIForm
{
    const string UI_NAME = "UnitCondition_New2";
    private const string	UI_CONTENT = "UnitConditionList_New";

    public class UnitCtrl
    {
        public GameObject _go;
        public UIButtonEx _button;
        public UISprite _spriteFace;
        public UILabel _labelCount;
        public UISprite _spriteRock;
        public UISprite _spriteLockImg;
        public UISprite _spriteLockBg;
        public UILabel _labelMakeUnitLv;
        public UILabel Label_UsePopulationNum;
    }

    public enum eUnitConditionType
    {
        COMMON,
        SPECIAL,
        WEAPON,
        HORSE,
        ITEM,
    }

    #region UI Component
    UILabel _labelCommonUnitCount;
    UILabel _labelHorseUnitCount;
    UILabel _labelWeaponUnitCount;
    UILabel _labelSpecialUnitCount;

    UISlider _sliderPopulation;
    UILabel _labelPopulation;

    UIButton _buttonClose;
    UIButton _buttonSave;

    UIButton _buttonAutoMake; //  유닛 자동생산 버튼
    UIButton _buttonCash;     //  유닛 캐시 버튼
    UILabel _labelAutoMake;
    UILabel _labelCash;
    #endregion

    private int m_cash_trainAllUnit = 0;

    Dictionary<eUnitConditionType, UIGrid> _grid = new Dictionary<eUnitConditionType, UIGrid>();
    Dictionary<eUnitConditionType, Dictionary<int, UnitCtrl>> _unitCtrlList = new Dictionary<eUnitConditionType, Dictionary<int, UnitCtrl>>();

    public override void BindUIControls()
    {
    }

    public override void BindUIEvents()
    {
    } 

    public override void Init()
    {
    }

    public override void SetControl()
    {
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "1_commonUnitGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "2_specialUnitGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "3_weaponUnitGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "6_horseUnitGrid");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "5_itemUnitGrid");

        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "1_commonUnitGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "2_specialUnitGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "3_weaponUnitGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "6_horseUnitGrid", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "5_itemUnitGrid", string.Empty, true);

        _unitCtrlList.Clear();
        _grid.Clear();

        SetControlUnit(eUnitConditionType.COMMON, "1_commonUnitGrid", "Unit");
        SetControlUnit(eUnitConditionType.SPECIAL, "2_specialUnitGrid", "Unit");
        SetControlUnit(eUnitConditionType.WEAPON, "3_weaponUnitGrid", "Unit");
        SetControlUnit(eUnitConditionType.HORSE, "6_horseUnitGrid", "Unit");
        SetControlUnit(eUnitConditionType.ITEM, "5_itemUnitGrid", "Item");

        SetControlUnitCount();
        SetControlPopulation();
        SetControlWin();

        BindControl(UIObject.transform, ref _buttonSave, "Save_Info");

        BindControl(UIObject.transform, ref _buttonAutoMake, "Auto_Make");
        BindControl(_buttonAutoMake.transform, ref _labelAutoMake, "Label");

        BindControl(UIObject.transform, ref _buttonCash, "Button_Cash");
        BindControl(_buttonCash.transform, ref _labelCash, "Label_Cost");

        _buttonSave.gameObject.SetActive(true);
        _buttonAutoMake.gameObject.SetActive(true);

        BindEvent(_buttonSave, OnClick_Save);
        BindEvent(_buttonAutoMake, OnClick_Automake);
        BindEvent(_buttonCash, OnClick_Cash);

        UpdateAutoMakeUnit();
    }

    float m_tUpdateUnit = 0.0f;
    float tUpdateAutomakeUnit = 0.0f;
    float tUpdateCashButton = 0.0f;
    List<CTerritoryBuilding> localNowTrainingBuildings = new List<CTerritoryBuilding>(100);

    public override void Update()
    {
        if(false == Visible)
        {
            return;
        }

        UpdateAutoMakeUnit();
        UpdateCashButton();

        if(Time.time < m_tUpdateUnit + 0.1f)
        {
            return;
        }

        m_tUpdateUnit = Time.time;
        UpdateUnit();
    }

    public override void Open()
    {
        base.Open();
        UpdateUnit();
        UpdateAutoMakeUnit();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    void SetControlUnit(eUnitConditionType type, string strGridName, string strCtrlPrefix)
    {
        _unitCtrlList.Add(type, new Dictionary<int, UnitCtrl>());

        UIGrid grid = null;
        BindControl(UIObject.transform, ref grid, strGridName);
        _grid.Add(type, grid);

        Transform tr = grid.transform;
        for (int i = 1, max = tr.childCount; i <= max; ++i)
        {
            string strName = string.Format("{0}{1:D2}", strCtrlPrefix, i);

            Transform trCtrl = NkUtil.GetChildNoRecursive(tr, strName);

            if(null == trCtrl)
            {
                continue;
            }

            UnitCtrl unitCtrl = new UnitCtrl();

            unitCtrl._go = trCtrl.gameObject;

            BindControl(trCtrl, ref unitCtrl._button, strName);

            if (null == unitCtrl._button)
            {
                continue;
            }

            int unitKind = (int)unitCtrl._button.data;

            BindControl(trCtrl, ref unitCtrl._spriteFace, "Sprite_face");
            BindControl(trCtrl, ref unitCtrl._spriteRock, "Sprite_rock");
            BindControl(trCtrl, ref unitCtrl._spriteLockImg, "Sprite_LockImg");
            BindControl(trCtrl, ref unitCtrl._spriteLockBg, "Sprite_LockBg");
            BindControl(trCtrl, ref unitCtrl._labelMakeUnitLv, "Label_MakeUnitLv");
            
			if (type != eUnitConditionType.ITEM)
			{
                BindControl(trCtrl, ref unitCtrl.Label_UsePopulationNum, "Label_UsePopulationNum");
            }

            string strControlName = string.Empty;
            switch (type)
            {
            case eUnitConditionType.COMMON:
                strControlName = "Label_commonCount";
                break;
            case eUnitConditionType.SPECIAL:
                strControlName = "Label_specialCount";
                break;
            case eUnitConditionType.WEAPON:
                strControlName = "Label_weaponCount";
                break;
            case eUnitConditionType.HORSE:
                strControlName = "Label_commonCount";
                break;
            case eUnitConditionType.ITEM:
                strControlName = "Label_itemCount";
                break;
            }
 
            BindControl(trCtrl, ref unitCtrl._labelCount, strControlName);

            _unitCtrlList[type].Add(unitKind, unitCtrl);
        }
    }


    void SetControlUnitCount()
    {
        Transform tr = NkUtil.GetChildNoRecursive(UIObject.transform, "Grid_Text");

        Transform trSub = null;
        trSub = NkUtil.GetChildNoRecursive(tr, "1");
        BindControl(trSub, ref _labelCommonUnitCount, "Label_unitCategory1_count");
      
        trSub = NkUtil.GetChildNoRecursive(tr, "3");
        BindControl(trSub, ref _labelWeaponUnitCount, "Label_unitCategory3_count");

        trSub = NkUtil.GetChildNoRecursive(tr, "6");
        BindControl(trSub, ref _labelHorseUnitCount, "Label_unitCategory6_count");

        trSub = NkUtil.GetChildNoRecursive(tr, "2");
        BindControl(trSub, ref _labelSpecialUnitCount, "Label_unitCategory2_count");
    }

    void SetControlPopulation()
    {
        BindControl(UIObject.transform, ref _sliderPopulation, "populationBar");
        BindControl(_sliderPopulation.transform, ref _labelPopulation, "barText_count");
    }

    void SetControlWin()
    {
        GameObject go = GameObject.Find("UIEventUnitCondition");
        MonoBehaviour mb = go.GetComponent<MonoBehaviour>();

        Transform tr = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

        BindControl(tr, ref _buttonClose, "Button_Close");

        _buttonClose.onClick.Add(new EventDelegate(mb, "OnClickClose"));
    }

    public void UpdateUnit()
    {
        if (false == IsShow())
        {
            return;
        }

        UpdatePopulation();

        foreach (int unitKind in NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.DATA_ONLY))
        {
            BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.DATA_ONLY);
            if (null == unitInfo)
            {
                continue;
            }

            if (unitInfo.Type == (int)GameDef.eSOLIDER_TYPE.NORMAL)
            {
                UpdateUnit(eUnitConditionType.COMMON, unitKind);
                UpdateUnit(eUnitConditionType.SPECIAL, unitKind);
                UpdateUnit(eUnitConditionType.HORSE, unitKind);
            }
            else if (unitInfo.Type == (int)GameDef.eSOLIDER_TYPE.NORMAL)
            {
                UpdateUnit(eUnitConditionType.WEAPON, unitKind);
            }
        }

        foreach (int itemKind in NrTSingleton<BaseTable.TableItem>.Instance.GetItemKinds())
        {
            BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemKind);
            if (null == itemInfo)
            {
                continue;
            }

            UpdateItem(itemKind);
        }
    }

    public void UpdatePopulation()
    {
        int tPopulation = 0;

        foreach (CTerritoryBuilding building  in NrTSingleton<CTerritory>.Instance.GetBuildingList() )
        {
            tPopulation += building.GetTrainigUnitCapacity();
        }

        long maxPopulation = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.ALL);
        int nowPopulation = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.ALL);

        if(null != _sliderPopulation)
        {
            // 병사유닛 점유량
            _sliderPopulation.value = (float)((float)nowPopulation / (float)maxPopulation);
        }

        if(null != _labelPopulation)
        {
            // 인구 (생산중, 생산중 + 생산 가능한 점유량)
            _labelPopulation.text = string.Format("{0:N0}[-]/{1:N0}[-]", nowPopulation, maxPopulation);
        }
        _labelCommonUnitCount.text = string.Format("{0:N0}[-]/{1:N0}[-]", NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.EMPIRE), NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.NORMAL));
        _labelWeaponUnitCount.text = string.Format("{0:N0}[-]/{1:N0}[-]", NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.WEAPON), NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.WEAPON));
        _labelHorseUnitCount.text = string.Format("{0:N0}[-]/{1:N0}[-]", NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.CAVALRY), NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.CAVALRY));
        _labelSpecialUnitCount.text = string.Format("{0:N0}[-]/{1:N0}[-]", NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.MECHANIC), NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.NORMAL));
    }

    public void UpdateUnit(eUnitConditionType type, int unitKind)
    {
        if (false == IsShow())
        {
            return;
        }

        UpdatePopulation();

        // 유닛 그룹 정보
        CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(unitKind);
        if (null == unitGroup)
        {
            return;
        }

        // 유닛 정보
        BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, BaseTable.NrUnitInfoType.DATA_ONLY);
        if (null == unitInfo)
        {
            return;
        }

        if (false == _unitCtrlList[type].ContainsKey(unitKind))
        {
            return;
        }

        bool isCreateUnit = NrTSingleton<CTerritory>.Instance.IsCreateUnit(unitKind);

        // 비활성화 표시
        if (null != _unitCtrlList[type][unitKind]._spriteRock)
        {
            _unitCtrlList[type][unitKind]._spriteRock.gameObject.SetActive(isCreateUnit == false);
        }

        // 잠금 표시
        if (null != _unitCtrlList[type][unitKind]._spriteLockImg)
        {
            _unitCtrlList[type][unitKind]._spriteLockImg.gameObject.SetActive(isCreateUnit == false);
        }

        if (null != _unitCtrlList[type][unitKind]._spriteLockBg)
        {
            _unitCtrlList[type][unitKind]._spriteLockBg.gameObject.SetActive(isCreateUnit == false);
        }

        // 잠금 아이콘 Lv 표시
        if (null != _unitCtrlList[type][unitKind]._labelMakeUnitLv)
        {
            int makeLevel = 1;
            string strBuilding = string.Empty;
            string strMakeLevel = string.Empty;

            switch (type)
            {
            case eUnitConditionType.COMMON:
                makeLevel = unitInfo.RequireSoldierMakeLevel;
                strBuilding = ValtaNix.NTextManager.Instance.GetText("Interface", "856");
                break;
            case eUnitConditionType.SPECIAL:
                makeLevel = (int)unitInfo.RequireTempleLevel;
                strBuilding = ValtaNix.NTextManager.Instance.GetText("Interface", "857");
                break;
            case eUnitConditionType.WEAPON:
                makeLevel = unitInfo.RequireSpecialMakeLevel;
                strBuilding = ValtaNix.NTextManager.Instance.GetText("Interface", "858");
                break;
            case eUnitConditionType.HORSE:
                makeLevel = unitInfo.RequireHorseHouseMakeLevel;
                strBuilding = ValtaNix.NTextManager.Instance.GetText("Interface", "878");
                break;
            }

            strMakeLevel = string.Format("Lv.{0:N0}[-]", makeLevel);

            _unitCtrlList[type][unitKind]._labelMakeUnitLv.text = string.Format("[FFFFFF]{0}\r\n{1}", strBuilding, strMakeLevel);
            _unitCtrlList[type][unitKind]._labelMakeUnitLv.gameObject.SetActive(false);
        }

        // 유닛 수량
        if (null != _unitCtrlList[type][unitKind]._labelCount)
        {
            _unitCtrlList[type][unitKind]._labelCount.gameObject.SetActive(isCreateUnit);

            _unitCtrlList[type][unitKind]._labelCount.text = string.Format("{0:N0}[-]", unitGroup.Count);
        }

        // 유닛 이미지
        if (null != _unitCtrlList[type][unitKind]._spriteFace)
        {
            string strSpriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
            _unitCtrlList[type][unitKind]._spriteFace.spriteName = strSpriteName;
            _unitCtrlList[type][unitKind].Label_UsePopulationNum.text = unitInfo.Space.ToString();
        }

        bool bNext = NrTSingleton<CTerritory>.Instance.IsCreateNextUnit(unitKind);

        if(null != _unitCtrlList[type][unitKind]._go)
        {
            string strName = _unitCtrlList[type][unitKind]._go.name;
            string strN = strName.Replace("Unit", string.Empty);

            int nIndex = int.Parse(strN)-1;

            Vector3 pos = Vector3.zero;

            pos.x = (nIndex * _grid[type].cellWidth);

            _unitCtrlList[type][unitKind]._go.transform.localPosition = pos;

            _unitCtrlList[type][unitKind]._go.SetActive(bNext);
        }

        _grid[type].repositionNow = true;
    }

    public void UpdateItem(int itemKind)
    {
        if (false == IsShow())
        {
            return;
        }

        // 아이템 정보
        BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemKind);
        if (null == itemInfo)
        {
            return;
        }

        if (false == _unitCtrlList[eUnitConditionType.ITEM].ContainsKey(itemKind))
        {
            return;
        }

        eUnitConditionType type = eUnitConditionType.ITEM;

        // 비활성화 표시
        if (null != _unitCtrlList[type][itemKind]._spriteRock)
        {
            _unitCtrlList[type][itemKind]._spriteRock.gameObject.SetActive(false);
        }

        // 잠금 표시
        if (null != _unitCtrlList[type][itemKind]._spriteLockImg)
        {
            _unitCtrlList[type][itemKind]._spriteLockImg.gameObject.SetActive(false);
        }

        if (null != _unitCtrlList[type][itemKind]._spriteLockBg)
        {
            _unitCtrlList[type][itemKind]._spriteLockBg.gameObject.SetActive(false);
        }

        // 잠금 아이콘 Lv 표시
        if (null != _unitCtrlList[type][itemKind]._labelMakeUnitLv)
        {
            _unitCtrlList[type][itemKind]._labelMakeUnitLv.gameObject.SetActive(false);
        }

        // 유닛 수량
        if (null != _unitCtrlList[type][itemKind]._labelCount)
        {
            int tItemCount = NrTSingleton<Inventory>.Instance.GetItemKindNum(itemKind);

            _unitCtrlList[type][itemKind]._go.SetActive(tItemCount > 0);

            _unitCtrlList[type][itemKind]._labelCount.gameObject.SetActive(true);
            _unitCtrlList[type][itemKind]._labelCount.text = string.Format("{0:N0}[-]", tItemCount);
        }

        // 유닛 이미지
        if (null != _unitCtrlList[type][itemKind]._spriteFace)
        {
            _unitCtrlList[type][itemKind]._spriteFace.spriteName = itemInfo.ITEM_IMAGE;
        }

        _grid[type].repositionNow = true;
    }


    public bool IsShow()
    {
        return UIObject.activeInHierarchy;
    }

    private void OnClick_Save()
    {
        long maxPopulation = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(GameDef.eSOLIDER_TYPE.ALL);
       int nowPopulation = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.ALL);

        // 설정 점유량이 최대점유량을 초과 했을 경우
        if(nowPopulation > maxPopulation)
        {
            string strString = ValtaNix.NTextManager.Instance.GetText("Notify", "233");
            GlobalFunc.SetSystemMessage(strString, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            return;
        }
      //  유닛 자동생산 설정 인구 비율 70%
        long MinPopulation = maxPopulation * 70 / 100;
       
        // 설정 점유량이 70% 미만 일 경우
        if (nowPopulation < MinPopulation)
        {
            string strPopulation = ValtaNix.NTextManager.Instance.GetText("Notify", "153");
            string strText = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, strPopulation, "param", MinPopulation);
            GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
            return;
        }

        NrTSingleton<AutoUnitMakeManager>.Instance.send_packet_auto_make_unit_info_set();
    }

    private void OnClick_Automake() 
    {
        NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make( ! NrTSingleton<AutoUnitMakeManager>.Instance.get_auto_make());
        
        string strString = string.Empty;

        if(NrTSingleton<AutoUnitMakeManager>.Instance.get_auto_make())
        {
            strString = ValtaNix.NTextManager.Instance.GetText("Notify", "230");
        }
        else
        {
            strString = ValtaNix.NTextManager.Instance.GetText("Notify", "231");
        }

        GlobalFunc.SetSystemMessage(strString, GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, 0);
    }

    private void OnClick_Cash()
    {
        if (m_cash_trainAllUnit > 0)
        {
            NrTSingleton<TerritoryWorker>.Instance.tryToFinishAllUnitCreate(m_cash_trainAllUnit);
        }
    }

    public void UpdateAutoMakeUnit()
    {
        if(tUpdateAutomakeUnit + 0.1f > Time.time)
        {
            return;
        }

        tUpdateAutomakeUnit = Time.time;

        _buttonAutoMake.isEnabled = NrTSingleton<AutoUnitMakeManager>.Instance.able_begin_automake();
        _labelAutoMake.text = ValtaNix.NTextManager.Instance.GetText("Interface", NrTSingleton<AutoUnitMakeManager>.Instance.get_auto_make() ? "96" : "95");
    }

    public void UpdateCashButton() 
    {
        if (tUpdateCashButton + 0.1f > Time.time)
        {
            return;
        }
        tUpdateCashButton = Time.time;

        NrTSingleton<CTerritory>.Instance.GetNowTrainingBuildings(localNowTrainingBuildings);

        this.m_cash_trainAllUnit = 0;
        for (int i = 0; i < localNowTrainingBuildings.Count; i++)
        {
            TerritoryUnitTrainingWorker trainingWorker = localNowTrainingBuildings[i].getUnitTrainingWorker();
            long finishTime = System.Math.Max(trainingWorker.finishTrainingTime() - PublicMethod.time(), 0L);
            m_cash_trainAllUnit += GlobalFunc.GetCostZemFromUnitTraining(finishTime);
        }

        bool showCashButton = m_cash_trainAllUnit > 0;

        _buttonCash.gameObject.SetActive( showCashButton );

        if (showCashButton)
        {
            _labelCash.text = string.Format("{0:N0}[-]", m_cash_trainAllUnit);
        }
    }
}

/*
 * Shows a building's stats at its current, next and maximum level, lists what the next level
 * unlocks and what the upgrade costs or still needs, and starts the upgrade when the button is
 * pressed. BindUIControls finds every widget by child name, including a run of "02.Info_TypeN"
 * panels where panel N holds N stat rows, and Init builds a lookup from (building kind, level) to
 * the units that level unlocks. SetBuildingUpgradeInfo fills the dialog from the building passed
 * in and shows only the panel whose row count matches the number of stats make_infoobject_values
 * returns. SelectBuilding separately stores the building that OnClickAmount upgrades, so both
 * calls are needed for the button to act on the building on screen.
 */
using ValtaNix;
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingUpgradeInfoDlg : UIForm
{
    /// <summary>
    /// One stat row to display: the text key of its name, the text key of a unit wrapper ("0" means
    /// none), and the values at the current, next and maximum level, which set_infoobject_value
    /// turns into two labels and two progress bars.
    /// </summary>
    private class InfoObjectValue
    {
        public string textkey;
        public string value_textkey;
        public float value;
        public float value_next;
        public float value_max;
        /// <summary>
        /// Empty means set_infoobject_value formats both values with "{0:N0}"; any other string is
        /// used as the composite format for both, as the recharge-time row does with "{0:G}".
        /// </summary>
        public string format = string.Empty;

        public InfoObjectValue(string _textkey, string _value_textkey, float _value, float _value_next, float _value_max)
        {
            textkey = _textkey;
            value_textkey = _value_textkey;
            value = _value;
            value_next = _value_next;
            value_max = _value_max;
        }

        /// <summary>
        /// The int overload widens every value to float, so the progress ratios in
        /// set_infoobject_value use float division rather than integer division.
        /// </summary>
        public InfoObjectValue(string _textkey, string _value_textkey, int _value, int _value_next, int _value_max)
        {
            textkey = _textkey;
            value_textkey = _value_textkey;
            value = _value;
            value_next = _value_next;
            value_max = _value_max;
        }
    }

    /// <summary>
    /// Dictionary key for new_available_unit. Because it implements IEquatable, the dictionary's
    /// default comparer uses Equals(NewAvailableUnitKey), so two separately built keys with the
    /// same kind and level find the same entry.
    /// </summary>
    private class NewAvailableUnitKey : IEquatable<NewAvailableUnitKey>
    {
        public int building_kind;
        public int building_level;

        public NewAvailableUnitKey(int kind, int level)
        {
            building_kind = kind;
            building_level = level;
        }

        public bool Equals(NewAvailableUnitKey other)
        {
            return building_kind == other.building_kind && building_level == other.building_level;
        }

        public override int GetHashCode()
        {
            // The XOR hash only has to agree for equal keys; e.g. (10, 3) hashes to 10 ^ 3 = 9.
            // Different keys that collide cost lookup time, not correctness.
            return building_kind.GetHashCode() ^ building_level.GetHashCode();
        }
    }

    /// <summary>
    /// Widgets of one stat row inside a "02.Info_TypeN" panel: the name label, the current and next
    /// value labels, and a progress bar for each.
    /// </summary>
    private class InfoObject
    {
        public UILabel lb_name;
        public UILabel lb_value1;
        public UILabel lb_value2;
        public UIProgressBar progress1;
        public UIProgressBar progress2;
    }

    private UILabel lb_next_level;
    private UIButton btn_detail;
    private Transform trans_new_available_unit;
    private UISprite spr_new_portrait;
    private UILabel lb_new_unit_population_num;
    private UITexture spr_body_ing;
    private UITexture spr_body;
    private UILabel lb_title;
    private UILabel lb_level;
    private UIButton btn_close;
    private UIButton btn_upgrade;
    private UILabel lb_upgrade_text;
    private UILabel lb_upgrade_red_text;
    private UILabel lb_upgrade_cost;
    private UILabel lb_upgrade_cost_red;
    private UISprite spr_upgrade_cost_bg;
    private UISprite spr_upgrade_cost_bg_red;
    private UISprite spr_upgrade_icon;
    private UILabel lb_ugprade_time;

    /// <summary>
    /// Holds the three notify labels in the order notify, notify2, notify3; SetBuildingUpgradeInfo
    /// fills them from the front and hides the rest.
    /// </summary>
    private List<UILabel> lb_upgrade_notify = new List<UILabel>();

    private UILabel lb_require_condition_number;
    private UILabel lb_require_condition_number_red;

    /// <summary>
    /// Both maps share the same keys: key N is panel "02.Info_TypeN", and info_objects[N] holds
    /// exactly N rows. Because key equals row count, SetBuildingUpgradeInfo picks a panel by
    /// looking up the number of stat values.
    /// </summary>
    private Dictionary<int, Transform> trans_info_types = new Dictionary<int, Transform>();
    private Dictionary<int, List<InfoObject>> info_objects = new Dictionary<int, List<InfoObject>>();

    private GameObject go_market_label;

    /// <summary>
    /// Set only by SelectBuilding; OnClickAmount does nothing while it is null.
    /// </summary>
    private CTerritoryBuilding building_selected;

    /// <summary>
    /// Maps a (building kind, level) pair to the SIEGE unit indices that the level unlocks, in the
    /// order make_new_available_unit found them.
    /// </summary>
    private Dictionary<NewAvailableUnitKey, List<int>> new_available_unit = new Dictionary<NewAvailableUnitKey, List<int>>();

    public override void BindUIControls()
    {
        var info_port = NkUtil.GetChildNoRecursive(UIObject.transform, "01.Info_Port");

        this.BindControl(info_port, ref this.btn_detail, "PalaceUpgradeInfo");
        this.BindControl(info_port, ref this.lb_next_level, "Label_NextLevel");
        this.BindControl(info_port, ref this.spr_body, "Sprite (Body_palace_14)");
        this.BindControl(info_port, ref this.spr_body_ing, "Sprite (Body_palace_14)_ing");
        trans_new_available_unit = NkUtil.GetChildNoRecursive(info_port, "new");
        this.BindControl(trans_new_available_unit, ref this.spr_new_portrait, "Sprite (Pot_swordman_attackMain)");
        this.BindControl(trans_new_available_unit, ref this.lb_new_unit_population_num, "Label_PopulationNum");

        // Probes "02.Info_Type1", "02.Info_Type2" and so on until a name is missing, so panels
        // after the first gap are never bound; with panels 1 to 3 present and 4 absent, a panel 5
        // is ignored.
        var index = 1;
        while (true)
        {
            string path = string.Format("02.Info_Type{0}", index);
            Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, path);
            if (null == trans)
                break;

            this.trans_info_types.Add(index, trans);

            info_objects.Add(index, new List<InfoObject>());

            Transform transGrid = NkUtil.GetChildNoRecursive(trans, "Grid");
            // Panel N gets N rows, read from Grid children named "1" to "N", each holding
            // "Label_i", "Label_i_Number", "Label_i_Number2", "Sprite_i_bar" and "Sprite_i_bar2".
            for (int i = 0; i < index; ++i)
            {
                var label_index = i + 1;
                Transform transLabel = NkUtil.GetChildNoRecursive(transGrid, string.Format("{0}", label_index));

                var info_object = new InfoObject();
                this.BindControl(transLabel, ref info_object.lb_name, string.Format("Label_{0}", label_index));
                this.BindControl(transLabel, ref info_object.lb_value1, string.Format("Label_{0}_Number", label_index));
                this.BindControl(transLabel, ref info_object.lb_value2, string.Format("Label_{0}_Number2", label_index));
                this.BindControl(transLabel, ref info_object.progress1, string.Format("Sprite_{0}_bar", label_index));
                this.BindControl(transLabel, ref info_object.progress2, string.Format("Sprite_{0}_bar2", label_index));

                info_objects[index].Add(info_object);
            }

            ++index;
        }

        var info_upgrade = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Info_Upgrade");

        this.BindControl(info_upgrade, ref this.btn_upgrade, "Button_Amount2");
        // The cost, text and icon widgets are children of the upgrade button itself, so
        // btn_upgrade has to be bound first.
        this.BindControl(this.btn_upgrade.transform, ref this.lb_upgrade_text, "Label");
        this.BindControl(this.btn_upgrade.transform, ref this.lb_upgrade_red_text, "Label_red");
        this.BindControl(this.btn_upgrade.transform, ref this.lb_upgrade_cost, "Label_Amount");
        this.BindControl(this.btn_upgrade.transform, ref this.lb_upgrade_cost_red, "Label_Amount_red");
        this.BindControl(this.btn_upgrade.transform, ref this.spr_upgrade_cost_bg, "Sprite_CostBg");
        this.BindControl(this.btn_upgrade.transform, ref this.spr_upgrade_cost_bg_red, "Sprite_CostBg_red");
        this.BindControl(this.btn_upgrade.transform, ref this.spr_upgrade_icon, "Sprite (icon_06Jade)");
        
        this.BindControl(info_upgrade, ref this.lb_ugprade_time, "Label_1.requireTimeNumber");
        this.BindControl(info_upgrade, ref this.lb_require_condition_number, "Label_2.requireConditionNumber");
        this.BindControl(info_upgrade, ref this.lb_require_condition_number_red, "Label_2.requireConditionNumber2");

        // The same local is bound and then added three times, which fixes the list order that
        // SetBuildingUpgradeInfo fills from the front.
        UILabel lb = null;
        this.BindControl(info_upgrade, ref lb, "Label_4.notify");
        lb_upgrade_notify.Add(lb);
        this.BindControl(info_upgrade, ref lb, "Label_4.notify2");
        lb_upgrade_notify.Add(lb);
        this.BindControl(info_upgrade, ref lb, "Label_4.notify3");
        lb_upgrade_notify.Add(lb);
        
        var title = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Title");
        this.BindControl(title, ref lb_level, "Label_level");
        this.BindControl(title, ref lb_title, "Label_Title"); ;

        var win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        this.BindControl(win, ref btn_close, "CloseButton");

        // The market label is switched on only for building kind 48 in SetBuildingUpgradeInfo.
        go_market_label = NkUtil.GetChildNoRecursive(win, "market_Label").gameObject;
    }

    public override void BindUIEvents()
    {
        BindEvent(this.btn_upgrade, OnClickAmount);
        BindEvent(this.btn_detail, OnClickPalaceUpgradeInfo);
        BindEvent(this.btn_close, OnClickClose);
    }


#region Init
    /// <summary>
    /// For each SIEGE unit, the first positive requirement in the order soldier, special, temple,
    /// horse house picks the building kind (10, 13, 12 or 40) and the level that unlocks it. A unit
    /// with RequireSoldierMakeLevel 0 and RequireTempleLevel 5 is filed under (12, 5). A unit with
    /// several requirements is filed only under the first, and one with none is skipped.
    /// </summary>
    void make_new_available_unit()
    {
        var list = NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.SIEGE);
        foreach (int index in list)
        {
            var unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(index, BaseTable.NrUnitInfoType.SIEGE);

            int kind = 0;
            int level = 0;

            if (0 < unit_info.RequireSoldierMakeLevel)
            {
                kind = 10;
                level = unit_info.RequireSoldierMakeLevel;
            }
            else if (0 < unit_info.RequireSpecialMakeLevel)
            {
                kind = 13;
                level = unit_info.RequireSpecialMakeLevel;
            }
            else if (0 < unit_info.RequireTempleLevel)
            {
                kind = 12;
                level = unit_info.RequireTempleLevel;
            }
            else if (0 < unit_info.RequireHorseHouseMakeLevel)
            {
                kind = 40;
                level = unit_info.RequireHorseHouseMakeLevel;
            }
            else
            {
                continue;
            }

            var key = new NewAvailableUnitKey(kind, level);
            // Several units can share a key; they are appended in KindList order, and
            // SetBuildingUpgradeInfo shows only the first.
            if (!new_available_unit.ContainsKey(key))
            {
                new_available_unit.Add(key, new List<int>());
            }

            new_available_unit[key].Add(index);
        }
    }

    public override void Init()
    {
        // The map is not cleared before it is built, so each call to Init appends the same indices
        // again to existing keys.
        make_new_available_unit();
    }
#endregion

    public override void SetControl()
    {
    }

    public override void Update()
    {
    }

    /// <summary>
    /// Chooses the stat rows for a building kind; the order of the Add calls is the row order on
    /// screen. Kinds not listed return an empty list, which makes SetBuildingUpgradeInfo stop early
    /// because no panel has key 0. The three unit records are looked up by the building's own kind
    /// and level for every kind, even when the chosen case does not use them.
    /// </summary>
    private List<InfoObjectValue> make_infoobject_values(BaseTable.NrBuildingInfo current, BaseTable.NrBuildingInfo next, BaseTable.NrBuildingInfo max)
    {
        List<InfoObjectValue> values = new List<InfoObjectValue>();

        BaseTable.NrUnitInfo current_unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(current.Kind, current.Level, BaseTable.NrUnitInfoType.SIEGE);
        BaseTable.NrUnitInfo next_unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(next.Kind, next.Level, BaseTable.NrUnitInfoType.SIEGE);
        BaseTable.NrUnitInfo max_unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(max.Kind, max.Level, BaseTable.NrUnitInfoType.SIEGE);

        switch (current.Kind)
        {
            case 17:
            case 21:
            case 22:
            case 25:
            case 26:
            case 42:
            case 43:
            case 44:
            case 45:
            case 48:
                values.Add(new InfoObjectValue("267", "0", current.HP, next.HP, max.HP));   // 방어력.
                break;
            case 7:
                values.Add(new InfoObjectValue("269", "0", current.HP, next.HP, max.HP));   // 방어력.
                values.Add(new InfoObjectValue("286", "0", NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt(), NrTSingleton<CTerritory>.Instance.GetNextLevel_MaxPrisonerCnt(), NrTSingleton<CTerritory>.Instance.GetMaxLevel_MaxPrisonerCnt()));   // 최대 포로 수
                break;
            case 19:
                values.Add(new InfoObjectValue("270", "0", current.HP, next.HP, max.HP));   // 방어력.
                values.Add(new InfoObjectValue("292", "0", current.CapacitySoldier, next.CapacitySoldier, max.CapacitySoldier));
                break;
            case 10:
            case 12:
            case 40:
                values.Add(new InfoObjectValue("271", "0", current.HP, next.HP, max.HP));   // 방어력.
                break;
            case 13:
                {
                    values.Add(new InfoObjectValue("271", "0", current.HP, next.HP, max.HP));   // 방어력.
                    int capacity = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(current.Kind, current.Level);
                    int capacity_next = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(next.Kind, next.Level);
                    int capacity_max = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(max.Kind, max.Level);
                    values.Add(new InfoObjectValue("1819", "0", capacity, capacity_next, capacity_max));   // 수용량.
                }
                break;
            case 46:
                values.Add(new InfoObjectValue("271", "0", current.HP, next.HP, max.HP));   // 방어력.
                values.Add(new InfoObjectValue("1511", "0", current.CapacityResource, next.CapacityResource, max.CapacityResource));
                break;
            case 2001:
                // Attack power is shown multiplied by 100, so a table value of 0.15 appears as 15.
                values.Add(new InfoObjectValue("1811", "0", current_unit_info.AttackPower*100, next_unit_info.AttackPower*100, max_unit_info.AttackPower*100));  // 공격력
                values.Add(new InfoObjectValue("1810", "0", current_unit_info.AttackArea, next_unit_info.AttackArea, max_unit_info.AttackArea));   // 공격 범위
                // Range is shown one higher than the table value, so AttackRangeMax 2 appears as
                // 3; kinds 997 to 1003 show it unchanged.
                values.Add(new InfoObjectValue("244", "0", current_unit_info.AttackRangeMax + 1, next_unit_info.AttackRangeMax + 1, max_unit_info.AttackRangeMax + 1));   // 공격 거리
                break;

            case 2002:
            case 2003:
                values.Add(new InfoObjectValue("1808", "0", current_unit_info.AttackPower, next_unit_info.AttackPower, max_unit_info.AttackPower));  // 공격력
                values.Add(new InfoObjectValue("1809", "0", current_unit_info.attack_EndTime, next_unit_info.attack_EndTime, max_unit_info.attack_EndTime));   // 공격 속도
                values.Add(new InfoObjectValue("1810", "0", current_unit_info.AttackArea, next_unit_info.AttackArea, max_unit_info.AttackArea));   // 공격 범위
                values.Add(new InfoObjectValue("244", "0", current_unit_info.AttackRangeMax + 1, next_unit_info.AttackRangeMax + 1, max_unit_info.AttackRangeMax + 1));   // 공격 거리
                break;
            case 4:
                values.Add(new InfoObjectValue("268", "0", current.HP, next.HP, max.HP));   // 방어력.
                values.Add(new InfoObjectValue("290", "1112", current.CapacityResource, next.CapacityResource, max.CapacityResource));
                break;
            case 998:
                {
                    // Wall attack comes from unit kind 1023. The current value uses the building's
                    // level, but the next and maximum values use the Level of the unit records
                    // found for this building's next and maximum levels.
                    BaseTable.NrUnitInfo wallBonusAttribute_unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1023, current.Level, BaseTable.NrUnitInfoType.SIEGE);
                    BaseTable.NrUnitInfo wallBonusAttribute_unit_info_next = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1023, next_unit_info.Level, BaseTable.NrUnitInfoType.SIEGE);
                    BaseTable.NrUnitInfo wallBonusAttribute_unit_info_max = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1023, max_unit_info.Level, BaseTable.NrUnitInfoType.SIEGE);

                    values.Add(new InfoObjectValue("274", "0", current.HP, next.HP, max.HP));   // 방어력.
                    // The displayed wall attack is doubled, so an AttackPower of 40 shows as 80.
                    values.Add(new InfoObjectValue("263", "0", wallBonusAttribute_unit_info.AttackPower * 2f, wallBonusAttribute_unit_info_next.AttackPower * 2f, wallBonusAttribute_unit_info_max.AttackPower * 2f));   // 성벽 공격력.
                    values.Add(new InfoObjectValue("280", "0", current_unit_info.AttackRangeMax, next_unit_info.AttackRangeMax, max_unit_info.AttackRangeMax));   // 공격 거리.
                }
                break;
            case 997:
            case 999:
            case 1000:
            case 1001:
            case 1002:
                values.Add(new InfoObjectValue("274", "0", current.HP, next.HP, max.HP));    // 방어력.
                values.Add(new InfoObjectValue("263", "0", current_unit_info.AttackPower, next_unit_info.AttackPower, max_unit_info.AttackPower)); // 공격력
                values.Add(new InfoObjectValue("280", "0", current_unit_info.AttackRangeMax, next_unit_info.AttackRangeMax, max_unit_info.AttackRangeMax)); // 공격 거리
                break;
            case 1003:
                {
                    values.Add(new InfoObjectValue("274", "0", current.HP, next.HP, max.HP));    // 방어력.
                    values.Add(new InfoObjectValue("263", "0", current_unit_info.AttackPower, next_unit_info.AttackPower, max_unit_info.AttackPower)); // 공격력
                    values.Add(new InfoObjectValue("280", "0", current_unit_info.AttackRangeMax, next_unit_info.AttackRangeMax, max_unit_info.AttackRangeMax)); // 공격 거리

                    // The "100TIME" effect value is parsed with int.Parse, which throws if the
                    // table string is not a whole number.
                    int BufInfo_current = int.Parse(NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetAttackEffectValue(current_unit_info.Kind, current_unit_info.Level, BaseTable.NrUnitInfoType.SIEGE, "100TIME"));
                    int BufInfo_next = int.Parse(NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetAttackEffectValue(next_unit_info.Kind, next_unit_info.Level, BaseTable.NrUnitInfoType.SIEGE, "100TIME"));
                    int BufInfo_max = int.Parse(NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetAttackEffectValue(max_unit_info.Kind, max_unit_info.Level, BaseTable.NrUnitInfoType.SIEGE, "100TIME"));
                    values.Add(new InfoObjectValue("1884", "0", BufInfo_current, BufInfo_next, BufInfo_max));
                }
                break;
            case 15:
                {
                    // The horse-slot count reads the drop limit of kind 9 at this building's
                    // levels, not of the building's own kind.
                    int horseslot_current = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDropLimit(9, current.Level);
                    int horseslot_next = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDropLimit(9, next.Level);
                    int horseslot_max = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDropLimit(9, max.Level);
                    values.Add(new InfoObjectValue("272", "0", current.HP, next.HP, max.HP));           // 방어력.
                    values.Add(new InfoObjectValue("298", "0", horseslot_current, horseslot_next, horseslot_max));    // 수용량.
                }
                break;
            case 0:
                {
                    // Production rate is scaled by 60 before display; a rate of 2.5 shows as 150.
                    var rice_per_hour_current = current.ProductionRate * 60f;
                    var rice_per_hour_next = next.ProductionRate * 60f;
                    var rice_per_hour_max = max.ProductionRate * 60f;
                    values.Add(new InfoObjectValue("273", "0", current.HP, next.HP, max.HP));   // 방어력.
                    values.Add(new InfoObjectValue("283", "1114", rice_per_hour_current, rice_per_hour_next, rice_per_hour_max));   // 생산량.
                    values.Add(new InfoObjectValue("291", "1112", current.CapacityResource, next.CapacityResource, max.CapacityResource));
                }
                break;
            case 58:
                {
                    //공격력
                    var Jade_attack_current = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, current.Level, BaseTable.NrUnitInfoType.SIEGE).AttackPower;
                    var Jade_attack_next = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, next.Level, BaseTable.NrUnitInfoType.SIEGE).AttackPower;
                    var Jade_attack_max = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, max.Level, BaseTable.NrUnitInfoType.SIEGE).AttackPower;

                    //방어력
                    var Jade_defence_current = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, current.Level, BaseTable.NrUnitInfoType.SIEGE).HP;
                    var Jade_defence_next = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, next.Level, BaseTable.NrUnitInfoType.SIEGE).HP;
                    var Jade_defence_max = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, max.Level, BaseTable.NrUnitInfoType.SIEGE).HP;

                    values.Add(new InfoObjectValue("1899", "0", Jade_attack_current, Jade_attack_next, Jade_attack_max));
                    values.Add(new InfoObjectValue("1900", "0", Jade_defence_current, Jade_defence_next, Jade_defence_max));
                    values.Add(new InfoObjectValue("3", "0", current.HP, next.HP, max.HP));
                }
                break;
            case 9:
            case 41:
                {
                    int capacity = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(current.Kind, current.Level);
                    int capacity_next = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(next.Kind, next.Level);
                    int capacity_max = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(max.Kind, max.Level);
                    int defensenum = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(current.Kind, current.Level);
                    int defensenum_next = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(next.Kind, next.Level);
                    int defensenum_max = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(max.Kind, max.Level);
                    // Recharge time stays a float so that the "{0:G}" format set below can show a
                    // fractional value such as 1.5, which the default "{0:N0}" would round to a
                    // whole number.
                    float rechargetime = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(current.Kind, current.Level);
                    float rechargetime_next = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(next.Kind, next.Level);
                    float rechargetime_max = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(max.Kind, max.Level);

                    values.Add(new InfoObjectValue("275", "0", current.HP, next.HP, max.HP));   // 방어력.
                    values.Add(new InfoObjectValue("277", "0", capacity, capacity_next, capacity_max));   // 수용량.
                    values.Add(new InfoObjectValue("285", "0", defensenum, defensenum_next, defensenum_max));   // 분당 방어 횟수
                    InfoObjectValue objValue = new InfoObjectValue("261", "1113", rechargetime, rechargetime_next, rechargetime_max);      // 자원 회복 시간
                    objValue.format = "{0:G}";
                    values.Add(objValue);
                }
                break;
            case 3:
                // Kind 3 is the only case with a single resource-capacity row and no HP row.
                values.Add(new InfoObjectValue("1003", "1112", current.CapacityResource, next.CapacityResource, max.CapacityResource));
                break;
            case 49:
                //방어력 +
                values.Add(new InfoObjectValue("1703", "0", current.HP, next.HP, max.HP));
                break;
        }

        return values;
    }

    /// <summary>
    /// Fills the dialog from one building: title and levels, before and after images, build time,
    /// stat rows, unlocked unit, upgrade cost and conditions, and cost icon, in that order. Steps
    /// before the stat-row check always run; everything after it is skipped when the row count has
    /// no matching panel.
    /// </summary>
    public void SetBuildingUpgradeInfo(CTerritoryBuilding NowLevel_building)
    {
        // The next level's record is looked up as level + 1 and the maximum through Getmaxlevel;
        // both feed the stats, images, cost and unlocked-unit steps below.
        var NextLevel_building = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(NowLevel_building.kind, NowLevel_building.level + 1, BaseTable.NrBuildingInfoType.SIEGE);
        var Max_building = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Getmaxlevel(NowLevel_building.kind, BaseTable.NrBuildingInfoType.SIEGE);

        lb_title.text = NowLevel_building.buildinginfo.Name;
        lb_level.text = string.Format("Lv.{0}", NowLevel_building.level);
        lb_next_level.text = string.Format("Lv.{0}", NowLevel_building.level + 1);

        if (NowLevel_building.kind == 48)
        {
            go_market_label.SetActive(true);
        }
        else
        {
            go_market_label.SetActive(false);
        }

        // spr_body_ing gets the current level's image and spr_body the next level's; the name is
        // "body_{Code}_{IMG_NUM:D2}.png", so IMG_NUM 3 gives "..._03.png". A failed load assigns
        // null.
        spr_body_ing.mainTexture = load_portrait_png(string.Format("body_{0}_{1:D2}.png", NowLevel_building.buildinginfo.Code, NowLevel_building.buildinginfo.IMG_NUM));
        spr_body.mainTexture = load_portrait_png(string.Format("body_{0}_{1:D2}.png", NextLevel_building.Code, NextLevel_building.IMG_NUM));

        lb_ugprade_time.text = PublicMethod.ConvertTimeShortString(NextLevel_building.BuildTime);

        var infoObjectValues = make_infoobject_values(NowLevel_building.buildinginfo, NextLevel_building, Max_building);
        
        // The row count picks the panel. A count of 0 or one higher than the panels bound returns
        // here, leaving the unlocked-unit and upgrade sections as the previous call left them.
        int count = infoObjectValues.Count;
        if (!info_objects.ContainsKey(count))
            return;

        //1. 건물 별 정보 갯수에 맞춰서 정보창 켜기
        foreach (var info_type in this.trans_info_types)
        {
            // Exactly one panel, the one whose row count matches, is left active.
            info_type.Value.gameObject.SetActive(info_type.Key == count);
        }

        //2. 정보창에 정보 채우기
        var infoObjects = info_objects[count];
        for (int i = 0; i < count; ++i )
        {
            infoObjects[i].lb_name.text = NTextManager.Instance.GetText("Interface", infoObjectValues[i].textkey);
            set_infoobject_value(infoObjects[i], infoObjectValues[i]);
        }

        //3. 건물 업그레이드 정보창으로 이동하는 버튼 보여주기
        btn_detail.gameObject.SetActive(NowLevel_building.kind == 15);

        //4. 새로 이용할 수 있는 병사 정보(업그레이드 후 생성할 수 있게 되는 병사)
        var key = new NewAvailableUnitKey(NextLevel_building.Kind, NextLevel_building.Level);
        // The key uses the next level's kind and level, so only units whose requirement is exactly
        // that level are shown, and only the first of them.
        if (new_available_unit.ContainsKey(key))
        {
            trans_new_available_unit.gameObject.SetActive(true);
            var unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(new_available_unit[key][0], BaseTable.NrUnitInfoType.SIEGE);

            var small_atlas_obj = TsLoaderManager.Instance.Load_Object("ArtResources/UI/Atlas/NewImageAtlas_Attack");
            spr_new_portrait.atlas = small_atlas_obj.GetComponent<UIAtlas>();
            spr_new_portrait.spriteName = string.Format("Pot_{0}_attackMain", unit_info.Code);

            // Population is formatted with N0 and followed by NGUI's "[-]" marker, which ends any
            // color set earlier in the text.
            lb_new_unit_population_num.text = string.Format("{0:N0}[-]", unit_info.Space);
        }
        else
        {
            trans_new_available_unit.gameObject.SetActive(false);
        }

        //5. 업그레이드에 필요한 조건 확인
        bool need_rice = false,
             not_enough_menpower = false,
             not_enough_prisoner = false,
             max_level_done = false,
             palace_level_low = false;
        // Starts at 1; only the values 2 and 3, written back by CheckUpgrade_UINotify, produce
        // messages below.
        int cant_opened_num = 1;
        // CheckUpgrade_UINotify writes its findings into the ref flags, which the failure branch
        // turns into red widgets and notify lines.
        bool canUpgrade = NowLevel_building.CheckUpgrade_UINotify(ref need_rice, ref not_enough_menpower, ref not_enough_prisoner, ref max_level_done, ref palace_level_low, ref cant_opened_num);

        if (canUpgrade)
        {
            // When the upgrade is allowed, the normal cost, background and requirement widgets are
            // shown, their red counterparts hidden, and every notify label hidden.
            lb_upgrade_cost.gameObject.SetActive(true);
            lb_upgrade_cost_red.gameObject.SetActive(false);
            lb_upgrade_red_text.gameObject.SetActive(false);
            spr_upgrade_cost_bg.gameObject.SetActive(true);
            spr_upgrade_cost_bg_red.gameObject.SetActive(false);
            lb_require_condition_number.gameObject.SetActive(true);
            lb_require_condition_number_red.gameObject.SetActive(false);

            // 나무는 벌목, 대나무는 베기
            if (IsTree(NowLevel_building.kind))
            {
                lb_upgrade_text.text = NTextManager.Instance.GetText("Interface", 1018);
            }
            else
            {
                lb_upgrade_text.text = NTextManager.Instance.GetText("Interface", 294);
            }
            lb_upgrade_text.gameObject.SetActive(true);

            foreach (var lb in lb_upgrade_notify)
                lb.gameObject.SetActive(false);

            // Kind 997 is priced in CostCash with a green NGUI color tag, every other kind in
            // CostRice with a yellow one; the same kind test picks the icon at the end of this
            // method.
            if(NowLevel_building.kind != 997)
            {
                lb_upgrade_cost.text = string.Format("[FFD70F]{0:N0}", NextLevel_building.CostRice);
            }
            else
            {
                lb_upgrade_cost.text = string.Format("[00FF8B]{0:N0}", NextLevel_building.CostCash);
            }

            // The requirement line is System text 65 with "param" replaced by the next level's
            // RequirePalaceLevel; the two failure branches build the same text and differ only in
            // which label shows it.
            var palace_level_text = NTextManager.Instance.GetText("System", 65);
            var palace_level_text_replace = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(
                ref palace_level_text_replace,
                palace_level_text,
                "param", NextLevel_building.RequirePalaceLevel);
            lb_require_condition_number.text = palace_level_text_replace;
        }
        else
        {
            // When the upgrade is not allowed, the red cost and background replace the normal
            // ones, and the normal button text stays on unless a condition below swaps it for the
            // red text.
            lb_upgrade_cost.gameObject.SetActive(false);
            lb_upgrade_cost_red.gameObject.SetActive(true);
            lb_upgrade_text.gameObject.SetActive(true);
            lb_upgrade_red_text.gameObject.SetActive(false);
            spr_upgrade_cost_bg.gameObject.SetActive(false);
            spr_upgrade_cost_bg_red.gameObject.SetActive(true);
            
            lb_upgrade_cost_red.text = string.Format("{0:N0}", NowLevel_building.kind != 997 ?
                NextLevel_building.CostRice : NextLevel_building.CostCash);

            // A rice shortfall shows the requirement in the red label and switches the button to
            // its red text.
            if (need_rice)
            {
                lb_require_condition_number.gameObject.SetActive(false);
                lb_require_condition_number_red.gameObject.SetActive(true);

                var palace_level_text = NTextManager.Instance.GetText("System", 65);
                var palace_level_text_replace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(
                    ref palace_level_text_replace,
                    palace_level_text,
                    "param", NextLevel_building.RequirePalaceLevel);
                lb_require_condition_number_red.text = palace_level_text_replace;

                lb_upgrade_red_text.gameObject.SetActive(true);
                lb_upgrade_text.gameObject.SetActive(false);
            }
            else
            {
                lb_require_condition_number.gameObject.SetActive(true);
                lb_require_condition_number_red.gameObject.SetActive(false);

                var palace_level_text = NTextManager.Instance.GetText("System", 65);
                var palace_level_text_replace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(
                    ref palace_level_text_replace,
                    palace_level_text,
                    "param", NextLevel_building.RequirePalaceLevel);
                lb_require_condition_number.text = palace_level_text_replace;
            }

            // Messages are collected in a fixed order: manpower, prisoners, maximum level (2 or
            // 3), palace level. Up to four can apply but only three labels exist, so with all four
            // the palace-level message is not shown.
            var lb_require_notify_text = new List<string>();

            if (not_enough_menpower)
            {
                lb_require_notify_text.Add(NTextManager.Instance.GetText("Interface", "88"));
            }
            if (not_enough_prisoner)
            {
                var text = NTextManager.Instance.GetText("Interface", "289");
                // The required prisoner count is derived from the next level's BuildTime and
                // inserted into Interface text 289 through "param".
                var num_town_prisoners = NrTSingleton<CTerritory>.Instance.GetRequirePrisonerNum(NextLevel_building.BuildTime);
                var text_replace = string.Empty;
                NrTSingleton<CTextParser>.Instance.ReplaceParam(
                    ref text_replace,
                    text,
                    "param", num_town_prisoners);

                lb_require_notify_text.Add(text_replace);
            }

            // max_level_done adds a message only together with cant_opened_num 2 or 3; the flag
            // with the initial value 1 adds nothing.
            if (max_level_done && cant_opened_num == 2)
            {
                lb_require_notify_text.Add(NTextManager.Instance.GetText("Interface", "90"));
                lb_upgrade_red_text.gameObject.SetActive(true);
                lb_upgrade_text.gameObject.SetActive(false);
            }

            if (max_level_done && cant_opened_num == 3)
            {
                lb_require_notify_text.Add(NTextManager.Instance.GetText("Interface", "91"));
                lb_upgrade_red_text.gameObject.SetActive(true);
                lb_upgrade_text.gameObject.SetActive(false);
            }

            if(palace_level_low)
            {
                lb_require_notify_text.Add(NTextManager.Instance.GetText("Interface", "86"));
                lb_upgrade_red_text.gameObject.SetActive(true);
                lb_upgrade_text.gameObject.SetActive(false);
            }

            int i = 0;

            // Shows one label per collected message; with two messages, labels 0 and 1 get text
            // and the loop below hides label 2.
            for (i = 0; i < lb_upgrade_notify.Count; ++i )
            {
                if (i >= lb_require_notify_text.Count)
                    break;

                lb_upgrade_notify[i].gameObject.SetActive(true);
                lb_upgrade_notify[i].text = lb_require_notify_text[i];
            }
            
            for (; i < lb_upgrade_notify.Count; ++i)
            {
                lb_upgrade_notify[i].gameObject.SetActive(false);
            }
        }

        //6. 업그레이드 아이콘(미리 건설해서 지을 수 있는 아이콘 1: 식량, 2: 보석)
        string spriteName = "Icon_Rice";
        // Kind 997 shows the jade icon to match its CostCash price; every other kind shows rice.
        if (NowLevel_building.kind == 997)
            spriteName = "Icon_Jade";
        spr_upgrade_icon.spriteName = spriteName;
    }

    /// <summary>
    /// These six kinds are all in the first case group of make_infoobject_values, and they only
    /// change which text the upgrade button shows.
    /// </summary>
    bool IsTree(int kind)
    {
        if (kind == 26 ||
            kind == 42 ||
            kind == 44 ||
            kind == 25 ||
            kind == 43 ||
            kind == 45)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Formats both values, wraps them in a unit text when one is set, and sets each bar to its
    /// value divided by value_max. With value 300, next 450 and max 900 the bars are 0.333 and 0.5;
    /// a value_max of 0 gives Infinity or NaN from float division rather than an exception.
    /// </summary>
    void set_infoobject_value(InfoObject infoObject, InfoObjectValue infoObjectValue)
    {
        string value_string = string.Empty;
        string value_next_string = string.Empty;
        string value_text = string.Empty;
        string value_next_text = string.Empty;

        // An empty format gives whole-number "{0:N0}" text with the culture's group separators,
        // e.g. 12345 becomes "12,345".
        if (infoObjectValue.format == string.Empty)
        {
            value_text = string.Format("{0:N0}", infoObjectValue.value);
            value_next_text = string.Format("{0:N0}", infoObjectValue.value_next);
        }
        else
        {
            value_text = string.Format(infoObjectValue.format, infoObjectValue.value);
            value_next_text = string.Format(infoObjectValue.format, infoObjectValue.value_next);
        }

        // "0" marks a row without a unit; otherwise the Interface text for the key is used as a
        // template whose "num" placeholder receives the formatted value.
        if (infoObjectValue.value_textkey != "0")
        {
            var unit_text = NTextManager.Instance.GetText("Interface", infoObjectValue.value_textkey);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref value_string, unit_text, "num", value_text);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref value_next_string, unit_text, "num", value_next_text);
        }
        else
        {
            value_string = value_text;
            value_next_string = value_next_text;
        }

        infoObject.lb_value1.text = value_string;
        infoObject.lb_value2.text = value_next_string;

        infoObject.progress1.value = infoObjectValue.value/infoObjectValue.value_max;
        infoObject.progress2.value = infoObjectValue.value_next/infoObjectValue.value_max;
    }

    /// <summary>
    /// Runs the upgrade of building_selected. Failures are reported by the first true flag in the
    /// order rice, cash, additional rice, improvement point, and the dialog stays open; on success
    /// the extend request is sent and both this dialog and the attention dialog are closed.
    /// </summary>
    void OnClickAmount()
    {
        if (null == building_selected)
            return;

        // 업그레이드 처리
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
        {
            // During the tutorial, while the build arrow is disabled, the press only closes the
            // attention dialog and nothing is upgraded.
            if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableBuildArrow == false)
            {
                UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>();
                return;
            }
        }

        bool notify_need_rice = false;
        bool notify_need_additional_rice = false; 
        bool notify_need_cash = false;
        bool notify_need_improvement_point = false;
        // CanUpgrade writes the reason for a refusal into the four ref flags that the branches
        // below read.
        bool bCanExtend = building_selected.CanUpgrade(ref notify_need_rice, ref notify_need_additional_rice, ref notify_need_cash, ref notify_need_improvement_point, true);
        if (!bCanExtend)
        {
            if (notify_need_rice)
            {
                // 돈이 부족
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 250), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            }
            else if (notify_need_cash)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 251), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            }
            else if (notify_need_additional_rice)
            {
                // 돈이 부족
                int needMissingRice = 0;
                string rice_caption = string.Empty;
                int needMissingZem = 0;

                // The shortfall is next-level CostRice minus current rice: a cost of 5000 with
                // 3200 in stock gives 1800, which GetCostZemFromResource converts into zem. If the
                // record is null or costs no rice, the shortfall stays 0 and the caption empty.
                BaseTable.NrBuildingInfo tBuildingNext = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(building_selected.kind, building_selected.level + 1, BaseTable.NrBuildingInfoType.SIEGE);
                if (tBuildingNext != null)
                {
                    if (0 < tBuildingNext.CostRice)
                    {
                        needMissingRice = (int)tBuildingNext.CostRice - NrTSingleton<CTerritory>.Instance.GetRice();
                        rice_caption = NTextManager.Instance.GetText("System", 66);
                    }

                    needMissingZem = GlobalFunc.GetCostZemFromResource(needMissingRice);
                }

                {
                    var cash_notice = UIFormManager.Instance.GetUIForm<CashNoticeDlg>("CashNotice_New");
                    if (null != cash_notice)
                    {
                        string limitText_1 = NTextManager.Instance.GetText("System", 67);
                        string limitText_2_format = NTextManager.Instance.GetText("System", 68);

                        string limitText_2 = string.Empty;
                        // The second line gets the caption through "param" and the shortfall,
                        // formatted with N0, through "param1".
                        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref limitText_2, limitText_2_format, "param", rice_caption, "param1", needMissingRice.ToString("N0"));

                        cash_notice.SetMessge(limitText_1, limitText_2, needMissingZem);
                        cash_notice.Open();
                    }
                }

                // The cash event type is set after the notice, whether or not the notice form was
                // found.
                UIEventCash.SetType(UIEventCash.eType.EXTEND);
            }
            else if (notify_need_improvement_point)
            {
                string notify_text = NTextManager.Instance.GetText("Notify", "152");
                GlobalFunc.SetSystemMessage(notify_text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
            }

            return;
        }

        // Cell coordinates are cast to short, and the requested level is the current level plus
        // one.
        NrTSingleton<TerritoryWorker>.Instance.tryToExtend(
            (short)building_selected.cell.X,
            (short)building_selected.cell.Y,
            building_selected.kind,
            building_selected.level + 1, null, null, false);

        //업그레이드 시작후 모달 없애기
        UIFormManager.Instance.CloseUIForm<BuildingUpgradeInfoDlg>();
        // The building selection is released, unlike the close button, which reselects the
        // building.
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>();
    }

    /// <summary>
    /// Stores the building OnClickAmount will upgrade; SetBuildingUpgradeInfo does not set it, so
    /// the caller has to pass the same building to both.
    /// </summary>
    public void SelectBuilding(CTerritoryBuilding building)
    {
        building_selected = building;
    }

    /// <summary>
    /// Opens the palace upgrade dialog with SetData(false) when it opens, then closes this dialog
    /// in either case.
    /// </summary>
    void OnClickPalaceUpgradeInfo()
    {
        var palaceUpgradeInfoDlg = UIFormManager.Instance.OpenUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3");
        if (null != palaceUpgradeInfoDlg)
        {
            palaceUpgradeInfoDlg.SetData(false);
        }
        UIFormManager.Instance.CloseUIForm<BuildingUpgradeInfoDlg>();
    }

    /// <summary>
    /// Closes the dialog and reselects the building, so the territory selection comes back after a
    /// cancel.
    /// </summary>
    void OnClickClose()
    {
        UIFormManager.Instance.CloseUIForm<BuildingUpgradeInfoDlg>();
        NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
    }

    /// <summary>
    /// Loads a texture from "artresources/ui/BodyPortraits/" by file name; when nothing is found or
    /// the object is not a Texture it logs the path and returns null, which callers assign as the
    /// sprite texture.
    /// </summary>
    Texture load_portrait_png(string filename)
    {
        string path = string.Format("artresources/ui/BodyPortraits/{0}", filename);
        UnityEngine.Object obj = TsLoaderManager.Instance.Load_Resouce(path);
        if (null == obj)
        {
            Debug.LogError(string.Format("Load Fail : {0}", path));
            return null;
        }

        if (obj is Texture)
        {
            Texture tex = obj as Texture;
            return tex;
        }
        else
        {
            Debug.LogError(string.Format("Load Fail : {0}", path));
            return null;
        }
    }
}

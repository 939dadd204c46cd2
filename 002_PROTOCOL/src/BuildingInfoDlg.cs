/*
 * Builds and runs a dialog that shows a building's name, level, description, portrait and a set of
 * stat rows, each with a label, a value text and a progress bar. BindUIControls must run first: it
 * finds the stat panels and their row widgets, keyed by how many rows each panel holds.
 * SetTerritoryBulding or SetBuildingInfo then turns the building's kind into a list of row values,
 * shows the one panel whose row count equals that list's length, and fills it. Rows that carry an
 * update delegate are also kept in updating_info_objects, which Update re-reads and re-renders
 * every frame while the dialog is active.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class BuildingInfoDlg : UIForm
{
    private UITexture spr_portrait;
    private UILabel lb_description;
    private UILabel lb_title;
    private UILabel lb_level;
    private UIButton btn_close;

    /// <summary>
    /// Building last passed to SetTerritoryBulding; it stays null if only SetBuildingInfo is used,
    /// and then the reinforcement bonus and the live collect value fall back to 0.
    /// </summary>
    private  CTerritoryBuilding territoryBuilding;
    /// <summary>
    /// Stat panels keyed by their number N, taken from the child name "02.Info_TypeN"; panel N
    /// holds exactly N rows.
    /// </summary>
    private Dictionary<int,Transform> trans_info_types = new Dictionary<int,Transform>();
    /// <summary>
    /// Row widgets for each panel, under the same key as trans_info_types, so a list of values can
    /// be matched to a panel by its Count.
    /// </summary>
    private Dictionary<int,List<InfoObject>> info_objects = new Dictionary<int,List<InfoObject>>();
    /// <summary>
    /// Rows of the panel now shown whose values come from a delegate; Update refreshes only these.
    /// </summary>
    private List<UpdatingInfoObject> updating_info_objects = new List<UpdatingInfoObject>();

    /// <summary>
    /// Filename of the last portrait loaded; empty means none is recorded.
    /// </summary>
    private string loaded_portrait_png = string.Empty;

    #region NUnit override functions
    public override void BindUIControls()
    {
        // Portrait widget lives under the "01.Info_Port" child of the form's root.
        Transform trans = NkUtil.GetChildNoRecursive(UIObject.transform, "01.Info_Port");

        BindControl(trans, ref spr_portrait, "Sprite (Body_palace_14)");

        // Probes "02.Info_Type1", "02.Info_Type2", … with no upper bound and stops at the first
        // missing name, so the panels must be numbered without gaps. If Type1..Type4 exist, keys 1
        // to 4 are stored and Type5 ends the loop.
        for (int info_type_cnt = 1; ; ++info_type_cnt) {
            string trans_info_type_name = string.Format("02.Info_Type{0}", info_type_cnt);
            Transform trans_label_infotype = NkUtil.GetChildNoRecursive(UIObject.transform, trans_info_type_name);            
            if (null == trans_label_infotype) {
                break;
            }
            trans_info_types.Add(info_type_cnt, trans_label_infotype);

            info_objects.Add(info_type_cnt, new List<InfoObject>());
            
            Transform trans_info_grid = NkUtil.GetChildNoRecursive(trans_label_infotype, "Grid");
            // Panel N gets N rows, taken from Grid children named "1" to "N"; row k binds Label_k,
            // Label_k_Number and Sprite_k_bar. For panel 3 that gives rows "1", "2" and "3".
            for(int i = 0; i < info_type_cnt; ++i) {
                int info_cnt = i + 1;

                string trans_info_name = string.Format("{0}", info_cnt);
                Transform trans_info = NkUtil.GetChildNoRecursive(trans_info_grid, trans_info_name);

                InfoObject infoObject = new InfoObject();

                Transform trans_label_lb_name = trans_info;
                BindControl(trans_label_lb_name, ref infoObject.lb_name, string.Format("Label_{0}", info_cnt));

                Transform trans_label_lb_value = trans_info;
                BindControl(trans_label_lb_value, ref infoObject.lb_value, string.Format("Label_{0}_Number", info_cnt));

                Transform trans_progress = trans_info;
                BindControl(trans_progress, ref infoObject.progress, string.Format("Sprite_{0}_bar", info_cnt));

                // Rows are added in order, so index i here matches index i of the value list in
                // SetBuildingInfo.
                info_objects[info_type_cnt].Add(infoObject);
            }

        }

        Transform trans_info_text = NkUtil.GetChildNoRecursive(UIObject.transform, "03.Info_Text");
        BindControl(trans_info_text, ref lb_description, "Label_info");

        Transform trans_title = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Title");
        BindControl(trans_title, ref lb_level, "Label_level");
        BindControl(trans_title, ref lb_title, "Label_Title");

        Transform trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        BindControl(trans_win, ref btn_close, "CloseButton");
    }

    public override void BindUIEvents()
    {
        BindEvent(btn_close, OnClickClose);
    }

    public override void Update()
    {
        // While the dialog is hidden in the hierarchy, live rows are left alone, so no delegate is
        // called.
        if (false == UIObject.gameObject.activeInHierarchy) {
            return;
        }

        foreach(UpdatingInfoObject updatingInfoObject in updating_info_objects) {
            // The delegate's result replaces the stored value before rendering, so the text and
            // the bar both show the new number; value_add and value_max are kept as they were.
            updatingInfoObject.infoObjetValue.value = updatingInfoObject.infoObjetValue.update_delegate();

            set_infoobject_value(updatingInfoObject.infoObject, updatingInfoObject.infoObjetValue);
        }
    }
    #endregion

	/// <summary>
	/// Maps a building kind to its ordered stat rows. Each row has a text key for the name, a unit
	/// text key ("0" means the bare number is shown), a current value, a bonus and a maximum; the
	/// maximum comes from the max-level info, so the bar shows progress toward the top level. The
	/// number of rows picks the panel. A kind with no case returns an empty list, and since panel
	/// keys start at 1 it then matches no panel.
	/// </summary>
	private List<InfoObjectValue> make_infoobject_values(BaseTable.NrBuildingInfo cur_buildinginfo, BaseTable.NrBuildingInfo max_buildinginfo) {
     
        List<InfoObjectValue> infoObjetValues = new List<InfoObjectValue>();

		// Unit table rows for the same kind at the current and the max level; the attack and range
		// cases read these.
		BaseTable.NrUnitInfo cur_unitinfo= NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(cur_buildinginfo.Kind, cur_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE);
        BaseTable.NrUnitInfo max_unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(max_buildinginfo.Kind, max_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE);

        int building_reforced_up = 0;
        if (territoryBuilding != null) {
            // The HP bonus is ENCAHNT_HP only when a building is set and reports being reinforced;
            // it is passed as value_add, so it shows as "+n" after the HP but is left out of the
            // bar.
            building_reforced_up = (territoryBuilding.IsReinforced()) ? cur_buildinginfo.ENCAHNT_HP : 0;
        }

        switch (cur_buildinginfo.Kind)
        {
            case 17:
            case 21:
            case 22:
            case 48:
                infoObjetValues.Add(new InfoObjectValue("235", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                break;
            case 7:
                infoObjetValues.Add(new InfoObjectValue("237", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("254", "0", NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt(), 0, NrTSingleton<CTerritory>.Instance.GetMaxLevel_MaxPrisonerCnt()));
                break;
            case 19:
                infoObjetValues.Add(new InfoObjectValue("236", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("257", "0", cur_buildinginfo.CapacitySoldier, 0, max_buildinginfo.CapacitySoldier));
                break;
            case 10:
            case 12:
            case 40:
                infoObjetValues.Add(new InfoObjectValue("238", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                break;
            case 13:
                infoObjetValues.Add(new InfoObjectValue("238", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));

                int cur_campcapacity = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(cur_buildinginfo.Kind, cur_buildinginfo.Level);
                int max_campcapacity = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(max_buildinginfo.Kind, max_buildinginfo.Level);

                infoObjetValues.Add(new InfoObjectValue("1819", "0", cur_campcapacity, 0, max_campcapacity));

                break;
            case 46:
                infoObjetValues.Add(new InfoObjectValue("238", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("1511", "0", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));
                break;
            case 2001:
                // Attack power is scaled by 100 for display, so 0.25 shows as 25. Range is shown
                // as AttackRangeMax + 1, so a stored 3 shows as 4.
                infoObjetValues.Add(new InfoObjectValue("1811", "0", cur_unitinfo.AttackPower * 100.0f, 0, max_unitinfo.AttackPower * 100.0f));
                infoObjetValues.Add(new InfoObjectValue("1810", "0", cur_unitinfo.AttackArea, 0, max_unitinfo.AttackArea));
				infoObjetValues.Add(new InfoObjectValue("244", "0", cur_unitinfo.AttackRangeMax + 1, 0, max_unitinfo.AttackRangeMax + 1));
                break;
            case 2002:
            case 2003:
                infoObjetValues.Add(new InfoObjectValue("1808", "0", cur_unitinfo.AttackPower, 0, max_unitinfo.AttackPower));
                infoObjetValues.Add(new InfoObjectValue("1809", "0", cur_unitinfo.attack_EndTime, 0, max_unitinfo.attack_EndTime));
                infoObjetValues.Add(new InfoObjectValue("1810", "0", cur_unitinfo.AttackArea, 0, max_unitinfo.AttackArea));
				infoObjetValues.Add(new InfoObjectValue("244", "0", cur_unitinfo.AttackRangeMax + 1, 0, max_unitinfo.AttackRangeMax + 1));
                break;
            case 998:
                // Attack power for this kind comes from unit kind 1023 at the building's levels,
                // and is doubled on display, so 40 shows as 80. Range still comes from the
                // building's own unit info.
                BaseTable.NrUnitInfo    cur_battlebase = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1023, cur_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE);
                BaseTable.NrUnitInfo    max_battlebase = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1023, max_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE);

                infoObjetValues.Add(new InfoObjectValue("242", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("233", "0", cur_battlebase.AttackPower * 2.0f, 0, max_battlebase.AttackPower * 2.0f));
                infoObjetValues.Add(new InfoObjectValue("246", "0", cur_unitinfo.AttackRangeMax, 0, max_unitinfo.AttackRangeMax));
                break;
            case 997:
            case 999:
            case 1000:
            case 1001:
            case 1002:
                infoObjetValues.Add(new InfoObjectValue("242", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("233", "0", cur_unitinfo.AttackPower, 0, max_unitinfo.AttackPower));
                infoObjetValues.Add(new InfoObjectValue("246", "0", cur_unitinfo.AttackRangeMax, 0, max_unitinfo.AttackRangeMax));
                break;
            case 1003:
                infoObjetValues.Add(new InfoObjectValue("242", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("233", "0", cur_unitinfo.AttackPower, 0, max_unitinfo.AttackPower));
                infoObjetValues.Add(new InfoObjectValue("246", "0", cur_unitinfo.AttackRangeMax, 0, max_unitinfo.AttackRangeMax));

                // The effect value under "100TIME" is returned as a string and parsed as an
                // integer; a string that is not an integer makes int.Parse throw, and no row list
                // is returned.
                int cur_stransition_rate = int.Parse(NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetAttackEffectValue(cur_unitinfo.Kind, cur_unitinfo.Level, BaseTable.NrUnitInfoType.NONE, "100TIME"));
                int max_stransition_rate = int.Parse(NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetAttackEffectValue(max_unitinfo.Kind, max_unitinfo.Level, BaseTable.NrUnitInfoType.NONE, "100TIME"));

                infoObjetValues.Add(new InfoObjectValue("1884", "0", cur_stransition_rate, 0, max_stransition_rate));
                break;
            case 4:
                infoObjetValues.Add(new InfoObjectValue("234", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("255", "1112", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));

                int cur_target = 0;
                if (territoryBuilding != null) {
                    cur_target = (int)NrTSingleton<CTerritory>.Instance.GetResourceAmount(territoryBuilding);
                }
                
                // The current amount is measured against this level's capacity, not the max
                // level's, so a building holding 500 of a 1,000 capacity shows a half-full bar.
                infoObjetValues.Add(new InfoObjectValue("1004", "1112", cur_target, 0, cur_buildinginfo.CapacityResource));
                break;
            case 9:
            case 41:
                int cur_max_capacity = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(cur_buildinginfo.Kind, cur_buildinginfo.Level);
                int max_max_capacity = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetCapacity(max_buildinginfo.Kind, max_buildinginfo.Level);

                int cur_DefenseNum = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(cur_buildinginfo.Kind, cur_buildinginfo.Level);
                int max_DefenseNum = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDefenseNum(max_buildinginfo.Kind, max_buildinginfo.Level);

                float cur_time = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(cur_buildinginfo.Kind, cur_buildinginfo.Level);
                float max_time = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(max_buildinginfo.Kind, max_buildinginfo.Level);

                infoObjetValues.Add(new InfoObjectValue("241", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("243", "0", cur_max_capacity, 0, max_max_capacity));
                infoObjetValues.Add(new InfoObjectValue("253", "0", cur_DefenseNum, 0, max_DefenseNum));
                InfoObjectValue cur_max_time_np = new InfoObjectValue("231", "1113", cur_time, 0, max_time);
                // "{0:G}" replaces the default "{0:N0}" so fractional times keep their decimals:
                // 2.5 shows as 2.5 instead of a whole number.
                cur_max_time_np.format = "{0:G}";
                infoObjetValues.Add(cur_max_time_np);

                break;
            case 15:
                // The drop limit is looked up under kind 9 at this building's current and max
                // levels.
                int cur_drop_limit = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDropLimit(9, cur_buildinginfo.Level);
                int max_drop_limit = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetDropLimit(9, max_buildinginfo.Level);

                int shared_control_resource    = NrTSingleton<CTerritory>.Instance.get_deposit_resource();
                int cur_storage_limit = cur_buildinginfo.CapacityResource;

                infoObjetValues.Add(new InfoObjectValue("239", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("260", "0", cur_drop_limit, 0, max_drop_limit));
                break;
            case 0:
                // Production rate is multiplied by 60 for display, so a rate of 0.5 shows as 30.
                float cur_resource_rate = cur_buildinginfo.ProductionRate * 60.0f;
                float max_resource_rate = max_buildinginfo.ProductionRate * 60.0f;

                infoObjetValues.Add(new InfoObjectValue("240", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                infoObjetValues.Add(new InfoObjectValue("248", "1114", cur_resource_rate, 0, max_resource_rate));
                infoObjetValues.Add(new InfoObjectValue("255", "1112", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));
                // Live row: it starts at 0, its maximum is the current level's capacity, and
                // updating_collect supplies its value every frame. This is the only row given a
                // delegate, so only this kind puts anything in updating_info_objects.
                InfoObjectValue updating_resource = new InfoObjectValue("1006", "1112", 0.0f, 0, (float)cur_buildinginfo.CapacityResource);
                updating_resource.set_update_delegate(updating_collect);
                infoObjetValues.Add(updating_resource);

                break;
            case 58:
                {
                    // Attack power and HP come from unit kind 1054 at the building's levels; the
                    // building's own HP is the third row.
                    float cur_attackpower = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, cur_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE).AttackPower;
                    float max_attackpower = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, max_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE).AttackPower;
                    float cur_hp = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, cur_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE).HP;
                    float max_hp = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(1054, max_buildinginfo.Level, BaseTable.NrUnitInfoType.NONE).HP;

                    infoObjetValues.Add(new InfoObjectValue("1899", "0", cur_attackpower, 0, max_attackpower));
                    infoObjetValues.Add(new InfoObjectValue("1900", "0", cur_hp, 0, max_hp));
                    infoObjetValues.Add(new InfoObjectValue("3", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                }
                break;
            case 42:
            case 43:
            case 44:
            case 45:
                infoObjetValues.Add(new InfoObjectValue("240", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                break;
            case 3:
                int shared_control_resource2 = NrTSingleton<CTerritory>.Instance.get_deposit_resource();
                int cur_storage_limit2 = cur_buildinginfo.CapacityResource;

                infoObjetValues.Add(new InfoObjectValue("1002", "1112", cur_buildinginfo.CapacityResource, 0, max_buildinginfo.CapacityResource));
                // Deposited resource measured against the current level's capacity.
                infoObjetValues.Add(new InfoObjectValue("1005", "1112", shared_control_resource2, 0, cur_storage_limit2));
                break;
            case 49:
                infoObjetValues.Add(new InfoObjectValue("1703", "0", cur_buildinginfo.HP, building_reforced_up, max_buildinginfo.HP));
                break;
        }

		return infoObjetValues;
	}

    /// <summary>
    /// The building is stored before the refresh, so make_infoobject_values and updating_collect
    /// read the new building and not the previous one.
    /// </summary>
    public void SetTerritoryBulding(CTerritoryBuilding _territoryBuilding)
    {
        territoryBuilding = _territoryBuilding;

        SetBuildingInfo(territoryBuilding.buildinginfo);
    }

    /// <summary>
    /// Fills the header and stat rows. If no panel has as many rows as the kind yields, it returns
    /// after updating the header, hiding every panel and dropping the previous live rows.
    /// </summary>
    public void SetBuildingInfo(BaseTable.NrBuildingInfo buildinginfo)
	{
        lb_title.text = string.Format("{0}", buildinginfo.Name);
        lb_level.text = string.Format("Lv.{0}", buildinginfo.Level);
		// The description text comes from the unit table entry for the same kind and level.
		BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(buildinginfo.Kind, buildinginfo.Level, BaseTable.NrUnitInfoType.NONE);
		lb_description.text = ValtaNix.NTextManager.Instance.GetText(unitinfo.ExplainLangType, unitinfo.ExplainLangIDX);
		// Portrait name pads the image number to two digits: Code 12 with IMG_NUM 3 gives
		// "body_12_03.png". A failed load sets the texture to null.
		spr_portrait.mainTexture = load_portrait_png(string.Format("body_{0}_{1:D2}.png", buildinginfo.Code, buildinginfo.IMG_NUM));
		
        // The max level is looked up with the SIEGE info type; its values become each row's
        // maximum.
        BaseTable.NrBuildingInfo max_buildinginfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Getmaxlevel(buildinginfo.Kind, BaseTable.NrBuildingInfoType.SIEGE);

        List<InfoObjectValue> infoObjectValues = make_infoobject_values(buildinginfo, max_buildinginfo);
        int infoObject_cnt = infoObjectValues.Count;
        if (info_objects.ContainsKey(infoObject_cnt) == false) {
            foreach (Transform trans_info_type in trans_info_types.Values) {
                trans_info_type.gameObject.SetActive(false);
            }
            updating_info_objects.Clear();
            return;
        }

        // Exactly one panel stays active, the one whose key equals the row count; with 3 values
        // only panel 3 is shown.
        foreach (KeyValuePair<int, Transform> info_type in trans_info_types) {
            if (info_type.Key == infoObject_cnt) {
                info_type.Value.gameObject.SetActive(true);
            }
            else {
                info_type.Value.gameObject.SetActive(false);
            }
        }

        // Cleared before binding, so live rows from the previous building are replaced by the
        // new rows.
        updating_info_objects.Clear();

        // The loop runs over both lists in step; it cannot overrun, because panel N holds exactly
        // N rows.
        List<InfoObject> infoObjects = info_objects[infoObject_cnt];
        for (int i = 0; i < infoObject_cnt; ++i) {
            // Row names are read from the "Interface" text group using each value's textkey.
            infoObjects[i].lb_name.text = ValtaNix.NTextManager.Instance.GetText("Interface", infoObjectValues[i].textkey);

            set_infoobject_value(infoObjects[i], infoObjectValues[i]);


            // Only rows with a delegate are kept for Update; the others are written once here.
            if (infoObjectValues[i].update_delegate != null) {
                updating_info_objects.Add(new UpdatingInfoObject(infoObjects[i], infoObjectValues[i]));
            }
        }
    }


    /// <summary>
    /// Renders one row's value text and progress bar from its value. It is called once when a
    /// building is set, and then every frame for live rows.
    /// </summary>
    private void set_infoobject_value(InfoObject infoObject, InfoObjectValue infoObjectValue)
    {
        string value_text = string.Empty;
        string origin_number = string.Empty;
        string add_number = string.Empty;
        string number_format = string.Empty;


        // An empty format means whole numbers with group separators.
        number_format = (infoObjectValue.format == string.Empty) ? "{0:N0}" : infoObjectValue.format;

        origin_number = string.Format(number_format, infoObjectValue.value);
        // The bonus appears only when it is non-zero. With value 1200 and bonus 300, in an en-US
        // culture, the text is "1,200+300".
        if (infoObjectValue.value_add != 0.0f) {
            string num_prefix = (infoObjectValue.value_add > 0.0f) ? "+" : "-";
            add_number = num_prefix + string.Format(number_format, infoObjectValue.value_add);
        }

        // When a unit key is set, its text is read from "Interface" and the "num" parameter in it
        // is filled with the number string; the result goes into value_text.
        if (infoObjectValue.value_textkey != "0") {
            string unit_text = ValtaNix.NTextManager.Instance.GetText("Interface", infoObjectValue.value_textkey);
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref value_text, unit_text, "num", origin_number + add_number);
        }
        else {
            value_text = origin_number + add_number;
        }

        infoObject.lb_value.text = value_text;
        // The bar uses only the base value against the maximum, so 1200 of 3000 gives 0.4,
        // whatever the bonus.
        infoObject.progress.value = (float)infoObjectValue.value / (float)infoObjectValue.value_max;
    }

    #region UI event function
    private void OnClickClose()
    {
        // The form is closed first, and then the territory is asked to select a building again.
        UIFormManager.Instance.CloseUIForm<BuildingInfoDlg>();
        NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
    }

	#endregion
    /// <summary>
    /// Source of a live row's value, called each frame by Update.
    /// </summary>
    public delegate float UpdatingDelegate();

    //-- inner class define
    class InfoObjectValue
    {
        public string textkey;
        public string value_textkey;
        public float value;
        public float value_add;
        public float value_max;
        public string format = string.Empty;
        public UpdatingDelegate update_delegate;

        public InfoObjectValue(string _textkey, string _value_textkey, float _value, float _value_add, float _value_max)
        {
            this.textkey = _textkey;
            this.value_textkey = _value_textkey;
            this.value = _value;
            this.value_add = _value_add;
            this.value_max = _value_max;
        }

        /// <summary>
        /// Integer overload, so table values can be passed without casts; every field is still
        /// stored as float. A call that mixes ints and floats resolves to the float overload.
        /// </summary>
        public InfoObjectValue(string _textkey, string _value_textkey, int _value, int _value_add, int _value_max)
        {
            this.textkey = _textkey;
            this.value_textkey = _value_textkey;
            this.value = _value;
            this.value_add = _value_add;
            this.value_max = _value_max;
        }

        public void set_update_delegate(UpdatingDelegate _update_delegate)
        {
            update_delegate = _update_delegate;
        }
    }


    /// <summary>
    /// Widgets of one row in a panel, bound in BindUIControls.
    /// </summary>
    class InfoObject
    {
        public UILabel lb_name;
        public UILabel lb_value;
        public UIProgressBar progress;
    }

    /// <summary>
    /// Pairs a row's widgets with the value that fills them, so Update can re-render the same row
    /// after calling its delegate.
    /// </summary>
    class UpdatingInfoObject
    {
        public InfoObject infoObject;
        public InfoObjectValue infoObjetValue;

        public UpdatingInfoObject(InfoObject _infoObject, InfoObjectValue _infoObjetValue)
        {
            infoObject = _infoObject;
            infoObjetValue = _infoObjetValue;
        }
    }

    /// <summary>
    /// Live value for the resource row: the building's CollectCount, or 0 when no building is set.
    /// </summary>
    float updating_collect()
    {
        if (territoryBuilding == null) {
            return 0.0f;
        }

        return territoryBuilding.CollectCount;
    }

    /// <summary>
    /// Unloads what loaded_portrait_png names and resets it to empty, so a second call returns at
    /// once.
    /// </summary>
    void free_potrait_png()
    {
        if (loaded_portrait_png == string.Empty) {
            return;
        }

        TsLoaderManager.Instance.Unload(loaded_portrait_png);

        loaded_portrait_png = string.Empty;
    }

    Texture load_portrait_png(string filename)
    {
        // Full resource path under "artresources/ui/BodyPortraits/"; only the filename is recorded
        // in loaded_portrait_png.
        string atlas_filepath = string.Format("artresources/ui/BodyPortraits/{0}", filename);

        Object loaded_object = TsLoaderManager.Instance.Load_Resouce(atlas_filepath, TsLoadRequest.LoadType.None);
        // On a failed load it returns null, and loaded_portrait_png keeps its previous value.
        if (null == loaded_object) {
            return null;
        }
        loaded_portrait_png = filename;

        // The 'as' cast returns null if the loaded object is not a Texture, though the filename is
        // recorded either way.
        return loaded_object as Texture;
    }   
}

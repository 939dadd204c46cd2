/*
 * Drives a territory panel that lists units by kind and lets the player buy one or start and
 * finish its level upgrade. The static refresh methods rebuild the panel from CTerritory counts,
 * levels and rice and from the upgrade and unit tables. refresh_allgenerals walks every unit
 * toggle, refresh_general fills that unit's level, cost and stat labels, and refresh_upgradebutton
 * picks which action button shows and stores the unit kind in that button's data. The click
 * handlers read that data back, check the request against CTerritory, and then open a confirmation
 * dialog or post a system message.
 */
using System;
using UnityEngine;
using PROTOCOL;
using BaseTable;
using ValtaNix;

using UnitKind = NrCharKindInfo.eCHARKIND;
using UI_ANCHOR = UICenterOnChildEX.CENTER_ON_TYPE;

public class UIEventGeneralUpgrade : MonoBehaviour 
{
	void Start ()
	{
	}

    /// <summary>
    /// Runs every frame but acts only while the current scene is the territory.
    /// </summary>
    void Update()
    {
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY)
        {
            refresh_upgradetime();
        }
    }

    private void OnClickUIOpen(GameObject sender) 
    {
    }

    public void OnClickSelectUnit()
    {
    }

    /// <summary>
    /// The button's data holds the unit kind written by refresh_upgradebutton, so the cast to int
    /// relies on it being a boxed int.
    /// </summary>
    private void OnClickUpgradeCost(GameObject sender)
    {
        UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
        
        int unitkind = (int)uibutton.data;

        int curbuildingidx;
        bool bnotenoughrc;
        bool btimeon;
        bool bmaxlevelbuilding;
        bool bmaxlevelgeneral;
        // The selected building is the one checked and passed to the dialog; with nothing selected
        // the click is ignored.
        CTerritoryBuilding curbuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (curbuilding == null)
        {
            return;
        }

        // CanUnitUpgrade returns the overall answer plus out flags and a building index, which the
        // failure branch below uses to choose a message.
        bool bok = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(curbuilding, unitkind, out curbuildingidx,
            out bnotenoughrc, out btimeon, out bmaxlevelbuilding, out bmaxlevelgeneral);
        if (bok == true)
        {
            UpgradeNoticeDlg dlg = UIFormManager.Instance.GetUIForm<UpgradeNoticeDlg>("UpgradeNotice_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
            if (null != dlg)
            {
                // The dialog receives a tagged payload; for example, unit kind 3 gives "unit,3".
                string userdata = string.Format("unit,{0}", unitkind);
                const int requireResource = 220;
                string messageFormat = NTextManager.Instance.GetText("System", requireResource.ToString());
                dlg.SetMessageGeneral(curbuilding, unitkind, userdata, messageFormat);
                dlg.Open();
            }
            
        }
        else
        {
            // Failure messages form a cascade: a non-negative building index is checked first,
            // then the timer flag, then the max-level flag, and only the first match posts a
            // message.
            if (curbuildingidx >= 0)
            {
                string msg = NTextManager.Instance.GetText("PvP", "617");
                GlobalFunc.SetSystemMessage(msg);
            }
            else if (btimeon == true)
            {
                string msg1 = NTextManager.Instance.GetText("System", "221");
                string msg = "";
                // The "param" placeholder in the loaded text is replaced with the selected
                // building's name.
                NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, msg1, "param", curbuilding.buildinginfo.Name);
                GlobalFunc.SetSystemMessage(msg);
            }
            else if (bmaxlevelgeneral == true)
            {
                string msg = NTextManager.Instance.GetText("PvP", "618");
                GlobalFunc.SetSystemMessage(msg);
            }
        }
    }

    private void OnClickUpgradeCash(GameObject sender)
    {
        // The cost comes from the remaining time of the RESIDENT building (completion time minus
        // now), converted by GetCostZemFromBuild.
        CTerritoryBuilding curbuilding = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDING_ID.RESIDENT);
        int cost = GlobalFunc.GetCostZemFromBuild(curbuilding.GetCompleteTime() - PublicMethod.time());
        const int requireFinishUnitUpgrade = 776;

        // Packs the building index and cost as "idx,cost"; for example, IDX 42 and cost 15 give
        // "42,15", the format on_unitupgrade_complete_yes splits back apart.
        string userdata = string.Format("{0},{1}", curbuilding.IDX, cost);
        string msg = NTextManager.Instance.GetText("Interface", requireFinishUnitUpgrade.ToString());
        
        on_unitupgrade_complete_yes(userdata);
    }

	public void OnClickBuyGeneral()
	{
		// Reads the unit kind that refresh_upgradebutton stored in the buy button's data.
		int unitkind = (int)UIButtonEx.current.data;
        // The defence statue kind cannot be bought here: a system message is shown and the method
        // returns.
        if (unitkind == (int)UnitKind.AI_CHAR_SPECIAL_DEFENCE_STATUE)
        {
            string msg = NTextManager.Instance.GetText("PvP", "620");
            GlobalFunc.SetSystemMessage(msg);

            return;
        }
        
        bool bnotenoughzem, bfullgeneralslot;
        bool bok = NrTSingleton<CTerritory>.Instance.CanBuyGeneral(unitkind, out bnotenoughzem, out bfullgeneralslot);
        

		GeneralBuyNotifyDlg dlg = UIFormManager.Instance.GetUIForm<GeneralBuyNotifyDlg>("GeneralBuyNotify_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != dlg)
		{
			const int requireBuyGeneral = 214;
			
			// The dialog text comes from the SIEGE table entry; its name fills the "generalname"
			// placeholder and its generalexplain becomes the second message.
			NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitkind, NrUnitInfoType.SIEGE);
			string messageFormat1 = NTextManager.Instance.GetText("System", requireBuyGeneral.ToString());
			string message = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, messageFormat1, "generalname", unitinfo.Name);
			string message1 = message;
			string message2 = unitinfo.generalexplain;
			dlg.SetMessage(unitkind, message1, message2);
			dlg.Open();
		}
	}

    /// <summary>
    /// Reverses the "idx,cost" packing: the first field is parsed as a long building index and the
    /// second as an int cost. A payload without a comma throws IndexOutOfRangeException, and a
    /// non-numeric field throws FormatException.
    /// </summary>
    private void on_unitupgrade_complete_yes(string userdata)
    {
        string[] splitstr = userdata.Split(new char[] { ',' });
        long unitidx = long.Parse(splitstr[0]);
        int cost = int.Parse(splitstr[1]);

        // The parsed index is resolved to a building through CTerritory and handed to
        // TerritoryWorker with the cost and a GotoCashshopDelegate callback.
        NrTSingleton<TerritoryWorker>.Instance.tryToFinshUnitUpgrade(NrTSingleton<CTerritory>.Instance.GetBuilding(unitidx), cost,
            new GotoCashshopDelegate(dele_gotocashshop_generalupgrade));
    }

    private void dele_gotocashshop_generalupgrade()
    {
    }

    public void OnClickSelectMagic()
	{
        
	}

	/// <summary>
	/// Expects a MagicInfo/Unit{kind} child holding CostButton, CashButton, BuyButton and
	/// Label_UpgradeTime controls.
	/// </summary>
	private static void refresh_upgradebutton(UIPanel panel, int unitkind)
	{
		Transform magicinfo = NkUtil.GetChildNoRecursive(panel.transform, "MagicInfo");
		Transform general = NkUtil.GetChildNoRecursive(magicinfo.transform, string.Format("Unit{0}", unitkind));

		// A unit counts as owned when its count is at least one.
		bool bexistgeneral = NrTSingleton<CTerritory>.Instance.GetUnitCount(unitkind) >= 1 ? true : false;
		int unitlevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitkind);
        // Max level means the upgrade table has no row for the next level; for example, a level 4
        // unit is at max when Get(kind, 5) returns null.
        NrUpgradeInfo upgradeinfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitkind, unitlevel + 1);
        bool bmaxlevelgeneral = upgradeinfo == null ? true : false;

		UIButtonEx upgradecost = UITool.GetControl<UIButtonEx>(general.gameObject, "CostButton");
		UIButtonEx upgradecash = UITool.GetControl<UIButtonEx>(general.gameObject, "CashButton");
		UIButtonEx buygeneralbtn = UITool.GetControl<UIButtonEx>(general.gameObject, "BuyButton");
		UILabel lbupgradetime = UITool.GetControl<UILabel>(general.gameObject, "Label_UpgradeTime");

		// The cash button is hidden in every state; only the cost, buy and time controls vary.
		upgradecash.gameObject.SetActive(false);

		// There are three states: owned at max level hides every action, owned below max shows the
		// cost button and upgrade time, and not owned shows only the buy button.
		if (bexistgeneral == true)
		{
			if (bmaxlevelgeneral == true)
			{
				upgradecost.gameObject.SetActive(false);
				buygeneralbtn.gameObject.SetActive(false);
				lbupgradetime.gameObject.SetActive(false);
			}
			else
			{
				upgradecost.gameObject.SetActive(true);
				buygeneralbtn.gameObject.SetActive(false);
                lbupgradetime.gameObject.SetActive(true);
				
				// OnClickUpgradeCost reads this back as the unit kind.
				upgradecost.data = unitkind;

				const int requireTime = 222;
				string messageFormat = NTextManager.Instance.GetText("System", requireTime.ToString());
				string message = string.Empty;
				// The next level's UPGRADE_TIME is converted to a short time string and
				// substituted for "param".
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, messageFormat, "param",
					PublicMethod.ConvertTimeShortString(upgradeinfo.UPGRADE_TIME, false));
				lbupgradetime.text = message;

                Transform unitselect = NkUtil.GetChildNoRecursive(panel.transform, "UnitSelect");
                UIToggle uitoggle = UITool.GetControl<UIToggle>(unitselect.gameObject, string.Format("CheckboxUnit{0}", unitkind));
                if (null != uitoggle)
                {
                    // Once an upgrade is offered, the unit's toggle stops blinking if it has an
                    // enabled UIBlink.
                    UIBlink uiblink = uitoggle.GetComponent<UIBlink>();
                    if (null != uiblink)
                    {
                        if (uiblink.enabled == true)
                        {
                            uiblink.enabled = false;
                        }
                    }
                }
			}
		}
		else
		{
			upgradecost.gameObject.SetActive(false);
			buygeneralbtn.gameObject.SetActive(true);
			lbupgradetime.gameObject.SetActive(false);
			
			// OnClickBuyGeneral reads this back as the unit kind.
			buygeneralbtn.data = unitkind;

            // The price is read from the level 1 entry of the RTS table when
            // BattleRoomViewer.IsRTS is set, and from the SIEGE table otherwise.
            NrUnitInfoType unitTableType = (BattleRoomViewer.IsRTS) ? NrUnitInfoType.RTS : NrUnitInfoType.SIEGE;
            NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitkind, 1, unitTableType);

            UILabel buygeneral_zem = UITool.GetControl<UILabel>(buygeneralbtn.gameObject, "Label_Cost");
            if (buygeneral_zem != null)
            {
                // N0 formats with group separators and no decimals, so 12500 becomes "12,500".
                // When MakeCostRice exceeds current rice, an NGUI colour tag is prefixed so the
                // price shows in red.
                if (unitinfo.MakeCostRice <= NrTSingleton<CTerritory>.Instance.GetRice())
                {
                    buygeneral_zem.text = string.Format("{0:N0}", unitinfo.MakeCostRice);
                }
                else
                {
                    buygeneral_zem.text = string.Format("[ff0000]{0:N0}", unitinfo.MakeCostRice);
                }
            }
		}
	}

	private static void refresh_upgradetime()
	{
    }

	private static void refresh_magicinfo(int unitkind_cur, string magicname_cur)
	{
	}

	/// <summary>
	/// Refreshes every unit under UnitSelect, including inactive toggles because of the true
	/// argument.
	/// </summary>
	public static void refresh_allgenerals(UIPanel panel)
	{
		Transform unitselect = NkUtil.GetChildNoRecursive(panel.transform, "UnitSelect");
		UIToggle[] toggles = unitselect.GetComponentsInChildren<UIToggle>(true);
		foreach (UIToggle toggle in toggles)
		{
			// The unit kind is parsed from the toggle name after the 12-character "CheckboxUnit"
			// prefix; for example, "CheckboxUnit3" gives 3. A name in any other form makes
			// int.Parse throw.
			int unitkind = int.Parse(toggle.name.Substring(12));
			refresh_general(panel, unitkind);
		}
	}

	/// <summary>
	/// Fills one unit's toggle under UnitSelect and its detail area under MagicInfo, then refreshes
	/// its magic entries and finally its action buttons.
	/// </summary>
	public static void refresh_general(UIPanel panel, int generalkind)
	{
		Transform unitselect = NkUtil.GetChildNoRecursive(panel.transform, "UnitSelect");
		Transform magicinfo = NkUtil.GetChildNoRecursive(panel.transform, "MagicInfo");
		Transform general = NkUtil.GetChildNoRecursive(magicinfo.transform, string.Format("Unit{0}", generalkind));

        UIToggle uitoggle = UITool.GetControl<UIToggle>(unitselect.gameObject, string.Format("CheckboxUnit{0}", generalkind));
		UILabel level = UITool.GetControl<UILabel>(uitoggle.gameObject, string.Format("Label_Level{0}", generalkind));
		UISprite uppeicon = UITool.GetControl<UISprite>(uitoggle.gameObject, "Sprite (Icon_Rice)");
		UILabel upgradecost = UITool.GetControl<UILabel>(uitoggle.gameObject, "Label_Cost");
		UISprite lockicon = UITool.GetControl<UISprite>(uitoggle.gameObject, "Sprite (BlackBack)");
		Transform upbackground = NkUtil.GetChildNoRecursive(uitoggle.transform, "Background2");

		bool bexistgeneral = NrTSingleton<CTerritory>.Instance.GetUnitCount(generalkind) > 0 ? true : false;
		int unitlevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind);
		NrUpgradeInfo upgradeinfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(generalkind, unitlevel + 1);
		bool bmaxlevelgeneral = upgradeinfo == null ? true : false;

		// An owned unit shows its level and cost and hides the lock sprite; an unowned unit shows
		// only the lock.
		if (bexistgeneral == true)
		{
			level.gameObject.SetActive(true);
			uppeicon.gameObject.SetActive(true);
			upgradecost.gameObject.SetActive(true);
			lockicon.gameObject.SetActive(false);
            upbackground.gameObject.SetActive(true);

			level.text = string.Format("Lv.{0}", NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind));
			if (bmaxlevelgeneral == true)
			{
                // At max level the rice icon is switched off again after being enabled above, and
                // the cost label shows fixed text instead of a price.
                uppeicon.gameObject.SetActive(false);
                upgradecost.text = NTextManager.Instance.GetText("System", "224");
			}
			else
			{
				upgradecost.gameObject.SetActive(true);

                // The next level's rice requirement gets a colour tag when it exceeds current
                // rice.
                if (upgradeinfo.REQUIRE_RESOURCE_RICE > NrTSingleton<CTerritory>.Instance.GetRice())
                {
                    upgradecost.text = string.Format("[FF4545]{0:N0}", upgradeinfo.REQUIRE_RESOURCE_RICE);
                }
                else
                {
                    upgradecost.text = string.Format("{0:N0}", upgradeinfo.REQUIRE_RESOURCE_RICE);
                }
			}
		}
		else
		{
			level.gameObject.SetActive(false);
			uppeicon.gameObject.SetActive(false);
			upgradecost.gameObject.SetActive(false);
			lockicon.gameObject.SetActive(true);
            upbackground.gameObject.SetActive(false);
		}

        NrUnitInfoType unitTableType = (BattleRoomViewer.IsRTS) ? NrUnitInfoType.RTS : NrUnitInfoType.SIEGE;
        // Stats come from the current and next level rows of the RTS or SIEGE table, chosen the
        // same way as in refresh_upgradebutton.
        NrUnitInfo curunitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, unitlevel, unitTableType);
		NrUnitInfo nextunitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, unitlevel + 1, unitTableType);
		
		UILabel level2 = UITool.GetControl<UILabel>(general.gameObject, string.Format("Label_GeneralLevel{0}", generalkind));
		UILabel statusinfo = UITool.GetControl<UILabel>(general.gameObject, string.Format("Label_Status{0}", generalkind));
	
		if (bmaxlevelgeneral == true)
		{
			// At max level, only current attack and HP are shown.
			level2.text = string.Format("Lv.{0}", unitlevel);

			const int unitstatusinfo = 225;
			string messageFormat1 = NTextManager.Instance.GetText("System", unitstatusinfo.ToString());
	
			string message = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, messageFormat1,
				"param", curunitinfo.AttackPower, "param1", curunitinfo.HP);
	
			statusinfo.text = message;
		}
		else
		{
			// Below max, the label shows current values plus gains; for example, attack 120 now
			// and 135 next gives param1 = 15. The level text wraps the next level in an NGUI
			// colour tag closed by [-].
			level2.text = string.Format("Lv.{0} - [2dffee]Lv.{1}[-]", unitlevel, unitlevel + 1);
		
			const int next = 226;
			string messageFormat1 = NTextManager.Instance.GetText("System", next.ToString());
		
			string message = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, messageFormat1,
				"param", curunitinfo.AttackPower, "param1", nextunitinfo.AttackPower - curunitinfo.AttackPower,
				"param2", curunitinfo.HP, "param3", nextunitinfo.HP - curunitinfo.HP);
		
			statusinfo.text = message;
		}

		UIToggle[] magicinfos = general.GetComponentsInChildren<UIToggle>(true);
		foreach (UIToggle uimagicinfo in magicinfos)
		{
			// The magic name is the toggle name with its first nine characters dropped.
			string magicname = uimagicinfo.name.Substring(9);
			refresh_magicinfo(generalkind, magicname);
		}
		
		// Button state is set last, after all the labels.
		refresh_upgradebutton(panel, generalkind);
	}

	public static void OnGeneralBought()
	{
	}

    public static void OnGeneralLevelUp(int generalkind)
    {
    }

	private void SelectGeneral(int unitkind)
	{
	}

}

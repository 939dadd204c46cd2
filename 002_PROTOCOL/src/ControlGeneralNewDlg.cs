/*
 * Lets the player pick one general for a camp's attack lineup. Each owned general fills a
 * pre-built list slot, and the chosen one is shown large with its attack, magic level and HP.
 * BindUIControls finds the slots once and BindUIEvents hooks them. set_campdata must then be
 * called with a camp id: it records the camp, refreshes the list through UpdateUI and checks the
 * slot of the general already assigned there. Checking a toggle runs select_general, which stores
 * working_cur_generalkind for the save path. Saving asks for confirmation before writing the camp
 * and general pair to CampUnitPlan, and closing frees the loaded body texture.
 */
using System;
using System.Text;
using System.Collections.Generic;
using PROTOCOL;
using UnityEngine;
using static GameDef;
using ValtaNix;

// 성 공격 편성 창 
public class ControlGeneralNewDlg : UIForm
{
	
	//UI Widget
	#region UIWidget
	UIButtonEx btn_save;
	UIButton btn_close;
	UIScrollView sv_selectgeneral;
	UIGrid grid_selectgeneral;
	#endregion
	//UI Logic
	#region UI Logic
	long working_campid;
	/// <summary>
	/// Unit kind last passed to select_general; OnClick_Save and save read it, and save does
	/// nothing while it is 0.
	/// </summary>
	int working_cur_generalkind;
	#endregion
	//UI Variable
	#region UI Variable
	public class SelectGeneralInfo
	{
		public int generalKind;
		public Transform trans;
		public UIToggle toggle;
		public UIButtonEx button;
		public UISprite spr_portrait;
		public UILabel lb_condition1;
		public UILabel lb_condition2;
		public UILabel lb_level;
		public UILabel lb_name;
		public UISprite spr_blackback;
	};
	/// <summary>
	/// One entry per slot found under the grid at bind time, in name order; UpdateUI fills them
	/// front to back and hides the rest, so generals beyond the slot count get no slot.
	/// </summary>
	List<SelectGeneralInfo> selectGeneralInfos = new List<SelectGeneralInfo>();

	public class SelectedGeneralInfo
	{
		public UISprite spr_body;
		public UILabel lb_apower;
		public UILabel lb_mpower;
		public UILabel lb_hp;
	};
	SelectedGeneralInfo selectedGeneralInfo = new SelectedGeneralInfo();

	/// <summary>
	/// File name of the texture loaded by load_body_png, or empty when none is held; free_body_png
	/// uses it to unload exactly that resource.
	/// </summary>
	string loaded_body_png_name = string.Empty;

	// cache
	StringBuilder _sbTemp = new StringBuilder();
	#endregion

	public override void BindUIControls()
	{
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("ControlGeneral_New", "SelectGeneralGrid");
		NrTSingleton<PrefabControlSettings>.Instance.Load("ControlGeneral_New", "SelectGeneralGrid");

		this.BindControl<UIButtonEx>(UIObject.transform, ref btn_save, "Button_Save");
		{
			Transform trans_win = UIObject.transform.GetChildNoRecursive("Win");
			this.BindControl<UIButton>(trans_win, ref btn_close, "Button_Close");
		}

		//select_general
		{
			Transform trans_selectedgneral = UIObject.transform.GetChildNoRecursive("SelectedGeneral");

			this.BindControl<UISprite>(trans_selectedgneral, ref selectedGeneralInfo.spr_body, "Sprite_General");

			Transform trans_stat = trans_selectedgneral.GetChildNoRecursive("Stat");
			this.BindControl<UILabel>(trans_stat, ref selectedGeneralInfo.lb_apower, "Label_PowerNum");
			this.BindControl<UILabel>(trans_stat, ref selectedGeneralInfo.lb_mpower, "Label_MPowerNum");
			this.BindControl<UILabel>(trans_stat, ref selectedGeneralInfo.lb_hp, "Label_HPNum");
		}

		//grid select general
		{
			Transform trans_generalselect = UIObject.transform.GetChildNoRecursive("DragPanel_General");
			this.sv_selectgeneral = trans_generalselect.GetComponent<UIScrollView>();

			Transform trans_grid = trans_generalselect.GetChildNoRecursive("SelectGeneralGrid");
			this.grid_selectgeneral = trans_grid.GetComponent<UIGrid>();


			// Slots are found by name: cnt 1 gives "SelectGeneral_New01" and cnt 12 gives
			// "SelectGeneral_New12"; the search stops at the first missing number, so a gap in the
			// numbering leaves every later slot unbound.
			int cnt = 1;
			while (true)
			{
				string ObjName = string.Format("SelectGeneral_New{0:D2}", cnt);

				Transform trans = trans_grid.GetChildNoRecursive(ObjName);

				//더이상 없다.
				if (null == trans)
				{
					break;
				}

				SelectGeneralInfo obj = new SelectGeneralInfo();
				obj.trans = trans;
				// Button and toggle sit on the slot root itself; the button's data later carries
				// the general's kind for the click handler.
				obj.button = trans.GetComponent<UIButtonEx>();
				obj.toggle = trans.GetComponent<UIToggle>();
				this.BindControl<UISprite>(trans, ref obj.spr_portrait, "Sprite_Face");
				this.BindControl<UILabel>(trans, ref obj.lb_condition1, "Label_condition1");
				this.BindControl<UILabel>(trans, ref obj.lb_condition2, "Label_condition2");
				this.BindControl<UILabel>(trans, ref obj.lb_level, "Label_Lv");
				this.BindControl<UILabel>(trans, ref obj.lb_name, "Label_Name");
				this.BindControl<UISprite>(trans, ref obj.spr_blackback, "Sprite (BlackBack)");


				selectGeneralInfos.Add(obj);

				++cnt;
			}
		}
	}

	public override void BindUIEvents()
	{
		BindEvent(this.btn_close, OnClick_Close);
		BindEvent(this.btn_save, OnClick_Save);

		foreach (SelectGeneralInfo info in selectGeneralInfos)
		{
			// Only the toggles get a handler; OnClick_SelectGeneral reads the slot's button from
			// the toggle that fired.
			BindEvent(info.toggle, OnClick_SelectGeneral);
		}
	}

	/// <summary>
	/// Comparison for List.Sort: a negative result puts group1 first, so generals come out in
	/// ascending sortnum order from the unit table.
	/// </summary>
	int sort_general(CTerritoryUnitGroup group1, CTerritoryUnitGroup group2)
	{
		BaseTable.NrUnitInfo info1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(group1.kind);
		BaseTable.NrUnitInfo info2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(group2.kind);

		return info1.sortnum - info2.sortnum;
	}

	public void UpdateUI()
	{
		// Maps camp id to the general assigned there; used below to flag slots whose general is
		// already placed in some camp.
		Dictionary<long, CampGeneralData> generalInfos = NrTSingleton<CampUnitPlan>.Instance.GetCampGeneralInfo();

		//general unit만 제려
		Dictionary<int, CTerritoryUnitGroup>.ValueCollection unitList = NrTSingleton<CTerritory>.Instance.GetUnitList();
		
		List<CTerritoryUnitGroup> filter_general = new List<CTerritoryUnitGroup>();

		foreach (CTerritoryUnitGroup info in unitList)
		{
			// Groups with no units left are skipped, as are non-general kinds, so only generals
			// currently owned get a slot.
			if (info.Count <= 0)
				continue;

			if (false == NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(info.kind))
				continue;

			filter_general.Add(info);
		}

		filter_general.Sort(sort_general);

		//현재 편성데이터로 정렬, 가지고 있는 갯수로 정렬
		int select_count = 0;
		for (select_count = 0; select_count < selectGeneralInfos.Count; ++select_count)
		{
			// Stops when the generals run out; select_count then marks the first unused slot for
			// the hiding loop below.
			if (select_count >= filter_general.Count)
			{
				break;
			}

			selectGeneralInfos[select_count].trans.gameObject.SetActive(true);

			SelectGeneralInfo info = selectGeneralInfos[select_count];
			info.generalKind = filter_general[select_count].kind;
			// The kind is stored twice: generalKind for matching in set_campdata, and button.data
			// for the click handler to read back.
			info.button.data = filter_general[select_count].kind;

			int lvl = NrTSingleton<CTerritory>.Instance.GetUnitLevel(info.generalKind);
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info.generalKind, lvl);

			info.lb_name.text = unitInfo.Name;
			info.lb_level.text = string.Format("Lv.{0}", lvl);
			info.spr_portrait.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code);

			long campid = 0;
			// campid ends as the key of the last matching pair the loop meets, or stays 0 when no
			// camp holds this general.
			foreach (KeyValuePair<long, CampGeneralData> pair in generalInfos)
			{
				CampGeneralData generalData = pair.Value;
				if (generalData.generalkind == info.generalKind)
				{
					campid = pair.Key;
				}
			}

			// Three cases: in no camp shows neither label; in the camp being edited
			// (working_campid) shows condition1; in another camp shows condition2. For example,
			// editing camp 5 with this general in camp 7 lights condition2.
			if (campid == 0)
			{
				info.lb_condition1.gameObject.SetActive(false);
				info.lb_condition2.gameObject.SetActive(false);
			}
			else if (working_campid == campid)
			{
				info.lb_condition1.gameObject.SetActive(true);
				info.lb_condition2.gameObject.SetActive(false);
			}
			else
			{
				info.lb_condition1.gameObject.SetActive(false);
				info.lb_condition2.gameObject.SetActive(true);
			}
		}

		//나머지 비활성화
		for (; select_count < selectGeneralInfos.Count; ++select_count)
		{
			selectGeneralInfos[select_count].trans.gameObject.SetActive(false);
		}

		// The grid is laid out again after slots were hidden so the shown slots close up, and the
		// scroll view returns to its start.
		this.grid_selectgeneral.Reposition();
		this.sv_selectgeneral.ResetPosition();
	}

	public void set_campdata(long campid)
	{
		working_campid = campid;
		// UpdateUI must run first, because the slots' generalKind values it sets are what the
		// search below matches against.
		UpdateUI();


		Dictionary<long, CampGeneralData> generalInfos = NrTSingleton<CampUnitPlan>.Instance.GetCampGeneralInfo();

		int selectedGeneralKind = 0;


		// 현재 편성정보 데이터가 있음
		if (generalInfos.ContainsKey(working_campid))
		{
			CampGeneralData generalData = generalInfos[working_campid] as CampGeneralData;
			if (generalData.generalkind > 0)
			{
				//선택되었다고 셋팅
				for (int ii = 0; ii < selectGeneralInfos.Count; ++ii)
				{
					if (selectGeneralInfos[ii].generalKind != generalData.generalkind)
						continue;

					// If the toggle is already on, setting it again would change nothing, so only
					// the kind is read; otherwise the toggle is also switched on.
					if (selectGeneralInfos[ii].toggle.value)
					{
						selectedGeneralKind = (int)selectGeneralInfos[ii].button.data;
					}
					else
					{
						selectGeneralInfos[ii].toggle.value = true;
						selectedGeneralKind = (int)selectGeneralInfos[ii].button.data;
					}

					break;
				}
			}
		}

		// 편성 정보가 없거나, 
		if (0 >= selectedGeneralKind)
		{
			// Fallback for a camp with no general, or whose general has no slot. Only the first
			// slot is looked at, since the loop breaks after one pass. An off toggle there is
			// switched on, but selectedGeneralKind stays 0.
			for (int ii = 0; ii < selectGeneralInfos.Count; ++ii)
			{
				if (selectGeneralInfos[ii].toggle.value)
				{
					selectedGeneralKind = (int)selectGeneralInfos[ii].button.data;
				}
				else
				{
					selectGeneralInfos[ii].toggle.value = true;
				}

				break;
			}
		}


		// The large portrait and stats are filled here only when a kind was found above.
		if (selectedGeneralKind > 0)
		{
			select_general(selectedGeneralKind);
		}
	}

	// 사용하고 있는 png를 메모리에서 제거한다.
	void free_body_png()
	{
		// An empty name means nothing is held, so there is nothing to unload.
		if (loaded_body_png_name == string.Empty)
			return;

		TsLoaderManager.Instance.Unload(loaded_body_png_name);

		loaded_body_png_name = string.Empty;
	}

	// body png를 검색해서 로딩한다. 현재 메모리에 등록된 body는 제거한다.
	Texture load_body_png(string filename)
	{
		// Freeing first keeps at most one body texture loaded through this method at a time.
		free_body_png();

		string file_path = string.Format("artresources/ui/QuestPortrait/{0}", filename);
		UnityEngine.Object obj = TsLoaderManager.Instance.Load_Resouce(file_path, TsLoadRequest.LoadType.None);
		if (null == obj)
			return null;

		// The name is recorded only after a successful load, so a failed load leaves the field
		// empty and nothing to free.
		loaded_body_png_name = filename;

		// Also returns null if the loaded object is not a Texture, since as yields null on a type
		// mismatch.
		return obj as Texture;
	}

	void select_general(int generalkind)
	{
		// obj data
		working_cur_generalkind = generalkind;
		int lvl = NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind);
		BaseTable.NrUnitInfo nrunitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, lvl);
		int magic_lvl = 0;
		// Magic level comes from the general's second skill; a GeneralSkill2 of 0 or less means
		// the label shows Lv.0.
		if (nrunitinfo.GeneralSkill2 > 0)
		{
			magic_lvl = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(nrunitinfo.GeneralSkill2, eBattleType.NORMAL).MAGIC_LV;
		}

		// selected_show
		{
			// The shared builder is cleared by setting Length to 0 before each path or sprite name
			// is built.
			_sbTemp.Length = 0;
			_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/body_{0}", nrunitinfo.Code.ToLower());
			GameObject goAtlas = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(), TsLoadRequest.LoadType.None);
			if (null != goAtlas)
			{
				UIAtlas atlas = goAtlas.GetComponent<UIAtlas>();
				if (null != atlas)
				{
					// Atlas and sprite name change only if both the atlas object and its UIAtlas
					// component exist. Otherwise the previous general's body stays on screen while
					// the stats below still update.
					selectedGeneralInfo.spr_body.atlas = atlas;

					_sbTemp.Length = 0;
					_sbTemp.AppendFormat("Body_{0}", nrunitinfo.Code.ToLower());
					selectedGeneralInfo.spr_body.spriteName = _sbTemp.ToString();
				}
			}
			selectedGeneralInfo.lb_apower.text = string.Format("{0}", nrunitinfo.AttackPower);
			selectedGeneralInfo.lb_mpower.text = string.Format("Lv.{0}", magic_lvl);
			selectedGeneralInfo.lb_hp.text = string.Format("{0}", nrunitinfo.HP);
		}
	}

	void OnClick_SelectGeneral()
	{
		// A toggle fires on both check and uncheck; returning on uncheck means only the newly
		// checked slot selects a general.
		if (!UIToggle.current.value)
		{
			return;
		}

		UIButtonEx button = UIToggle.current.GetComponent<UIButtonEx>();
		if (null == button)
		{
			return;
		}
		// button.data holds the kind written by UpdateUI as an object, so it is cast back to int.
		select_general((int)button.data);
	}

	void OnClick_Close()
	{
		closepanel();
	}

	void OnClick_Save()
	{
		// 선택된 장군이 없음.
		if (NrTSingleton<CTerritory>.Instance.GetUnitCount(working_cur_generalkind) <= 0)
		{
			// A unit count of 0 or less for the current kind means no usable general is chosen, so
			// text 254 is shown instead of saving.
			string szSystem = ValtaNix.NTextManager.Instance.GetText("System", "254");
			GlobalFunc.SetSystemMessage(szSystem, eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
			return;
		}
		Dictionary<long, CampGeneralData> generalInfos = NrTSingleton<CampUnitPlan>.Instance.GetCampGeneralInfo();
		//선택된 장군이 이미 현재 진영에 편성되어 있음
		if (generalInfos.ContainsKey(working_campid) == true)
		{
			// Picking the general the camp already has shows text 255, with the general's name in
			// its param slot, and stops.
			if (generalInfos[working_campid].generalkind == working_cur_generalkind)
			{
				BaseTable.NrUnitInfo unit_info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(working_cur_generalkind);

				string szSystem = ValtaNix.NTextManager.Instance.GetText("System", "255");

				string newText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref newText, szSystem, "param", unit_info.Name);

				GlobalFunc.SetSystemMessage(newText, eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
				return;
			}
		}

		//save dialog
		int oldking = 0;
		long campid = 0;
		if (generalInfos.ContainsKey(working_campid) == true)
		{
			// oldking is the general being replaced, or 0 when the camp had none, in which case
			// oldkingname stays empty.
			oldking = generalInfos[working_campid].generalkind;
		}

		foreach (KeyValuePair<long, CampGeneralData> pair in generalInfos)
		{
			if (pair.Value.generalkind == working_cur_generalkind)
			{
				campid = pair.Key;
			}
		}

		string oldkingname = string.Empty;
		if (oldking > 0)
		{
			oldkingname = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(oldking).Name;
		}

		string kingname = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(working_cur_generalkind).Name;

		string szSystem_1 = ValtaNix.NTextManager.Instance.GetText("System", "70");
		string newText1 = string.Empty;
		// Text 70 gets the replaced general's name as param and the new one as param1.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref newText1, szSystem_1, "param", oldkingname, "param1", kingname);
		// Only a yes callback is given; it calls save and leaves this form open.
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, dele_ask_save_yes, null,
				ValtaNix.NTextManager.Instance.GetText("System", "3"),
				newText1,
				null);
	}

	void dele_ask_save_yes(string userdata)
	{
		save();
	}


	public void save()
	{
		// Ignored until both a camp id and a general have been set.
		if (working_campid == 0 || working_cur_generalkind == 0)
			return;

		NrTSingleton<CampUnitPlan>.Instance.ChangeCampGeneralInfo(working_campid, working_cur_generalkind);
	}

	void closepanel()
	{
		// body png의 경우, 이전리스트를 보존 할 필요가 없는 것으로 알고 있음.
		free_body_png();

		UIFormManager.Instance.CloseUIForm<ControlGeneralNewDlg>();
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
	}
}

/*
 * Edits how a camp's troops are split by percentage across unit kinds, with one row per kind
 * holding a slider and plus/minus buttons. set_campdata copies the camp's CampUnitData from
 * CampUnitPlan into work_data, fills the rows and calls UpdateGauge. Moving any slider runs
 * on_slider_change, which clamps the new rate and passes the remainder to CampUnitTool.arrange for
 * the other rows. Edits stay in work_data until save hands them to CampUnitPlan, and closing with
 * unsaved changes asks first. UpdateGauge and on_slider_change share the update_gauge flag.
 */
using System;
using System.Collections.Generic;
using PROTOCOL;
using UnityEngine;
using static GameDef;


//부대 % 편성 창 
public class ControlSoldierDlg : UIForm
{
	//UI Wiget
	#region UIWidget
	UIGrid grid_controlsoldier;

	UIButton btn_save;
	UIButton btn_close;
	#endregion
	//UI Logic
	#region UI Logic
	long work_campid;
	/// <summary>
	/// Time.time of the last save click, or 0 when none is pending; Update re-enables the save
	/// button once more than 2 seconds have passed since then.
	/// </summary>
	float time_saved;
	/// <summary>
	/// True while UpdateGauge writes slider values; on_slider_change returns early while it is set,
	/// so a change event raised by those writes does not redistribute rates.
	/// </summary>
	bool update_gauge;
	List<ControlSoldierUnitInfo> control_soldier_unitinfos = new List<ControlSoldierUnitInfo>();
	List<CampUnitData> work_data = new List<CampUnitData>();

	#endregion
	#region C# Properties
	public List<CampUnitData> Work_Data { get { return work_data; } }


	#endregion
	/// <summary>
	/// One row of the grid; unitdata points at the work_data entry the row shows, or is null for
	/// hidden rows, which on_slider_change skips.
	/// </summary>
	class ControlSoldierUnitInfo
	{
		public Transform trans;
		public UIButtonEx btn_plus;
		public UIButtonEx btn_minus;
		public UILabel lb_percentage;
		public UISlider sld_percentage;
		public UISprite spr_face;
		public UILabel lb_name;
		public UILabel Label_UsePopulationNum;

		// 버튼용
		public CampUnitData unitdata;
	}

	public void Update()
	{
		if (time_saved > 0 &&
				(Time.time - time_saved) > 2.0f)
		{
			btn_save.isEnabled = true;
			time_saved = 0.0f;
		}
	}

	public override void BindUIControls()
	{
		//btn_save
		{
			this.BindControl<UIButton>(UIObject.transform, ref btn_save, "Button_Save");
		}

		//btn_close
		{
			Transform trans_win = UIObject.transform.GetChildNoRecursive("Win");
			this.BindControl<UIButton>(trans_win, ref btn_close, "Button_Close");
		}

		//grid_controlsoldier
		{
			Transform trans_grid = UIObject.transform.GetChildNoRecursive("Grid_ControlSoldier");

			this.grid_controlsoldier = trans_grid.GetComponent<UIGrid>();

			// Every child of the grid becomes a row, in child order, so the row count is fixed
			// here.
			for (int ii = 0; ii < trans_grid.childCount; ++ii)
			{
				Transform trans = trans_grid.GetChild(ii);
				ControlSoldierUnitInfo rUnit = new ControlSoldierUnitInfo();

				rUnit.trans = trans;
				this.BindControl<UIButtonEx>(trans, ref rUnit.btn_plus, "Button_Plus");
				this.BindControl<UIButtonEx>(trans, ref rUnit.btn_minus, "Button_Minus");
				this.BindControl<UILabel>(trans, ref rUnit.lb_percentage, "Label_Percentage");
				this.BindControl<UISlider>(trans, ref rUnit.sld_percentage, "Percentage_Slider");
				this.BindControl<UISprite>(trans, ref rUnit.spr_face, "Sprite_Face");
				this.BindControl<UILabel>(trans, ref rUnit.lb_name, "Label_UnitName");
				this.BindControl<UILabel>(trans, ref rUnit.Label_UsePopulationNum, "Label_UsePopulationNum");

				// Both buttons carry their row's slider in data, so OnClick_Plus and OnClick_Minus
				// know which slider to step.
				rUnit.btn_plus.data = rUnit.sld_percentage;
				rUnit.btn_minus.data = rUnit.sld_percentage;

				control_soldier_unitinfos.Add(rUnit);
			}

		}
	}

	public override void BindUIEvents()
	{
		BindEvent(this.btn_close, OnClick_Close);
		BindEvent(this.btn_save, OnClick_Save);

		foreach (ControlSoldierUnitInfo unitinfo in control_soldier_unitinfos)
		{
			BindEvent(unitinfo.btn_plus, OnClick_Plus);
			BindEvent(unitinfo.btn_minus, OnClick_Minus);
			BindEvent(unitinfo.sld_percentage, OnSliderChange);
		}
	}

	int _sort_unit_kind(CampUnitData data1, CampUnitData data2)
	{
		BaseTable.NrUnitInfo info1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data1.kind);
		BaseTable.NrUnitInfo info2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data2.kind);

		return info1.sortnum - info2.sortnum;
	}

	public void set_campdata(long campid)
	{
		btn_save.isEnabled = true;
		time_saved = 0.0f;

		work_campid = campid;
		List<CampUnitData> campunitdata = NrTSingleton<CampUnitPlan>.Instance.GetCampUnitData(campid);

		work_data.Clear();

		foreach (CampUnitData data in campunitdata)
		{
			// New objects are made so slider edits change only these copies; the plan's list is
			// untouched until save, and is_modified compares against it.
			work_data.Add(new CampUnitData(data.kind, data.rate));
		}

		work_data.Sort(this._sort_unit_kind);

		int ii = 0;

		foreach (CampUnitData data in work_data)
		{
			if (ii >= control_soldier_unitinfos.Count)
			{
				break;
			}

			control_soldier_unitinfos[ii].trans.gameObject.SetActive(true);

			ControlSoldierUnitInfo rInfo = control_soldier_unitinfos[ii];

			BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data.kind);
			rInfo.unitdata = data;
			rInfo.lb_name.text = unitinfo.Name;
			rInfo.spr_face.spriteName = string.Format("Pot_{0}_attackMain", unitinfo.Code);
			rInfo.Label_UsePopulationNum.text = unitinfo.Space.ToString();

			++ii;
		}

		for (; ii < control_soldier_unitinfos.Count; ++ii)
		{
			// Hidden rows lose their unitdata so slider handling ignores them.
			control_soldier_unitinfos[ii].trans.gameObject.SetActive(false);
			control_soldier_unitinfos[ii].unitdata = null;
		}

		this.grid_controlsoldier.Reposition();

		UpdateGauge();
	}

	public void UpdateGauge()
	{
		if (update_gauge == true)
		{
			return;
		}

		update_gauge = true;

		int ii = 0;
		foreach (CampUnitData data in work_data)
		{
			if (ii >= control_soldier_unitinfos.Count)
			{
				break;
			}

			ControlSoldierUnitInfo rInfo = control_soldier_unitinfos[ii];

			BaseTable.NrUnitInfo unitinfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(data.kind);

			rInfo.lb_percentage.text = string.Format("{0}%", data.rate);
			// Rate is a whole percent from 0 to 100, mapped to the slider's 0 to 1 range; for
			// example, 35 becomes 0.35.
			rInfo.sld_percentage.value = data.rate / 100.0f;

			++ii;
		}

		update_gauge = false;
	}

	public void save()
	{
		NrTSingleton<CampUnitPlan>.Instance.ChangeCampUnitData(work_campid, work_data);
	}

	void dele_ask_save_yes(string userdata)
	{
		save();
		closepanel();
	}

	void dele_ask_save_no(string userdata)
	{
		closepanel();
	}


	void closepanel()
	{
		UIFormManager.Instance.CloseUIForm<ControlSoldierDlg>();
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();
	}

	public void OnSliderChange()
	{
		on_slider_change(UIProgressBar.current as UISlider, UIProgressBar.current.value);
	}
	
	void on_slider_change(UISlider slider, float val)
	{
		if (update_gauge == true)
		{
			return;
		}

		// With one kind, that kind must hold 100%; otherwise each other kind keeps at least 1%, so
		// with 3 kinds the moved one is held to 1..98.
		int min_val = (work_data.Count == 1) ? 100 : 1;
		int max_val = 100 - (work_data.Count - 1);
		// For example, a value of 0.99 with 3 kinds gives 99, which is clamped to 98, leaving
		// left_val 2 for the other two rows to share through CampUnitTool.arrange.
		int newval = Convert.ToInt32(val * 100.0f);

		int left_val = 0;

		newval = Math.Min(newval, max_val);
		newval = Math.Max(newval, min_val);

		List<CampUnitData> rayData = new List<CampUnitData>();

		foreach (ControlSoldierUnitInfo info in control_soldier_unitinfos)
		{
			if (info.unitdata == null)
			{
				continue;
			}

			// 현재 조정하는 슬라이더 이면..
			if (info.sld_percentage == slider)
			{
				info.unitdata.rate = newval;
				info.unitdata.rate_float = newval;

				left_val = 100 - info.unitdata.rate;
			}
			else
			{
				rayData.Add(info.unitdata);
			}
		}

		if (rayData.Count >= 1)
		{
			CampUnitTool.arrange(rayData, left_val);
		}

		// Every row is redrawn from work_data, since arrange may have changed the other rows'
		// rates.
		UpdateGauge();
	}

	bool is_modified()
	{
		// Returns true only when some kind present in both lists has a different rate; kinds found
		// in just one list are not compared.
		List<CampUnitData> campunitdata = NrTSingleton<CampUnitPlan>.Instance.GetCampUnitData(work_campid);

		foreach (CampUnitData data in campunitdata)
		{
			foreach (CampUnitData edit_data in work_data)
			{
				if (data.kind != edit_data.kind)
					continue;

				if (data.rate != edit_data.rate)
					return true;
			}
		}

		return false;
	}


	// event
	void OnClick_Save()
	{
		this.save();
		// The button is disabled right after saving, and Update turns it back on about 2 seconds
		// later.
		btn_save.isEnabled = false;
		time_saved = Time.time;
	}

	// event
	void OnClick_Close()
	{
		if (is_modified())
		{
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, dele_ask_save_yes, dele_ask_save_no,
				ValtaNix.NTextManager.Instance.GetText("Interface", "1543"),
				ValtaNix.NTextManager.Instance.GetText("Interface", "1544"),
				null);
		}
		else
		{
			closepanel();
		}
	}

	// event
	void OnClick_Plus()
	{
		UISlider sld_target = UIButtonEx.current.data as UISlider;
		// Each click steps the slider by 0.01, one percent, through the same clamping and
		// redistribution as dragging.
		on_slider_change(sld_target, sld_target.value + 0.01f);
	}

	// event
	void OnClick_Minus()
	{
		UISlider sld_target = UIButtonEx.current.data as UISlider;
		on_slider_change(sld_target, sld_target.value - 0.01f);
	}

}

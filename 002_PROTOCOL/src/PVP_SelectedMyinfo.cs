/*
 * A popup form that shows one PVP unit's current level, attack power, HP and cost, plus the next
 * level's stats with their gains. BindUIControls caches the child widgets by hierarchy name into
 * one tSelectedInfo value, and BindUIEvents wires both buttons to Close. Initailize then reads the
 * unit's base, level, cost and skill rows from the static tables and fills the cached widgets. The
 * fill order matters: SetPresentState and SetNextState write the texts, and CheckAttackPowerNeed
 * and ActiveNextState then decide which rows and arrows stay visible. When Initailize is called
 * for a level-up, it also attaches a timed effect to the portrait, and Close removes that effect
 * if it is still alive.
 */
using UnityEngine;
using System.IO;
using System.Text;

using BaseTable;
using ValtaNix;


public class PVP_SelectedMyinfo : UIForm
{
	#region Member Variables

	/// <summary>
	/// Reused for the portrait resource path and the sprite name; setting Length to 0 clears it
	/// before each use.
	/// </summary>
	private StringBuilder _sbTemp = new StringBuilder();

	/// <summary>
	/// Set by Initailize from its argument, and used as the key for every table lookup after the
	/// basic-info row is found.
	/// </summary>
	private int m_iKind;
	/// <summary>
	/// Unit type from the basic-info table; it chooses the cost table and whether the power row is
	/// shown.
	/// </summary>
	private int m_iType;
	private tSelectedInfo m_tSelectedInfo;

	/// <summary>
	/// Text for the next level; the level gain is stored here, but SetNextState writes its own
	/// fixed "+1" suffix.
	/// </summary>
	private struct tNextStateInfo 
	{
		public string strLevel;
		public string strPower;
		public string strHP;
		public string strIncreaseLevel;
		public string strIncreasePower;
		public string strIncreaseHP;
	}
	private struct tPresentStateInfo 
	{
		public string strLevel;
		public string strPower;
		public string strHP;
	}

	/// <summary>
	/// Level-up effect instance; Initailize sets it only when bLevelUp is true, and the timed
	/// Destroy or Close clears it.
	/// </summary>
	GameObject m_LevelUpEffect;

	#endregion // Member Variables
	
	public override void BindUIControls()
	{
		base.BindUIControls();
		BindControl( UIObject.transform, ref m_tSelectedInfo.Sprite_Port, "Sprite_Port" );


		// Left
		Transform tLeft = NkUtil.GetChildNoRecursive( UIObject.transform, "Stat" );
		// Each numbered row under Grid_Stat holds a caption and a current value, which go into
		// tPresentState, and a next value and arrow, which go into tNextstate.
		Transform tLeftGrid = NkUtil.GetChildNoRecursive( tLeft, "Grid_Stat" );
		// Level
		Transform tLevel = NkUtil.GetChildNoRecursive( tLeftGrid, "1" );
		BindControl( tLevel, ref m_tSelectedInfo.tPresentState.Label_Level_Text, "Label_LvText" );
		BindControl( tLevel, ref m_tSelectedInfo.tPresentState.Label_Level, "Label_LvNum" );
		BindControl( tLevel, ref m_tSelectedInfo.tNextstate.Label_Level, "Label_LvNum2" );
		BindControl( tLevel, ref m_tSelectedInfo.tNextstate.Trans_Level_Arrow, "Sprite_Arrow" );
		// Power
		Transform tPower = NkUtil.GetChildNoRecursive( tLeftGrid, "2" );
		BindControl( tPower, ref m_tSelectedInfo.tPresentState.Label_Power_Text, "Label_PowerText" );
		BindControl( tPower, ref m_tSelectedInfo.tPresentState.Label_Power, "Label_PowerNum" );
		BindControl( tPower, ref m_tSelectedInfo.tNextstate.Label_Power, "Label_PowerNum2" );
		BindControl( tPower, ref m_tSelectedInfo.tNextstate.Trans_Power_Arrow, "Sprite_Arrow" );
		// HP
		Transform tHP = NkUtil.GetChildNoRecursive( tLeftGrid, "3" );
		BindControl( tHP, ref m_tSelectedInfo.tPresentState.Label_HP_Text, "Label_HPText" );
		BindControl( tHP, ref m_tSelectedInfo.tPresentState.Label_HP, "Label_HPNum" );
		BindControl( tHP, ref m_tSelectedInfo.tNextstate.Label_HP, "Label_HPNum2" );
		BindControl( tHP, ref m_tSelectedInfo.tNextstate.Trans_HP_Arrow, "Sprite_Arrow" );


		// Right
		Transform tRight = NkUtil.GetChildNoRecursive( tLeft, "Cost" );
		BindControl( tRight, ref m_tSelectedInfo.Label_CostText, "Label_CostText" );
		BindControl( tRight, ref m_tSelectedInfo.Label_CostNum, "Label_CostNum" );

		// Skill
		m_tSelectedInfo.Trans_Skill = NkUtil.GetChildNoRecursive( tLeft, "Skill" );
		BindControl( m_tSelectedInfo.Trans_Skill, ref m_tSelectedInfo.Sprite_SkillIcon, "Sprite_SkillIcon" );
		BindControl( m_tSelectedInfo.Trans_Skill, ref m_tSelectedInfo.Label_SkillName, "Label_SkillText" );


		BindControl( UIObject.transform, ref m_tSelectedInfo.Button_OK, "Button_Ok" );
		// The close button and the title label sit under the Win node.
		Transform tBottom = NkUtil.GetChildNoRecursive( UIObject.transform, "Win" );
		BindControl( tBottom, ref m_tSelectedInfo.Button_Close, "CloseButton" );

		BindControl(tBottom, ref m_tSelectedInfo.Label_Title, "Label_Title");
	}
	
	public override void BindUIEvents()
	{
		base.BindUIEvents();
		// OK and the close button do the same thing; neither one confirms anything.
		BindEvent(m_tSelectedInfo.Button_OK,	Close);
		BindEvent(m_tSelectedInfo.Button_Close, Close);
	}


	#region Open, Close

	public override void Open()
	{
		base.Open();
		// Plays on every Open with the overlap mode, so quick reopens can stack the sound.
		AudioManager.Instance.PlaySFX(UIObject, "ETC/UI_SFX_STRENGTHEN", false, AudioManager.ePlayType.OVERLAP);
	}
	public override void Close()
	{
		base.Close();

		// Unity's bool test is false once the 5.5 second timed Destroy has run, so this only
		// destroys an effect that is still alive.
		if (m_LevelUpEffect)
		{
			Destroy(m_LevelUpEffect);
		}
	}

	#endregion // Open, Close

	/// <summary>
	/// Fills the form for unit iKind at its current reinforcement level. With bLevelUp set, it
	/// shows the level before the upgrade as current and the new level as next, and plays an
	/// effect.
	/// </summary>
	public void Initailize(int iKind, bool bLevelUp = false)
	{
		NrPvpUnitBasicInfo UnitBase = TablePvpUnitBasicInfo.Instance.Get(iKind);
		// This early return, like the others below, leaves every label with whatever the previous
		// call wrote.
		if (null == UnitBase)
		{
			Debug.LogError(string.Format("UnitBasicInfo Not Find : {0}", iKind));
			return;
		}
		m_iKind = iKind;
		m_iType = UnitBase.m_i32Type;

		MyInfoManager.eLevelUpGrid LevelGrid = (MyInfoManager.eLevelUpGrid)m_iType;

		Simulator.PVP_REINFORCEMENT_INFO MyInfo = MyInfoManager.Instance.GetInfo(m_iKind);
		int iLevel = MyInfo.Level;
		NrUnitInfo UnitLevel = TableUnitInfo.Instance.Get(iKind, iLevel, BaseTable.NrUnitInfoType.RTS);
		if (null == UnitLevel)
		{
			Debug.LogError(string.Format("UnitInfo Not Find : {0}", m_iKind));
			return;
		}

		string strTitleText = string.Empty;

		string strLvTitle = NTextManager.Instance.GetText("interface", "1424");

		string strCharTit = NTextManager.Instance.GetText(UnitLevel.NameLangType, UnitLevel.NameLangIDX);

		// The interface text's param1 is replaced by the unit name and param2 by the current
		// level, which is taken before any level-up adjustment.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTitleText, strLvTitle, "param1", strCharTit, "param2", iLevel.ToString());

		m_tSelectedInfo.Label_Title.text = strTitleText;

		// Building types read their cost from the building table and abort when the row is
		// missing; other types keep the old cost text if their row is missing.
		if ( m_iType == (int)MyInfoManager.eLevelUpGrid.Building_AD ||
			 m_iType == (int)MyInfoManager.eLevelUpGrid.Building_BG)
		{
			NrPvpBuilding tPvpbuilding = TablePvpBuildingInfo.Instance.Get( m_iKind, GameDef.eBattleType.PVP );
			if (null == tPvpbuilding)
			{
				Debug.LogError(string.Format("PVPBuildingInfo Not Find : {0} - {1}", m_iKind, m_iType));
				return;
			}
			m_tSelectedInfo.Label_CostNum.text = tPvpbuilding.cost.ToString();
		}
		else
		{
			NrPvPMakeUnitInfo tPvPMakeUnitInfo = TablePvPMakeUnitInfo.Instance.Get(m_iKind, GameDef.eBattleType.PVP);
			if (null != tPvPMakeUnitInfo)
			{
				m_tSelectedInfo.Label_CostNum.text = tPvPMakeUnitInfo.cost.ToString();
			}
		}
		
		
		m_tSelectedInfo.Sprite_Port.enabled = true;
		_sbTemp.Length = 0;
		_sbTemp.AppendFormat("ArtResources/UI/{0}", UnitBase.m_strPot_Image);
		GameObject Prefabs = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(), TsLoadRequest.LoadType.None);
		if (null != Prefabs)
		{
			UIAtlas atlasbg = Prefabs.GetComponent<UIAtlas>();
			if (null != atlasbg)
			{
				m_tSelectedInfo.Sprite_Port.atlas = atlasbg;
				_sbTemp.Length = 0;
				// The atlas is loaded from the full relative path, and the sprite name is only its
				// last segment: "Units/Hero01" loads "ArtResources/UI/Units/Hero01" and uses
				// sprite "Hero01".
				_sbTemp.AppendFormat("{0}", Path.GetFileName(UnitBase.m_strPot_Image));
				m_tSelectedInfo.Sprite_Port.spriteName = _sbTemp.ToString();
			}
		}

		int iMaxLevel = TableUnitInfo.Instance.GetMaxLevel(m_iKind, BaseTable.NrUnitInfoType.RTS);
		// True only above the table maximum, and computed before the level-up decrement below.
		bool bMaxLevel = iLevel > iMaxLevel ? true : false;
		if (bLevelUp)
		{
			// For a level-up from 4 to 5, this shows 4 as current so that the next state can show
			// 5 and its gains.
			iLevel -= 1;
			UnitLevel = TableUnitInfo.Instance.Get(iKind, iLevel, BaseTable.NrUnitInfoType.RTS);
		}
		
		// A level-up call at level 1 reaches 0 here and stops before the stat labels are filled.
		if (iLevel <= 0)
		{
			Debug.LogError("Selected MyInfo Level Error !!");
			return;
		}
		
		tPresentStateInfo stPresent = new tPresentStateInfo();
		stPresent.strLevel = iLevel.ToString();
		stPresent.strPower = UnitLevel.AttackPower.ToString();
		stPresent.strHP = UnitLevel.HP.ToString();

		SetPresentState(stPresent);


		// With a maximum of 10, level 9 shows next level 10; level 10 moves to 11, sets bMaxLevel
		// and hides the next columns.
		if (false == bMaxLevel)
		{
			iLevel += 1;
			bMaxLevel = iLevel > iMaxLevel ? true : false;
			if (false == bMaxLevel)
			{
				// 한단계 위에 것을 more 에 세팅 해준다.
				NrUnitInfo UnitLevelUP = TableUnitInfo.Instance.Get(iKind, iLevel, BaseTable.NrUnitInfoType.RTS);
				if (null != UnitLevelUP)
				{
					tNextStateInfo stNextInfo = new tNextStateInfo();
					stNextInfo.strLevel = iLevel.ToString();
					stNextInfo.strPower = UnitLevelUP.AttackPower.ToString();
					stNextInfo.strHP = UnitLevelUP.HP.ToString();
					stNextInfo.strIncreaseLevel = "1";

					// Gains are next minus current. For example, power 100 going to 120 gives "120
					// (+20)".
					float f32IncreasePower = UnitLevelUP.AttackPower - UnitLevel.AttackPower;
					stNextInfo.strIncreasePower = f32IncreasePower.ToString();

					int i32IncreaseHP = UnitLevelUP.HP - UnitLevel.HP;
					stNextInfo.strIncreaseHP = i32IncreaseHP.ToString();

					SetNextState(stNextInfo);
				}
			}
		}

		// 공격력 스텟이 필요한 건물인지 체크한다.
		bool bHasAttackStat = CheckAttackPowerNeed(m_iType);
		ActiveNextState(!bMaxLevel, !bMaxLevel && bHasAttackStat, !bMaxLevel);


		// The skill comes from UnitLevel, which after a level-up is the row for the level before
		// the upgrade.
		if (GameDef.IsGeneral(iKind))
		{
			ActiveSkill(true);
			SetSkill(UnitLevel);
		}
		else
		{
			ActiveSkill(false);
		}
		

		if (bLevelUp)
		{
			// 강화 이펙트
			string PrefabPath = "Prefabs/Effects/eff_ui_enchant";
			GameObject Prefab = TsLoaderManager.Instance.Load_Object( PrefabPath );
			// The effect is parented to the portrait sprite and centred on it.
			m_LevelUpEffect = Instantiate( Prefab ) as GameObject;
			m_LevelUpEffect.transform.parent = m_tSelectedInfo.Sprite_Port.transform;
			m_LevelUpEffect.transform.localPosition = Vector3.zero;

			// The effect is removed automatically after 5.5 seconds, and Close removes it sooner
			// if the form closes first.
			Destroy(m_LevelUpEffect, 5.5f);
		}
	}

	#region Method

	/// <summary>
	/// Returns whether the power row applies and also shows or hides that row as a side effect: it
	/// is hidden for UT_BUILDING and shown for every other type.
	/// </summary>
	private bool CheckAttackPowerNeed(int iType)
	{
		bool bNeed = false;
		switch ((TablePvpUnitBasicInfo.eUnitType)iType)
		{
			case TablePvpUnitBasicInfo.eUnitType.UT_BUILDING:
				{
					// 필요하지 않은 거라면 Power State 에 있는 것을 Inactive 해준다.
					bNeed = false;
					ActivePowerState(bNeed);
				}
				break;
			default:
				{
					bNeed = true;
					ActivePowerState(bNeed);
				}
				break;
		}

		return bNeed;
	}

	// Present
	private void SetPresentState(tPresentStateInfo tPresentState)
	{
		// Writes only the current values; the captions are left as bound.
		m_tSelectedInfo.tPresentState.Label_Level.text = tPresentState.strLevel;
		m_tSelectedInfo.tPresentState.Label_Power.text = tPresentState.strPower;
		m_tSelectedInfo.tPresentState.Label_HP.text = tPresentState.strHP;
	}
	// Next
	private void SetNextState(tNextStateInfo tNextState)
	{
		// The level suffix is literal text, so the next level always reads like "6 (+1)".
		m_tSelectedInfo.tNextstate.Label_Level.text = string.Format("{0} (+1)", tNextState.strLevel, tNextState.strIncreaseLevel);
		m_tSelectedInfo.tNextstate.Label_Power.text = string.Format("{0} (+{1})", tNextState.strPower, tNextState.strIncreasePower);
		m_tSelectedInfo.tNextstate.Label_HP.text = string.Format("{0} (+{1})", tNextState.strHP, tNextState.strIncreaseHP);
	}
	// Power
	private void ActivePowerState(bool bActive)
	{
		// Toggles the whole power row: caption, current value, next value and arrow.
		m_tSelectedInfo.tPresentState.Label_Power_Text.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_Power.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Label_Power.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Trans_Power_Arrow.gameObject.SetActive(bActive);
	}
	// Level
	private void ActiveLevelState(bool bActive)
	{
		// Toggles the whole level row in the same way as the power row.
		m_tSelectedInfo.tPresentState.Label_Level_Text.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_Level.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Label_Level.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Trans_Level_Arrow.gameObject.SetActive(bActive);
	}
	// HP
	private void ActiveHPState(bool bActive)
	{
		// Toggles the whole HP row in the same way as the power row.
		m_tSelectedInfo.tPresentState.Label_HP_Text.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_HP.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Label_HP.gameObject.SetActive(bActive);
		m_tSelectedInfo.tNextstate.Trans_HP_Arrow.gameObject.SetActive(bActive);
	}
	// Present
	private void ActivePresent(bool bActive)
	{
		// Toggles only the current-value labels and leaves the captions and next columns
		// unchanged.
		m_tSelectedInfo.tPresentState.Label_Level.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_Power.gameObject.SetActive(bActive);
		m_tSelectedInfo.tPresentState.Label_HP.gameObject.SetActive(bActive);
	}
	
	// Next
	private void ActiveNextState(bool bLevel, bool bPower, bool bHP)
	{
		// Each flag controls both the next value and the arrow of its row; the current values are
		// untouched.
		m_tSelectedInfo.tNextstate.Label_Level.gameObject.SetActive(bLevel);
		m_tSelectedInfo.tNextstate.Label_Power.gameObject.SetActive(bPower);
		m_tSelectedInfo.tNextstate.Label_HP.gameObject.SetActive(bHP);

		m_tSelectedInfo.tNextstate.Trans_Level_Arrow.gameObject.SetActive(bLevel);
		m_tSelectedInfo.tNextstate.Trans_Power_Arrow.gameObject.SetActive(bPower);
		m_tSelectedInfo.tNextstate.Trans_HP_Arrow.gameObject.SetActive(bHP);
	}
	
	// Skill
	private void SetSkill(NrUnitInfo UnitInfo)
	{
		// The general's first skill is looked up with the PVE battle type; its icon is set by
		// sprite name in the atlas already assigned to the sprite.
		NrMagicInfo magicinfo = TableMagicInfo.Instance.Get(UnitInfo.GeneralSkill1, GameDef.eBattleType.PVE);
		m_tSelectedInfo.Sprite_SkillIcon.spriteName = magicinfo.MAGIC_IMAGE;
		m_tSelectedInfo.Label_SkillName.text = NTextManager.Instance.GetText(magicinfo.NAME_LANG_TYPE, magicinfo.NAME_LANG_IDX);
	}
	private void ActiveSkill(bool bActive)
	{
		// Hides or shows the whole Skill node, including the icon and the name.
		m_tSelectedInfo.Trans_Skill.gameObject.SetActive(bActive);
	}
	#endregion // Method


	#region struct

	/// <summary>
	/// One layout used twice. tPresentState fills the captions and values, and tNextstate fills the
	/// values and arrows, so the other fields of each copy stay null.
	/// </summary>
	private struct tState
	{
		public UILabel Label_Level_Text;	// LV label text
		public UILabel Label_Power_Text;	// Power label text
		public UILabel Label_HP_Text;		// HP label text

		public UILabel Label_Level;			// Level
		public UILabel Label_Power;			// Power
		public UILabel Label_HP;			// HP

		public Transform Trans_Level_Arrow;		// Arrow
		public Transform Trans_Power_Arrow;		// Arrow
		public Transform Trans_HP_Arrow;		// Arrow
	}

	/// <summary>
	/// All cached widgets of the form. BindControl writes into it by ref, so its fields must be
	/// bound before any Initailize call.
	/// </summary>
	private struct tSelectedInfo
	{
		// Portrait
		public UISprite Sprite_Port;

		// Stat
		// Present
		public tState tPresentState;

		// Next
		public tState tNextstate;

		// Right
		public UILabel Label_CostText;			// 대상 코스트 명
		public UILabel Label_CostNum;			// 대상 코스트 갯수

		public Transform Trans_Skill;			// Skill
		public UISprite Sprite_SkillIcon;		// Skill Icon
		public UILabel Label_SkillName;			// Skill Name

		// End
		public UIButtonEx Button_Close;			// Close 버튼

		// Bottom
		public UIButtonEx Button_OK;			// OK
		
		/// <summary>
		/// Holds the interface title text, with the unit name and level filled in by Initailize.
		/// </summary>
		public UILabel Label_Title;			// 정보의 LV Level 표시해 준다.
	}

	#endregion // struct
}

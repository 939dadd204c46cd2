/*
 * Shows a help panel for a general or soldier unit, picked from the help table by kind and unit
 * type in Initialize, which must run before Open. When no row exists, Open does nothing and the
 * form stays closed. Filling the panel loads the row's atlas for the portrait and help image, sets
 * the title, explanation and help text, then looks up the unit's skill to show its icon and name.
 * Closing also restarts the lock effect on the PVP main UI when that form is visible.
 */
using UnityEngine;
using BaseTable;

public class HelpInfoGeneralDlg : UIForm
{
	//---------------------------------------------------
	private struct tHelpInfo
	{
		public UISprite		Sprite_Main;
		public UILabel		Label_Explain;
	}

	//---------------------------------------------------
	private const int			HELP_INFO_CNT		= 1;
	private NrHelpInfo			m_NrHelpInfo		= null;
	private int					m_iKind				= 0;
	private NrUnitInfoType		m_eType;

	private UISprite			m_Sprite_Port		= null;
	private UILabel				m_Label_Port_Explain= null;
	private UILabel				m_Label_Port_Name	= null;
	private UILabel				m_Label_Port_Name_Bg= null;

	private tHelpInfo[]			m_HelpInfo			= new tHelpInfo[HELP_INFO_CNT];

	private UIButton			m_ButtonClose		= null;

	private UISprite			m_Sprite_Skill		= null;
	private UILabel				m_Label_SkillName	= null;

	/// <summary>
	/// True only when Initialize found a help row; Open checks it before anything reads
	/// m_NrHelpInfo.
	/// </summary>
	private bool				m_bShow				= false;

	//---------------------------------------------------
	public override void BindUIControls()
	{
		base.BindUIControls();

		int i;

		Transform Help = UIObject.transform.FindChild("Help");
		Transform trans = null;

		// With HELP_INFO_CNT at 1 the loop runs once; the skill sprite and name are single fields,
		// so extra passes would rebind them from each later block.
		for(i=0; i<HELP_INFO_CNT; i++)
		{
			trans = Help.FindChild(string.Format("Help{0}", i+1));
			BindControl(Help, ref m_HelpInfo[i].Label_Explain, string.Format("Label_help{0}", i+1), 0);

			Transform SkillBack = trans.FindChild("Sprite_skillBg");
			BindControl(SkillBack, ref m_Sprite_Skill, "Sprite (skill_bac)", 0);

			Transform SkillName = trans.FindChild("Sprite_skillNameBg");
			BindControl(SkillName, ref m_Label_SkillName, "Label_skillName", 0);

			// The main image sits under Sprite_FrameInner of Help, not under the Help{n} block
			// used for the skill parts.
			trans = Help.FindChild("Sprite_FrameInner");
			BindControl(trans, ref m_HelpInfo[i].Sprite_Main, string.Format("helpimage{0}", i+1), 0);
		}

		BindControl(UIObject.transform, ref m_ButtonClose, "Button_OK", 0);

		Transform Port = UIObject.transform.FindChild("Port");
		BindControl(Port, ref m_Sprite_Port, "Sprite_Port", 0);
		BindControl(Port, ref m_Label_Port_Explain, "Label_new", 0);
		BindControl(Port, ref m_Label_Port_Name, "Label_Generalname", 0);
		BindControl(m_Label_Port_Name.transform, ref m_Label_Port_Name_Bg, "Label_Generalname2", 0);
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent(m_ButtonClose, OnClick_Close);
	}

	//---------------------------------------------------
	public void Initialize(int iKind, NrUnitInfoType eType)
	{
		m_NrHelpInfo	= NrTSingleton<TableHelpInfo>.Instance.Get(iKind, eType);

		m_bShow			= (m_NrHelpInfo == null) ? false : true;

		SetKind(iKind);
		SetType(eType);
	}

	//---------------------------------------------------
	void SetKind(int iKind)
	{
		m_iKind	= iKind;
	}

	void SetType(NrUnitInfoType eType)
	{
		m_eType	= eType;
	}

	public override void Open()
	{
		// base.Open is skipped as well, so a kind and type with no help row never shows.
		if (m_bShow == false) return;

		base.Open();

		OpenSetting();
	}

	//---------------------------------------------------
	public void OnClick_Close()
	{
		base.Close();

		// Looked up by form name; the lock effect restarts only when that form exists and is
		// visible.
		PVP_MainUIDlg pvp_dlg = UIFormManager.Instance.FindUIForm<PVP_MainUIDlg>("PVP_MainUI6");
		if(pvp_dlg != null && pvp_dlg.Visible)
			pvp_dlg.LockEffect_Start();
	}

	//---------------------------------------------------
	private void OpenSetting()
	{
		string strPath		= string.Format("artresources/ui/help_info/{0}", m_NrHelpInfo.strAtlas_Name);
		string	str			= string.Empty;

		GameObject goAtlasInfo = TsLoaderManager.Instance.Load_Object(strPath,
																	  TsLoadRequest.LoadType.None);
		m_Sprite_Port.atlas		= goAtlasInfo.GetComponent<UIAtlas>();
		m_Sprite_Port.spriteName	= m_NrHelpInfo.strSprite_Port;

		// Title
		string temp = ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Title);
		m_Label_Port_Name.text		= temp;
		m_Label_Port_Name_Bg.text	= temp;

		// Explain
		str							= ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Explain);
		m_Label_Port_Explain.text	= str;

		// Image1
		m_HelpInfo[0].Sprite_Main.atlas		= goAtlasInfo.GetComponent<UIAtlas>();
		m_HelpInfo[0].Sprite_Main.spriteName = m_NrHelpInfo.strSprite_HelpImage1;

		// Help1
		str								= ValtaNix.NTextManager.Instance.GetText("Interface", m_NrHelpInfo.iLang_Id_Help1);
		m_HelpInfo[0].Label_Explain.text	= str;

		// The kind and type saved by Initialize select the unit row again, this time from the unit
		// table.
		NrUnitInfo		unit = NrTSingleton<TableUnitInfo>.Instance.Get(m_iKind, m_eType);
		NrMagicInfo		magic = null;

		// Generals show their GeneralSkill2 under the siege battle type, and soldiers their
		// GeneralSkill1 under the seize battle type.
		if(m_eType == NrUnitInfoType.GENERAL)
			magic = NrTSingleton<TableMagicInfo>.Instance.Get(unit.GeneralSkill2, GameDef.eBattleType.SIEGE_BATTLE);
		else if(m_eType == NrUnitInfoType.SOLDIER)
			magic = NrTSingleton<TableMagicInfo>.Instance.Get(unit.GeneralSkill1, GameDef.eBattleType.SEIZE_BATTLE);

		m_Sprite_Skill.spriteName		= magic.MAGIC_IMAGE;
		m_Label_SkillName.text			= ValtaNix.NTextManager.Instance.GetText(magic.NAME_LANG_TYPE, magic.NAME_LANG_IDX, "");

		AudioManager.Instance.PlayUI(UIObject, "UI_SFX_GENERAL_ACQUIRE", AudioManager.ePlayType.NONE);
	}

}

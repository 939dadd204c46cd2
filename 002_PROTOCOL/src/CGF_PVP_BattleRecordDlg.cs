/*
 * Fills one row of a PvP battle record list from a PVP_BATTLE_RECORD_INFO and opens a detail
 * dialog when the row's button is pressed. BindControls looks up the row's labels, sprites and
 * panels once and stores them in a PVP_BattleRecord_Info_UI holder, hiding the three star markers.
 * SetGridData then writes the map, the battle time and the logged-in user's own results into those
 * controls. It also stores the record on the detail button, and OnClick_Detail reads it back from
 * the pressed button to fill the detail dialog.
 */
using UnityEngine;
using ValtaNix;
using BaseTable;
using static GameDef;
using PROTOCOL;
using PROTOCOL.COMMON;
using RPU;
using Application = UnityEngine.Application;
using PROTOCOL.GAME;

public class CGF_PVP_BattleRecordDlg : CustomGridFunction
{
	#region ENUM
	#endregion

	#region VARIABLE
	/// <summary>
	/// Holds the bound controls; BindControls replaces it with a fresh instance before binding.
	/// </summary>
	private PVP_BattleRecord_Info_UI			m_BattleRecordInfo		= new PVP_BattleRecord_Info_UI();
	#endregion

	#region PROPERTY
	#endregion

	#region FUNCTION
	public CGF_PVP_BattleRecordDlg() : base() { }

	protected override void BindControls()
	{
		base.BindControls();
		m_BattleRecordInfo = new PVP_BattleRecord_Info_UI();
		BindControl(transform, ref m_BattleRecordInfo.Label_MapName						, "Label_Map");
		BindControl(transform, ref m_BattleRecordInfo.Label_BattleTime					, "Label_receiveTime");
		BindControl(transform, ref m_BattleRecordInfo.Btn_Detail						, "Btn_Detail");
		BindControl(transform, ref m_BattleRecordInfo.Sprite_Map						, "Sprite_MapFrame");

		m_BattleRecordInfo.Trans_Win = NkUtil.GetChildNoRecursive(transform, "TextBox_Victory");
		m_BattleRecordInfo.Trans_Lose = NkUtil.GetChildNoRecursive(transform, "TextBox_Defeat");
		Transform tsf_KillCount = NkUtil.GetChildNoRecursive(transform, "KillCount");
		BindControl(tsf_KillCount, ref m_BattleRecordInfo.Label_KillCount, "Label_KillCount");
		m_BattleRecordInfo.Trans_LeaguePoint = NkUtil.GetChildNoRecursive(transform, "LP");
		BindControl(m_BattleRecordInfo.Trans_LeaguePoint, ref m_BattleRecordInfo.Label_UpdateLeaguePoint,			"Label_Score");
		Transform tsf_Resource1 = NkUtil.GetChildNoRecursive(transform, "Resource1");
		BindControl(tsf_Resource1, ref m_BattleRecordInfo.Label_Exploit,			"Label_Resource1Qty"); 

		m_BattleRecordInfo.Trans_ElevateInfo		= NkUtil.GetChildNoRecursive(transform,"ElevateInfo");
		BindControl(m_BattleRecordInfo.Trans_ElevateInfo,ref m_BattleRecordInfo.Label_ElevateInfoText,"Label_ElevateInfoText");
		m_BattleRecordInfo.Trans_RankBatchInfo = NkUtil.GetChildNoRecursive(transform,"RankBatchInfo");

		// Exactly three star transforms, Sprite_Star1 to Sprite_Star3, are looked up under the
		// elevate panel. Each starts hidden, so SetGridData only has to switch on the ones it
		// needs.
		m_BattleRecordInfo.Trans_Star = new Transform[3];
		for(int i = 0; i < m_BattleRecordInfo.Trans_Star.Length; ++i)
		{
			string strPath = string.Format("Sprite_Star{0}",i+1);
			Transform tsf_target = NkUtil.GetChildNoRecursive(m_BattleRecordInfo.Trans_ElevateInfo,strPath);
			tsf_target.gameObject.SetActive(false);
			m_BattleRecordInfo.Trans_Star[i] = tsf_target;
		}

	}

	protected override void BindEvents()
	{
		base.BindEvents();
		BindEvent(m_BattleRecordInfo.Btn_Detail, OnClick_Detail);
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		// Element 1 of the grid data carries the record, and the cast throws if it holds another
		// type.
		PVP_BATTLE_RECORD_INFO recordInfo = (PVP_BATTLE_RECORD_INFO)obj[1];

		BaseTable.NrPvpMapInfo mapInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(recordInfo.GroundMapKind);
		// Without map table data the method returns at once, so nothing else in the row is
		// updated.
		if (null == mapInfo)
		{
			NDebug.LogError("데이터가 null : {0}", recordInfo.GroundMapKind);
			return;
		}

		// Map Info
		m_BattleRecordInfo.Sprite_Map.spriteName			= mapInfo.image;
		m_BattleRecordInfo.Label_MapName.text				= NTextManager.Instance.GetText(mapInfo.title_type, mapInfo.title_idx);
		m_BattleRecordInfo.Label_BattleTime.text			= string.Format("{0}전", PublicMethod.ConvertTimeShortString((int)recordInfo.AttackTime));

		// Only the entry whose UserID equals the logged-in user's UID writes to the row. If no
		// entry matches, the result labels and panels keep whatever the row showed before.
		for (int i = 0; i < recordInfo.UserInfo.Length; ++i)
		{
			if (recordInfo.UserInfo[i].UserID != NrTSingleton<CUser>.Instance.UID)
				continue;

			m_BattleRecordInfo.Label_KillCount.text			= string.Format("{0}", recordInfo.UserInfo[i].KillCount);
			m_BattleRecordInfo.Label_Exploit.text			= string.Format("{0}", recordInfo.UserInfo[i].Exploit);
			int iChangeLeaguePoint							= recordInfo.UserInfo[i].UpdateLeaguePoint;

			bool isDemote = false;
			// isDemote can become true only on a winning record whose league point change is
			// negative.
			if (recordInfo.UserInfo[i].TeamID == recordInfo.WinTeamID)
			{
				m_BattleRecordInfo.Trans_Lose.gameObject.SetActive(false);
				m_BattleRecordInfo.Trans_Win.gameObject.SetActive(true);
				if(iChangeLeaguePoint < 0)
				{
					isDemote = true;
				}
			}
			else
			{
				m_BattleRecordInfo.Trans_Lose.gameObject.SetActive(true);
				m_BattleRecordInfo.Trans_Win.gameObject.SetActive(false);
			}

			BaseTable.NrPvPMMR pvpGradeData = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
			
			// Example: with ElevateTotalCount 0 and no demotion, the league point panel shows the
			// change, such as 25 or -12. Any nonzero elevate count, or a demotion, shows the
			// elevate panel with stars instead.
			bool isLeaguePoint = ((recordInfo.UserInfo[i].ElevateTotalCount == 0) && !isDemote)? true : false;
			// Grade 0 with at most five rank battles (0 to 5 inclusive) shows only the rank batch
			// panel and hides both the league point panel and the elevate panel.
			bool isRankBatchInfo = ((NrTSingleton<CUser>.Instance.Grade == 0) && (recordInfo.UserInfo[i].TotalRankBattleCnt <= 5)) ? true : false;

			m_BattleRecordInfo.Trans_RankBatchInfo.gameObject.SetActive(isRankBatchInfo);

			if (isRankBatchInfo == true)
			{
				m_BattleRecordInfo.Trans_LeaguePoint.gameObject.SetActive(false);
				m_BattleRecordInfo.Trans_ElevateInfo.gameObject.SetActive(false);
			}
			else
			{
				m_BattleRecordInfo.Trans_LeaguePoint.gameObject.SetActive(isLeaguePoint);
				m_BattleRecordInfo.Trans_ElevateInfo.gameObject.SetActive(!isLeaguePoint);

				if (isLeaguePoint == true)
				{
					m_BattleRecordInfo.Label_UpdateLeaguePoint.text = string.Format("{0}", iChangeLeaguePoint);
				}
				else
				{
					int maxStarCount = 0;
					// Grade 1 uses text 632 and allows three stars; every other grade uses text
					// 633 and allows two.
					if (pvpGradeData.grade == 1)
					{
						m_BattleRecordInfo.Label_ElevateInfoText.text = NTextManager.Instance.GetText("PvP", "632");
						maxStarCount = 3;
					}
					else
					{
						m_BattleRecordInfo.Label_ElevateInfoText.text = NTextManager.Instance.GetText("PvP", "633");
						maxStarCount = 2;
					}

					// On demotion, maxStarCount stars are lit, so two for any grade other than 1.
					// Otherwise stars below ElevateWinCount are lit: a count of 2 lights stars 0
					// and 1, and any count above 3 lights all three.
					if (isDemote == true)
					{
						for (int j = 0; j < m_BattleRecordInfo.Trans_Star.Length; ++j)
						{
							bool Isvalid = j < maxStarCount ? true : false;
							m_BattleRecordInfo.Trans_Star[j].gameObject.SetActive(Isvalid);
						}
					}
					else
					{
						for (int j = 0; j < m_BattleRecordInfo.Trans_Star.Length; ++j)
						{

							bool Isvalid = j < recordInfo.UserInfo[i].ElevateWinCount ? true : false;
							m_BattleRecordInfo.Trans_Star[j].gameObject.SetActive(Isvalid);
							
						}
					}
				}
			}


		}
		// OnClick_Detail reads this back through UIButtonEx.current, so the detail dialog gets the
		// record of the row whose button was pressed.
		m_BattleRecordInfo.Btn_Detail.data = recordInfo;
	}

	#region EVENT
	public void OnClick_Detail()
	{
		var recordInfo = (PVP_BATTLE_RECORD_INFO)UIButtonEx.current.data;
		// The detail dialog is fetched by prefab name and root, and if it can't be obtained the
		// click does nothing. The dialog is opened before the record is set, with the battle type
		// fixed to rank battle.
		PVP_BattleRecordDetailDlg Dlg = UIFormManager.Instance.GetUIForm<PVP_BattleRecordDetailDlg>("PVP_BattleRecord_Detail_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(null != Dlg)
		{
			Dlg.Open();
			Dlg.Set_PVP_BATTLE_RECORD_INFO(recordInfo, GameDef.E_PVP_BattleType.eRankBattle);
		}
	}

	#endregion
	#endregion

	/// <summary>
	/// Plain container for the row's controls, filled by BindControls and read by SetGridData.
	/// </summary>
	public class PVP_BattleRecord_Info_UI
	{
		public Transform                                    Trans_Win;
		public Transform                                    Trans_Lose;
		public Transform									Trans_LeaguePoint;
		public Transform									Trans_ElevateInfo; //승급 정보 패널
		public Transform									Trans_RankBatchInfo;
		public UISprite										Sprite_Map;
		public UILabel										Label_MapName;
		public UILabel										Label_BattleTime;
		public UILabel										Label_KillCount;
		public UILabel										Label_UpdateLeaguePoint;
		public UILabel										Label_Exploit;
		public UIButtonEx									Btn_Detail;
		public UILabel										Label_ElevateInfoText;
		public Transform[]									Trans_Star;
	}
}

/*
 * Shows a siege guild battle between the player's guild and a rival guild: both guilds' names,
 * scores and marks, the remaining time, reward totals, and map pages holding up to seven rival
 * positions each. BindUIControls binds the fixed widgets and then calls BindControlDragPanel,
 * which clones map pages and builds m_tPositionInfoList. Every later slot lookup indexes that list
 * with the position index the battle manager reports for a defender. Open fills the view once
 * through UIUpdate and requests portraits, and Update repeats UIUpdate every five seconds while
 * the form is visible. Portrait downloads come back through the Download/Update callbacks, and
 * clicking a rival slot either sends a target search request or, for a finished attack, moves to a
 * replay stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using SIEGE_GUILDBATTLE;
using ValtaNix;

public class Castle_GuildWar_RivalSelectDlg : UIForm
{
	/// <summary>
	/// CT_MY and CT_ENEMY index both m_tConditionInfo and each slot's two-element tPort array, and
	/// CT_MAX sizes m_tConditionInfo.
	/// </summary>
	public enum eConditionType
	{
		CT_MY = 0,
		CT_ENEMY,
		CT_MAX,
	}

	/// <summary>
	/// Seconds between refreshes in Update, measured with Time.realtimeSinceStartup, so the
	/// interval is not affected by Time.timeScale.
	/// </summary>
	private const float				UPDATE_TICK				= 5f;
	/// <summary>
	/// Slots per map page: each page is searched for children GuildWarSelect_Position1 to
	/// GuildWarSelect_Position7.
	/// </summary>
	private const int				POSITION_MAX_CNT		= 7;

	/// <summary>
	/// Header widgets for one guild; UIUpdate fills the name and score, and UpdateGuildListPortrait
	/// puts the guild mark on m_Sprite_Port.
	/// </summary>
	private struct tConditionInfo
	{
		public UILabel				m_Label_GuildName		;
		public UILabel				m_Label_GuildScore		;
		public Transform			m_Trans_Victory			;
		public Transform			m_Trans_Defeat			;
		public Transform			m_Trans_Draw			;
		public UISprite				m_Sprite_Port			;
	}

	/// <summary>
	/// Widgets for one side of a slot: the CT_MY side binds the name, portrait sprite and
	/// destroy-rate label, and the CT_ENEMY side binds the name and the clickable map piece.
	/// </summary>
	private struct tPortInfo
	{
		public Transform			Trans_Port				;
		public UILabel				Label_Name				;
		public UISprite				Sprite_Port				;
		public UIButtonEx			Btn_Port				;
		public Transform			Trans_Victory			;
		public Transform			Trans_Defeat			;
		public UILabel				Label_DestroyPercent	;
	}

	/// <summary>
	/// One rival position on a map page, holding both sides' widgets plus the replay button and the
	/// destroy-rate group.
	/// </summary>
	private struct tPositionInfo
	{
		public Transform			Trans_Root				;
		public tPortInfo[]			tPort					;
		public Transform			Trans_PlayAgain			;
		public UIButtonEx			Btn_PlayAgain			;
		public Transform			Trans_DestroyPercent	;
	}

	private UIButton				m_Btn_Close				;
	private UIButtonEx				m_Btn_Help				;
	private UIButtonEx				m_Btn_Reward			;
	private UIScrollView			m_ScrollView			;
	private UIGrid					m_Grid					;
	private UIDragScrollView		m_DragScrollView		;
	/// <summary>
	/// Map page transforms in page order: element 0 is the template page from the prefab, and later
	/// elements are its clones. A slot finds its page as index i / POSITION_MAX_CNT.
	/// </summary>
	private List<Transform>			m_AddDragScrollViewList = new List<Transform>();

	private UILabel					m_Label_TotalReward		;
	private UIButtonEx				m_Btn_MoreReward		;
	private UILabel					m_Label_AttackRewardNum	;
	private UILabel					m_Label_DefenseRewardNum;
	private Transform				m_Trans_RewardMoreInfo	;
	/// <summary>
	/// Real time of the last refresh, reset in Open and on each timed refresh.
	/// </summary>
	private float					m_fStartTick			;
	private UILabel					m_Label_RemainTime		;
	private UILabel					m_Label_EndTime			;
	
	/// <summary>
	/// tConditionInfo is a struct, so this array holds copies. The header info is bound into locals
	/// and stored here only after binding is finished.
	/// </summary>
	private tConditionInfo[]		m_tConditionInfo		= new tConditionInfo[(int)eConditionType.CT_MAX];
	private tPositionInfo[]			m_tPositionInfo			= new tPositionInfo[POSITION_MAX_CNT];
	/// <summary>
	/// Holds only the slots below the entry count, added in slot order, so a list index equals a
	/// slot index. Lookups compare positions against Count before indexing.
	/// </summary>
	private List<tPositionInfo>		m_tPositionInfoList		= new List<tPositionInfo>();

	public static string			FORM_NAME = "Castle_GuildWar_RivalSelect4";
	/// <summary>
	/// Binds the header under TopRight and Condition, then the map pages. The victory, defeat and
	/// draw markers start hidden, and UIUpdate shows them once rewards are reached.
	/// </summary>
	public override void BindUIControls()
	{
		base.BindUIControls();

		Transform trans = UIObject.transform.FindChild("TopRight");

		BindControl(trans, ref m_Btn_Close, "Btn_Close");
		BindControl(trans, ref m_Btn_Help, "Btn_Help");

		Transform trans_Time = trans.FindChild("Time");
		BindControl(trans_Time, ref m_Label_RemainTime, "Label_TimeNum");
		BindControl(trans_Time, ref m_Label_EndTime, "Label_TimeEnd");
		// Visibility is taken from IsRewardIng at bind time only; UIUpdate does not change it.
		m_Label_EndTime.gameObject.SetActive(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng);

		// Condition
		Transform trans_Cond = UIObject.transform.FindChild("Condition");
		Transform trans_TotalReward = trans_Cond.FindChild("Result");
		BindControl(trans_TotalReward, ref m_Btn_Reward, "Button_GetReward");
		Transform trans_Reward = trans_TotalReward.FindChild("Reward");
		// The total reward label is searched under Result itself, not under its Reward child.
		BindControl(trans_TotalReward, ref m_Label_TotalReward, "Label_ResourceNum");

		Transform trans_MoreBtn = trans_Reward.FindChild("Button_More");
		BindControl(trans_MoreBtn, ref m_Btn_MoreReward, "Sprite_MoreRewardInfoBg");
		// Hidden or shown by OnClickMoreReward.
		m_Trans_RewardMoreInfo = trans_TotalReward.FindChild("RewardMoreInfo");
		Transform trans_Attack = m_Trans_RewardMoreInfo.FindChild("AttackReward");
		Transform trans_Defense = m_Trans_RewardMoreInfo.FindChild("DefenseReward");
		BindControl(trans_Attack, ref m_Label_AttackRewardNum, "Label_AttackRewardNum");
		BindControl(trans_Defense, ref m_Label_DefenseRewardNum, "Label_DefenseRewardNum");

		// 당사자 정보
		tConditionInfo MyInfo = new tConditionInfo();
		BindControl(trans_Cond, ref MyInfo.m_Label_GuildName, "Label_MyGuild");
		// The score label and the guild mark are searched under the guild name label, not under
		// Condition.
		Transform trans_Label = MyInfo.m_Label_GuildName.transform;
		BindControl(trans_Label, ref MyInfo.m_Label_GuildScore, "Label_MyGuildScore");
		Transform trans_Mark = trans_Label.FindChild("Mark");
		BindControl(trans_Mark, ref MyInfo.m_Sprite_Port, "Sprite_MyGuildMark");
		BindControl(trans_Cond, ref MyInfo.m_Trans_Victory, "Sprite_Victory_L");
		BindControl(trans_Cond, ref MyInfo.m_Trans_Defeat, "Sprite_Defeat_L");
		BindControl(trans_Cond, ref MyInfo.m_Trans_Draw, "Sprite_Draw_L");
		MyInfo.m_Trans_Victory.gameObject.SetActive(false);
		MyInfo.m_Trans_Defeat.gameObject.SetActive(false);
		MyInfo.m_Trans_Draw.gameObject.SetActive(false);
		m_tConditionInfo[(int)eConditionType.CT_MY] = MyInfo;

		// 적대자 정보
		tConditionInfo YouInfo = new tConditionInfo();
		BindControl(trans_Cond, ref YouInfo.m_Label_GuildName, "Label_EnemyGuild");
		trans_Label = YouInfo.m_Label_GuildName.transform;
		BindControl(trans_Label, ref YouInfo.m_Label_GuildScore, "Label_EnemyGuildScore");
		trans_Mark = trans_Label.FindChild("Mark");
		BindControl(trans_Mark, ref YouInfo.m_Sprite_Port, "Sprite_EnemyGuildMark");
		BindControl(trans_Cond, ref YouInfo.m_Trans_Victory, "Sprite_Victory_R");
		BindControl(trans_Cond, ref YouInfo.m_Trans_Defeat, "Sprite_Defeat_R");
		BindControl(trans_Cond, ref YouInfo.m_Trans_Draw, "Sprite_Draw_R");
		YouInfo.m_Trans_Victory.gameObject.SetActive(false);
		YouInfo.m_Trans_Defeat.gameObject.SetActive(false);
		YouInfo.m_Trans_Draw.gameObject.SetActive(false);
		m_tConditionInfo[(int)eConditionType.CT_ENEMY] = YouInfo;

		// Drag Panel
		BindControlDragPanel();
	}

	/// <summary>
	/// The close button calls Close, which deletes the form; the help, reward and more-reward
	/// buttons have their own handlers below.
	/// </summary>
	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent(m_Btn_Close, Close);
		BindEvent(m_Btn_Help, OnClickHelp);
		BindEvent(m_Btn_Reward, OnClickReward);
		BindEvent(m_Btn_MoreReward, OnClickMoreReward);
	}

	public override void Open()
	{
		base.Open();

		// Resetting the tick here means the first timed refresh comes five seconds after the
		// immediate UIUpdate below.
		m_fStartTick = Time.realtimeSinceStartup;

		UIUpdate();

		// 유저 프로필, 길드 프로필
		List<SIEGEGUILDBATTL_BATTLE_INFO> list = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetBattleList();
		List<SIEGEGUILDBATTLE_RESULT_INFO> result = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();

		// Requests a portrait for each battle's offenser. This is skipped in the editor, as are
		// all portrait requests in this class.
		for (int i = 0; i < list.Count; ++i)
		{ 
			if (TsPlatform.IsEditor == false)
			{
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait(list[i].i64OffenserUID, DownloadMemberListPortrait, UpdateMemberListPortrait);
			}
		}

		// Results are used only when our guild was the attacker, which matches the filter in
		// UIUpdate.
		for (int i = 0; i < result.Count; ++i)
		{
			if (result[i].i64AttackerGuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			{
				if (TsPlatform.IsEditor == false)
				{
					NrTSingleton<PortraitManager>.Instance.SetUserPortrait(result[i].i64AttackerUID, DownloadMemberListPortrait, UpdateMemberListPortrait);
				}
			}
		}

		// Requests both guild marks; UpdateGuildListPortrait chooses the header side by comparing
		// the ID with our own guild ID.
		if (TsPlatform.IsEditor == false)
		{
			// 길드 초상화 
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(NrTSingleton<NewGuildManager>.Instance.GetGuildID(), DownloadGuildListPortrait, UpdateGuildListPortrait);
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetGuildID(), DownloadGuildListPortrait, UpdateGuildListPortrait);
		}
	}

	public override void Close()
	{
		base.Delete();
	}

	/// <summary>
	/// Returns early while hidden or until UPDATE_TICK seconds have passed, so base.Update and
	/// UIUpdate run at most once per interval.
	/// </summary>
	public override void Update()
	{
		if(Visible == false)
			return;

		if(Time.realtimeSinceStartup - m_fStartTick < UPDATE_TICK)
			return;

		m_fStartTick = Time.realtimeSinceStartup;

		base.Update();
		UIUpdate();
	}

	/// <summary>
	/// Re-reads all shown values from the guild and siege managers. It can run repeatedly, because
	/// it only sets text and active flags on widgets that are already bound.
	/// </summary>
	public void UIUpdate()
	{
		// This is a struct copy, but its fields are widget references, so setting text through it
		// changes the real labels.
		tConditionInfo info = m_tConditionInfo[(int)eConditionType.CT_MY];
		info.m_Label_GuildName.text = NrTSingleton<NewGuildManager>.Instance.GetGuildName();
		info.m_Label_GuildScore.text = NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore().ToString();

		tConditionInfo info2 = m_tConditionInfo[(int)eConditionType.CT_ENEMY];
		info2.m_Label_GuildName.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetGuildName();
		info2.m_Label_GuildScore.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetSiegeBattleScore().ToString();

		m_Label_RemainTime.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetRemainTime();

		// 보상 버튼 활성화
		m_Btn_Reward.gameObject.SetActive( MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END || MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng );

		if( MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() == SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_REWARD_END || MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng )
		{
			// My score 120 against 90 shows my victory and their defeat, 90 against 120 shows the
			// reverse, and equal scores show a draw on both sides.
			if(NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore() > MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetSiegeBattleScore())
			{
				info.m_Trans_Victory.gameObject.SetActive(true);
				info2.m_Trans_Defeat.gameObject.SetActive(true);
			}
			else if(NrTSingleton<NewGuildManager>.Instance.GetDailySiegeBattleScore() < MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetSiegeBattleScore())
			{
				info2.m_Trans_Victory.gameObject.SetActive(true);
				info.m_Trans_Defeat.gameObject.SetActive(true);
			}
			else
			{
				info.m_Trans_Draw.gameObject.SetActive(true);
				info2.m_Trans_Draw.gameObject.SetActive(true);
			}
		}
		// Gathers our attackers that already have a result. Their battles are skipped in the next
		// loop, so a finished slot keeps its result view and is not redrawn as an ongoing battle.
		List<long>		listPosAttaker = new List<long>();
		List<PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO> listResult = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();
		for(int i = 0; i < listResult.Count; ++i)
		{
			if(listResult[i].i64AttackerGuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			{
				SetResultInfo(listResult[i]);
				listPosAttaker.Add(listResult[i].i64AttackerUID);
			}
		}
		List<PROTOCOL.COMMON.SIEGEGUILDBATTL_BATTLE_INFO> listMatch = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetBattleList();
		// Each remaining battle shows its offenser's name and portrait in the slot of the
		// defender.
		for(int i = 0; i < listMatch.Count; ++i)
		{
			if(listPosAttaker.Contains (listMatch[i].i64OffenserUID))
				continue;

			NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(listMatch[i].i64OffenserUID);
			SetBattleInfo (listMatch[i]);
		}

		// "n0" formats with group separators and no decimals under the current culture, for
		// example 1234567 becomes 1,234,567 with an English culture.
		m_Label_TotalReward.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTotalReward().ToString("n0");
		m_Label_AttackRewardNum.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetAttackReward().ToString("n0");
		m_Label_DefenseRewardNum.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetDefenseReward().ToString("n0");
	}

	/// <summary>
	/// Decides how many slots are needed, clones enough map pages for them, and binds each used
	/// slot into m_tPositionInfoList. Because it reads the manager lists at bind time, the page
	/// count stays fixed while the form is open.
	/// </summary>
	private void BindControlDragPanel()
	{
		BindControl(UIObject.transform, ref m_ScrollView, "DragPanel");
		BindControl(m_ScrollView.transform, ref m_Grid, "Grid");
		BindControl(m_Grid.transform, ref m_DragScrollView, "CastleGuiildWarMap4");
		m_AddDragScrollViewList.Add(m_DragScrollView.transform);

		List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> listTarget = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetMatchingUserList();
		List<SIEGEGUILDBATTLE_RESULT_INFO> listResult = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();

		// Walks backwards so that removing an entry does not shift entries not yet visited. It
		// keeps only results in which our guild attacked.
		for (int i = listResult.Count - 1; i >= 0; --i)
		{
			if (listResult[i].i64AttackerGuildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			{
				listResult.Remove(listResult[i]);
			}
		}

		int iListCount = 0;
		int iPort = 0;

		// Matching targets set the slot count, and the filtered results are used only when there
		// are no targets.
		if (listTarget.Count == 0)
		{
			iListCount = listResult.Count;
		}
		else
		{
			iListCount = listTarget.Count;
		}

		// 몇개의 포트가 필요한가
		iPort = iListCount / POSITION_MAX_CNT;

		if (iListCount % POSITION_MAX_CNT != 0)
			iPort += 1;

		// Makes iPort - 1 clones, because the template page is already page 0.
		for(int i = 0; i < iPort - 1; i++)
		{
			GameObject obj = Object.Instantiate(m_DragScrollView.gameObject) as GameObject;
			obj.transform.parent = m_DragScrollView.transform.parent;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			// Clones are named after the template with a suffix from 1 upward.
			obj.name = string.Format("{0}_{1}", m_DragScrollView.name, i+1);
			m_AddDragScrollViewList.Add(obj.transform);
		}

		// Slot i lives on page i / 7 as child Position(i - 7 * page + 1); for example i = 9 is on
		// page 1 as GuildWarSelect_Position3.
		for (int i = 0; i < POSITION_MAX_CNT * iPort; ++i)
		{
			int iPortCount = i / POSITION_MAX_CNT;
			tPositionInfo PositionInfo = new tPositionInfo();
			PositionInfo.tPort = new tPortInfo[2];

			string strPosition = string.Format("GuildWarSelect_Position{0}", i + 1 - (POSITION_MAX_CNT * iPortCount));
			PositionInfo.Trans_Root = m_AddDragScrollViewList[iPortCount].FindChild(strPosition);

			// 리스트가 없으면 
			if (i >= iListCount)
			{
				PositionInfo.Trans_Root.gameObject.SetActive(false);
				continue;
			}

			// tPort elements are structs: binding goes into the local copies MyInfo and YouInfo,
			// which are written back into the array just before the list add. Without that
			// write-back the bound widgets would be lost.
			PositionInfo.tPort[(int)eConditionType.CT_MY].Trans_Port = PositionInfo.Trans_Root.FindChild("Port_My");
			tPortInfo MyInfo = PositionInfo.tPort[(int)eConditionType.CT_MY];
			Transform name = MyInfo.Trans_Port.FindChild("Name");
			BindControl(name, ref MyInfo.Label_Name, "Label_MyName");
			BindControl(MyInfo.Trans_Port, ref MyInfo.Sprite_Port, "Sprite_MyPort");
			BindControl(PositionInfo.Trans_Root, ref PositionInfo.Trans_PlayAgain, "Button_PlayAgain");
			BindControl(PositionInfo.Trans_PlayAgain, ref PositionInfo.Btn_PlayAgain, "Sprite_Play");
			PositionInfo.Trans_DestroyPercent = PositionInfo.Trans_Root.FindChild("Rate");
			BindControl(PositionInfo.Trans_DestroyPercent, ref MyInfo.Label_DestroyPercent, "Label_Rate");
			// The rate group, my port and the replay button stay hidden until SetBattleInfo or
			// SetResultInfo shows them.
			PositionInfo.Trans_DestroyPercent.gameObject.SetActive(false);
			MyInfo.Trans_Port.gameObject.SetActive(false);

			PositionInfo.tPort[(int)eConditionType.CT_ENEMY].Trans_Port = PositionInfo.Trans_Root.FindChild("Port_Enemy");
			tPortInfo YouInfo = PositionInfo.tPort[(int)eConditionType.CT_ENEMY];
			name = YouInfo.Trans_Port.FindChild("Name");
			BindControl(name, ref YouInfo.Label_Name, "Label_EnemyName");
			BindControl(PositionInfo.Trans_Root, ref YouInfo.Btn_Port, "MapPiece");

			// The slot index is stored in each button's data, and the click handlers read it back
			// through UIButtonEx.current.data.
			PositionInfo.Btn_PlayAgain.data = i;
			YouInfo.Btn_Port.data = i;

			BindEvent(PositionInfo.Btn_PlayAgain, OnClickPlayAgain);
			BindEvent(YouInfo.Btn_Port, OnClickEnemyPort);

			PositionInfo.Trans_PlayAgain.gameObject.SetActive(false);

			PositionInfo.tPort[(int)eConditionType.CT_MY] = MyInfo;
			PositionInfo.tPort[(int)eConditionType.CT_ENEMY] = YouInfo;

			// 이름 세팅
			if(listTarget.Count > i)
				YouInfo.Label_Name.text = TKString.NEWString(listTarget[i].szNickName);
			else if(listResult.Count > i)
				YouInfo.Label_Name.text = TKString.NEWString(listResult[i].szDefenserNickName);

			m_tPositionInfoList.Add(PositionInfo);
		}
	}

	// 초상화 세팅
	IEnumerator DownloadMemberListPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		UpdateMemberListPortrait(userID, texture, error);

		if ( error == false )
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait( userID, texture );

		yield break;
	}
	/// <summary>
	/// Puts a user portrait into the CT_MY port of every slot whose defender this user fought,
	/// searching both the battle list and the result list.
	/// </summary>
	void UpdateMemberListPortrait(long userID, Texture texture, bool error)
	{
		if (error)
			return;

		List<SIEGEGUILDBATTL_BATTLE_INFO> listMatch = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetBattleList();

		for (int i = 0; i < listMatch.Count; ++i)
		{
			if (listMatch[i].i64OffenserUID == userID)
			{
				// The slot is found from the defender's position index, and indexes past the built
				// slots are skipped.
				int pos = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(listMatch[i].i64DefenserUID);
				if (m_tPositionInfoList.Count <= pos)
					continue;
				if (m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port == null)
				{
					NDebug.LogError("Port is NULL : {0}", pos);
					continue;
				}
				// Reuses or adds a UITexture on the sprite's GameObject, then disables the sprite
				// so the texture is what shows.
				UITexture Port = m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port.GetComponent<UITexture>();
				if (Port == null)
					Port = m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port.gameObject.AddComponent<UITexture>();

				Port.mainTexture = texture;
				m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port.enabled = false;
			}
		}

		List<SIEGEGUILDBATTLE_RESULT_INFO>		listResult = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetResultList();
		for (int i = 0; i < listResult.Count; ++i)
		{
			if(listResult[i].i64AttackerUID == userID)
			{
				int pos = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(listResult[i].i64DefenserUID);
				if (m_tPositionInfoList.Count <= pos)
					continue;
				if (m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port == null)
				{
					NDebug.LogError("Port is NULL : {0}", pos);
					continue;
				}
				UITexture Port = m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port.GetComponent<UITexture>();
				if (Port == null)
					Port = m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port.gameObject.AddComponent<UITexture>();

				Port.mainTexture = texture;
				m_tPositionInfoList[pos].tPort[(int)eConditionType.CT_MY].Sprite_Port.enabled = false;
			}
		}
	}
	/// <summary>
	/// Same flow as the member download, but for guild marks and the guild portrait cache.
	/// </summary>
	IEnumerator DownloadGuildListPortrait( WWW www, bool error )
	{
		long guildID = GlobalFunc.GetGuildIDFromURL( www.url );
		Texture texture = error ? null : www.texture;

		UpdateGuildListPortrait( guildID, texture, error );

		if ( error == false )
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait( guildID, texture );

		yield break;
	}

	void UpdateGuildListPortrait( long guildID, Texture texture, bool error )
	{
		if ( error )
			return;

		UITexture GuildMarkTexture = null;

		// Our own guild ID fills the CT_MY mark, and any other ID fills the rival mark.
		if ( guildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID() )
		{
			GuildMarkTexture = m_tConditionInfo[(int)eConditionType.CT_MY].m_Sprite_Port.GetComponent<UITexture>();
			if (GuildMarkTexture == null)
				GuildMarkTexture = m_tConditionInfo[(int)eConditionType.CT_MY].m_Sprite_Port.gameObject.AddComponent<UITexture>();

			GuildMarkTexture.mainTexture = texture;
			m_tConditionInfo[(int)eConditionType.CT_MY].m_Sprite_Port.enabled = false;
		}
		else
		{
			GuildMarkTexture = m_tConditionInfo[(int)eConditionType.CT_ENEMY].m_Sprite_Port.GetComponent<UITexture>();
			if (GuildMarkTexture == null)
				GuildMarkTexture = m_tConditionInfo[(int)eConditionType.CT_ENEMY].m_Sprite_Port.gameObject.AddComponent<UITexture>();

			GuildMarkTexture.mainTexture = texture;
			m_tConditionInfo[(int)eConditionType.CT_ENEMY].m_Sprite_Port.enabled = false;
		}
	}

	/// <summary>
	/// Marks an ongoing battle in the defender's slot with the offenser's name and portrait. A
	/// position index past the built slots is ignored.
	/// </summary>
	public void SetBattleInfo( SIEGEGUILDBATTL_BATTLE_INFO info )
	{
		if (m_tPositionInfoList.Count <= MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID))
			return;

		tPortInfo MyInfo = m_tPositionInfoList[MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID)].tPort[(int)eConditionType.CT_MY];
		MyInfo.Label_Name.text = TKString.NEWString(info.szOffenserNickName);
		MyInfo.Trans_Port.gameObject.SetActive(true);

		if (TsPlatform.IsEditor == false)
		{
			NrTSingleton<PortraitManager>.Instance.SetUserPortrait(info.i64OffenserUID, DownloadMemberListPortrait, UpdateMemberListPortrait);
		}
	}
	
	/// <summary>
	/// Shows a finished attack in the defender's slot: the attacker name, the destroy rate and the
	/// replay button.
	/// </summary>
	public void SetResultInfo( PROTOCOL.COMMON.SIEGEGUILDBATTLE_RESULT_INFO info )
	{
		if (m_tPositionInfoList.Count <= MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID))
			return;

		tPortInfo MyInfo = m_tPositionInfoList[MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID)].tPort[(int)eConditionType.CT_MY];

		MyInfo.Trans_Port.gameObject.SetActive(true);
		m_tPositionInfoList[MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID)].Trans_DestroyPercent.gameObject.SetActive(true);

		MyInfo.Label_Name.text = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetAttackerNickName(info.i64AttackerUID);
		// A destroy rate of 75 is shown as "75%".
		MyInfo.Label_DestroyPercent.text = string.Format("{0}%", MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetDestroyPercent(info.i64DefenserUID).ToString());
		m_tPositionInfoList[MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPositionIDX(info.i64DefenserUID)].Trans_PlayAgain.gameObject.SetActive(true);
	}

	/// <summary>
	/// Sends a reward request without setting any fields on it.
	/// </summary>
	void	OnClickReward()
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ pakcet = new PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ();
		
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_REWARDGIVE_SET_REQ, pakcet );
		
	}

	// Help,
	void OnClickHelp()
	{
		UIFormManager.Instance.OpenUIForm<Castle_GuildWarinfoDlg>(Castle_GuildWarinfoDlg.FORM_NAME);
	}

	/// <summary>
	/// Toggles the detailed reward panel based on its current active state.
	/// </summary>
	void OnClickMoreReward()
	{
		bool bActive = m_Trans_RewardMoreInfo.gameObject.activeInHierarchy;
		m_Trans_RewardMoreInfo.gameObject.SetActive(!bActive);
	}

	/// <summary>
	/// Starts a replay of the attack in the clicked slot. The plunder ID and both player names are
	/// looked up by the slot index stored in the button data.
	/// </summary>
	void OnClickPlayAgain()
	{
		int idx = (int)UIButtonEx.current.data;
		long plunderID = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetPlunderID(idx);

		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 result = new PROTOCOL.COMMON.PLUNDER_RESULT_INFO2();
		result.szID_Attack = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetAttakerName(idx);
		result.szID_Defense = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetDefenserName(idx);
		result.szGuildName_attack = TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetGuildName());
		result.szGuildName_defense = TKString.StringChar(MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetTargetGuildName());

		// The replay URL is built from today's local date in year-month-day digits together with
		// the plunder ID.
		string datFormat = "yyyyMMdd";
		string today = System.DateTime.Now.ToString( datFormat );

		SimReplayStage stage = new SimReplayStage( GlobalFunc.GetReplayURL( true, today, plunderID ) );
		stage.set_plunder_result_info( result );

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage( stage );
	}

	/// <summary>
	/// Checks run in order, and the first one that fails shows its message and returns: slot range,
	/// battle in progress, already in the result list, battle finished, then siege over.
	/// </summary>
	void OnClickEnemyPort()
	{
		int idx = (int)UIButtonEx.current.data;
		List<SIEGEGUILDBATTLE_MATHCING_TARGET_INFO> listTarget = MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetMatchingUserList();

		// The slot index can go past the matching list when slot names came from results.
		if (listTarget.Count <= idx)
			return;

		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckBattleIng(listTarget[idx].i64UID))
		{
			// 전투 진행중인 상대 입니다.
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 320), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}
		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckResultInt(listTarget[idx].i64UID))
		{
			//'공격중 선택리스트에서 선택된 상대. 에러메세지'
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 272), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}
		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckFinishBattle(listTarget[idx].i64UID))
		{
			// 이미 공격완료된 상대 입니다.
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", 321), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}

		// Depends on the enum order: any state at or after SGS_BATTLE_END counts as over.
		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.GetState() >= SIEGE_GUILDBATTLE.DEFINE.eSTATE.SGS_BATTLE_END
			|| MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsRewardIng)
		{
			// 시즈 길드 완료
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Interface", 1820), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}

		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ request = new PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ();

		request.Type = 1;
		request.UID = NrTSingleton<CUser>.Instance.UID;
		request.TargetUID = listTarget[idx].i64UID;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_REQ, request);

		// The simulator battle flag is set right after the search request is sent.
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
	}
};

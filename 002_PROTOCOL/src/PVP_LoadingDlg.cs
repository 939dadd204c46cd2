/*
 * Fills a PvP loading dialog with the map title and one slot per player. BindUIControls must run
 * first: it finds four player slots and three separator markers in the prefab. InitLoadingData
 * then sets the title and calls SetPlayer, which filters the users, orders and groups them by
 * team, and writes each one into a slot. SetPlayer also switches the VS or AL marker between
 * neighbouring slots. Each slot loads a portrait atlas and records the prefab name, and these
 * names collect in a semicolon-separated list that UnloadBundle releases when the dialog is
 * deleted.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;
using PROTOCOL;
using PROTOCOL.COMMON;

public class PVP_LoadingDlg : UIForm
{
	//------------------------------------------------------------------------------
	public class PVP_Loading_Info_UI
	{
		public Transform Trans_Player;				//부모

		public UISprite Sprite_SelectGeneral;
		public UISprite Sprite_UserGrade;

		public UILabel Label_SelectGeneral_Nation;
		public UILabel Label_UserName;
		public UILabel Label_UserState;
		public Transform Trans_Frame;
			
		public Transform Trans_RewardFrame;
		public UISprite Sprite_RewardFrame_Up;
		public UISprite Sprite_RewardFrame_Down;

		/// <summary>
		/// Temporary buffer for the atlas load path; LoadAtlas clears it on every call.
		/// </summary>
		private StringBuilder _sbTemp = new StringBuilder();
		/// <summary>
		/// Holds prefab names across LoadAtlas calls and is only emptied by Get_BundlePath, so
		/// names build up until the owner drains them.
		/// </summary>
		private StringBuilder _sbFileName = new StringBuilder();

		//------------------------------------------------------------------------------
		public string Get_BundlePath()
		{
			// Read-and-clear: a second call right after this one returns an empty string.
			string strPath = _sbFileName.ToString();
			_sbFileName.Length = 0;

			return strPath;
		}

		//------------------------------------------------------------------------------
		public void Set_UserNickName(char[] a_strNickName)
		{
			string strNickName = TKString.NEWString(a_strNickName);
			Label_UserName.text = strNickName;
		}

		//------------------------------------------------------------------------------
		public void Set_UserTeamInfo(int a_nTeamNum, Color a_TeamColor)
		{
			// For example, team 2 shows "2 팀" in the state label, and the name label takes the
			// team colour.
			string strTemp = string.Format("{0} 팀", a_nTeamNum);
			Label_UserState.text = strTemp;
			Label_UserName.color = a_TeamColor;
		}

		//------------------------------------------------------------------------------
		public void Set_Portrait_SelectInfo(int a_nSelectGeneral_Kind)
		{
			int nSelectKind = a_nSelectGeneral_Kind;
			// A zero or negative kind falls back to the fixed kind 777, so the table lookup always
			// gets a positive key.
			if (nSelectKind <= 0)
				nSelectKind = 777;

			BaseTable.NrPvPMakeUnitInfo _TableInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(nSelectKind, GameDef.eBattleType.Pvp_open);
			// On a table miss the portrait and nation label keep the hidden state set in
			// BindUIControls.
			if (_TableInfo == null)
				return;

			// pot_image is used as both the atlas asset name and the sprite name. For example, "x"
			// loads ArtResources/UI/QuestPortrait/x and shows sprite "x".
			string strFileName = _TableInfo.pot_image;
			string strFilePath = strFileName;
			string strLoadFilePath = "ArtResources/UI/QuestPortrait";
			LoadAtlas(strLoadFilePath, strFileName, strFilePath, Sprite_SelectGeneral);

			Label_SelectGeneral_Nation.text = ValtaNix.NTextManager.Instance.GetText("PvP", _TableInfo.text_nation, string.Empty);
		}

		//------------------------------------------------------------------------------
		public void Set_Grade_Info(bool a_bIsActive, int a_nGrade, long a_nUID)
		{
			if (a_bIsActive)
			{
				// A negative grade logs an error and returns without touching the grade sprite, so
				// it keeps its earlier visibility.
				if (a_nGrade < 0)
				{
					Debug.LogError("잘못된 그레이드값 들어왔음 : " + a_nGrade);
					return;
				}

				int nGrade = a_nGrade;
				// For the local user, the grade held by CUser replaces the value passed in.
				if (a_nUID == NrTSingleton<CUser>.Instance.UID)
				{
					nGrade = NrTSingleton<CUser>.Instance.Grade;
				}

				// The grade is the key into the MMR table. A missing row returns before the sprite
				// is shown.
				BaseTable.NrPvPMMR MMR_Info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(nGrade);
				if (MMR_Info == null)
				{
					Debug.LogError("mmr_info가 널값");
					return;
				}

				Sprite_UserGrade.gameObject.SetActive(true);
				Sprite_UserGrade.spriteName = MMR_Info.spritename;
			}
			else
			{
				Sprite_UserGrade.gameObject.SetActive(false);
			}
		}

		//------------------------------------------------------------------------------
		private bool LoadAtlas(string a_strFilePath, string a_strAtlasName, string a_strImageName, UISprite a_Sprite)
		{
			_sbTemp.Length = 0;
			_sbTemp.AppendFormat("{0}/{1}", a_strFilePath, a_strAtlasName);
			// The name is recorded before the load is attempted, so a failed load still adds its
			// prefab to the unload list.
			_sbFileName.AppendFormat("{0}.prefab", a_strAtlasName);

			GameObject	go = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString(),TsLoadRequest.LoadType.None);
			if (go == null)
			{
				NDebug.LogError("로드한 오브젝트가 null 입니다.");
				return false;
			}

			UIAtlas atlas = go.GetComponent<UIAtlas>();
			if (atlas == null)
			{
				NDebug.LogError("로드한 오브젝트의 Atlas가 null 입니다.");
				return false;
			}

			// The sprite is activated only after both the object and its UIAtlas were found.
			a_Sprite.atlas = atlas;
			a_Sprite.spriteName = a_strImageName;
			a_Sprite.gameObject.SetActive(true);

			return true;
		}

		public void Set_Frame(int BeforeSeasonGrade)
		{
			// Zero means there is no previous-season grade. The reward frame is hidden and the
			// plain frame is shown instead.
			if(BeforeSeasonGrade == 0)
			{
				NDebug.Log("클베 유저가 아닙니다");
				Set_ActiveFrame(false);
				return;
			}

			BaseTable.NrPvPMMR MMR_Info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(BeforeSeasonGrade);
			// On a lookup miss the method returns without switching either frame.
			if(MMR_Info == null)
			{
				NDebug.LogError("잘못된 값입니다");
				return;
			}

			Set_ActiveFrame(true);
			string strImage = MMR_Info.tier_frame_name;
			Sprite_RewardFrame_Up.spriteName = strImage;
			Sprite_RewardFrame_Down.spriteName = strImage;
		}

		//------------------------------------------------------------------------------
		public void Set_ActiveFrame(bool a_bIsActive)
		{
			// The reward frame and the plain portrait frame are kept mutually exclusive.
			Trans_RewardFrame.gameObject.SetActive(a_bIsActive);
			Trans_Frame.gameObject.SetActive(!a_bIsActive);
		}
	}//public class PVP_Loading_Info_UI

	//------------------------------------------------------------------------------
	public class PVP_Loading_Status
	{
		public Transform Trans_AL;
		public Transform Trans_VS;		
	}//public class PVP_Loading_Status

	//------------------------------------------------------------------------------
	public class PVP_LoadingUserInfo
	{
		/// <summary>
		/// 1-based position of the user in the incoming array, counting skipped entries. It is the
		/// colour key when team colours are not used.
		/// </summary>
		public int m_nOriginalIndex;
		public PVP_USER_INFO userinfo;
	}//public class PVP_LoadingUserInfo


	/// <summary>
	/// Three markers, one for each gap between the four player slots.
	/// </summary>
	private const int Max_Status = 3;

	private Transform Trans_Info;

	private UILabel Label_MapName;
	private UILabel Label_StateMessage;

	/// <summary>
	/// Team of the previously filled slot. Set_VS_Active compares against it while SetPlayer loops.
	/// </summary>
	private int m_nBeforeTeam;

	/// <summary>
	/// Semicolon-separated prefab names gathered by SetPlayer and consumed by UnloadBundle.
	/// </summary>
	private StringBuilder m_sbBundlePath = new StringBuilder();
	private List<PVP_Loading_Info_UI> m_listLoadingInfo_UI = new List<PVP_Loading_Info_UI>();
	private List<PVP_Loading_Status> m_listStatus = new List<PVP_Loading_Status>();
	//------------------------------------------------------------------------------
	public override void BindUIControls()
	{
		// "Win" holds the title and state labels. The player slots and markers sit under "Text".
		Trans_Info = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");

		BindControl(Trans_Info, ref Label_MapName, "Label_Title");
		BindControl(Trans_Info, ref Label_StateMessage, "Label_Replay");

		
		Transform PlayerParent = NkUtil.GetChildNoRecursive(UIObject.transform, "Text");
		
		
		// Four slots named Player01 to Player04; each starts hidden until SetPlayer fills it.
		for (int i = 0; i < 4; i++)
		{
			PVP_Loading_Info_UI LoadingInfo = new PVP_Loading_Info_UI();

			string strChildName = string.Format("Player{0:D2}", i + 1);
			//Parent
			LoadingInfo.Trans_Player = NkUtil.GetChildNoRecursive(PlayerParent, strChildName);
			LoadingInfo.Trans_Player.gameObject.SetActive(false);

			//Select Character Portrait Frame
			LoadingInfo.Trans_Frame = NkUtil.GetChildNoRecursive(LoadingInfo.Trans_Player, "Sprite_Frame");

			// bundle fode
			LoadingInfo.Trans_RewardFrame = NkUtil.GetChildNoRecursive(LoadingInfo.Trans_Player, "Frame_Reward");
			BindControl(LoadingInfo.Trans_Player, ref LoadingInfo.Sprite_RewardFrame_Up, "Sprite_Up");
			BindControl(LoadingInfo.Trans_Player, ref LoadingInfo.Sprite_RewardFrame_Down, "Sprite_Down");

			BindControl(LoadingInfo.Trans_Player, ref LoadingInfo.Sprite_UserGrade, "Sprite_PlayerLevel");
			// The grade, portrait and nation widgets start hidden. Set_Grade_Info and LoadAtlas
			// show them later.
			LoadingInfo.Sprite_UserGrade.gameObject.SetActive(false);

			//Select Character Portrait
			BindControl(LoadingInfo.Trans_Player, ref LoadingInfo.Sprite_SelectGeneral, "Select_General");
			LoadingInfo.Sprite_SelectGeneral.gameObject.SetActive(false);

			//Select Character Nation Label
			BindControl(LoadingInfo.Sprite_SelectGeneral.transform, ref LoadingInfo.Label_SelectGeneral_Nation, "Label_Nation");
			LoadingInfo.Label_SelectGeneral_Nation.gameObject.SetActive(false);

			//PlayerName
			BindControl(LoadingInfo.Trans_Player, ref LoadingInfo.Label_UserName, "Label_Name");

			//Player Team State
			BindControl(LoadingInfo.Trans_Player, ref LoadingInfo.Label_UserState, "Label_Percentage");

			m_listLoadingInfo_UI.Add(LoadingInfo);
		}

		// Marker i sits between slot i and slot i+1, and Set_VS_Active reaches it as slot index
		// minus one.
		for (int i = 0; i < Max_Status; i++)
		{
			PVP_Loading_Status _Status = new PVP_Loading_Status();

			string strChildName_Al = string.Format("Sprite_AL{0:D2}", i+1);
			string strChildName_Vs = string.Format("Sprite_VS{0:D2}", i+1);
			_Status.Trans_AL = NkUtil.GetChildNoRecursive(PlayerParent, strChildName_Al);
			_Status.Trans_AL.gameObject.SetActive(false);

			_Status.Trans_VS = NkUtil.GetChildNoRecursive(PlayerParent, strChildName_Vs);
			_Status.Trans_VS.gameObject.SetActive(false);

			m_listStatus.Add(_Status);
		}
	}

	//------------------------------------------------------------------------------
	public override void BindUIEvents()
	{
	}
	
	//------------------------------------------------------------------------------
	public override void Init()
	{
		base.Init();
	}

	//------------------------------------------------------------------------------
	public override void Open()
	{
		base.Open();
	}

	//------------------------------------------------------------------------------
	public override void Close()
	{
		base.Close();
	}

	//------------------------------------------------------------------------------
	public override void Delete()
	{
		base.Delete();
		// After the base teardown, the atlas bundles loaded for the portraits are released.
		UnloadBundle();
	}

	//------------------------------------------------------------------------------		
	public void UnloadBundle()
	{
		string strPath = m_sbBundlePath.ToString();
		// Empty segments come from bare ";" entries that SetPlayer appends after a drained buffer,
		// so they are skipped.
		string[] split = strPath.Split(';');

		for (int i = 0; i < split.Length; i++)
		{
			if (string.IsNullOrEmpty(split[i]))
				continue;

			// Only the lowercased file name is passed, for example "Abc.prefab" becomes
			// "abc.prefab".
			bool b = TsLoaderManager.Instance.Unload(Path.GetFileName(split[i]).ToLower());
		}

		// Cleared so that a later SetPlayer starts a fresh list.
		m_sbBundlePath.Length = 0;
	}

	//------------------------------------------------------------------------------	
	public void InitLoadingData(int groundMapKind, PVP_USER_INFO[] userinfos, bool GradeActive)
	{
		// Must be reset before SetPlayer, because Set_VS_Active compares each player's team with
		// this value.
		m_nBeforeTeam = 0;
		SetTitle(groundMapKind);
		SetPlayer(userinfos, GradeActive);
	}

	public void ShowLoadingSpin(bool a_bIsActive)
	{
		// Shows or hides the shared spinner in bottom mode, then its message.
		GlobalFunc.ShowLoadingSpin(a_bIsActive, LoadingAniDlg.eMode.BOTTOM, false);
		GlobalFunc.ShowLoadingSpinMsg();
	}

	//------------------------------------------------------------------------------
	public void SetPlayer(PVP_USER_INFO[] userinfos, bool isGradeActive)
	{
		List<PVP_LoadingUserInfo> PlayerList = Get_Sort_UserInfo(userinfos);

		int nStartUserUI_Index = 0;
		// With two players or fewer, filling starts at slot 1, so they take the middle slots 1 and
		// 2 of 0–3.
		if (PlayerList.Count <= 2)	
		{										// 2명 이하는 플레이어 칸이 중식에 위치 하게 한다.
			nStartUserUI_Index = 1;
		}

		Dictionary<byte, List<PVP_USER_INFO>> TeamList = GetTeamList(PlayerList);

		int nMultiTeamCount = 0;
		foreach (List<PVP_USER_INFO> value in TeamList.Values)
		{
			if (value.Count >= 2)
				++nMultiTeamCount;
		}
		// True when any team has two or more members. In observe mode this switches name colours
		// to team-relative ones.
		bool bMultiTeam = (nMultiTeamCount >= 1);

		int nStartSortIndex = 0;
		// 플레이어 UI세팅
		for(int i = nStartUserUI_Index; i < PlayerList.Count + nStartUserUI_Index; ++i)
		{
			PVP_USER_INFO UserInfo = PlayerList[nStartSortIndex].userinfo;

			// For teams [1,1,2,2] starting at slot 0: slot 1 turns marker 0 to AL, slot 2 turns
			// marker 1 to VS, and slot 3 turns marker 2 to AL.
			Set_VS_Active(i, nStartSortIndex, UserInfo.Team);
			tTeamInfo Team_Info = GetTeamInfo(UserInfo.UID, TeamList);

			m_listLoadingInfo_UI[i].Trans_Player.gameObject.SetActive(true);

			//nick name
			m_listLoadingInfo_UI[i].Set_UserNickName(UserInfo.NickName);

			//team & color
			m_listLoadingInfo_UI[i].Set_UserTeamInfo(UserInfo.Team, TeamColorSetting(bMultiTeam, Team_Info, PlayerList[nStartSortIndex]));

			// select portrait
			m_listLoadingInfo_UI[i].Set_Portrait_SelectInfo(UserInfo.Kind);

			// bundle file paht
			Get_BundlePath(m_listLoadingInfo_UI[i].Get_BundlePath());
			// The drain just above already emptied the slot's buffer, so this usually adds only a
			// bare separator.
			m_sbBundlePath.AppendFormat("{0};", m_listLoadingInfo_UI[i].Get_BundlePath());

			// grade 
			m_listLoadingInfo_UI[i].Set_Grade_Info(isGradeActive, UserInfo.Grade, UserInfo.UID);

			m_listLoadingInfo_UI[i].Set_Frame(UserInfo.BeforeSeasonGrade);

			// Drains anything the slot recorded after the earlier drain, appending it only if
			// non-empty.
			Get_BundlePath(m_listLoadingInfo_UI[i].Get_BundlePath());
			++nStartSortIndex;
		}
	}

	private void Get_BundlePath(string a_strPath)
	{
		// Empty results add nothing, so only real prefab names and their separators enter the
		// list.
		if (string.IsNullOrEmpty(a_strPath))
			return;

		m_sbBundlePath.AppendFormat("{0};", a_strPath);
	}

	//------------------------------------------------------------------------------
	private struct tTeamInfo
	{
		public long i64UID;
		public int iTeamIdx;
		public int iPlayerIdx;
	}

	//------------------------------------------------------------------------------
	private tTeamInfo GetTeamInfo(long i64UID, Dictionary<byte, List<PVP_USER_INFO>> TeamUserList)
	{
		// Rebuilds the full team index list on every call, once per player in SetPlayer.
		List<tTeamInfo> Team = GetTeamListInfo(TeamUserList);

		for (int i = 0; i < Team.Count; i++)
		{
			if (Team[i].i64UID == i64UID)
				return Team[i];
		}
		// A UID with no entry gets a default value with team and player index both 0.
		return new tTeamInfo();
	}

	//------------------------------------------------------------------------------
	private List<tTeamInfo> GetTeamListInfo(Dictionary<byte, List<PVP_USER_INFO>> TeamUserList)
	{
		// The player index restarts at 0 for each team, and the team index grows by one per team
		// in enumeration order. For example, {1:[A,B], 2:[C]} gives A(0,0), B(0,1), C(1,0).
		int PlayerIndex = 0;
		int TeamIndex = 0;
		List<tTeamInfo> Team = new List<tTeamInfo>();

		foreach (List<PVP_USER_INFO> value in TeamUserList.Values)
		{
			PlayerIndex = 0;
			for (int i = 0; i < value.Count; i++)
			{
				tTeamInfo _TeamInfo = new tTeamInfo();
				_TeamInfo.iPlayerIdx = PlayerIndex;
				_TeamInfo.iTeamIdx = TeamIndex;
				_TeamInfo.i64UID = value[i].UID;

				Team.Add(_TeamInfo);
				++PlayerIndex;
			}

			++TeamIndex;
		}

		return Team;
	}

	//------------------------------------------------------------------------------
	private Dictionary<byte, List<PVP_USER_INFO>> GetTeamList(List<PVP_LoadingUserInfo> LoadingList)
	{
		// Groups users by Team and keeps the list order inside each team.
		Dictionary<byte, List<PVP_USER_INFO>> TeamList = new Dictionary<byte, List<PVP_USER_INFO>>();

		for (int i = 0; i < LoadingList.Count; i++)
		{
			PVP_USER_INFO UserInfo = LoadingList[i].userinfo;

			if (TeamList.ContainsKey(UserInfo.Team))
			{
				TeamList[UserInfo.Team].Add(UserInfo);
			}
			else
			{
				List<PVP_USER_INFO> TempList = new List<PVP_USER_INFO>();
				TempList.Add(UserInfo);
				TeamList.Add(UserInfo.Team, TempList);
			}
		}

		return TeamList;
	}

	//------------------------------------------------------------------------------
	private List<PVP_LoadingUserInfo> GetUserPlayerList(List<PVP_LoadingUserInfo> LoadingList)
	{
		List<PVP_LoadingUserInfo> PlayerList = new List<PVP_LoadingUserInfo>();

		for (int i = 0; i < LoadingList.Count; i++)
		{
			// Positive UIDs count as user players.
			if (LoadingList[i].userinfo.UID > 0)
			{
				PlayerList.Add(LoadingList[i]);
			}
		}

		return PlayerList;
	}

	//------------------------------------------------------------------------------
	private List<PVP_LoadingUserInfo> GetCPUPlayerList(List<PVP_LoadingUserInfo> LoadingList)
	{
		List<PVP_LoadingUserInfo> CPUPlayerList = new List<PVP_LoadingUserInfo>();

		for (int i = 0; i < LoadingList.Count; i++)
		{
			// Negative UIDs other than -1 count as CPU players. An entry with UID -1 lands in
			// neither list, so it drops out of the result.
			if (LoadingList[i].userinfo.UID != -1 && LoadingList[i].userinfo.UID < 0)
			{
				CPUPlayerList.Add(LoadingList[i]);
			}
		}

		return CPUPlayerList;
	}

	//------------------------------------------------------------------------------
	private Color TeamColorSetting(bool bMultiTeam, tTeamInfo TeamInfo, PVP_LoadingUserInfo userinfo)
	{
		Color SetColor = new Color();
		// Team-relative colours are used only when at least one team has several players and the
		// local user is observing.
		if (bMultiTeam
			&& NrTSingleton<CUser>.Instance.IsObserveMode == true)
		{
			SetColor = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.CT_NICKNAME
													   , TeamInfo.iTeamIdx
													   , TeamInfo.iPlayerIdx);
		}
		else
		{
			// Otherwise the colour is chosen by the user's 1-based position in the original array.
			SetColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_NICKNAME
										 , userinfo.m_nOriginalIndex);
		}

		return SetColor;
	}

	//------------------------------------------------------------------------------
	private List<PVP_LoadingUserInfo> Get_Sort_UserInfo(PVP_USER_INFO[] userinfos)
	{
		List<PVP_LoadingUserInfo> Loadlist = new List<PVP_LoadingUserInfo>();

		for (int index = 0; index < userinfos.Length; index++)
		{
			PVP_LoadingUserInfo loadingUserInfo = new PVP_LoadingUserInfo();

			// Entries with UID 0 and observers are skipped, but index still advances, so
			// m_nOriginalIndex keeps the array position.
			if (userinfos[index].UID == 0 || userinfos[index].byUserType == (byte)E_UserType.UT_OBSERVE)
			{
				continue;
			}

			loadingUserInfo.m_nOriginalIndex = index + 1;
			loadingUserInfo.userinfo = userinfos[index];
			Loadlist.Add(loadingUserInfo);
		}

		// List.Sort is not stable, so the order of users inside one team may change here.
		Loadlist.Sort(SortTeam);

		// UserPlayer 와 CPU 나눠주고 붙이가.			
		List<PVP_LoadingUserInfo> UserPlayerList = GetUserPlayerList(Loadlist);
		List<PVP_LoadingUserInfo> CPUPlayerList = GetCPUPlayerList(Loadlist);

		for (int i = 0; i < CPUPlayerList.Count; i++)
		{
			UserPlayerList.Add(CPUPlayerList[i]);
		}

		// Regrouping by team after the CPUs are appended keeps users ahead of CPUs inside each
		// team. For example, sorted [A(t1), Cpu(t1), B(t2)] becomes [A, B, Cpu], then t1:[A, Cpu]
		// and t2:[B], which flattens to [A, Cpu, B].
		Dictionary<long, List<PVP_LoadingUserInfo>> playerDic = new Dictionary<long, List<PVP_LoadingUserInfo>>();

		for (int i = 0; i < UserPlayerList.Count; i++)
		{
			if (playerDic.ContainsKey(UserPlayerList[i].userinfo.Team))
			{
				playerDic[UserPlayerList[i].userinfo.Team].Add(UserPlayerList[i]);
			}
			else
			{
				List<PVP_LoadingUserInfo> loadUI = new List<PVP_LoadingUserInfo>();
				loadUI.Add(UserPlayerList[i]);
				playerDic.Add(UserPlayerList[i].userinfo.Team, loadUI);
			}
		}

		UserPlayerList.Clear();

		foreach (List<PVP_LoadingUserInfo> value in playerDic.Values)
		{
			for (int i = 0; i < value.Count; i++)
			{
				UserPlayerList.Add(value[i]);
			}
		}

		return UserPlayerList;
	}

	//------------------------------------------------------------------------------
	private int SortTeam(PVP_LoadingUserInfo info1, PVP_LoadingUserInfo info2)
	{
		byte value1 = info1.userinfo.Team;
		byte value2 = info2.userinfo.Team;

		// Orders by team number ascending; equal teams compare as 0.
		if (value1 < value2)
		{
			return -1;
		}
		else if (value1 == value2)
		{
			return 0;
		}
		else
		{
			return 1;
		}
	}

	public void Set_VS_Active(int a_nUserIndex, int a_nSlotIndex, int a_nTeamNum)
	{
		// The first filled player only records its team, since no marker precedes it.
		if (a_nSlotIndex == 0)
		{
			m_nBeforeTeam = a_nTeamNum;
		}
		else
		{
			if (m_nBeforeTeam != a_nTeamNum)
			{
				// vs표시 on
				m_nBeforeTeam = a_nTeamNum;
				// A change of team turns on VS in the marker to the left of this slot and updates
				// the remembered team.
				Set_VS_Active((a_nUserIndex - 1), true);
			}
			else
			{
				// al표시 on
				Set_VS_Active((a_nUserIndex - 1), false);
			}
		}
	}

	public void Set_VS_Active(int index, bool a_IsActive)
	{
		if (m_listStatus.Count < index)
			return;

		// The VS and AL objects of one marker are kept mutually exclusive.
		m_listStatus[index].Trans_VS.gameObject.SetActive(a_IsActive);
		m_listStatus[index].Trans_AL.gameObject.SetActive(!a_IsActive);
	}

	//------------------------------------------------------------------------------
	public void SetTitle(int a_nMapkind)
	{
		// The map kind selects the table row that gives the title text type and index.
		BaseTable.NrPvpMapInfo _TableInfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(a_nMapkind);

		string strMapName = ValtaNix.NTextManager.Instance.GetText(_TableInfo.title_type, _TableInfo.title_idx);
		Label_MapName.text = strMapName;

		// The state label always shows the same fixed PvP text entry.
		string strState = ValtaNix.NTextManager.Instance.GetText("PvP", 333);
		Label_StateMessage.text = strState;
	}
}

/*
 * Shows the details of one PvP battle record: map, duration, up to five participant rows with
 * result, name, kill count, chosen general, team or guild, and portrait, plus a replay button.
 * BindUIControls binds the controls, builds one row object for each member template it finds, and
 * leaves sharing disabled. The caller passes the record to Set_PVP_BATTLE_RECORD_INFO, which
 * stores it for replay, fills the map and time, fills the rows in order and requests portraits.
 * Downloaded portraits come back through DownloadUserPortrait and UpdateUserPortrait, which find
 * the row by user ID. OnClick_Replay checks the record date against the framework's simulator data
 * before it reserves the replay stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ValtaNix;
using Teldetec.Framework.Stage;


using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;

using static GameDef;

public class PVP_BattleRecordDetailDlg : UIForm
{
	UILabel Label_MapName;
	UILabel Label_BattleTime;
	UILabel Label_MapSize;

	UISprite Sprite_Map;

	UILabel Label_ReplayCode;

	UILabel Label_BattleNum;

	UIButtonEx Btn_Close;
	UIButtonEx Btn_Replay;
	UILabel Label_Replay;

	UIButtonEx Btn_Share;
	UILabel Label_Share;

	UIScrollView ScrollView_BattleRecord_Detail_PVP;
	UIGrid Grid_BattleRecord_Detail_PVP;

	/// <summary>
	/// Control handles for one participant row; UserID ties portrait callbacks to the row.
	/// </summary>
	class PVP_BattlRecord_UserInfo_UI
	{
		public Transform Trans_Root;
		public Transform Trans_Win;
		public Transform Trans_Lose;

		public UILabel Label_Team;
		public UILabel Label_UserName;
		public UILabel Label_KillCount;
		public UILabel Label_Nation;

		public UISprite Sprite_SelectGeneral;

		public UISprite Sprite_Face;
		public UITexture Texture_Face;

		public long UserID;

		/// <summary>
		/// Shows exactly one of the victory and defeat markers.
		/// </summary>
		public void Set_Win_UI(bool a_bIsWin)
		{
			Trans_Win.gameObject.SetActive(a_bIsWin);
			Trans_Lose.gameObject.SetActive(!a_bIsWin);
		}

		public void Set_User_Name(char[] a_cNickName)
		{
			// An empty or missing nickname falls back to "NPC".
			string strNickName = TKString.NEWString(a_cNickName);
			if( true == string.IsNullOrEmpty(strNickName) )
			{
				strNickName = "NPC";
			}

			Label_UserName.text = strNickName;
		}

		public void Set_KillCount(int a_nKillCount)
		{
			Label_KillCount.text = string.Format("{0}", a_nKillCount);
		}

		/// <summary>
		/// If the table has no entry for the kind, a generic portrait sprite and fallback nation
		/// text are used; otherwise, for example, unitCode "Knight" gives sprite
		/// "Pot_knight_attackMain".
		/// </summary>
		public void Set_General_And_Nation(int a_nSelectGeneral)
		{
			string strName = string.Empty;
			string strNationName = string.Empty;

			BaseTable.NrPvPMakeUnitInfo PvPMakeUnit = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(a_nSelectGeneral, GameDef.eBattleType.eBaseTable_PVPMODE_ADULT);
			if( null == PvPMakeUnit)
			{
				strName = string.Format("Pot_{0}_attackMain", "generalAll");
				strNationName = NTextManager.Instance.GetText("PvP", 326);
			}
			else
			{
				strName = string.Format("Pot_{0}_attackMain", PvPMakeUnit.unitCode.ToLower());
				strNationName = NTextManager.Instance.GetText("PvP", PvPMakeUnit.text_nation, string.Empty);
			}

			Sprite_SelectGeneral.spriteName = strName;

			Label_Nation.text = strNationName;
		}

		public void Set_Team(int a_nTeamID)
		{
			Label_Team.text = string.Format("{0} 팀", a_nTeamID);
		}

		/// <summary>
		/// Writes into the same label as Set_Team; a user ID of zero or below clears it, and an
		/// empty guild name gets a fixed placeholder.
		/// </summary>
		public void Set_GuildName(long a_nUserID, char[] a_cGuildName)
		{
			string strGuildName = string.Empty;

			if( 0 < a_nUserID )
			{
				strGuildName = TKString.NEWString(a_cGuildName);
				if( true == string.IsNullOrEmpty(strGuildName) )
				{
					strGuildName = "길드 없음";
				}
			}

			Label_Team.text = strGuildName;
		}

		public void Set_UserID(long a_nUID)
		{
			UserID = a_nUID;
		}
	}
	/// <summary>
	/// Rows in member number order; index i is filled from UserInfo[i] of the record.
	/// </summary>
	List< PVP_BattlRecord_UserInfo_UI > list_UserInfos = new List< PVP_BattlRecord_UserInfo_UI >();

	/// <summary>
	/// Holds the last record passed in, so OnClick_Replay can build the replay request.
	/// </summary>
	private PVP_BATTLE_RECORD_INFO m_CurBattleRecordInfo = new PVP_BATTLE_RECORD_INFO();

	public override void BindUIControls()
	{
		// The grid's layout settings are unloaded and then loaded again each time the controls are
		// bound.
		NrTSingleton< PrefabControlSettings >.Instance.UnLoad( "PVP_BattleRecord_Detail_New", "Grid_List" );
		NrTSingleton< PrefabControlSettings >.Instance.Load( "PVP_BattleRecord_Detail_New", "Grid_List", null );

		BindControl( UIObject.transform, ref Label_ReplayCode, "Label_ReplayCode" );
		Label_ReplayCode.transform.gameObject.SetActive(false);

		Transform Trans_Win = NkUtil.GetChildNoRecursive( UIObject.transform, "Win" );
		BindControl( Trans_Win, ref Btn_Close, "CloseButton" );
		BindControl( UIObject.transform, ref Btn_Replay, "Btn_Replay" );
		BindControl( UIObject.transform, ref Btn_Share, "Btn_Share" );

		Transform Trans_Map = NkUtil.GetChildNoRecursive( UIObject.transform, "MapInfo" );
		BindControl( Trans_Map, ref Label_MapName, "Label_MapName" );
		BindControl( Trans_Map, ref Label_BattleTime, "Label_BattleTime" );
		BindControl( Trans_Map, ref Label_MapSize, "Label_MapSize" );
		BindControl( Trans_Map, ref Sprite_Map, "Sprite_Map" );

		Transform Trans_TeamInfo = NkUtil.GetChildNoRecursive( UIObject.transform, "TeamInfo" );
		Transform Trans_Grid = NkUtil.GetChildNoRecursive( Trans_TeamInfo, "Grid_List" );

		Grid_BattleRecord_Detail_PVP = Trans_Grid.GetComponent< UIGrid >();

		SetCtrl_User_Info( Trans_Grid );

		((UIButton)Btn_Share).SetState( UIButtonColor.State.Disabled, true );
		BoxCollider Collider = Btn_Share.GetComponent< BoxCollider >();
		Collider.enabled = false;
		BindControl( Btn_Replay.gameObject.transform, ref Label_Replay, "Label" );
		BindControl( Btn_Share.gameObject.transform, ref Label_Share, "Label" );
		Label_Share.color = new Color( 114f / 255f, 114f / 255f, 114f / 255f );
	}
	

	public void SetCtrl_User_Info(Transform Trans_Root)
	{
		// Looks for Member01 through Member05, so i = 3 gives "PVP_BattleRecord_Member03"; missing
		// templates are skipped, so the list can have fewer than five rows.
		for( int i = 1; 5 >= i; ++i )
		{
			string strFormat = string.Format("PVP_BattleRecord_Member{0:D2}", i);
			Transform MemberInfo = NkUtil.GetChildNoRecursive( Trans_Root, strFormat );
			if( null == MemberInfo )
			{
				continue;
			}

			PVP_BattlRecord_UserInfo_UI UserInfoUI = new PVP_BattlRecord_UserInfo_UI();
			UserInfoUI.Trans_Root = MemberInfo;

			Transform Trans_TeamInfo = NkUtil.GetChildNoRecursive( MemberInfo, "Team" );
			this.BindControl(Trans_TeamInfo, ref UserInfoUI.Label_Team, "Label_Team_Num");
			this.BindControl(Trans_TeamInfo, ref UserInfoUI.Label_UserName, "Label_Name");

			Transform Trans_Result = NkUtil.GetChildNoRecursive( MemberInfo, "Result" );
			UserInfoUI.Trans_Win = NkUtil.GetChildNoRecursive( Trans_Result, "Sprite_Victory" );
			UserInfoUI.Trans_Lose = NkUtil.GetChildNoRecursive( Trans_Result, "Sprite_Defeat" );

			Transform Trans_KillCount = NkUtil.GetChildNoRecursive( MemberInfo, "KillCount" );
			this.BindControl(Trans_KillCount, ref UserInfoUI.Label_KillCount, "Label_KillCount");

			Transform Trans_NationInfo = NkUtil.GetChildNoRecursive( MemberInfo, "Sprite_Nation" );
			this.BindControl(Trans_NationInfo, ref UserInfoUI.Sprite_SelectGeneral, "Sprite_Selected");
			this.BindControl(UserInfoUI.Sprite_SelectGeneral.transform, ref UserInfoUI.Label_Nation, "Label_Nation");

			this.BindControl(MemberInfo, ref UserInfoUI.Sprite_Face, "Sprite_Face");

			if( null != UserInfoUI.Sprite_Face )
			{
				// The face sprite's object gets a UITexture, added if absent, with the sprite's
				// pivot, depth and size, so a downloaded portrait fills the sprite's place;
				// UpdateUserPortrait switches between the two.
				UserInfoUI.Texture_Face = UserInfoUI.Sprite_Face.gameObject.GetComponent<UITexture>();
				if( null == UserInfoUI.Texture_Face )
				{
					UserInfoUI.Texture_Face = UserInfoUI.Sprite_Face.gameObject.AddComponent<UITexture>();
				}
			
				UserInfoUI.Texture_Face.pivot = UserInfoUI.Sprite_Face.pivot;
				UserInfoUI.Texture_Face.depth = UserInfoUI.Sprite_Face.depth;
				UserInfoUI.Texture_Face.SetDimensions(UserInfoUI.Sprite_Face.width, UserInfoUI.Sprite_Face.height);
			}

			list_UserInfos.Add( UserInfoUI );
		}
	}


	public override void BindUIEvents()
	{
		BindEvent( Btn_Close, new EventDelegate.Callback( OnClick_Close ) );
		BindEvent( Btn_Replay, new EventDelegate.Callback( OnClick_Replay ) );
		BindEvent( Btn_Share, new EventDelegate.Callback( OnClick_Share ) );
	}

	public override void Open()
	{
		base.Open();
	}

	void OnClick_Close()
	{
		base.Close();
	}

	void OnClick_Replay()
	{
		// The record date string is converted to an integer below and compared numerically.
		string strDate = TKString.NEWString(m_CurBattleRecordInfo.AttackDate);

		GameObject Obj = GameObject.Find("@MainFrameWork");
		MainFramework MainFW = Obj.GetComponent<MainFramework>();
		if( MainFW != null )
		{
			// simulatordata is split on '_'; its first part is compared with the record date, and
			// its second with a number built from the current hour and minute.
			string[] strSimData = MainFW.simulatordata.Split('_');
			// A record dated before the first part is refused; the same date is refused unless the
			// current hour-and-minute number is greater than the second part; later dates go
			// ahead.
			if(Convert.ToInt32 (strDate) <= Convert.ToInt32( strSimData[0]) )
			{
				if(Convert.ToInt32 (strDate) == Convert.ToInt32( strSimData[0]) )
				{
					string strCurTime = string.Format("{0}{1}", DateTime.Now.Hour, DateTime.Now.Minute);
					if(Convert.ToInt32 (strCurTime) <= Convert.ToInt32( strSimData[1]) )
					{
						GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", 294), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
						return;
					}
				}
				else
				{
					GlobalFunc.SetSystemMessage( NTextManager.Instance.GetText("System", 294), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
					return;
				}
			}
		}

		NDebug.Log( "ReplayRequest : PlunderID {0}, date {1}", m_CurBattleRecordInfo.PlunderID, strDate );

		// The replay stage is built from a URL made of the date and PlunderID, gets the full
		// record, and is then reserved as the next stage.
		PVP_SimReplayStage SimReplayStage = new PVP_SimReplayStage( GlobalFunc.GetReplayURL(false, strDate, m_CurBattleRecordInfo.PlunderID) );
		SimReplayStage.set_plunder_result_info(m_CurBattleRecordInfo);

		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(SimReplayStage);
	}

	void OnClick_Share()
	{
	}
		
	public void Set_MapData(int a_nGroundMapKind)
	{
		BaseTable.NrPvpMapInfo mapinfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get( a_nGroundMapKind );
		// An unknown map kind logs an error and leaves the map labels and sprite as they were.
		if( null == mapinfo )
		{
			NDebug.LogError( "NrPvpMapInfo is null" );
			return;
		}

		Label_MapName.text = ValtaNix.NTextManager.Instance.GetText(mapinfo.title_type, mapinfo.title_idx);
		Label_MapSize.text = ValtaNix.NTextManager.Instance.GetText(mapinfo.size_type, mapinfo.size_idx);
		Sprite_Map.spriteName = mapinfo.image;
	}

	public void Set_BattleTime(int a_nEndElapseTime)
	{
		Label_BattleTime.text = PublicMethod.ConvertTimeShortString(a_nEndElapseTime, true);
	}

	public void Set_PVP_BATTLE_RECORD_INFO(PVP_BATTLE_RECORD_INFO BattleRecord_data, E_PVP_BattleType a_nPVP_BattleType)
	{
		m_CurBattleRecordInfo = BattleRecord_data;

		Set_MapData( BattleRecord_data.GroundMapKind );
		Set_BattleTime( (int)BattleRecord_data.EndTimeElapse );

		// Rows beyond the record's user count are hidden; for example, 4 users and 5 rows hide the
		// fifth row. Users beyond the row count are not shown.
		for( int i = 0; list_UserInfos.Count > i; ++i )
		{
			if( i >= BattleRecord_data.UserInfo.Length )
			{
				list_UserInfos[i].Trans_Root.gameObject.SetActive( false );
			}
			else
			{
				PVP_BattlRecord_UserInfo_UI UserInfoUI = list_UserInfos[i];
				UserInfoUI.Trans_Root.gameObject.SetActive( true );
				PVP_BATTLE_RECORD_USER_INFO UserInfo =  BattleRecord_data.UserInfo[i];

				UserInfoUI.Set_UserID( UserInfo.UserID );

				// Other battle types leave the team label as it was.
				if( a_nPVP_BattleType == E_PVP_BattleType.TeamDeathMath )
				{
					//	팀대난전.
					UserInfoUI.Set_Team( UserInfo.TeamID );
				}
				else
				if( a_nPVP_BattleType == E_PVP_BattleType.eGuildBattle )
				{
					//	길드전
					UserInfoUI.Set_GuildName( UserInfo.UserID, UserInfo.szGuildName );
				}

				// A participant wins when their team ID equals the record's winning team ID.
				bool IsWin = BattleRecord_data.WinTeamID == UserInfo.TeamID? true : false;

				UserInfoUI.Set_Win_UI( IsWin );
				UserInfoUI.Set_User_Name( UserInfo.NickName );
				UserInfoUI.Set_KillCount( UserInfo.KillCount );
				UserInfoUI.Set_General_And_Nation( UserInfo.SelectGeneralKind );
				// In the editor no portrait is requested, so the face sprite stays as it is.
				if( false == TsPlatform.IsEditor )
					NrTSingleton<PortraitManager>.Instance.SetUserPortrait( UserInfo.UserID, DownloadUserPortrait, UpdateUserPortrait );
			}
		}
	}


	/*
	타 유저 포트레이트 정보 다운로드. 
	*/
	System.Collections.IEnumerator DownloadUserPortrait(WWW www,bool error)
	{
		// The row is found later by the user ID parsed back out of the download URL.
		long userID = GlobalFunc.GetUserIDFromURL( www.url );
		Texture texture = error ? null : www.texture;
		UpdateUserPortrait( userID, texture, error );
		
		// Only successful downloads are cached in the portrait manager.
		if( false == error )
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait( userID, texture );

		yield break;
	}
	void UpdateUserPortrait( long userID, Texture texture, bool error )
	{
        bool IsDefaultSpriteOnError = true;

		// Callbacks that arrive after the form is gone or hidden change nothing.
		if( null == this )
			return;

		if( false == UIObject.activeInHierarchy )
			return;

		PVP_BattlRecord_UserInfo_UI UserInfo = null;
		// The first row whose UserID matches is used; later rows with the same ID are not updated.
		for( int i = 0; list_UserInfos.Count > i; ++i )
		{
			if( null == list_UserInfos[i] )
				continue;

			if( list_UserInfos[i].UserID == userID )
			{
				UserInfo = list_UserInfos[i];
				break;
			}
		}

		if( null == UserInfo )
			return;
	
		UITexture TextureTemp = null;
		UISprite SpriteTemp = null;

		TextureTemp = UserInfo.Texture_Face;
		SpriteTemp  = UserInfo.Sprite_Face;
		
		// On error the texture is hidden and the default sprite shown; on success the texture is
		// shown and the sprite hidden.
		TextureTemp.enabled = !error;
		SpriteTemp .enabled = IsDefaultSpriteOnError==error;
		if( error ) 
			return;

		// A user ID of zero or below, or a null texture, leaves the enabled texture without a new
		// image.
		if( 0 >= userID )
			return;
	
		if( null == texture )
			return;

		TextureTemp.mainTexture = texture;
	}
}

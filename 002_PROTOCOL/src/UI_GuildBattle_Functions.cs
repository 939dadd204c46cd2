/*
 * Three grid row functions for the guild battle screens fill rows for past battle history, league
 * table pairings and per-battle results. In each one, BindControls finds widgets by child name and
 * stores them in a private holder object, and BindEvents and SetGridData then use that holder, so
 * BindControls must run first. SetGridData reads its record from obj[1], fills labels and badges,
 * and stores the keys that the detail button uses. Outside the editor it asks PortraitManager for
 * a guild portrait. It passes a download coroutine and an update callback, and these swap the
 * placeholder sprite for a UITexture created over it.
 */
using UnityEngine;
using System.Collections;

using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;

//지난 전투기록 Function
public class CGF_PVP_GuildBattleDlg_History : CustomGridFunction
{
	/// <summary>
	/// Widgets for one history row. BindControls fills the widget fields, and Set_Detail_Data fills
	/// BaseTime and MyGuildID for the detail button.
	/// </summary>
	class PVP_GuildBattle_History_Guild_UI
	{
		public UISprite		Sprite_GuildMark;		// 상대 길드 마크
		/// <summary>
		/// SetControl_GuildMark_Texture creates this on the same GameObject as Sprite_GuildMark.
		/// The portrait callback shows one of the two and hides the other.
		/// </summary>
		public UITexture	Texture_GuildMark;
		public UILabel		Label_GuildName;		// 상대 길드 이름

		public UILabel		Label_BattleTime;		// 전투시간

		public UILabel		Label_UpdateGuildLP;	// 변경된 길드포인트 점수

		public UILabel		Label_VictoryScore;		// 점수

		public UIButtonEx	Btn_Detail;				// 상세보기 버튼
	
		/// <summary>
		/// Stays 0 until SetGridData reaches Set_Detail_Data; rows rejected by the data checks keep
		/// whatever was stored last.
		/// </summary>
		public long			BaseTime;
		public long			MyGuildID;

		//승리 횟수
		public void Set_Win_Count( int WinCount )
		{
			Label_VictoryScore.text = string.Format( "{0}", WinCount );
		}

		//길드 이름 셋팅
		public void Set_Guild_Name( char[] a_cGuildName )
		{
			// A null name array shows fixed placeholder text instead of being converted.
			if( null == a_cGuildName )
			{
				Label_GuildName.text = "이름없음" ;
				return ;
			}
			
			Label_GuildName.text = TKString.NEWString(a_cGuildName) ;
		}

		public void Set_Update_GuildLP( int a_nGuildUpdateLP )
		{
			Label_UpdateGuildLP.text = string.Format( "{0}", a_nGuildUpdateLP );
		}

		public void Set_Detail_Data(long a_nMyGuildID, long a_nBattle_Time)
		{
			MyGuildID = a_nMyGuildID;
			BaseTime		= a_nBattle_Time;
		}

		/// <summary>
		/// The shown value is the current PublicMethod.time() minus the battle time, narrowed to
		/// int before formatting, with the suffix appended. For example, a current time of 1000 and
		/// a battle time of 400 pass 600 to ConvertTimeShortString.
		/// </summary>
		public void Set_Battle_Time( long a_nBattleTime )
		{
			long currTime = PublicMethod.time();
			long deltaTime = (currTime - a_nBattleTime);
		
			bool bAddKorStr	= false;
			
			Label_BattleTime.text = string.Format( "{0}전", PublicMethod.ConvertTimeShortString((int)deltaTime, bAddKorStr) );
		}
	}

	private PVP_GuildBattle_History_Guild_UI m_history_UI = null;


    protected override void		BindControls()
    {
        base.BindControls();

		// The row's GameObject is forced active before binding.
		transform.gameObject.SetActive(true);

		PVP_GuildBattle_History_Guild_UI ui= new PVP_GuildBattle_History_Guild_UI();
		BindControl(transform		, ref	ui.Sprite_GuildMark							, "Sprite_GuildPic");
		BindControl(transform		, ref	ui.Label_GuildName							, "Label_GuildName");
		BindControl(transform		, ref	ui.Label_BattleTime							, "Label_BattleTime");

		// The score labels are nested, so the lookup goes one level at a time: GuildScore, then
		// VictoryCount under it.
		Transform	trans		= NkUtil.GetChildNoRecursive(transform, "GuildScore");
		BindControl(trans		, ref	ui.Label_UpdateGuildLP						, "Label_Score");
		
		Transform	trans_child	= NkUtil.GetChildNoRecursive(trans, "VictoryCount");
		BindControl(trans_child	, ref	ui.Label_VictoryScore						, "Label_VictoryScore");

		BindControl(transform		, ref	ui.Btn_Detail								, "Btn_Detail");

		// This must come after the sprite is bound, because the texture copies the sprite's pivot,
		// depth and size.
		ui.Texture_GuildMark = SetControl_GuildMark_Texture(ui.Sprite_GuildMark);

		m_history_UI = ui;
	}

	/// <summary>
	/// Reuses a UITexture already on the sprite's GameObject or adds one, so repeated binding does
	/// not stack components. It then copies the pivot, depth and dimensions so the portrait takes
	/// the sprite's place exactly.
	/// </summary>
	private UITexture SetControl_GuildMark_Texture(UISprite sprite)
	{
		UITexture texture;
		texture = sprite.gameObject.GetComponent<UITexture>();
		if (texture == null)
		{
			texture = sprite.gameObject.AddComponent<UITexture>();
		}

		texture.pivot = sprite.pivot;
		texture.depth = sprite.depth;
		texture.SetDimensions(sprite.width, sprite.height);
		return texture;
	}

	protected override void 	BindEvents()
	{
		base.BindEvents();
		
		// m_history_UI must already be set by BindControls, or this dereferences null.
		BindEvent(m_history_UI.Btn_Detail, OnClick_Detail);
	}

	/// <summary>
	/// Opens the result dialog with the guild ID and battle time stored by the last accepted
	/// SetGridData. If GetUIForm returns null, the click does nothing.
	/// </summary>
	private void	OnClick_Detail ()
	{
		NDebug.LogError( "상세정보 요청" );
		PVP_GuildBattle_BattleResultDlg guildInfo_dlg = UIFormManager.Instance.GetUIForm<PVP_GuildBattle_BattleResultDlg>("PVP_Guildwar_Detail2", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (guildInfo_dlg != null)
		{
			guildInfo_dlg.Open(m_history_UI.MyGuildID, m_history_UI.BaseTime);
		}
	}

	public override void	SetGridData(object[] obj)
	{
		base.SetGridData( obj );

        // obj[1] must be a league table record. A record of another type throws on the cast, while
        // null passes the cast and is caught by Is_Safe_Data.
        PVP_GUILDBATTLE_LEAGUETABLE_INFO data = (PVP_GUILDBATTLE_LEAGUETABLE_INFO)obj[1];
        if( false == Is_Safe_Data(data))
			return ;

		int nMyGuildIndex		= Get_MyGuild_Index(data);
		// Get_MyGuild_Index returns -1 when neither guild matches the local guild (it was left or
		// changed); such a row is left as it is, like the rows Is_Safe_Data rejects.
		if( 0 > nMyGuildIndex )
			return ;
		// With exactly two slots, the enemy is the other one: index 0 gives 1, and index 1 gives
		// 0.
		int nEnemyGuildIndex = Get_EnemyGuild_Index(nMyGuildIndex);
		PVP_GUILDBATTLE_GUILD_INFO myGuild		= data.guildinfo[nMyGuildIndex];
		PVP_GUILDBATTLE_GUILD_INFO EnemyGuild	= data.guildinfo[nEnemyGuildIndex];

		m_history_UI.Set_Battle_Time( data.i64BaseTime );		

		// Win count and league point change come from the local guild's slot, while the name comes
		// from the opposing guild's slot.
		m_history_UI.Set_Win_Count( myGuild.i32GuildWinCount );

		m_history_UI.Set_Update_GuildLP( myGuild.i32UpdateLeaguePoint );

		m_history_UI.Set_Guild_Name( EnemyGuild.szGuildName );

		m_history_UI.Set_Detail_Data( myGuild.i64GuildID, data.i64BaseTime );

		// In the editor no portrait is requested, so the sprite placeholder stays.
		if( false == TsPlatform.IsEditor )		
		{
			// 해당 길드 포트레이트 다운로드
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(EnemyGuild.i64GuildID, DownloadGuildListPortrait, UpdateGuildListPortrait);
		}
	}

	/// <summary>
	/// Recovers the guild ID from the request URL and forwards the texture, or null on error, to
	/// the update callback. It caches the texture in PortraitManager only on success. The body ends
	/// with yield break, so all its work happens in the first step.
	/// </summary>
	IEnumerator DownloadGuildListPortrait(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		UpdateGuildListPortrait(guildID, texture, error);
		if( false == error )
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}
		yield break;
	}

	/// <summary>
	/// The `this == null` test uses Unity's overloaded equality and is true after the component is
	/// destroyed, so a late callback does not touch destroyed widgets. Inactive rows are also
	/// skipped.
	/// </summary>
	void UpdateGuildListPortrait(long guildID, Texture texture, bool error)
	{
		bool defaultVisible = true;

		if (this == null)
			return;

		if (gameObject.activeInHierarchy == false)
			return;

		NDebug.Log("---- guildID = {0}", guildID);

		UITexture userTexture = null;
		UISprite userSprite = null;
		userTexture = m_history_UI.Texture_GuildMark;
		userSprite = m_history_UI.Sprite_GuildMark;

		userTexture.enabled = !error;
		// defaultVisible is true, so the sprite is enabled exactly when error is true. On failure
		// the sprite shows, and on success the texture shows instead.
		userSprite.enabled = defaultVisible == error;

		if (error)
			return;

		// Without a positive ID or a texture, the texture stays enabled with whatever mainTexture
		// it already had.
		if (0 >= guildID) return;
		if (null == texture) return;

		userTexture.mainTexture = texture;

		NDebug.Log("---- set image");
	}

	/// <summary>
	/// Compares the local guild ID from NewGuildManager with slots 0 and 1 and returns the first
	/// match. If both slots match it returns 0, and if neither does it returns -1.
	/// </summary>
	private int Get_MyGuild_Index( PVP_GUILDBATTLE_LEAGUETABLE_INFO data )
	{
		for( int i=0; i<2; ++i )
		{
			if( NrTSingleton<NewGuildManager>.Instance.GetGuildID() == data.guildinfo[i].i64GuildID )
			{
				return i;
			}
		}
		return -1;
	}

	private int Get_EnemyGuild_Index( int a_nIndex )
	{
		return (a_nIndex == 0) ? 1 : 0;
	}

	/// <summary>
	/// Rejects a null record, a null guild array, a null slot or a guild ID of 0 or less in either
	/// slot, logging the reason. It reads indexes 0 and 1, so an array shorter than two elements
	/// throws here.
	/// </summary>
	private bool Is_Safe_Data( PVP_GUILDBATTLE_LEAGUETABLE_INFO data )
	{
		if ( null == data )
		{
			Debug.LogError( "data is null" );
			return false;
		}
		if ( null == data.guildinfo )
		{
			Debug.LogError( "data.guildinfo is null" );
			return false;
		}
						
		PVP_GUILDBATTLE_GUILD_INFO leftdata = data.guildinfo[0] ;
		if ( null == leftdata )
		{
			NDebug.LogError( "leftdata is null" );
			return false;
		}
		if ( leftdata.i64GuildID <= 0 )
		{
			NDebug.LogError( "왼쪽 길드의 데이터가 잘못 되었습니다." );
			return false;
		}

		PVP_GUILDBATTLE_GUILD_INFO rightdata = data.guildinfo[1] ;
		if ( null == rightdata )
		{
			NDebug.LogError( "rightdata is null" );
			return false;
		}
		if ( rightdata.i64GuildID <= 0 )
		{
			NDebug.LogError( "오른쪽 길드의 데이터가 잘못 되었습니다." );
			return false;
		}
		return true;
	}
}

// 리그테이블 Function
public class CGF_PVP_GuildBattleDlg_LeagueTable : CustomGridFunction
{
	/// <summary>
	/// Widgets for one side of a league pairing. Two instances exist, one bound under the Left
	/// names and one under the Right names.
	/// </summary>
	class League_Guild_UI
	{
		public UILabel		Label_GuildName;		// 길드명
		public UISprite		Sprite_GuildMark;		// 길드마크
		public UITexture	Texture_GuildMark;
		public UILabel		Label_WinCount;			// 승, 무승부, 패수
		public Transform	Trans_Win;				// 승
		public Transform	Trans_Lose;				// 패

		/// <summary>
		/// The count label is always shown. Both badges are hidden first, and then at most one is
		/// re-enabled from the byte cast to the win enum. A draw only logs, so draws and any
		/// unlisted value leave both badges hidden.
		/// </summary>
		public void Set_Win_UI( byte isWin, int WinCount )
		{
			Label_WinCount.gameObject.SetActive( true );
			Label_WinCount.text = string.Format( "{0}", WinCount);
			
			Trans_Win.gameObject.SetActive( false );
			Trans_Lose.gameObject.SetActive( false );
			switch( (GameDef.E_PVP_GUILDBATTLE_WIN)isWin)
			{
			case GameDef.E_PVP_GUILDBATTLE_WIN.E_WIN:	Trans_Win.gameObject.SetActive( true );		break;
			case GameDef.E_PVP_GUILDBATTLE_WIN.E_LOSE:	Trans_Lose.gameObject.SetActive( true );	break;
			case GameDef.E_PVP_GUILDBATTLE_WIN.E_DRAW:
				NDebug.LogError( "IsDraw" );
				break;
			}
		}

		//길드 이름 셋팅
		public void Set_Guild_Name( char[] a_cGuildName )
		{			
			Label_GuildName.text = TKString.NEWString(a_cGuildName) ;
		}

		/// <summary>
		/// Puts the side back to its placeholder: texture off, sprite on and the old texture
		/// reference cleared, so an earlier portrait does not stay visible while a new one is
		/// requested.
		/// </summary>
		public void Init_Protrait()
		{
			Texture_GuildMark.enabled = false;
			Sprite_GuildMark.enabled = true;
			Texture_GuildMark.mainTexture = null;
		}
	}

	private League_Guild_UI m_Left_UI = null;
	private League_Guild_UI m_Right_UI = null;


    protected override void		BindControls()
    {
        base.BindControls();

		// Left is bound before right; each call fills its own holder field.
		Set_Control_Left_UI();
		Set_Control_Right_UI();
    }
	
	private void Set_Control_Left_UI()
	{
		League_Guild_UI ui= new League_Guild_UI();
		
		Transform	trans		= NkUtil.GetChildNoRecursive( transform, "Sprite_GuildPic_Left" );
		BindControl(trans		, ref	ui.Label_GuildName							, "Label_GuildName_Left" );
		BindControl(trans		, ref	ui.Sprite_GuildMark							, "Sprite_GuildPic_Left" );

		// The win/lose badges and the count label sit under a separate status node, not under the
		// guild picture node.
		Transform	trans2		= NkUtil.GetChildNoRecursive( transform, "Status Left" );
		ui.Trans_Win			= NkUtil.GetChildNoRecursive( trans2 , "img_Win");
		ui.Trans_Lose			= NkUtil.GetChildNoRecursive( trans2 , "img_Lose");
		BindControl(trans2		, ref	ui.Label_WinCount							, "Label_Score");

		ui.Texture_GuildMark = SetControl_GuildMark_Texture(ui.Sprite_GuildMark);
		
		m_Left_UI = ui;
	}

	/// <summary>
	/// Mirrors Set_Control_Left_UI with the Right child names.
	/// </summary>
	private void Set_Control_Right_UI()
	{
		League_Guild_UI ui= new League_Guild_UI();
		
		Transform trans			= NkUtil.GetChildNoRecursive( transform, "Sprite_GuildPic_Right" );
		BindControl(trans		, ref	ui.Label_GuildName							, "Label_GuildName_Right" );
		BindControl(trans		, ref	ui.Sprite_GuildMark							, "Sprite_GuildPic_Right" );
		
		Transform	trans2		= NkUtil.GetChildNoRecursive( transform, "Status Right" );
		ui.Trans_Win			= NkUtil.GetChildNoRecursive( trans2 , "img_Win");
		ui.Trans_Lose			= NkUtil.GetChildNoRecursive( trans2 , "img_Lose");
		BindControl(trans2		, ref	ui.Label_WinCount							, "Label_Score");

		ui.Texture_GuildMark = SetControl_GuildMark_Texture(ui.Sprite_GuildMark);

		m_Right_UI = ui;
	}

	private UITexture SetControl_GuildMark_Texture(UISprite sprite)
	{
		UITexture texture;
		texture = sprite.gameObject.GetComponent<UITexture>();
		if (texture == null)
		{
			texture = sprite.gameObject.AddComponent<UITexture>();
		}

		texture.pivot = sprite.pivot;
		texture.depth = sprite.depth;
		texture.SetDimensions(sprite.width, sprite.height);
		return texture;
	}

	protected override void 	BindEvents()
	{
		base.BindEvents();
	}

	public override void	SetGridData(object[] obj)
	{
		base.SetGridData( obj );

        // Same cast and checks as the history row, but here slot 0 always goes to the left side
        // and slot 1 to the right, with no check against the local guild.
        PVP_GUILDBATTLE_LEAGUETABLE_INFO data = (PVP_GUILDBATTLE_LEAGUETABLE_INFO)obj[1];
        if( false == Is_Safe_Data(data))
			return ;

		PVP_GUILDBATTLE_GUILD_INFO leftdata = data.guildinfo[0];
		PVP_GUILDBATTLE_GUILD_INFO rightdata = data.guildinfo[1];

		m_Left_UI.Set_Win_UI( leftdata.isWin, leftdata.i32GuildWinCount );
		m_Left_UI.Set_Guild_Name( leftdata.szGuildName );

		m_Right_UI.Set_Win_UI( rightdata.isWin, rightdata.i32GuildWinCount );
		m_Right_UI.Set_Guild_Name( rightdata.szGuildName );

		// Outside the editor both sides are reset to placeholders and both guild IDs are removed
		// from PortraitManager before their portraits are requested.
		if( false == TsPlatform.IsEditor )
		{
			m_Left_UI.Init_Protrait();
			m_Right_UI.Init_Protrait();

			NrTSingleton<PortraitManager>.Instance.RemovePortrait(leftdata.i64GuildID);
			NrTSingleton<PortraitManager>.Instance.RemovePortrait(rightdata.i64GuildID);

			// 해당 길드 포트레이트 다운로드
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(leftdata.i64GuildID, DownloadGuildListPortrait_Left, UpdateGuildListPortrait_Left);
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(rightdata.i64GuildID, DownloadGuildListPortrait_Right, UpdateGuildListPortrait_Right);
		}
	}

	/// <summary>
	/// Same checks as the history row's Is_Safe_Data, with the same two-slot requirement.
	/// </summary>
	private bool Is_Safe_Data( PVP_GUILDBATTLE_LEAGUETABLE_INFO data )
	{
		if ( null == data )
		{
			Debug.LogError( "data is null" );
			return false;
		}
		if ( null == data.guildinfo )
		{
			Debug.LogError( "data.guildinfo is null" );
			return false;
		}
						
		PVP_GUILDBATTLE_GUILD_INFO leftdata = data.guildinfo[0] ;
		if ( null == leftdata )
		{
			NDebug.LogError( "leftdata is null" );
			return false;
		}
		if ( leftdata.i64GuildID <= 0 )
		{
			NDebug.LogError( "왼쪽 길드의 데이터가 잘못 되었습니다." );
			return false;
		}

		PVP_GUILDBATTLE_GUILD_INFO rightdata = data.guildinfo[1] ;
		if ( null == rightdata )
		{
			NDebug.LogError( "rightdata is null" );
			return false;
		}
		if ( rightdata.i64GuildID <= 0 )
		{
			NDebug.LogError( "오른쪽 길드의 데이터가 잘못 되었습니다." );
			return false;
		}
		return true;
	}

	/// <summary>
	/// The guild ID parsed from the URL is not used to choose a side, so a separate coroutine and
	/// callback per side tie each download to its widgets.
	/// </summary>
	IEnumerator DownloadGuildListPortrait_Left(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		UpdateGuildListPortrait_Left(guildID, texture, error);
		if( false == error )
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}
		yield break;
	}

	/// <summary>
	/// Same visibility rules as the history row's callback, applied to the left widgets.
	/// </summary>
	void UpdateGuildListPortrait_Left(long guildID, Texture texture, bool error)
	{
		bool defaultVisible = true;

		if (this == null)
			return;

		if (gameObject.activeInHierarchy == false)
			return;

		NDebug.Log("---- guildID = {0}", guildID);

		UITexture userTexture = null;
		UISprite userSprite = null;
		userTexture = m_Left_UI.Texture_GuildMark;
		userSprite = m_Left_UI.Sprite_GuildMark;

		userTexture.enabled = !error;
		userSprite.enabled = defaultVisible == error;

		if (error)
			return;

		if (0 >= guildID) return;
		if (null == texture) return;

		userTexture.mainTexture = texture;

		NDebug.Log("---- set image");
	}

	/// <summary>
	/// Mirror of the left coroutine, routing to the right-side callback.
	/// </summary>
	IEnumerator DownloadGuildListPortrait_Right(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		UpdateGuildListPortrait_Right(guildID, texture, error);
		if( false == error )
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}
		yield break;
	}

	/// <summary>
	/// Same visibility rules, applied to the right widgets.
	/// </summary>
	void UpdateGuildListPortrait_Right(long guildID, Texture texture, bool error)
	{
		bool defaultVisible = true;

		if (this == null)
			return;

		if (gameObject.activeInHierarchy == false)
			return;

		NDebug.Log("---- guildID = {0}", guildID);

		UITexture userTexture = null;
		UISprite userSprite = null;
		userTexture = m_Right_UI.Texture_GuildMark;
		userSprite = m_Right_UI.Sprite_GuildMark;

		userTexture.enabled = !error;
		userSprite.enabled = defaultVisible == error;

		if (error)
			return;

		if (0 >= guildID) return;
		if (null == texture) return;

		userTexture.mainTexture = texture;

		NDebug.Log("---- set image");
	}
}

// 모선전 결과 팝업의 상세보기 Function
public class CGF_PVP_GuildBattle_BattleResultDlg : CustomGridFunction
{
	/// <summary>
	/// Widgets and key for one battle result entry, showing the local guild's two users and the
	/// opposing guild's name, mark and two users.
	/// </summary>
	private class PVP_GuildBattle_BattleResult_UI
	{
		/// <summary>
		/// Set by Set_Detail_Data and sent by OnClick_Detail in the detail request packet.
		/// </summary>
		public long			PlunderID;					// 전투결과리스트 전송받은 데이터가 포함된 PlunderID 키값

		public UISprite		Sprite_Map;					// 전장지도 (맵설정테이블)

		public UISprite		Sprite_EnemyGuild;			// 상대방길드 마크
		public UITexture	Texture_EnemyGuild;
		public UILabel		Label_EnemyGuildName;		// 상대방길드 이름
		public UILabel		Label_EnemyGuildUserName1;	// 상대방길드 사용자 이름
		public UILabel		Label_EnemyGuildUserName2;
		public Transform	Trans_EnemyGuildWin;		// 상대방길드 승패표시
		public Transform	Trans_EnemyGuildLose;		

		public UILabel		Label_MyGuildUserName1;		// 아군길드 사용자 이름
		public UILabel		Label_MyGuildUserName2;
		public Transform	Trans_MyGuildWin;			// 아군길드 승패표시
		public Transform	Trans_MyGuildLose;

		public UILabel		Label_UpdateGuildLP;		// 변경된 길드포인트 점수

		public UIButtonEx	Btn_Detail;					// 상세보기 버튼


		//지도
		public void Set_MapData( int a_nGroundMapKind )
		{
			BaseTable.NrPvpMapInfo tbl = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get( a_nGroundMapKind );
			if( null == tbl ){			NDebug.LogError( "데이터가 null : {0}", a_nGroundMapKind );			return ;		}
			Sprite_Map.spriteName = tbl.image;			
		}
		
		public void Set_Update_GuildLP( int a_nGuildUpdateLP )
		{
			Label_UpdateGuildLP.text = string.Format( "{0}", a_nGuildUpdateLP );
		}

		public void Set_Detail_Data(long a_nPlunderID)
		{
			PlunderID			= a_nPlunderID;
		}

		// 길드 승패세팅
		public void Set_Guild_Win_UI( bool a_bIsWin )
		{
			Trans_MyGuildWin.gameObject.SetActive( a_bIsWin );
			Trans_EnemyGuildWin.gameObject.SetActive( !a_bIsWin);
			
			Trans_MyGuildLose.gameObject.SetActive( !a_bIsWin );
			Trans_EnemyGuildLose.gameObject.SetActive( a_bIsWin );
		}

		//상대방 길드 이름 셋팅
		public void Set_EnemyGuildName( char[] a_cGuildName )
		{			
			Label_EnemyGuildName.text = TKString.NEWString(a_cGuildName) ;
		}

		//길드 사용자 이름 셋팅
		public void Set_Guild_UserName(int index, bool isMyGuild, long UID, char[] a_cUserName)
		{
			string szName = "NPC";
			if (0 < UID)
			{
				szName = TKString.NEWString(a_cUserName);
			}

			if( isMyGuild )
			{
				if (0 == index)
				{
					Label_MyGuildUserName1.text = szName;
				}
				else
				{
					Label_MyGuildUserName2.text = szName;
				}
			}
			else
			{
				if( 0 == index )
				{
					Label_EnemyGuildUserName1.text = szName;
				}
				else
				{
					Label_EnemyGuildUserName2.text = szName;
				}
			}
		}
	}
    
    private PVP_GuildBattle_BattleResult_UI m_BattleResult_UI = null;


    protected override void		BindControls()
    {
        base.BindControls();

		PVP_GuildBattle_BattleResult_UI ui= new PVP_GuildBattle_BattleResult_UI();
		BindControl(transform		, ref	ui.Sprite_Map								, "Sprite_Map");

		Transform	trans		= NkUtil.GetChildNoRecursive( transform, "GuildScore" );
		BindControl(trans		, ref	ui.Label_UpdateGuildLP						, "Label_Score");

		BindControl(transform		, ref	ui.Label_MyGuildUserName1					, "Label_UserNameA1");
		BindControl(transform		, ref	ui.Label_MyGuildUserName2					, "Label_UserNameA2");

		BindControl(transform		, ref	ui.Label_EnemyGuildName						, "Label_GuildNameB");
		BindControl(transform		, ref	ui.Label_EnemyGuildUserName1				, "Label_UserNameB1");
		BindControl(transform		, ref	ui.Label_EnemyGuildUserName2				, "Label_UserNameB2");
		
		BindControl(transform		, ref	ui.Sprite_EnemyGuild						, "Sprite_GuildPicB");
		ui.Texture_EnemyGuild=SetControl_GuildMark_Texture(ui.Sprite_EnemyGuild);

		// Only our result icons are hidden at bind time; the enemy badges keep their prefab state
		// until Set_Guild_Win_UI sets all four.
		Transform	trans2		= NkUtil.GetChildNoRecursive( trans, "Result" );
		ui.Trans_MyGuildWin		= NkUtil.GetChildNoRecursive( trans2 , "Icon_Win");
		ui.Trans_MyGuildLose	= NkUtil.GetChildNoRecursive( trans2 , "Icon_Lose");
		ui.Trans_MyGuildWin.gameObject.SetActive( false );
		ui.Trans_MyGuildLose.gameObject.SetActive( false );

		Transform trans3			= NkUtil.GetChildNoRecursive( transform, "ResultB" );
		ui.Trans_EnemyGuildWin		= NkUtil.GetChildNoRecursive( trans3 , "Sprite_Victory");
		ui.Trans_EnemyGuildLose		= NkUtil.GetChildNoRecursive( trans3 , "Sprite_defeat");

		BindControl(transform		, ref	ui.Btn_Detail								, "Btn_Detail"			);

		m_BattleResult_UI = ui;
	}

	private UITexture SetControl_GuildMark_Texture(UISprite sprite)
	{
		UITexture texture;
		texture = sprite.gameObject.GetComponent<UITexture>();
		if (texture == null)
		{
			texture = sprite.gameObject.AddComponent<UITexture>();
		}

		texture.pivot = sprite.pivot;
		texture.depth = sprite.depth;
		texture.SetDimensions(sprite.width, sprite.height);
		return texture;
	}

	protected override void 	BindEvents()
	{
		base.BindEvents();
		
		BindEvent(m_BattleResult_UI.Btn_Detail, OnClick_Detail);
	}

	/// <summary>
	/// Only sends the detail request keyed by the stored PlunderID. Nothing on this row changes
	/// here, and before any data arrives the ID is 0.
	/// </summary>
	private void	OnClick_Detail ()
	{
		NDebug.Log( "전략대전 상세정보 요청" );

		GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_REQ sPacket = new GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_REQ();
        sPacket.i64PlunderID = m_BattleResult_UI.PlunderID;

		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_REQ, sPacket);
	}

	public override void	SetGridData(object[] obj)
	{
		base.SetGridData( obj );

		// The record comes from obj[1]. Only null is checked, not the contents of UserInfo.
		PVP_GUILDBATTLE_RESULT_BATTLE data = (PVP_GUILDBATTLE_RESULT_BATTLE)obj[1];
		if ( null == data )
		{
			NDebug.LogError( "PVP_GUILDBATTLE_RESULT_BATTLE is null" );
			return ;
		}

		// This is true only when the winner ID equals the local guild. If the local guild is in
		// neither slot, it counts as a loss and the winner's name is shown as the enemy.
		bool bIsMyWin = Is_MyGuild_Win(data.i64WinGuildID);
		m_BattleResult_UI.Set_Guild_Win_UI( bIsMyWin);

		if (bIsMyWin)
		{
			m_BattleResult_UI.Set_EnemyGuildName(data.szLoseGuildName);
		}
		else
		{
			m_BattleResult_UI.Set_EnemyGuildName(data.szWinGuildName);
		}

		m_BattleResult_UI.Set_MapData( data.i32GroundMapKind );

		// UserInfo holds two users per guild: entries 0–1 for one side and 2–3 for the other. If
		// entry 0 belongs to the local guild, 0–1 fill our labels; otherwise 2–3 do. At least four
		// entries are read.
		bool bIsMyGuildType = (data.UserInfo[0].i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID()) ? true : false;
		if( bIsMyGuildType )
		{
			m_BattleResult_UI.Set_Guild_UserName(0, true, data.UserInfo[0].i64UID, data.UserInfo[0].NickName);
			m_BattleResult_UI.Set_Guild_UserName(1, true, data.UserInfo[1].i64UID, data.UserInfo[1].NickName);
			m_BattleResult_UI.Set_Guild_UserName(0, false, data.UserInfo[2].i64UID, data.UserInfo[2].NickName);
			m_BattleResult_UI.Set_Guild_UserName(1, false, data.UserInfo[3].i64UID, data.UserInfo[3].NickName);
		}
		else
		{
			m_BattleResult_UI.Set_Guild_UserName(0, false, data.UserInfo[0].i64UID, data.UserInfo[0].NickName);
			m_BattleResult_UI.Set_Guild_UserName(1, false, data.UserInfo[1].i64UID, data.UserInfo[1].NickName);
			m_BattleResult_UI.Set_Guild_UserName(0, true, data.UserInfo[2].i64UID, data.UserInfo[2].NickName);
			m_BattleResult_UI.Set_Guild_UserName(1, true, data.UserInfo[3].i64UID, data.UserInfo[3].NickName);
		}


		// -1 means the local guild is neither winner nor loser. It is logged but still written to
		// the label.
		int UpdateLP = Get_UpdateGuildLP_Data(data);
		if (UpdateLP == -1)
			NDebug.LogError("UpdateGuildLP Error");

		m_BattleResult_UI.Set_Update_GuildLP(UpdateLP);
		m_BattleResult_UI.Set_Detail_Data( data.i64PlunderID );

		// The portrait requested is the opposing guild's: the loser's when we won, otherwise the
		// winner's.
		if (false == TsPlatform.IsEditor)
		{
			long GetGuildID = 0;
			if(bIsMyWin)
			{
				GetGuildID = data.i64LoseGuildID;
			}
			else
			{
				GetGuildID = data.i64WinGuildID;
			}

			// 해당 길드 포트레이트 다운로드
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait( GetGuildID, DownloadGuildListPortrait_Enemy, UpdateGuildListPortrait_Enemy);
		}
	}

	private bool Is_MyGuild_Win(long a_nWinGuildID)
	{
		if (a_nWinGuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			return true;
		else
			return false;
	}

	/// <summary>
	/// Picks the league point change for the local guild. For example, with local ID 7, a winner ID
	/// of 7 returns the winner's change and a loser ID of 7 returns the loser's change; otherwise
	/// it returns -1.
	/// </summary>
	private int Get_UpdateGuildLP_Data(PVP_GUILDBATTLE_RESULT_BATTLE data)
	{
		if (data.i64WinGuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			return data.i32WinGuild_UpdateLP;
		else if (data.i64LoseGuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			return data.i32LoseGuild_UpdateLP;
		
		return -1;
	}

	/// <summary>
	/// Same pattern as the other download coroutines, routed to the enemy mark.
	/// </summary>
	IEnumerator DownloadGuildListPortrait_Enemy(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;
		UpdateGuildListPortrait_Enemy(guildID, texture, error);
		if( false == error )
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}
		yield break;
	}

	/// <summary>
	/// Same visibility rules as the other callbacks, applied to the enemy guild's sprite and
	/// texture.
	/// </summary>
	void UpdateGuildListPortrait_Enemy(long guildID, Texture texture, bool error)
	{
		bool defaultVisible = true;

		if (this == null)
			return;

		if (gameObject.activeInHierarchy == false)
			return;

		NDebug.Log("---- guildID = {0}", guildID);

		UITexture userTexture = null;
		UISprite userSprite = null;
		userTexture = m_BattleResult_UI.Texture_EnemyGuild;
		userSprite = m_BattleResult_UI.Sprite_EnemyGuild;

		userTexture.enabled = !error;
		userSprite.enabled = defaultVisible == error;

		if (error)
			return;

		if (0 >= guildID) return;
		if (null == texture) return;

		userTexture.mainTexture = texture;

		NDebug.Log("---- set image");
	}
}

/*
 * Fills one row of a guild member list from a NewGuildMember in obj[1]. BindControls caches two
 * parallel control sets: OtherInfo for other members and MyInfo for the local user. SetGridData
 * shows only the set that matches whether the member's person ID equals the local UID. Ranking
 * icons, news counts, the item balloon and the connection text come from singleton managers.
 * Portraits load asynchronously through PortraitManager, and its callbacks compare the returned
 * user ID with the userID field, so a reused row ignores portraits for a member it no longer
 * shows.
 */
using UnityEngine;
using System.Collections;

public class CGF_GuildDlg_MemberList :  CustomGridFunction 
{
	private Transform	trans_other = null;
	private UILabel		lb_other_name = null;
	private Transform	trans_other_ballon = null;
	private Transform	trans_other_balloon_Item = null;
	private UIButtonEx	m_Btn_Item;
	private UILabel		lb_other_contrbution = null;
	private UILabel		lb_other_contrbution2 = null;
	private UISprite	spr_other_boss = null;
	private UILabel		lb_other_position = null;
	private Transform	trans_other_news = null;
	private Transform	trans_other_news_available = null;
	private UILabel		lb_other_news_available = null;
	private UIButtonEx	btn_other_news = null;
	private UISprite	sprite_other_user_mark = null;
	private UITexture	texture_other_user_mark = null;
	private UILabel		lb_other_time = null;
	private UISprite	spr_other_sieze_icon;
	private UISprite	spr_other_pvp_icon;

	private Transform	trans_mine = null;
	private UILabel		lb_mine_name = null;
	private Transform	trans_mine_ballon = null;
	private UILabel		lb_mine_contrbution = null;
	private UILabel		lb_mine_contrbution2 = null;
	private UISprite	spr_mine_boss = null;
	private UILabel		lb_mine_position = null;
	private Transform	trans_mine_news = null;
	private Transform	trans_mine_news_available = null;
	private UILabel		lb_mine_news_available = null;
	private UIButtonEx	btn_mine_news = null;
	private UISprite	sprite_mine_user_mark = null;
	private UITexture	texture_mine_user_mark = null;
	private UILabel		lb_mine_time = null;
	private UISprite	spr_mine_sieze_icon;
	private UISprite	spr_mine_pvp_icon;

	/// <summary>
	/// Person ID of the member this row last displayed. UpdateMemberListPortrait checks it before
	/// drawing.
	/// </summary>
	private long		userID;

	protected override void BindControls()
	{
		base.BindControls();

		// The children are found by exact name and only one level deep, so the prefab hierarchy
		// must match these names.
		trans_other = NkUtil.GetChildNoRecursive( transform , "OtherInfo" );

		Transform	trans_tmp;

		// 쟁탈전 랭킹
		trans_tmp = NkUtil.GetChildNoRecursive( trans_other , "ScoreInfo" );
		BindControl<UISprite>( trans_tmp, ref spr_other_sieze_icon , "Sprite_Icon_Score" ,0);
		// PVP 랭킹
		trans_tmp = NkUtil.GetChildNoRecursive( trans_other , "ScoreInfo2" );
		BindControl<UISprite>( trans_tmp, ref spr_other_pvp_icon , "Sprite_Icon_Score2" ,0);

		trans_tmp = NkUtil.GetChildNoRecursive( trans_other , "Info" );
		BindControl<UILabel>( trans_tmp, ref lb_other_name , "Label_Name" ,0);
		BindControl<UISprite>( trans_tmp, ref spr_other_boss , "Sprite_Boss" ,0);
		BindControl<UILabel>( trans_tmp, ref lb_other_position , "Label_Postion" ,0);
		BindControl<UILabel>( trans_tmp, ref lb_other_time , "Label_Time" ,0);
		BindControl<UISprite>( trans_tmp, ref sprite_other_user_mark , "Sprite_Face" ,0);
		// A UITexture is placed on the face sprite's GameObject, copying its pivot, depth and
		// size, so a downloaded portrait can be drawn in the sprite's place. An existing UITexture
		// is reused rather than a second one being added.
		if ( null != sprite_other_user_mark ){
			texture_other_user_mark = sprite_other_user_mark.gameObject.GetComponent<UITexture>();
			if ( null == texture_other_user_mark){
				texture_other_user_mark = sprite_other_user_mark.gameObject.AddComponent<UITexture>();
			}
			texture_other_user_mark.pivot = sprite_other_user_mark.pivot;
			texture_other_user_mark.depth = sprite_other_user_mark.depth;
			texture_other_user_mark.SetDimensions(sprite_other_user_mark.width , sprite_other_user_mark.height );
		}
		trans_tmp = NkUtil.GetChildNoRecursive( trans_other , "Balloon" );
		trans_other_ballon = trans_tmp;
		// The item balloon exists only in OtherInfo; MyInfo binds no equivalent.
		trans_tmp = NkUtil.GetChildNoRecursive( trans_other , "Balloon_Item" );
		trans_other_balloon_Item = trans_tmp;

		trans_tmp = NkUtil.GetChildNoRecursive( trans_other , "ContrbutionInfo" );
		BindControl<UILabel>( trans_tmp, ref lb_other_contrbution , "Label_Contrbution" ,0);
		trans_tmp = NkUtil.GetChildNoRecursive( trans_other , "ContrbutionInfo2" );
		BindControl<UILabel>( trans_tmp, ref lb_other_contrbution2 , "Label_Contrbution2" ,0);

		trans_other_news = NkUtil.GetChildNoRecursive( trans_other , "News" );
		BindControl<UIButtonEx>( trans_other_news , ref btn_other_news , "Btn_News" ,0);
		trans_other_news_available = NkUtil.GetChildNoRecursive( trans_other_news , "Available" );
		BindControl<UILabel>( trans_other_news_available , ref lb_other_news_available , "Label_Complete" ,0);



		// The same structure is bound again under MyInfo, without the item balloon.
		trans_mine = NkUtil.GetChildNoRecursive( transform , "MyInfo" );

		// 쟁탈전 랭킹
		trans_tmp = NkUtil.GetChildNoRecursive( trans_mine , "ScoreInfo" );
		BindControl<UISprite>( trans_tmp, ref spr_mine_sieze_icon , "Sprite_Icon_Score" ,0);
		// PVP 랭킹
		trans_tmp = NkUtil.GetChildNoRecursive( trans_mine , "ScoreInfo2" );
		BindControl<UISprite>( trans_tmp, ref spr_mine_pvp_icon , "Sprite_Icon_Score2" ,0);
			
		trans_tmp = NkUtil.GetChildNoRecursive( trans_mine , "Info" );
		BindControl<UILabel>( trans_tmp, ref lb_mine_name , "Label_Name" ,0);
		BindControl<UISprite>( trans_tmp, ref spr_mine_boss , "Sprite_Boss" ,0);
		BindControl<UILabel>( trans_tmp, ref lb_mine_position , "Label_Postion" ,0);
		BindControl<UILabel>( trans_tmp, ref lb_mine_time , "Label_Time" ,0);
		BindControl<UISprite>( trans_tmp, ref sprite_mine_user_mark , "Sprite_Face" ,0);
		if ( null != sprite_mine_user_mark ){
			texture_mine_user_mark = sprite_mine_user_mark.gameObject.GetComponent<UITexture>();
			if ( null == texture_mine_user_mark){
				texture_mine_user_mark = sprite_mine_user_mark.gameObject.AddComponent<UITexture>();
			}
			texture_mine_user_mark.pivot = sprite_mine_user_mark.pivot;
			texture_mine_user_mark.depth = sprite_mine_user_mark.depth;
			texture_mine_user_mark.SetDimensions(sprite_mine_user_mark.width , sprite_mine_user_mark.height );
		}
		trans_tmp = NkUtil.GetChildNoRecursive( trans_mine , "Balloon" );
		trans_mine_ballon = trans_tmp;

		trans_tmp = NkUtil.GetChildNoRecursive( trans_mine , "ContrbutionInfo" );
		BindControl<UILabel>( trans_tmp, ref lb_mine_contrbution , "Label_Contrbution" ,0);
		trans_tmp = NkUtil.GetChildNoRecursive( trans_mine , "ContrbutionInfo2" );
		BindControl<UILabel>( trans_tmp, ref lb_mine_contrbution2 , "Label_Contrbution2" ,0);

		trans_mine_news = NkUtil.GetChildNoRecursive( trans_mine , "News" );
		BindControl<UIButtonEx>( trans_mine_news , ref btn_mine_news , "Btn_News" ,0);
		trans_mine_news_available = NkUtil.GetChildNoRecursive( trans_mine_news , "Available" );
		BindControl<UILabel>( trans_mine_news_available , ref lb_mine_news_available , "Label_Complete" ,0);

	}
	
	/// <summary>
	/// Both news buttons share OnClick_News, which finds the member through the button data set in
	/// SetGridData.
	/// </summary>
	protected override void BindEvents()
	{
		base.BindEvents();
		BindEvent( btn_mine_news, OnClick_News );
		BindEvent( btn_other_news, OnClick_News );
	}

	

	public override void SetGridData( object[] obj )
	{
		// The time is taken before any other work and later passed to isNewMember for the local
		// user's balloon.
		long iOld = PublicMethod.time();

		base.SetGridData( obj );
		NewGuildMember kData = (NewGuildMember)obj[1];
		userID = kData.GetPersonID();

		// Rows for other members fill the OtherInfo set; the local user's row fills MyInfo.
		if( kData.GetPersonID() != NrTSingleton<CUser>.Instance.UID )
		{
			trans_mine.gameObject.SetActive(false);
			trans_other.gameObject.SetActive(true);

			PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO kInfo = NrTSingleton<GuildDlgHelper>.Instance.GetMemberDetailInfo( kData.GetPersonID() );
			BaseTable.NrPvPMMR kPVPInfo = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get( kInfo.pvpGrade );


			lb_other_name.text = kData.GetCharName();
			// N0 formats with group separators and no decimals; for example, 12345 becomes 12,345
			// under an English culture.
			lb_other_contrbution.text	= string.Format("{0:N0}",kData.GetContribute());
			lb_other_contrbution2.text = string.Format("{0:N0}",kData.GetContributeLP());

			spr_other_sieze_icon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(kInfo.siezeGrade);
			spr_other_pvp_icon.spriteName = kPVPInfo.spritename;

			int iNewsNum = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(kData.GetPersonID());
			// The badge appears only when the count is above zero, but the label text is written
			// in every case.
			trans_other_news_available.gameObject.SetActive( iNewsNum > 0 );
			lb_other_news_available.text = iNewsNum.ToString();

			// For other members, the position label is hidden only for MEMBER_NEW. The local
			// user's row instead shows it for ranks at or above MEMBER_MEMBER.
			lb_other_position.gameObject.SetActive(( kData.GetRank() != GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW) );
			lb_other_position.text = kData.GetRankText();

			trans_other_ballon.gameObject.SetActive(false);

			bool bboss = kData.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER;
			spr_other_boss.gameObject.SetActive (bboss);

			// For other members, the balloon marks rank MEMBER_NEW, and this second SetActive
			// overrides the false set just above.
			bool bhaba = kData.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW ;
			trans_other_ballon.gameObject.SetActive(bhaba);

			// The bool that GuildItemManager returns for this member decides whether the item
			// balloon shows.
			trans_other_balloon_Item.gameObject.SetActive(GuildItemManager.Instance.Get(kData.GetPersonID()));
			// The item button is bound, given its handler and given the person ID as a boxed long
			// on each call for another member. OnClickItem unboxes that long.
			BindControl<UIButtonEx>(trans_other_balloon_Item , ref m_Btn_Item , "Btn_Item" , 0 );
			BindEvent( m_Btn_Item, OnClickItem );
			m_Btn_Item.data = kData.GetPersonID();
			
			// The whole NewGuildMember is stored, and OnClick_News casts it back to read the ID
			// and name.
			btn_other_news.data = kData;

			// A positive channel ID counts as connected. GetConnectedString also receives the last
			// login date.
			bool bConnected = ( kData.GetChannelID() > 0 ) ? true : false;

			lb_other_time.text = NrTSingleton<GuildDlgHelper>.Instance.GetConnectedString( bConnected, kData.GetLoginDate() ) ;

			// 마크 이미지 갱신(한명)
			if ( !TsPlatform.IsEditor ){
				// Skipped in the editor, which leaves the face sprite as it is. Otherwise
				// PortraitManager receives both the download coroutine and the direct update
				// callback.
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait( kData.GetPersonID() , DownloadMemberListPortrait , UpdateMemberListPortrait );
			}
		}
		else
		{
			trans_mine.gameObject.SetActive(true);
			trans_other.gameObject.SetActive(false);

			PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO kInfo = NrTSingleton<GuildDlgHelper>.Instance.GetMemberDetailInfo( kData.GetPersonID() );
			BaseTable.NrPvPMMR kPVPInfo = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get( kInfo.pvpGrade );


			lb_mine_name.text = kData.GetCharName();
			lb_mine_contrbution.text	= string.Format("{0:N0}",kData.GetContribute());
			lb_mine_contrbution2.text = string.Format("{0:N0}",kData.GetContributeLP());

			spr_mine_sieze_icon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(kInfo.siezeGrade);
			spr_mine_pvp_icon.spriteName = kPVPInfo.spritename;

			int iNewsNum = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(kData.GetPersonID());
			trans_mine_news_available.gameObject.SetActive( iNewsNum > 0 );
			lb_mine_news_available.text = iNewsNum.ToString();

			lb_mine_position.gameObject.SetActive( ( kData.GetRank() >= GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MEMBER ) );
			lb_mine_position.text = kData.GetRankText();

			trans_mine_ballon.gameObject.SetActive(false);

			bool bboss = kData.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER;

			spr_mine_boss.gameObject.SetActive (bboss);

			// The local user's balloon uses NewGuildManager.isNewMember with the time captured at
			// entry, rather than the rank test used for other members.
			bool bhaba = NrTSingleton<NewGuildManager>.Instance.isNewMember(iOld, kData);
			trans_mine_ballon.gameObject.SetActive(bhaba);

			btn_mine_news.data = kData;
			bool bConnected = ( kData.GetChannelID() > 0 ) ? true : false;

			lb_mine_time.text = NrTSingleton<GuildDlgHelper>.Instance.GetConnectedString( bConnected, kData.GetLoginDate() ) ;

			// 마크 이미지 갱신(한명)
			if ( !TsPlatform.IsEditor ){
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait( kData.GetPersonID() , DownloadMemberListPortrait , UpdateMemberListPortrait );
			}
		}
	}

	void OnClick_News()
	{
		// The member is read from the clicked button's data, so one handler serves both news
		// buttons. If the form comes back null, nothing is set.
		NewGuildMember kData = (NewGuildMember)UIButtonEx.current.data;
		GuildMemberNewsDlg kDlg  = UIFormManager.Instance.OpenUIForm<GuildMemberNewsDlg>("Guild_MemberNews2");
		if( kDlg != null )
		{
			kDlg.setUser( kData.GetPersonID() , kData.GetCharName() );
		}
	}
	void OnClickItem()
	{
		// Sends a territory visit request for the person ID stored on the item button.
		long iId       = (long)UIButtonEx.current.data;
		PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ msg = new PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ();
		msg.visitUserID = iId;
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_TERRITORY_VISIT_REQ, msg );
	}



	/// <summary>
	/// Download callback: the user ID is parsed back from the request URL, the row is updated, and
	/// only successful textures are cached in PortraitManager. The coroutine ends without yielding.
	/// </summary>
	IEnumerator DownloadMemberListPortrait( WWW www , bool error )
	{
		long userID = GlobalFunc.GetUserIDFromURL( www.url );
		Texture texture = error ? null : www.texture;

		UpdateMemberListPortrait( userID , texture , error );

		if ( !error ){
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait( userID , texture );
		}	

		yield break;
	}

	void UpdateMemberListPortrait( long userID , Texture texture , bool error ){
		// Never reassigned, so it stays true.
		bool bSkip = true;

		// Unity's overloaded == makes this true for a destroyed component, so a callback that
		// arrives after the row is gone exits here.
		if ( null == this ){
			return;
		}
		// An inactive row exits without toggling the sprite or the texture.
		if ( !transform.gameObject.activeInHierarchy ){
			return;
		}
		// Results for a member other than the one this row currently shows are ignored.
		if ( userID != this.userID ){
			return;
		}

		UITexture uiTexture = null;
		UISprite uiSprite = null;

		// The local user's row uses the MyInfo pair; any other member uses the OtherInfo pair.
		if ( userID == NrTSingleton<CUser>.Instance.UID ){
			uiTexture = texture_mine_user_mark;
			uiSprite = sprite_mine_user_mark;

		} else {
			uiTexture = texture_other_user_mark;
			uiSprite = sprite_other_user_mark;
		}


		// 쓰던 스프라이트 교체해 준다
		uiTexture.enabled = ( !error );
		// Because bSkip is true, this equals error. On success the texture shows and the sprite
		// hides; on failure the sprite shows and the texture hides.
		uiSprite.enabled = ( bSkip == error );

			
		// 스킵 또는 에러시 종료
		if ( error ){
			return;
		}
		// On success with a non-positive user ID or a null texture, the texture stays enabled, but
		// its mainTexture is left as it was.
		if ( 0 >= userID ){
			return;
		}

		if ( null == texture ){
			return;
		}

		uiTexture.mainTexture = texture;

	}


}

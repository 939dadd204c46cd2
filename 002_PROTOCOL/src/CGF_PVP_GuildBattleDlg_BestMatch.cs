/*
 * Fills one row of the guild battle best-match list and requests that battle's details when the
 * row's button is pressed. BindControls binds the labels, the guild mark sprites and the button
 * into a PVP_GuildBattle_BestMatch_UI holder, and pairs each guild mark sprite with a UITexture on
 * the same object. SetGridData writes the index, both guild names and four user names, and stores
 * the plunder ID that OnClick_Detail sends. Outside the editor it also asks PortraitManager for
 * both guild portraits. Each portrait arrives through a callback for its own side, which switches
 * that side's mark between the sprite and the texture.
 */
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;
using BaseTable;
using static GameDef;
using PROTOCOL;
using PROTOCOL.COMMON;
using System.Collections;
using RPU;

public class CGF_PVP_GuildBattleDlg_BestMatch : CustomGridFunction
{
	#region ENUM
	#endregion

	#region VARIABLE
	private PVP_GuildBattle_BestMatch_UI			        m_BestMatch_UI;
	#endregion

	#region PROPERTY
	#endregion

	#region FUNCTION
	public CGF_PVP_GuildBattleDlg_BestMatch() : base() { }

	protected override void BindControls()
	{
		base.BindControls();

		// The row is activated while binding, so it starts visible.
		gameObject.SetActive(true);

		PVP_GuildBattle_BestMatch_UI Best_UI = new PVP_GuildBattle_BestMatch_UI();

		Transform trans_Index	            = NkUtil.GetChildNoRecursive(transform, "Rank");
		BindControl(transform, ref Best_UI.Label_Index, "Label");

		BindControl(transform, ref Best_UI.Sprite_WinGuildMark, "Sprite_GuildPicA");

		BindControl(transform, ref	Best_UI.Sprite_LoseGuildMark, "Sprite_GuildPicB");
		
		Best_UI.Texture_WinGuildMark		=	SetControl_GuildMark_Texture(Best_UI.Sprite_WinGuildMark);
		Best_UI.Texture_LoseGuildMark		=	SetControl_GuildMark_Texture(Best_UI.Sprite_LoseGuildMark);

		BindControl(transform, ref	Best_UI.Label_WinGuildName , "Label_GuildNameA");
		BindControl(transform, ref	Best_UI.Label_WinUserName1 , "Label_UserNameA1");
		BindControl(transform, ref	Best_UI.Label_WinUserName2 , "Label_UserNameA2");

		BindControl(transform, ref	Best_UI.Label_LoseGuildName , "Label_GuildNameB");
		BindControl(transform, ref	Best_UI.Label_LoseUserName1, "Label_UserNameB1");
		BindControl(transform, ref	Best_UI.Label_LoseUserName2, "Label_UserNameB2");
		BindControl(transform, ref	Best_UI.Btn_Detail, "Btn_Detail");

		m_BestMatch_UI = Best_UI;
	}



	/// <summary>
	/// Reuses or adds a UITexture on the sprite's own GameObject and copies the sprite's pivot,
	/// depth and size. A downloaded portrait therefore covers exactly the sprite's area.
	/// </summary>
	UITexture	SetControl_GuildMark_Texture(UISprite	sprite)
	{
		UITexture	texture = sprite.gameObject.GetComponent<UITexture>();
		if (texture == null)
		{
			texture = sprite.gameObject.AddComponent<UITexture>();
		}

		texture.pivot		=	sprite.pivot;
		texture.depth		=	sprite.depth;
		texture.SetDimensions(sprite.width, sprite.height);
		return	texture;
	}

	protected override void BindEvents()
	{
		base.BindEvents();

		BindEvent(m_BestMatch_UI.Btn_Detail, OnClick_Detail);
	}

	/// <summary>
	/// Sends a detail request keyed by the plunder ID stored by the last SetGridData call; before
	/// any data is set that ID is 0.
	/// </summary>
	void OnClick_Detail()
	{
		NDebug.LogError("상세정보 요청");
		PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_REQ req = new PROTOCOL.GAME.GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_REQ();

		req.i64PlunderID = m_BestMatch_UI.PlunderID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GUILDBATTLE_RESULT_BATTLE_DETAIL_GET_REQ, req);

	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		var data = ((PVP_GUILDBATTLE_BESTMATCH_INFO)obj[1]);

		// A null entry leaves the row unchanged.
		if (null == data)
			return;

		m_BestMatch_UI.Set_Index(data.i32Index);
		m_BestMatch_UI.Set_Plunder_Data(data.i64PlunderID);
		m_BestMatch_UI.Set_WinGuild_Name(data.szWinGuildName);
		m_BestMatch_UI.Set_LoseGuild_Name(data.szLoseGuildName);

		// UserInfo needs at least four entries: entries 0 and 1 are one guild's pair and entries 2
		// and 3 the other's. If entry 0 belongs to the winning guild, 0 and 1 fill the winning
		// labels; otherwise they fill the losing labels and 2 and 3 fill the winning ones.
		bool bWinTeam = data.UserInfo[0].i64GuildID == data.i64WinGuildID ? true : false;
		if (bWinTeam)
		{
			m_BestMatch_UI.Set_Guild_UserName(0, true, data.UserInfo[0].i64UserID, data.UserInfo[0].NickName);
			m_BestMatch_UI.Set_Guild_UserName(1, true, data.UserInfo[1].i64UserID, data.UserInfo[1].NickName);

			m_BestMatch_UI.Set_Guild_UserName(0, false, data.UserInfo[2].i64UserID, data.UserInfo[2].NickName);
			m_BestMatch_UI.Set_Guild_UserName(1, false, data.UserInfo[3].i64UserID, data.UserInfo[3].NickName);
		}
		else
		{
			m_BestMatch_UI.Set_Guild_UserName(0, false, data.UserInfo[0].i64UserID, data.UserInfo[0].NickName);
			m_BestMatch_UI.Set_Guild_UserName(1, false, data.UserInfo[1].i64UserID, data.UserInfo[1].NickName);

			m_BestMatch_UI.Set_Guild_UserName(0, true, data.UserInfo[2].i64UserID, data.UserInfo[2].NickName);
			m_BestMatch_UI.Set_Guild_UserName(1, true, data.UserInfo[3].i64UserID, data.UserInfo[3].NickName);
		}

		// Portraits are fetched only outside the editor. Each side has its own pair of callbacks,
		// so each result lands on the matching guild mark.
		if (!TsPlatform.IsEditor)
		{
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(data.i64WinGuildID,		DownloadGuildListPortrait_Win	, UpdateGuildListPortrait_Win);
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(data.i64LoseGuildID,	DownloadGuildListPortrait_Lose	, UpdateGuildListPortrait_Lose);
		}
	}

	/// <summary>
	/// Returns the highest i32ContributeLP, starting from 0, so an empty array or all-negative
	/// values give 0. Example: 3, 7, 5 gives 7.
	/// </summary>
	int Get_BestLeaguePoint(PROTOCOL.COMMON.PVP_GUILDBATTLE_BESTMATCH_USER_INFO[] UserInfo)
	{
		int nTargetLeaguePoint = 0;
		for (int i = 0; i < UserInfo.Length; ++i)
		{
			if (nTargetLeaguePoint < UserInfo[i].i32ContributeLP)
				nTargetLeaguePoint = UserInfo[i].i32ContributeLP;
		}
		return nTargetLeaguePoint;
	}
	/// <summary>
	/// Returns the index of the first entry whose i32ContributeLP equals a_nBestPoint, so a tie
	/// gives the earliest entry; with no match it returns 0. Example: 7 in 3, 7, 5 gives 1.
	/// </summary>
	int Get_BestUserIndex(int a_nBestPoint, PROTOCOL.COMMON.PVP_GUILDBATTLE_BESTMATCH_USER_INFO[] UserInfo)
	{
		for (int i = 0; i < UserInfo.Length; ++i)
		{
			if (a_nBestPoint != UserInfo[i].i32ContributeLP)
				continue;

			return i;
		}

		return 0;
	}

	/// <summary>
	/// Takes the guild ID from the request URL and uses a null texture on error, then updates the
	/// row. Only a texture that loaded without error is cached in PortraitManager. The coroutine
	/// ends without yielding.
	/// </summary>
	IEnumerator DownloadGuildListPortrait_Win(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		UpdateGuildListPortrait_Win(guildID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}

		yield break;
	}
	void UpdateGuildListPortrait_Win(long guildID, Texture texture, bool error)
	{
		bool bWinTeam = true;

		// Unity's overloaded equality makes this true once the component has been destroyed, and
		// the callback may arrive after the row is gone. Rows that are inactive in the hierarchy
		// are skipped as well.
		if (null == this)
		{
			return;
		}
		if (false == gameObject.activeInHierarchy)
		{
			return;
		}


		NDebug.Log("---- guildID = {0}", guildID);
		UITexture pPortraitTexture = null;
		UISprite pPortraitSprite = null;


		pPortraitTexture = m_BestMatch_UI.Texture_WinGuildMark;
		pPortraitSprite = m_BestMatch_UI.Sprite_WinGuildMark;

		// bWinTeam is always true, so the sprite shows only on error and the texture only without
		// one. With a guild ID of 0 or less, or a null texture, the texture stays enabled but
		// keeps its previous image.
		pPortraitTexture.enabled = !error;
		pPortraitSprite.enabled = bWinTeam == error;

		if (error)
		{
			return;
		}

		if (0 >= guildID)
		{
			return;
		}
		if (null == texture)
		{
			return;
		}

		pPortraitTexture.mainTexture = texture;
		NDebug.Log("---- set image");
	}


	/// <summary>
	/// Works the same way as the winning-side callback, but for the losing guild's mark.
	/// </summary>
	IEnumerator DownloadGuildListPortrait_Lose(WWW www, bool error)
	{
		long guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture texture = error ? null : www.texture;

		UpdateGuildListPortrait_Lose(guildID, texture, error);

		if (!error)
		{
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}
		yield break;
	}
	void UpdateGuildListPortrait_Lose(long guildID, Texture texture, bool error)
	{
		bool bWinTeam = true;


		if (null == this)
		{
			return;
		}
		if (false == gameObject.activeInHierarchy)
		{
			return;
		}


		NDebug.Log("---- guildID = {0}", guildID);
		UITexture pPortraitTexture = null;
		UISprite pPortraitSprite = null;


		pPortraitTexture = m_BestMatch_UI.Texture_LoseGuildMark;
		pPortraitSprite = m_BestMatch_UI.Sprite_LoseGuildMark;

		pPortraitTexture.enabled = !error;
		// As on the winning side, the sprite appears only on error.
		pPortraitSprite.enabled = bWinTeam == error;

		if (error)
		{
			return;
		}

		if (0 >= guildID)
		{
			return;
		}
		if (null == texture)
		{
			return;
		}

		pPortraitTexture.mainTexture = texture;
		NDebug.Log("---- set image");
	}


	#endregion


	private class PVP_GuildBattle_BestMatch_UI
	{
		public long PlunderID;
		public UIButtonEx								        Btn_Detail;		       
		public UILabel										    Label_Index;			
		public UISprite										    Sprite_WinGuildMark;	
		public UITexture									    Texture_WinGuildMark;	
		public UILabel										    Label_WinGuildName;	
		public UILabel										    Label_WinUserName1;
		public UILabel										    Label_WinUserName2;

		public UISprite										    Sprite_LoseGuildMark;	
		public UITexture									    Texture_LoseGuildMark;	
		public UILabel										    Label_LoseGuildName;	
		public UILabel										    Label_LoseUserName1;
		public UILabel										    Label_LoseUserName2;

		public void Set_WinGuild_Name(char[] a_cGuildName)
		{
			Label_WinGuildName.text = TKString.NEWString(a_cGuildName);
		}
		public void Set_LoseGuild_Name(char[] a_cGuildName)
		{
			Label_LoseGuildName.text = TKString.NEWString(a_cGuildName);
		}

		public void Set_Guild_UserName(int index, bool isWin, long UID, char[] a_cUserName)
		{
			// A UID of 0 or less shows "NPC" instead of the nickname. Index 0 fills a side's first
			// name label, and any other index fills its second.
			string strName = "NPC";
			if (UID > 0)
			{
				strName = TKString.NEWString(a_cUserName);
			}


			if (isWin)
			{
				if (index == 0)
				{
					Label_WinUserName1.text = strName;
				}
				else
				{
					Label_WinUserName2.text = strName;
				}
			}
			else
			{
				if (index == 0)
				{
					Label_LoseUserName1.text = strName;
				}
				else
				{
					Label_LoseUserName2.text = strName;
				}
			}
		}
		public void Set_Index(int index)
		{
			Label_Index.text = string.Format("{0}", index); 
		}

		public void Set_Plunder_Data(long a_nPlunderID)
		{
			PlunderID = a_nPlunderID;
		}

	}



}

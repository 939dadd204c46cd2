/*
 * Fills one row of a guild member management grid from a NewGuildMember and decides, from the
 * viewer's own rank, whether the row offers the discharge and appoint-position buttons.
 * BindControls must run before SetGridData, which writes to the bound labels and sprites and the
 * face texture. Each button carries the row's member in its data field, and the click handlers
 * read it back through UIButtonEx.current. Portraits arrive asynchronously from PortraitManager
 * into UpdateMemberManagerListPortrait, which uses the stored userID to drop results meant for a
 * member the row no longer shows. Discharge goes through a confirmation box whose callback sends
 * the discharge request packet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using PROTOCOL;

using GAME;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

using ValtaNix;

public class CGF_GuildDlg_MemberManagerList : CustomGridFunction
{
    protected override void BindControls()
    {
        base.BindControls();

        Transform trans_Info = NkUtil.GetChildNoRecursive(transform, "MemberInfo");

        Transform trans = null;

        trans = NkUtil.GetChildNoRecursive(trans_Info, "Info");
        BindControl<UILabel>(trans, ref lb_name, "Label_Name");
        BindControl<UISprite>(trans, ref spr_boss, "Sprite_Boss");
        BindControl<UISprite>(trans, ref spr_medal, "Sprite_Medal");
        BindControl<UILabel>(trans, ref lb_position, "Label_Postion");
        BindControl<UILabel>(trans, ref lb_lastlogin, "Label_Date");
        BindControl<UIButtonEx>(trans_Info, ref btn_out, "Btn_Out");
        BindControl<UIButtonEx>(transform, ref btn_setpostion, "Btn_SetPositon");

        // A UITexture is reused or added on the face sprite's own GameObject and given the
        // sprite's pivot, depth and size, so a downloaded portrait covers exactly the spot of the
        // default sprite and the two can be toggled against each other.
        BindControl<UISprite>(trans, ref spr_face, "Sprite_Face");
        if (null != spr_face)
        {
			texture_face = spr_face.gameObject.GetComponent<UITexture>();

			if (null == texture_face)
			{
				texture_face = spr_face.gameObject.AddComponent<UITexture>();
			}

            texture_face.pivot = spr_face.pivot;
            texture_face.depth = spr_face.depth;
            texture_face.SetDimensions(spr_face.width, spr_face.height);
        }
    }

	protected override void BindEvents()
	{
		base.BindEvents();

		BindEvent(btn_out, new EventDelegate.Callback(OnClick_OUT));
		BindEvent(btn_setpostion, new EventDelegate.Callback(OnClick_SetPosition));
	}

    public override void SetGridData(object[] obj)
    {
        base.SetGridData(obj);

        // obj[1] must be a NewGuildMember; the viewer's rank comes from their own entry, looked up
        // by the current user's UID.
        NewGuildMember member = (NewGuildMember)obj[1];
        userID = member.GetPersonID();
        NewGuildMember my_member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
        NewGuildDefine.eNEWGUILD_MEMBER_RANK my_rank = my_member.GetRank();

        lb_name.text = member.GetCharName();
        lb_position.gameObject.SetActive(member.GetRank() != NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW);
        lb_position.text = NrTSingleton<NewGuildManager>.Instance.GetRankText(member.GetRank());

        // The last login date is shown by putting its year, month and day into interface text 198
        // as param1 to param3.
        System.DateTime due = PublicMethod.GetDueDate(member.GetLoginDate());
        string str = ValtaNix.NTextManager.Instance.GetText("Interface", "198");

        string str_param = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str_param, str, "param1", due.Year, "param2", due.Month, "param3", due.Day);
        lb_lastlogin.text = str_param;

        bool check_boss = (member.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER);
        spr_boss.gameObject.SetActive(check_boss);

        // 방출 버튼
        var btn_out_show = false;

        // Discharge is offered only when the viewer is master, submaster or plain member and the
        // viewer's rank value is greater than the target's. It is then withdrawn for any master or
        // submaster target, whatever the viewer's rank.
        if (my_rank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER ||
            my_rank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER ||
            my_rank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MEMBER)
        {
            if (my_rank > member.GetRank())
            {
                btn_out_show = true;
            }
        }

        if (member.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER || member.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER)
        {
            btn_out_show = false;
        }

        btn_out.gameObject.SetActive(btn_out_show);
        btn_out.data = member;

        // 보직자 임명 버튼
        var btn_setposition_show = false;

        // Only masters and submasters can appoint. A MEMBER_NEW target qualifies once the current
        // time passes join date plus the newbie limit, in the units PublicMethod.time() uses:
        // joined at 1000 with a limit of 500, the button shows from 1501 on. Other targets need a
        // lower rank value than the viewer's.
        if (my_rank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER || my_rank == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER)
        {
            if (member.GetRank() == NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_NEW)
            {
                //길드 가입후 limitTime가 지난 길드원만 보직자 임명 가능함.
                btn_setposition_show = (PublicMethod.time() > (member.GetJoinDate() + NrTSingleton<NewGuildManager>.Instance.GetNewbieLimitTime()));
            }
            else if (my_rank > member.GetRank())
            {
                btn_setposition_show = true;
            }
        }

        btn_setpostion.gameObject.SetActive(btn_setposition_show);
        btn_setpostion.data = member;

        // Portraits are requested only outside the editor; SetUserPortrait is given both the
        // download coroutine and the direct update callback.
        if (false == TsPlatform.IsEditor)
        {
            NrTSingleton<PortraitManager>.Instance.SetUserPortrait(member.GetPersonID(), DownloadMemberManagerListPortrait, UpdateMemberManagerListPortrait);
        }
    }

    /// <summary>
    /// Runs after a portrait download: it reads the user ID back from the request URL, updates the
    /// row, and caches the texture in PortraitManager only on success; yield break ends it in its
    /// first step.
    /// </summary>
    IEnumerator DownloadMemberManagerListPortrait(WWW www, bool error)
    {
        long userID = GlobalFunc.GetUserIDFromURL(www.url);
        Texture texture = error ? null : www.texture;
        UpdateMemberManagerListPortrait(userID, texture, error);

        if (false == error)
        {
            NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
        }

        yield break;
    }

    void UpdateMemberManagerListPortrait(long userID, Texture texture, bool error)
    {
        bool show_default = true;

        // Unity's overloaded equality makes a destroyed component compare equal to null, so a
        // callback arriving after the row is gone returns here.
        if (null == this)
        {
            return;
        }

        if (false == transform.gameObject.activeInHierarchy)
        {
            return;
        }

        // A late result for the member this row showed before is ignored.
        if (userID != this.userID)
        {
            return;
        }

        UITexture texture_face = null;
        UISprite spr_face = null;

        texture_face = this.texture_face;
        spr_face = this.spr_face;

        // Because show_default is true, an error shows the default face sprite and hides the
        // texture, and success does the reverse.
        texture_face.enabled = !error;
        spr_face.enabled = (show_default == error);

        if (error)
        {
            return;
        }

        if (0 >= userID)
        {
            return;
        }

        if (null == texture)
        {
            return;
        }

        texture_face.mainTexture = texture;
    }

    /// <summary>
    /// The confirmation text fills Param with the member's name, and the person ID travels as the
    /// message box's user data string so on_dischage_member can read it back.
    /// </summary>
    void OnClick_OUT()
    {
        NewGuildMember member = (NewGuildMember)UIButtonEx.current.data;

        string Title = NTextManager.Instance.GetText("Interface", "138");
        string contents = NTextManager.Instance.GetText("Interface", "150");

        string contentsParam = string.Empty;

        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref contentsParam,
                                                                  contents,
                                                                   "Param", member.GetCharName());

        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_dischage_member, null,
                                                    Title, contentsParam, member.GetPersonID().ToString());
    }

    void on_dischage_member(string userdata)
    {
        // In this class the string is built from a long's ToString in OnClick_OUT, so Parse
        // recovers the same person ID.
        long PersonID = long.Parse(userdata);

        GS_NEWGUILD_MEMBER_DISCHARGE_REQ dischaged_Packet = new GS_NEWGUILD_MEMBER_DISCHARGE_REQ();

        dischaged_Packet.i64DischargePersonID = PersonID;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_REQ, dischaged_Packet);
    }

	void OnClick_SetPosition()
	{
		NewGuildMember member = (NewGuildMember)UIButtonEx.current.data;

		// Opens the member setting form and hands it the row's member.
		GuildMemberSettingDlg setting_Dlg = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting");
		setting_Dlg.SetGuildMember(member);
	}

    UILabel lb_name;
    UISprite spr_boss;
    UISprite spr_medal;
    UILabel lb_position;
    UILabel lb_lastlogin;
    UIButtonEx btn_out;
    UIButtonEx btn_setpostion;
    UISprite spr_face;
    UITexture texture_face;
    /// <summary>
    /// Person ID of the member this row currently shows; each portrait result is compared against
    /// it.
    /// </summary>
    long userID;
}

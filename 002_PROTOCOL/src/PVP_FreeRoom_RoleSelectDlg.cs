/*
 * Shows up to four role choices for a free PvP room and, when one is clicked, asks the server to
 * move the player's slot. BindUIControls finds each label under the "Grid" child and the button
 * nested inside it, and BindUIEvents sends all four buttons to one handler. Set_Info must run
 * before any click, because it stores the player's slot and gives each button its index.
 */
using GAME;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PVP_FreeRoom_RoleSelectDlg : UIForm
{
    /// <summary>
    /// Holds the four label and button pairs by index 0 to 3. Each button sits under its label, so
    /// hiding a label also hides its button.
    /// </summary>
    public class Role_Btn_UI
    {
        public Transform Trans_Root;

        public UIButtonEx[] Btn_Value = new UIButtonEx[4];

        public UILabel[] Label_Value = new UILabel[4];

        public Role_Btn_UI()
        {
            for (int i = 0; i < 4; i++)
            {
                Btn_Value[i] = null;
                Label_Value[i] = null;
            }
        }
    }

    private Role_Btn_UI m_Role_Btn_UI;

    /// <summary>
    /// Slot of the player this dialog acts for. It stays -1 until Set_Info runs, and a -1 cast to
    /// byte is sent as 255.
    /// </summary>
    private int UserSlotPos = -1;

    public override void BindUIControls()
    {
        m_Role_Btn_UI = new Role_Btn_UI();
        m_Role_Btn_UI.Trans_Root = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Grid");
        BindControl(m_Role_Btn_UI.Trans_Root, ref m_Role_Btn_UI.Label_Value[0], "Label_1Blue");
        // The button is looked up under its own label's transform, so each label must be bound
        // before its button.
        BindControl(m_Role_Btn_UI.Label_Value[0].transform, ref m_Role_Btn_UI.Btn_Value[0], "Sprite_able");
        BindControl(m_Role_Btn_UI.Trans_Root, ref m_Role_Btn_UI.Label_Value[1], "Label_2Green");
        BindControl(m_Role_Btn_UI.Label_Value[1].transform, ref m_Role_Btn_UI.Btn_Value[1], "Sprite_able");
        BindControl(m_Role_Btn_UI.Trans_Root, ref m_Role_Btn_UI.Label_Value[2], "Label_3Red");
        BindControl(m_Role_Btn_UI.Label_Value[2].transform, ref m_Role_Btn_UI.Btn_Value[2], "Sprite_able");
        BindControl(m_Role_Btn_UI.Trans_Root, ref m_Role_Btn_UI.Label_Value[3], "Label_4Purple");
        BindControl(m_Role_Btn_UI.Label_Value[3].transform, ref m_Role_Btn_UI.Btn_Value[3], "Sprite_able");
    }

    public override void BindUIEvents()
    {
        for (int i = 0; i < 4; i++)
        {
            BindEvent(m_Role_Btn_UI.Btn_Value[i], OnClickSelect);
        }
    }

    public void Set_Info(int a_nUserSlotPos, int a_nMaxRoomUserCnt)
    {
        UserSlotPos = a_nUserSlotPos;
        for (int i = 0; i < 4; i++)
        {
            // Slots at or past the room's capacity are hidden. For example, a capacity of 2 shows
            // indices 0 and 1 and hides 2 and 3.
            if (i >= a_nMaxRoomUserCnt)
            {
                m_Role_Btn_UI.Label_Value[i].gameObject.SetActive(false);
                continue;
            }
            m_Role_Btn_UI.Label_Value[i].gameObject.SetActive(true);
            // The role name comes from the player-setting table row with the same index. A missing
            // row logs an error and leaves that label's text and button data unchanged.
            BaseTable.NrTableUsemapPlayerSetting nrTableUsemapPlayerSetting = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Get(i);
            if (nrTableUsemapPlayerSetting == null)
            {
                NDebug.LogError("에러에러");
                continue;
            }
            m_Role_Btn_UI.Label_Value[i].text = NTextManager.Instance.GetText("usemap", nrTableUsemapPlayerSetting.cpuName, string.Empty);
            // OnClickSelect sends this index as the target slot.
            m_Role_Btn_UI.Btn_Value[i].data = i;
        }
    }

    public void OnClickSelect()
    {
        Close();
        // Sends change type 9, with the stored slot as the source and the clicked button's index
        // as the target.
        SendPacket_TypeChange(9, (int)UIButtonEx.current.data);
    }

    private void SendPacket_TypeChange(int changetype, int TargetPos)
    {
        GS_PVP_FREEROOM_SLOT_CHANGE_REQ gS_PVP_FREEROOM_SLOT_CHANGE_REQ = new GS_PVP_FREEROOM_SLOT_CHANGE_REQ();
        gS_PVP_FREEROOM_SLOT_CHANGE_REQ.i32RoomChangeType = changetype;
        gS_PVP_FREEROOM_SLOT_CHANGE_REQ.bySlotPos = (byte)UserSlotPos;
        gS_PVP_FREEROOM_SLOT_CHANGE_REQ.byTargetSlotPos = (byte)TargetPos;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PVP_FREEROOM_SLOT_CHANGE_REQ, gS_PVP_FREEROOM_SLOT_CHANGE_REQ);
    }
}

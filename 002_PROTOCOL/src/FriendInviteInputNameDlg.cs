/*
 * Dialog for sending a friend recommendation by character name. SetControl binds the yes and close
 * buttons by method name to handlers on the UIEventFriend component. OnClickInputName validates
 * the typed name, sends a GS_FRIEND_NAME_RECOMMEND_SET_REQ packet and closes the dialog.
 */
using UnityEngine;
using PROTOCOL.GAME;

// 추천친구 입력
public class FriendInviteInputNameDlg : UIForm
{
    UIButtonEx _buttonYes;
	CustomUIInput _inputName;
	UIButtonEx _buttonClose;

    #region [ virtual func ] - UIForm

    public override void BindUIControls()
    {

    }

    public override void BindUIEvents()
    {

    }

    public override void Init()
    {

    }

    public override void SetControl()
    {
        this.BindControl(UIObject.transform, ref _buttonYes, "Button_Yes");
        this.BindControl(UIObject.transform, ref _inputName, "Input_Name");
        this.BindControl(UIObject.transform, ref _buttonClose, "Button_Close");

        GameObject eventDlg = GameObject.Find("UIEventFriend");
        MonoBehaviour component = eventDlg.GetComponent<MonoBehaviour>();
        _buttonClose.onClick.Add(new EventDelegate(component, "OnClickCloseInputName"));
        _buttonYes.onClick.Add(new EventDelegate(component, "OnClickInputName"));
    }

    public override void Update()
    {

    }

    public override void Open()
    {
        base.Open();
    }

    public override void Close()
    {
        base.Close();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    } 

    #endregion

    public void OnClickInputName()
    {
        // Accepts names of 1 to 20 characters. A name outside that range closes the dialog without
        // any message.
        if (_inputName.value.Length < 21 && !string.IsNullOrEmpty(_inputName.value))
        {
            // Sends only while fewer than 100 recommendations are recorded in CTerritory;
            // otherwise a system message is shown.
            if (NrTSingleton<CTerritory>.Instance.GetFriendRecommandCnt() < 100)
            {
                // Case-sensitive comparison against the player's own character name; a match shows
                // a system message instead of sending.
                if (!_inputName.value.Equals(NrTSingleton<CUser>.Instance.CharName))
                {
                    GS_FRIEND_NAME_RECOMMEND_SET_REQ sendPacket = new GS_FRIEND_NAME_RECOMMEND_SET_REQ();
                    // Copies the name into the packet's character field. This path always sends
                    // FriendType 0.
                    TKString.StringChar(_inputName.value, ref sendPacket.FriendName);
                    sendPacket.FriendType = (byte)0;

                    PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_NAME_RECOMMEND_SET_REQ, sendPacket);
                    // Cleared only after a send, so a rejected name stays in the field.
                    _inputName.value = string.Empty;
                }
                else
                    GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 258), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            }
            else
                GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 259), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
        }

        // Runs on every path, so the dialog closes whether or not a packet was sent.
        UIFormManager.Instance.CloseUIForm<FriendInviteInputNameDlg>();
    }
}

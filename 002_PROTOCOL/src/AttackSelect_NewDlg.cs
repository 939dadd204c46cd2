/*
 * A dialog that takes a name and sends a plunder-target search for it. The OK button clears the
 * guild-enemy flag on s_AttackSelect_New, fills a GS_PLUNDER_TARGET_SEARCH_REQ with type 1, the
 * user's UID and the typed text, sends it and closes; the close button only closes.
 */
using UnityEngine;
using PROTOCOL.GAME;

public class AttackSelect_NewDlg : UIForm
{
    private enum eButton
    {
        BTN_OK,
        BTN_CLOSE,

        BTN_MAX,
    };
    private enum eInput
    {
        IN_NAME,

        IN_MAX
    };

    /// <summary>
    /// Each array is sized by its enum's MAX member, and slots are indexed by casting the enum
    /// values.
    /// </summary>
    private UIButton[]	Button				= new UIButton[(int)eButton.BTN_MAX];
    private UIInput[]	Input				= new UIInput[(int)eInput.IN_MAX];

	public override void BindUIControls()
	{
		BindControl<UIButton> (UIObject.transform, ref Button[(int)eButton.BTN_OK], "OKButton");
		BindControl<UIButton> (UIObject.transform, ref Button[(int)eButton.BTN_CLOSE], "CloseButton");

		
		BindControl<UIInput> (UIObject.transform, ref Input[(int)eInput.IN_NAME], "InputName");
	}
	
	public override void BindUIEvents()
	{
		BindEvent (Button[(int)eButton.BTN_OK], OnClickOK);
        BindEvent(Button[(int)eButton.BTN_CLOSE], Close);
		
	}
    public override void Init()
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

    void OnClickOK()
    {
        PROTOCOL.GAME.s_AttackSelect_New.GetInstance().bGuildEnemyTarget = false;
        

        GS_PLUNDER_TARGET_SEARCH_REQ info = new GS_PLUNDER_TARGET_SEARCH_REQ();
       
        info.Type = 1; //< type == 0 UID, type == 1 이름.
        info.UID = NrTSingleton<CUser>.Instance.UID;

        // Input[0] is the IN_NAME field, and its text is copied into the packet's ID buffer.
        TKString.StringChar(Input[0].value, ref info.ID);        
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, info);
        Close();
    }    
}

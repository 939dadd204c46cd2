/*
 * Pop-up with move, delete and replay buttons for a single friend. SetControl wires the close
 * button to OnClickClose on UIEventCommon and the other buttons to the UIEventFriend component,
 * where the move and replay buttons both call OnClickMoveFriend. SetData hands the same payload to
 * the move and delete buttons.
 */
using UnityEngine;

// 대전 & 대전 다시보기 하위 메누
public class FriendSubMenuDlg : UIForm
{
    UIButtonEx _buttonClose;
    UIButtonEx _buttonMoveFriend;
    UIButtonEx _buttonDeleteFriend;
    UIButtonEx _buttonPlayReplay;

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
        Transform winTransform = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        // The close button is looked up under the Win child, while the other three are looked up
        // from the dialog root.
        this.BindControl(winTransform, ref _buttonClose, "CloseButton");
        this.BindControl(UIObject.transform, ref _buttonMoveFriend, "Button_MoveFriend");
        this.BindControl(UIObject.transform, ref _buttonDeleteFriend, "Button_DeleteFriend");
        this.BindControl(UIObject.transform, ref _buttonPlayReplay, "Button_PlayReplay");

        GameObject eventCommon = GameObject.Find("UIEventCommon");
        MonoBehaviour commonComponent = eventCommon.GetComponent<MonoBehaviour>();
        _buttonClose.onClick.Add(new EventDelegate(commonComponent, "OnClickClose"));

        GameObject eventDlg = GameObject.Find("UIEventFriend");
        MonoBehaviour component = eventDlg.GetComponent<MonoBehaviour>();
        _buttonMoveFriend.onClick.Add(new EventDelegate(component, "OnClickMoveFriend"));
        _buttonDeleteFriend.onClick.Add(new EventDelegate(component, "OnClickDeleteFriend"));
        _buttonPlayReplay.onClick.Add(new EventDelegate(component, "OnClickMoveFriend"));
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

    /// <summary>
    /// Call this after SetControl has bound the buttons. The replay button's data is not set here.
    /// </summary>
    public void SetData(object data)
    {
        _buttonMoveFriend.data = data;
        _buttonDeleteFriend.data = data;
    }
}

/*
 * A confirmation dialog that shows how many prisoners are required and how many are held.
 * SetControl binds the controls and adds click handlers that call methods by name on the first
 * script of the scene object "UIEventCommon", so that object must exist at that point. SetMessage
 * only fills the two number labels.
 */
using UnityEngine;

public class PrisonNotifyDlg : UIForm
{
    const string UI_NAME = "PrisonNotice_New";

    UIButtonEx _buttonYes = null;
    UIButtonEx _buttonNo = null;
    UIButtonEx _buttonClose = null;

    UILabel _labelRequireNum = null;        // 필요포로 숫자
    UILabel _labelHaveNum = null;           // 현재 보유 포로수

    public PrisonNotifyDlg()
    {

    }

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
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonYes, "Button_Yes", 0);
        BindControl<UIButtonEx>(UIObject.transform, ref _buttonNo, "Button_No", 0);
        Transform tmTemp = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
        // The close button sits under the Win child, which is looked up among direct children
        // only.
        BindControl<UIButtonEx>(tmTemp, ref _buttonClose, "CloseButton", 0);
        BindControl<UILabel>(UIObject.transform, ref _labelRequireNum, "Label_PrisonRequireNum", 0);        // 필요포로 숫자
        BindControl<UILabel>(UIObject.transform, ref _labelHaveNum, "Label_PrisonHaveNum", 0);              // 현재 보유 포로수

        GameObject eventRoot = GameObject.Find("UIEventCommon");
        MonoBehaviour scriptEvent = eventRoot.GetComponent<MonoBehaviour>();

        _buttonYes.onClick.Add(new EventDelegate(scriptEvent, "OnClickUsePrisonerYes"));
        _buttonNo.onClick.Add(new EventDelegate(scriptEvent, "OnClickNo"));
        _buttonClose.onClick.Add(new EventDelegate(scriptEvent, "OnClickClose"));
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

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Both values arrive as finished strings: the first goes into the required count and the
    /// second into the held count, with no counting or formatting here.
    /// </summary>
    public void SetMessage(string contents1, string contents2)           // 내용
    {
        _labelRequireNum.text = contents1;
        _labelHaveNum.text = contents2;
    }
}

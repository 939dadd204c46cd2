/*
 * Small dialog with close, 1vs1, 2vs2 and random buttons bound to the objects Button_1 to
 * Button_3. Only close does anything: it closes the form, while Init and the three mode handlers
 * have empty bodies.
 */
using UnityEngine;
using PROTOCOL.GAME;

public class PVP_SelectBattle_SelectGameNumDlg : UIForm
{
    UIButtonEx Btn_Close = null;
    UIButtonEx Btn_1vs1 = null;
    UIButtonEx Btn_2vs2 = null;
    UIButtonEx Btn_Random = null;

    public override void BindUIControls()
    {
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_Close, "CloseButton");
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_1vs1, "Button_1");
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_2vs2, "Button_2");
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_Random, "Button_3");
    }

    public override void BindUIEvents()
    {
        BindEvent(Btn_Close, OnClickClose);
        BindEvent(Btn_1vs1, OnClick1vs1);
        BindEvent(Btn_2vs2, OnClick2vs2);
        BindEvent(Btn_Random, OnClickRandom);
    }
    public override void Init()
    {

    }

    void OnClickClose()
    {
        Close();
    }
    void OnClick1vs1()
    {

    }

    void OnClick2vs2()
    {

    }

    void OnClickRandom()
    {

    }
}

/*
 * Shows the result of a rank change: a title, the rank name and the rank icon. When the rank went
 * up, it also adds a level-up effect and a sound. BindUIControls must run before SetMessge, which
 * writes to the bound labels and sprite. The OK button closes the dialog and destroys any effect
 * that SetMessge created.
 */
using UnityEngine;

public class PVP_BattleResultLevelUpDlg : UIForm
{
    //----------------------------------------------------------------------
    UILabel Label_Title;
    UILabel Lebel_Contents;
    UISprite Sprite_Icon;

    UIButtonEx Btn_Yes;

    GameObject EffectObj;
    //----------------------------------------------------------------------
    public PVP_BattleResultLevelUpDlg()
    {
    }
    //----------------------------------------------------------------------
    public override void BindUIControls()
    {
        // The title label sits under ResultLabel, while the text and the icon sit two levels down
        // under Contents. Each lookup searches direct children only.
        Transform TT_Result   = NkUtil.GetChildNoRecursive( UIObject.transform, "ResultLabel" );     // Lable: 승리!
        //---------------------------------------------
        Transform TT_Contents = NkUtil.GetChildNoRecursive( UIObject.transform, "Contents" );
        Transform TT_Text = NkUtil.GetChildNoRecursive( TT_Contents, "Text" );
        Transform TT_Grade_Now = NkUtil.GetChildNoRecursive( TT_Contents, "Grade_Now" );

        BindControl<UILabel>(TT_Result, ref Label_Title, "Label_Notice", 0);

        BindControl<UILabel>(TT_Text, ref Lebel_Contents, "Label", 0);                               // Text Label (계급 명칭)
        BindControl<UISprite>(TT_Grade_Now, ref Sprite_Icon, "Sprite_NowIcon", 0);                   // 최종 계급 이미지
        BindControl<UIButtonEx>(UIObject.transform, ref Btn_Yes, "Button_OK",0);
    }
    //----------------------------------------------------------------------
    public override void BindUIEvents()
    {
        BindEvent(Btn_Yes, OnClick_Yes);
    }
    //----------------------------------------------------------------------
    public void SetMessge(string title, string contents, string strSpriteName, bool IsElevate)
    {
        Label_Title.text    = title;
        Lebel_Contents.text = contents;

        Set_Icon( strSpriteName );

        // The effect prefab is loaded and instantiated under the InstantObjectManager root, not
        // under this dialog. It is kept in EffectObj so that OnClick_Yes can remove it.
        if( IsElevate ) // 계급 오른 경우
        {
            string _path = "Prefabs/Effects/eff_ui_rank_levup";
            Vector3 pos = Sprite_Icon.transform.position;

            GameObject Tooltip_Root = InstantObjectManager.GetRoot();

            Object pie = TsLoaderManager.Instance.Load_Object(_path, TsLoadRequest.LoadType.None);
            EffectObj = Object.Instantiate(pie) as GameObject;
            EffectObj.transform.parent = Tooltip_Root.transform;
            // For Class Effect Sound 1
            AudioManager.Instance.PlayUI(this.UIObject, "ETC/UI_SFX_PROMOTION", AudioManager.ePlayType.FORCE);
        }
    }
    //----------------------------------------------------------------------
    // 계급 이미지 적용
    void Set_Icon( string strSpriteName )
    {
        Sprite_Icon.spriteName = strSpriteName;
    }
    //----------------------------------------------------------------------
    void OnClick_Yes()
    {
        // Closes first, then destroys the effect. The effect hangs under a separate root, so
        // closing the dialog alone would leave it on screen.
        Close();
        Object.Destroy(EffectObj);
    }
    //----------------------------------------------------------------------
}

/*
 * Shows a rotating loading sprite and an optional percentage label in one of two layouts: a
 * "Center" group over a black background, or a "Bottom" group without the background. SetMode
 * activates one group and points the spr_cur/lb_cur references at that group's controls.
 * ShowPercentage, SetPercentage, SetLoadingMsg and Update act only through those references. Open
 * resets the form to the center layout with the percentage hidden, and Update then spins the
 * current sprite at a throttled rate while the form is visible.
 */
using UnityEngine;

public class LoadingAniDlg : UIForm
{
    public enum eMode
    {
        CENTER = 0,
        BOTTOM,
        RECONNECT
    }

    UISprite sprbagckbg;

    UISprite spr_center_loading;

    UILabel lb_center_percentage;

    UILabel lb_center_reconnect;

    UISprite spr_bottom_loading;

    UILabel lb_bottom_percentage;

    Transform trans_center;

    Transform trans_bottom;

    eMode cur_mode;

    /// <summary>
    /// The spr_cur/lb_cur references belong to the active layout and are reassigned only by the
    /// CENTER and BOTTOM branches of SetMode.
    /// </summary>
    UISprite spr_cur_loading;

    UILabel lb_cur_percentage;

    UILabel lb_cur_strLoading;

    UILabel lb_center_strloading;

    UILabel lb_bottom_strloading;

    float last_update;

    float delta = 0.01f;

    public override void BindUIControls()
    {
        // Center and Bottom are looked up as direct children only, and both hold controls with the
        // same names, so these bindings differ only by parent.
        this.BindControl( this.UIObject.transform, ref this.sprbagckbg, "Sprite_BlackBg" );

        trans_center = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Center" );

        this.BindControl( trans_center, ref this.spr_center_loading, "Sprite_Loading" );

        this.BindControl( trans_center, ref this.lb_center_percentage, "Label_Loading_Number" );

        this.BindControl( trans_center, ref this.lb_center_reconnect, "Label_Reconnect" );

        this.BindControl( trans_center, ref this.lb_center_strloading, "Label_Loading" );

        trans_bottom = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Bottom" );

        this.BindControl( trans_bottom, ref this.spr_bottom_loading, "Sprite_Loading" );

        this.BindControl( trans_bottom, ref this.lb_bottom_percentage, "Label_Loading_Number" );

        this.BindControl( trans_bottom, ref this.lb_bottom_strloading, "Label_Loading" );
    }

    public override void BindUIEvents()
    {

    }

    public override void SetControl()
    {

    }

    /// <summary>
    /// Open 순서
    /// 1. SetControl -> 2. Open
    /// </summary>
    public override void Open()
    {
        base.Open();
        SetMode( eMode.CENTER );
        ShowPercentage( false );
        ShowBackground( true );

        // Setting the throttle clock here means the first rotation comes at least 0.04 seconds
        // after opening.
        last_update = Time.realtimeSinceStartup;
    }

    public void SetMode( eMode _mode )
    {
        cur_mode = _mode;

        switch( cur_mode )
        {
            case eMode.BOTTOM:
                trans_bottom.gameObject.SetActive( true );
                trans_center.gameObject.SetActive( false );
                sprbagckbg.gameObject.SetActive( false );

                spr_cur_loading = spr_bottom_loading;
                lb_cur_percentage = lb_bottom_percentage;
                lb_cur_strLoading = lb_bottom_strloading;
                break;

            // Turns the background on and hides the reconnect, bottom and loading-text objects,
            // but leaves the current references as the previous mode set them.
            case eMode.RECONNECT:
                lb_center_reconnect.gameObject.SetActive( false );
                sprbagckbg.gameObject.SetActive( true );
                trans_bottom.gameObject.SetActive( false );
                lb_center_strloading.gameObject.SetActive( false );
                break;

            default:
                trans_bottom.gameObject.SetActive( false );
                trans_center.gameObject.SetActive( true );
                sprbagckbg.gameObject.SetActive( true );

                spr_cur_loading = spr_center_loading;
                lb_cur_percentage = lb_center_percentage;
                lb_cur_strLoading = lb_center_strloading;
                break;
        }
    }

    public void ShowPercentage( bool show )
    {
        if( null == lb_cur_percentage )
        {
            return;
        }

        lb_cur_percentage.gameObject.SetActive( show );
    }

    public void ShowBackground( bool show )
    {
        sprbagckbg.gameObject.SetActive( show );
    }

    public override void Update()
    {
        if( Visible == false )
        {
            return;
        }

        // Uses unscaled real time, so the spinner keeps turning while game time is paused or
        // slowed. For example, if the last step was at 10.00 s, a frame at 10.03 s is skipped, and
        // a frame at 10.05 s rotates and becomes the new reference.
        if( Time.realtimeSinceStartup < last_update + 0.04f )
        {
            return;
        }

        last_update = Time.realtimeSinceStartup;

        float amount = 0.4f;

        // Each step turns by a fixed amount about the negative z axis, so the spin speed is set by
        // the 0.04 s interval rather than by the frame rate.
        spr_cur_loading.transform.RotateAroundLocal( Vector3.back, amount );
    }

    public void SetPercentage( float percentage )
    {
        if( null == lb_cur_percentage )
        {
            return;
        }
        // The cast truncates toward zero, so 99.9 is shown as "99%".
        int iPercentage = ( int )percentage;
        lb_cur_percentage.text = string.Format( "{0}%", iPercentage );
    }

    public void SetLoadingMsg()
    {
        if( null == lb_cur_strLoading )
        {
            return;
        }
        // Swaps the current layout's percentage label for its loading text.
        lb_cur_percentage.transform.gameObject.SetActive( false );
        lb_cur_strLoading.transform.gameObject.SetActive( true );
    }
}

/*
 * Fills a loading screen with a tip image and tip text chosen from the player's progress, and
 * switches between a siege-style and an RTS-style decoration. SetControl binds the label, the
 * image and the two decoration transforms, and it must run before SetData. SetData takes the
 * normal path, keyed on the castle building's level, or the PvP path, keyed on the user's grade.
 * Both paths look up a tip, load an atlas object by the tip's sprite name and show the tip text.
 */
using UnityEngine;
using System.Text;


public class LoadingDlg : UIForm 
{
	UILabel		_labelLoadingText;
    UISprite _spriteLoadingImage;

    Transform _transSiege;
    Transform _transRTS;

    /// <summary>
    /// Reused to build resource paths; each use resets Length to 0 instead of allocating a new
    /// builder.
    /// </summary>
    System.Text.StringBuilder _sbTemp = new System.Text.StringBuilder();

	public override void BindUIControls(){}	
	public override void BindUIEvents (){}	
	public override void Init(){}	

	public override void SetControl()
	{

		this.BindControl( this.UIObject.transform,	ref _labelLoadingText, "Label_LoadingText" );
        this.BindControl( this.UIObject.transform, ref _spriteLoadingImage, "Sprite_LoadingImage" );

        _transSiege = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Sprite_Siege" );
        _transRTS = NkUtil.GetChildNoRecursive( this.UIObject.transform, "Sprite_RTS" );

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
	    base.Hide ();
	}

	public override void Show()
	{
	    base.Show ();
	}

	public bool IsShow()
	{
		// activeInHierarchy is false when this object or any parent is inactive, so a hidden
		// parent also reads as not shown.
		return this.UIObject.activeInHierarchy;
	}

    void SetDataNormal()
    {
        if( null != _transSiege )
        {
            _transSiege.gameObject.SetActive( true );
        }

        if( null != _transRTS )
        {
            _transRTS.gameObject.SetActive( false );
        }

        CTerritoryBuilding TCastle = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind( (int)GameDef.eBUILDING_ID.CASTLE );

        // When the castle or its tip is missing, the error is logged and the image and text keep
        // whatever they showed before.
        if( TCastle == null )
        {
            NDebug.LogError( "Building is null" );
            return;
        }

        int _castleLevel = TCastle.level;

        NrGameTip _tip = NrTSingleton<TableGameTip>.Instance.Get( _castleLevel );

        if( _tip == null )
        {
            NDebug.LogError( "Tip is null" );
            return;
        }

        _sbTemp.Length = 0;
        // For example, a tip sprite name X gives the path ArtResources/UI/Tip/X for the loader.
        _sbTemp.AppendFormat( "ArtResources/UI/Tip/{0}", _tip.SpriteName.ToString() );

        GameObject _go = TsLoaderManager.Instance.Load_Object( _sbTemp.ToString() );

        if( null != _go )
        {
            UIAtlas _atlas = _go.GetComponent<UIAtlas>();
            if( null != _atlas )
            {
                _spriteLoadingImage.atlas = _atlas;
                // Only the atlas's first sprite is used. If the object or its UIAtlas is missing,
                // the image is left unchanged, but the tip text is still set below.
                _spriteLoadingImage.spriteName = _atlas.spriteList[0].name;
            }
        }

        _labelLoadingText.text = _tip.tip;
    }

    void SetDataPvP()
    {
        if( null != _transRTS )
        {
            _transRTS.gameObject.SetActive( true );
        }

        if( null != _transSiege )
        {
            _transSiege.gameObject.SetActive( false );
        }

        // PvP tips are keyed by the user's grade instead of a building level.
        int pvpLevel = NrTSingleton<CUser>.Instance.Grade;

        NrPvPGameTip _tip = NrTSingleton<TablePvPGameTip>.Instance.Get( pvpLevel );

        if( _tip == null )
        {
            NDebug.LogError( "Tip is null" );
            return;
        }

        _sbTemp.Length = 0;
        _sbTemp.AppendFormat( "ArtResources/UI/Tip/{0}", _tip.SpriteName.ToString() );

        GameObject _go = TsLoaderManager.Instance.Load_Object( _sbTemp.ToString() );

        if( null != _go )
        {
            UIAtlas _atlas = _go.GetComponent<UIAtlas>();
            if( null != _atlas )
            {
                _spriteLoadingImage.atlas = _atlas;
                _spriteLoadingImage.spriteName = _atlas.spriteList[0].name;
            }
        }

        _labelLoadingText.text = _tip.tip;
    }

    public void SetData( bool isPvP )
    {
        if( true == isPvP )
        {
            SetDataPvP();
        }

        else
        {
            SetDataNormal();
        }
    }
}

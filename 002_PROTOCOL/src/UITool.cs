using UnityEngine;

/// <summary>
/// The dialogs' tool box: panels by name or by a control inside them (UIPanelCache), controls by
/// child name (UIControlCache), and IsPad, set at start from the screen's height over width.
/// </summary>
public static class UITool
{
	public static bool IsPad = false;

	public static T GetControl<T>( GameObject obj, string name ) where T : Component
	{
		return UIControlCache.GetControl<T>( obj, name );
	}

	public static T GetControl<T>( Component obj, string name ) where T : Component
	{
		return obj == null ? null : UIControlCache.GetControl<T>( obj.gameObject, name );
	}

	/// <summary>
	/// A control by child name inside the panel of the given name; null where either is missing.
	/// </summary>
	public static T GetControl<T>( string panelName, string name ) where T : Component
	{
		UIPanel panel = GetPanel( panelName );
		return panel == null ? null : UIControlCache.GetControl<T>( panel.gameObject, name );
	}

	public static UIPanel GetPanel( string name )
	{
		return UIPanelCache.GetPanel( name );
	}

	public static UIPanel GetPanel( GameObject obj, string name )
	{
		return UIPanelCache.GetPanel( obj, name );
	}

	public static UIPanel OpenPanel( string name )
	{
		return UIPanelCache.OpenPanel( name );
	}

	public static UIPanel ClosePanel( string name )
	{
		return UIPanelCache.ClosePanel( name );
	}

	public static UIPanel ClosePanel( GameObject sender )
	{
		return UIPanelCache.ClosePanel( sender );
	}

	public static void ClosePanel( UIPanel panel )
	{
		UIPanelCache.ClosePanel( panel );
	}

	/// <summary>
	/// Closes the building info panel that a selected building opens, as the building is let go.
	/// </summary>
	public static void ClosePanelOnBuildRelease()
	{
		ClosePanel( "BuildingInfo2_New" );
	}
}

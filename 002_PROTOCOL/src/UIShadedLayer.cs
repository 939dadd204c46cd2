using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shaded layer (the black mask behind a dialog): each dialog gets its own clone of the
/// "ShadedLayer" UI prefab, as a child of the dialog, loaded with the loader SetLoaderType names.
/// SetColor tints it, Show and Hide switch it with the dialog.
/// </summary>
public class UIShadedLayer : NrTSingleton<UIShadedLayer>
{
	private const string SHADED_LAYER_NAME = "ShadedLayer";

	private TsLoadRequest.LoadType m_eLoadType = TsLoadRequest.LoadType.None;
	private Dictionary<GameObject, GameObject> m_Clones = new Dictionary<GameObject, GameObject>();

	private UIShadedLayer()
	{
	}

	public void SetLoaderType( TsLoadRequest.LoadType eLoadType )
	{
		m_eLoadType = eLoadType;
	}

	public GameObject GetShadedLayerClone( GameObject uiObj )
	{
		GameObject kClone;
		if ( m_Clones.TryGetValue( uiObj, out kClone ) && kClone != null )
		{
			return kClone;
		}

		GameObject kPrefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate( SHADED_LAYER_NAME, "UI Root (2D)", m_eLoadType );
		if ( kPrefab == null )
		{
			return null;
		}

		kClone = Object.Instantiate( kPrefab ) as GameObject;
		kClone.name = SHADED_LAYER_NAME;
		kClone.transform.parent = uiObj.transform;
		kClone.SetActive( false );
		m_Clones[ uiObj ] = kClone;
		return kClone;
	}

	public void SetColor( GameObject uiObj, Color color )
	{
		GameObject kClone = GetShadedLayerClone( uiObj );
		if ( kClone == null )
		{
			return;
		}

		UIWidget kWidget = kClone.GetComponent<UIWidget>();
		if ( kWidget != null )
		{
			kWidget.color = color;
		}
	}

	public void Show( GameObject uiObj )
	{
		GameObject kClone = GetShadedLayerClone( uiObj );
		if ( kClone != null )
		{
			kClone.SetActive( true );
		}
	}

	public void Hide( GameObject uiObj )
	{
		GameObject kClone;
		if ( m_Clones.TryGetValue( uiObj, out kClone ) && kClone != null )
		{
			kClone.SetActive( false );
		}
	}
}

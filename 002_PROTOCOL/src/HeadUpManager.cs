using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the head-up displays (HP bars, labels, gauges) that float over the map's objects. Init,
/// run once at start, makes their persistent root under the NGUI camera's anchor, so they draw with
/// the UI. The pool starts empty at CreateHeadUpPool, which then lets the preload begin
/// (PreLoadingSettings.InitializeComplete), and fills as head-ups are given back.
/// GetHeadUp gives an object its head-up of a name (the prefab Prefabs/UI/HeadUp/NAME), one per
/// object and name, hung under the object so that it moves with it; given back, it waits inactive
/// under the root for the next one of that name.
/// </summary>
public class HeadUpManager : NrTSingleton<HeadUpManager>
{
	private const string ROOT_NAME = "@HeadUp";

	private const string PREFAB_PATH = "Prefabs/UI/HeadUp/";

	private GameObject m_Root = null;
	private Dictionary<string, Stack<GameObject>> m_Pool = new Dictionary<string, Stack<GameObject>>();
	private Dictionary<GameObject, string> m_Names = new Dictionary<GameObject, string>();

	private HeadUpManager()
	{
	}

	public void Init()
	{
		if ( m_Root != null )
		{
			return;
		}

		m_Root = new GameObject( ROOT_NAME );
		GameObject kUIRoot = GameObject.Find( "UI Root (2D)" );
		if ( kUIRoot != null )
		{
			m_Root.transform.parent = kUIRoot.transform.FindChild( "Cam05_NGUI" ).FindChild( "Anchor" );
		}
		else
		{
			Object.DontDestroyOnLoad( m_Root );
		}
	}

	public IEnumerator CreateHeadUpPool( bool useCoroutine )
	{
		Init();
		PreLoadingSettings.Instance.InitializeComplete = true;
		yield break;
	}

	/// <summary>
	/// The owner's head-up of the name, made (or taken from the pool) when it has none; it shows
	/// when bShow is set. Null when the prefab is not there.
	/// </summary>
	public GameObject GetHeadUp( GameObject owner, string name, bool bShow = true )
	{
		if ( owner == null )
		{
			return null;
		}

		GameObject kHeadUp = FindHeadUp( owner, name );
		if ( kHeadUp == null )
		{
			kHeadUp = Take( name );
			if ( kHeadUp == null )
			{
				return null;
			}
			kHeadUp.transform.parent = owner.transform;
			kHeadUp.transform.localPosition = Vector3.zero;
		}

		kHeadUp.SetActive( bShow );
		return kHeadUp;
	}

	private GameObject FindHeadUp( GameObject owner, string name )
	{
		foreach ( Transform kChild in owner.transform )
		{
			string kName;
			if ( m_Names.TryGetValue( kChild.gameObject, out kName ) && kName == name )
			{
				return kChild.gameObject;
			}
		}
		return null;
	}

	private GameObject Take( string name )
	{
		Stack<GameObject> kPool;
		if ( m_Pool.TryGetValue( name, out kPool ) && kPool.Count > 0 )
		{
			return kPool.Pop();
		}

		GameObject kPrefab = Resources.Load( PREFAB_PATH + name ) as GameObject;
		if ( kPrefab == null )
		{
			return null;
		}

		GameObject kHeadUp = Object.Instantiate( kPrefab ) as GameObject;
		kHeadUp.name = kPrefab.name;
		m_Names.Add( kHeadUp, name );
		return kHeadUp;
	}

	public T GetChildControl<T>( GameObject headUp, string name ) where T : Component
	{
		if ( headUp == null )
		{
			return null;
		}

		Transform kChild = NkUtil.GetChild( headUp.transform, name );
		return ( kChild == null ) ? null : kChild.GetComponent<T>();
	}

	public void HeadUpActive( GameObject headUp, bool bActive )
	{
		if ( headUp != null )
		{
			headUp.SetActive( bActive );
		}
	}

	/// <summary>
	/// Gives the head-up back to the pool, inactive under the root.
	/// </summary>
	public void ReturnObject( GameObject headUp )
	{
		string kName;
		if ( headUp == null || m_Names.TryGetValue( headUp, out kName ) == false )
		{
			return;
		}

		Init();
		headUp.SetActive( false );
		headUp.transform.parent = m_Root.transform;

		Stack<GameObject> kPool;
		if ( m_Pool.TryGetValue( kName, out kPool ) == false )
		{
			kPool = new Stack<GameObject>();
			m_Pool.Add( kName, kPool );
		}
		if ( kPool.Contains( headUp ) == false )
		{
			kPool.Push( headUp );
		}
	}

	/// <summary>
	/// Takes the head-up away and clears the caller's reference: destroyed with bDestroy, else
	/// given back to the pool.
	/// </summary>
	public void DeleteHeadUp( ref GameObject headUp, bool bDestroy = true )
	{
		if ( headUp == null )
		{
			return;
		}

		if ( bDestroy )
		{
			m_Names.Remove( headUp );
			Object.Destroy( headUp );
		}
		else
		{
			ReturnObject( headUp );
		}
		headUp = null;
	}

	public void DeleteHeadUp( GameObject owner, string name, bool bDestroy )
	{
		if ( owner == null )
		{
			return;
		}

		GameObject kHeadUp = FindHeadUp( owner, name );
		DeleteHeadUp( ref kHeadUp, bDestroy );
	}
}

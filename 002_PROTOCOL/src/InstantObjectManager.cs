using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the short-lived effect objects (InstantObject) under one persistent root. Effects are
/// kept by prefab name: AddPrefabCaching stores an inactive copy of a loaded prefab under the root
/// (the loaded original may go), Remove puts a finished effect back, inactive, for reuse, Delete
/// destroys it, and DestroyAllObject destroys every effect and copy.
/// </summary>
public static class InstantObjectManager
{
	private const string ROOT_NAME = "@InstantObject";

	/// <summary>
	/// The most effects at once in one map cell and in the whole scene; QualityManager sets them
	/// for the quality level.
	/// </summary>
	public static int MAX_CELL_IN_EFFECT_NUM = 0;
	public static int MAX_HIT_EFFECT_NUM = 0;

	private static GameObject s_Root = null;
	private static Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
	private static Dictionary<string, Stack<GameObject>> s_Removed = new Dictionary<string, Stack<GameObject>>();

	public static GameObject GetRoot()
	{
		if ( s_Root == null )
		{
			s_Root = new GameObject( ROOT_NAME );
			Object.DontDestroyOnLoad( s_Root );
		}
		return s_Root;
	}

	public static void AddPrefabCaching( string prefName, GameObject prefab )
	{
		if ( prefab == null || s_Prefabs.ContainsKey( prefName ) )
		{
			return;
		}

		GameObject kCopy = Object.Instantiate( prefab ) as GameObject;
		kCopy.name = prefab.name;
		kCopy.transform.parent = GetRoot().transform;
		kCopy.SetActive( false );
		s_Prefabs.Add( prefName, kCopy );
	}

	/// <summary>
	/// One effect of a preloaded effect pack: kept as a prefab copy and counted on the game data
	/// loading bar, as the pack loads of buildings and sounds are.
	/// </summary>
	public static void EffectPreLoadComplete_Unit( string strKey, Object obj )
	{
		AddPrefabCaching( strKey, obj as GameObject );
		++TsLoaderManager.Instance.LoadCompleteCnt;
		LoginProgress.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_GAMEDATA, 6, TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt() );
	}

	/// <summary>
	/// The whole pack is in; its effects are copied already, so the pack itself goes.
	/// </summary>
	public static void EffectPreLoadComplete_Pack( GameObject PackRoot )
	{
		Object.Destroy( PackRoot );
		Debug.Log( "Effect pack loaded." );
	}

	public static void Remove( string prefName, GameObject obj )
	{
		if ( obj == null )
		{
			return;
		}

		obj.SetActive( false );
		obj.transform.parent = GetRoot().transform;

		Stack<GameObject> kRemoved;
		if ( s_Removed.TryGetValue( prefName, out kRemoved ) == false )
		{
			kRemoved = new Stack<GameObject>();
			s_Removed.Add( prefName, kRemoved );
		}
		kRemoved.Push( obj );
	}

	public static void Delete( string prefName, GameObject obj )
	{
		if ( obj != null )
		{
			Object.Destroy( obj );
		}
	}

	public static void DestroyAllObject()
	{
		if ( s_Root != null )
		{
			Object.Destroy( s_Root );
			s_Root = null;
		}
		s_Prefabs.Clear();
		s_Removed.Clear();
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the short-lived effect objects (InstantObject) under one persistent root. Effects are
/// kept by prefab name: AddPrefabCaching stores an inactive copy of a loaded prefab under the root
/// (the loaded original may go), Remove puts a finished effect back, inactive, for reuse, Delete
/// destroys it, and DestroyAllObject destroys every effect and copy. Make puts an effect at a map
/// position for a time (0 or less: until taken away), reusing one put back or copying the prefab
/// (loaded on first use); each effect carries an InstantObject that puts it back when its time is
/// up. Past MAX_HIT_EFFECT_NUM effects at once no more are made, except by MakeForce and
/// MakeWideMagic; while disable is set none are.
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

	public static bool disable = false;

	private static GameObject s_Root = null;
	private static HashSet<GameObject> s_Active = new HashSet<GameObject>();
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

		s_Active.Remove( obj );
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

	/// <summary>
	/// Takes back every effect of the prefab that stands on the ground area from (x, y) to
	/// (x + width, y + height).
	/// </summary>
	public static void Remove( string prefName, float x, float y, float width, float height )
	{
		foreach ( GameObject kObj in new List<GameObject>( s_Active ) )
		{
			InstantObject kIO = kObj.GetComponent<InstantObject>();
			if ( kIO == null || kIO.prefName != prefName )
			{
				continue;
			}

			Vector3 pos = kObj.transform.position;
			if ( pos.x >= x && pos.x <= x + width && pos.z >= y && pos.z <= y + height )
			{
				Remove( prefName, kObj );
			}
		}
	}

	public static void Delete( string prefName, GameObject obj )
	{
		if ( obj != null )
		{
			s_Active.Remove( obj );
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
		s_Active.Clear();
	}

	public static GameObject Make( string prefName, Vector3 pos, float time = 0f, GameObject gameObject = null, float scale = 1f, float angle = 0f )
	{
		return Make( prefName, pos, time, 0f, gameObject, Vector3.zero, angle, scale, false, false, false );
	}

	/// <summary>
	/// As Make, with a scale of its own on each axis.
	/// </summary>
	public static GameObject Make( string prefName, Vector3 pos, float time, GameObject gameObject, Vector3 scale, float angle )
	{
		GameObject kObj = Make( prefName, pos, time, 0f, gameObject, Vector3.zero, angle, 1f, false, false, false );
		if ( kObj != null )
		{
			kObj.transform.localScale = scale;
		}
		return kObj;
	}

	public static GameObject Make( string prefName, Vector3 pos, float time, GameObject gameObject, float scale, bool bForce )
	{
		return Make( prefName, pos, time, 0f, gameObject, Vector3.zero, 0f, scale, bForce, false, false );
	}

	public static GameObject Make( string prefName, Vector3 pos, float time, float endTime, GameObject parent = null, float scale = 1f, bool bForce = false )
	{
		return Make( prefName, pos, time, endTime, parent, Vector3.zero, 0f, scale, bForce, false, false );
	}

	/// <summary>
	/// Puts the effect at pos (under parent when one is given), turned by angles and angle about
	/// the up axis, scaled by scale, for time seconds and then endTime more for its end animation.
	/// bSingle keeps one effect of the prefab: one still out is taken back first. Null while
	/// disabled, past the limit (unless bForce or bWideMagic), or when the prefab is not there.
	/// </summary>
	public static GameObject Make( string prefName, Vector3 pos, float time, float endTime, GameObject parent, Vector3 angles, float angle, float scale, bool bForce, bool bWideMagic, bool bSingle )
	{
		if ( disable )
		{
			return null;
		}
		if ( bForce == false && bWideMagic == false && MAX_HIT_EFFECT_NUM > 0 && s_Active.Count >= MAX_HIT_EFFECT_NUM )
		{
			return null;
		}

		if ( bSingle )
		{
			foreach ( GameObject kOld in new List<GameObject>( s_Active ) )
			{
				InstantObject kOldIO = kOld.GetComponent<InstantObject>();
				if ( kOldIO != null && kOldIO.prefName == prefName )
				{
					Remove( prefName, kOld );
				}
			}
		}

		GameObject kObj = Take( prefName );
		if ( kObj == null )
		{
			return null;
		}

		kObj.transform.parent = ( parent != null ) ? parent.transform : GetRoot().transform;
		kObj.transform.position = pos;
		kObj.transform.rotation = Quaternion.Euler( angles.x, angles.y + angle, angles.z );
		kObj.transform.localScale = new Vector3( scale, scale, scale );
		kObj.SetActive( true );

		InstantObject kIO = kObj.GetComponent<InstantObject>();
		if ( kIO == null )
		{
			kIO = kObj.AddComponent<InstantObject>();
		}
		kIO.Set( true, time, prefName, endTime );

		s_Active.Add( kObj );
		return kObj;
	}

	/// <summary>
	/// An effect put back before, or a new copy of the prefab, which is loaded and kept on first use.
	/// </summary>
	private static GameObject Take( string prefName )
	{
		Stack<GameObject> kRemoved;
		while ( s_Removed.TryGetValue( prefName, out kRemoved ) && kRemoved.Count > 0 )
		{
			GameObject kReused = kRemoved.Pop();
			if ( kReused != null )
			{
				return kReused;
			}
		}

		if ( s_Prefabs.ContainsKey( prefName ) == false )
		{
			AddPrefabCaching( prefName, Resources.Load( prefName ) as GameObject );
		}

		GameObject kPrefab;
		if ( s_Prefabs.TryGetValue( prefName, out kPrefab ) == false )
		{
			return null;
		}

		GameObject kObj = Object.Instantiate( kPrefab ) as GameObject;
		kObj.name = kPrefab.name;
		return kObj;
	}

	public static GameObject MakeForce( string prefName, Vector3 pos, float time, float endTime, GameObject parent, float scale = 1f )
	{
		return Make( prefName, pos, time, endTime, parent, Vector3.zero, 0f, scale, true, false, false );
	}

	public static GameObject MakeWideMagic( string prefName, Vector3 pos, float time, GameObject parent, float scale = 1f )
	{
		return Make( prefName, pos, time, 0f, parent, Vector3.zero, 0f, scale, false, true, false );
	}

	public static GameObject MakeWideMagic( string prefName, Vector3 pos, float time, float endTime, GameObject parent, float scale, bool bSingle = false )
	{
		return Make( prefName, pos, time, endTime, parent, Vector3.zero, 0f, scale, false, true, bSingle );
	}

	public static GameObject MakeSingle( string prefName, Vector3 pos, float time, GameObject parent = null )
	{
		return Make( prefName, pos, time, 0f, parent, Vector3.zero, 0f, 1f, false, false, true );
	}

	/// <summary>
	/// An effect of which only the parts whose names contain containStr show (as the parts in one
	/// team's colour); all show when containStr is empty.
	/// </summary>
	public static GameObject MakeEffectInActiveString( string prefName, Vector3 pos, float time, float endTime, GameObject parent, float scale, string containStr )
	{
		GameObject kObj = Make( prefName, pos, time, endTime, parent, scale );
		if ( kObj == null || string.IsNullOrEmpty( containStr ) )
		{
			return kObj;
		}

		foreach ( Transform kChild in kObj.transform )
		{
			kChild.gameObject.SetActive( kChild.name.Contains( containStr ) );
		}
		return kObj;
	}

	/// <summary>
	/// Plays the effect's end animation and takes it away endTime later.
	/// </summary>
	public static void RemoveEndPlay( GameObject obj, string aniName, float endTime )
	{
		if ( obj == null )
		{
			return;
		}

		InstantObject kIO = obj.GetComponent<InstantObject>();
		if ( kIO == null )
		{
			Animator kAnimator = obj.GetComponentInChildren<Animator>();
			if ( kAnimator != null )
			{
				kAnimator.Play( aniName );
			}
			Object.Destroy( obj, endTime );
			return;
		}

		kIO.endTime = endTime;
		kIO.PlayEndAnimation();
	}

	/// <summary>
	/// Puts every effect that is out back.
	/// </summary>
	public static void RemoveAll()
	{
		foreach ( GameObject kObj in new List<GameObject>( s_Active ) )
		{
			InstantObject kIO = kObj.GetComponent<InstantObject>();
			Remove( ( kIO == null ) ? kObj.name : kIO.prefName, kObj );
		}
	}

	public static int GetCount()
	{
		return s_Active.Count;
	}
}

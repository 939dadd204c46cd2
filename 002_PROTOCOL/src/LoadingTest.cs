/*
 * Sets the loader manager to load objects, sounds and scenes synchronously from asset bundles and
 * points the loader at a local data root taken from the Inspector. The static test methods load
 * prefabs through the manager with a load type passed in by the caller, clone each loaded prefab
 * ten times, activate every clone and log its instance ID.
 */
using UnityEngine;

public class LoadingTest : MonoBehaviour {

	/// <summary>
	/// Set in the Inspector and copied to TsLoader.localRoot in Start.
	/// </summary>
	[SerializeField] private string LocalDataRoot;

	void Start () 
    {
		TsLoaderManager.Instance.ObjectLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
		TsLoaderManager.Instance.SoundLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;
		TsLoaderManager.Instance.SceneLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync;

		TsLoader.localRoot = LocalDataRoot;
	}
	
	public static void Test_Instantiate_is_Clone( TsLoadRequest.LoadType eLoadType )
	{
		// The prefab is loaded once and then cloned, so the ten logged IDs are those of the
		// clones, not of the loaded prefab.
		GameObject preload = TsLoaderManager.Instance.Load_Object( "prefabs/building/wreckage_01/wreckage05", eLoadType );

		for( int i = 0; i < 10; i++ )
		{
			// The as-cast gives null if the clone is not a GameObject, and SetActive on the next
			// line would then throw.
			GameObject temp = GameObject.Instantiate(preload) as GameObject;
			temp.SetActive(true);
			
			Debug.Log( "TEST: " + temp.GetInstanceID() );
		}
	}
	
	public static void Test_Char_Share( TsLoadRequest.LoadType eLoadType )
	{
		// Two character prefabs and one effect prefab are loaded before any cloning; each then
		// gets its own loop of ten, so thirty IDs are logged in load order.
		GameObject preload0 = TsLoaderManager.Instance.Load_Object( "prefabs/char/archer", eLoadType );
		GameObject preload1 = TsLoaderManager.Instance.Load_Object( "prefabs/char/swordman", eLoadType );

		GameObject preload2 = TsLoaderManager.Instance.Load_Object( "Prefabs/Effects/eff_general000_powerup", eLoadType );
		
		for( int i = 0; i < 10; i++ )
		{
			GameObject temp = GameObject.Instantiate(preload0) as GameObject;
			temp.SetActive(true);
			
			Debug.Log( "TEST: " + temp.GetInstanceID() );
		}
		
		for( int i = 0; i < 10; i++ )
		{
			GameObject temp = GameObject.Instantiate(preload1) as GameObject;
			temp.SetActive(true);
			
			Debug.Log( "TEST: " + temp.GetInstanceID() );
		}
		
		for( int i = 0; i < 10; i++ )
		{
			GameObject temp = GameObject.Instantiate(preload2) as GameObject;
			temp.SetActive(true);
			
			Debug.Log( "TEST: " + temp.GetInstanceID() );
		}
	}

	public static void Test_Material_Share( TsLoadRequest.LoadType eLoadType )
	{
		// Same pattern as Test_Char_Share, using three building prefabs.
		GameObject preload0 = TsLoaderManager.Instance.Load_Object( "prefabs/building/barrack_01/barrack_01", eLoadType );
		GameObject preload1 = TsLoaderManager.Instance.Load_Object( "prefabs/building/wreckage_01/quest_wreckage05", eLoadType );
		GameObject preload2 = TsLoaderManager.Instance.Load_Object( "prefabs/building/wreckage_01/quest_wreckage06", eLoadType );
		
		for( int i = 0; i < 10; i++ )
		{
			GameObject temp = GameObject.Instantiate(preload0) as GameObject;
			temp.SetActive(true);
			
			Debug.Log( "TEST: " + temp.GetInstanceID() );
		}
		
		for( int i = 0; i < 10; i++ )
		{
			GameObject temp = GameObject.Instantiate(preload1) as GameObject;
			temp.SetActive(true);
			
			Debug.Log( "TEST: " + temp.GetInstanceID() );
		}
		
		for( int i = 0; i < 10; i++ )
		{
			GameObject temp = GameObject.Instantiate(preload2) as GameObject;
			temp.SetActive(true);
			
			Debug.Log( "TEST: " + temp.GetInstanceID() );
		}
	}

	void Update () 
	{
	
	}
}

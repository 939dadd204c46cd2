/*
 * A lazily created singleton: the first Instance read makes a persistent "PracticeModeManager"
 * object and attaches this component. Initialize, Start and Update are empty.
 */
using UnityEngine;

public class PracticeModeManager : MonoBehaviour
{
	// Singleton Patern : It is must be not changed.
	private static string RootGameObjectName = "PracticeModeManager";
	private static GameObject RootGameObject = null;
	private static PracticeModeManager Inst = null;

	public static PracticeModeManager Instance
	{
		get
		{
			if (Inst == null)
			{
				RootGameObject = new GameObject(RootGameObjectName);
				Inst = RootGameObject.AddComponent<PracticeModeManager>();
				DontDestroyOnLoad(RootGameObject);
			}
			return Inst;
		}
	}


	public void Initialize()
	{

	}

	private void Start()
	{

	}

	private void Update()
	{
		
	}
}

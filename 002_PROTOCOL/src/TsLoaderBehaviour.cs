using System.Collections.Generic;
using UnityEngine;
using System.IO;

//로더를 컨트롤 하는 클래스
public class TsLoaderBehaviour : MonoBehaviour
{
	public List<TsLoadRequest> loadRequests = new List<TsLoadRequest>();
	public List<TsLoader> loaders = new List<TsLoader>();
	bool isLoaded = false;

	void Awake()
	{
		LoadProcess();
	}

	/// <summary>
	/// All loads run before any post-process, and all of it happens in Awake, so async assets may
	/// not exist yet when post-processing runs.
	/// </summary>
	void LoadProcess()
    {
		// 리퀘스트 갯수만큼 로더 생성 
		foreach (var request in loadRequests)
		{
			TsLoader loader = TsLoader.Create(request);
			loaders.Add(loader);
		}

		// 리퀘스트에 대한 로드 처리부
		for (int i = 0; i < loadRequests.Count; i++)
		{
			loaders[i].Load();
			// Throws when Load produced no LoadObject, for example when the load type picks no
			// loader.
			ReferCountAdd(loaders[i]);
		}

		// 후처리 함수 ZZZ 오브젝트가 씬에 들어올때 메모리에 로드된 어셋을 직접 원하는 곳에 꽃아줍니다. UIAtlas 같은 경우 몇몇개의 셰이더를 참조하지 못하는 일이 생깁니다
		__LoadPostProcess();

		isLoaded = true;
	}

	private void __LoadPostProcess()
	{
		foreach (TsLoader ref_Loader in loaders)
		{
			bool refResult = TsLoadPostProcess.DoPostProcess(gameObject, ref_Loader);
			if (refResult == false)
            {
            }
		}
	}

	private void ReferCountAdd(TsLoader loader)
	{
		loader.LoadObject.Increment();
	}

	void OnDestroy()
	{
		DelRefCount();
	}

	//로드할때 refCount 올린거 내려줍니다.
	private void DelRefCount()
	{
		// 어차피 씬바뀌면 서버 다 지움
		if(TsLoaderManager.isNullInstance())
			return;
			
		if (loaders != null)
		{
			for (int i = 0; i < loaders.Count; ++i)
			{
				loaders[i].LoadObject.Decrement();
			}
		}
	}
}

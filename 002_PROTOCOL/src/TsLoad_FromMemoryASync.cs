using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 메모리에 로드하는 메소드
/// </summary>
public class TsLoad_FromMemoryASync : TsLoader.ILoad
{
	public TsLoad_FromMemoryASync()
	{
		
	}

	/// <summary>
	/// Loads the whole file into memory, waits for the async bundle creation one frame at a time,
	/// and then reports to the manager under the path with the suffix removed.
	/// </summary>
	public override IEnumerator Load_ASync(TsLoadObject data)
	{
		string assetBundleExt = string.Empty;
		// The key is derived only for prefab bundles; other paths keep their suffix in strKey.
		assetBundleExt = ".prefab_mobile_and.assetbundle";

		if (base.Load(data) == false)
		{
			Debug.LogError(string.Format("어셋번들 파일이 존재하지 않습니다 FilePath : {0}", AssetBundle_FilePath));
			yield break;
		}
		
		using (FileStream fr = new FileStream(AssetBundle_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
		{
			byte[] buffer = new byte[fr.Length];
			int read = fr.Read(buffer, 0, (int)fr.Length);

			AssetBundleCreateRequest abr = AssetBundle.CreateFromMemory(buffer);
			while (!abr.isDone)
			{
				yield return true;
			}

			data.Obj = abr.assetBundle.mainAsset;
			// Loaders[0] is the request that created the load object; an "_a" asset is added only
			// for mask requests.
			if (data.Loaders[0].Request.objectType == TsLoadRequest.PostProcessType.TEXTURE_MASK)
				data.ObjList.Add(abr.assetBundle.Load(data.Obj.name + "_a"));

			// 어셋번들을 언로드 해줍니다. ( actor의 active를 false해줄 경우 GameObject이름을 못찾습니다 )
			abr.assetBundle.Unload(false);

			// 어셋 번들 옆에 .prefab_mobile_and.assetbundle(확장명)을 제거한 이름
			string strKey = data.filePath.Replace(assetBundleExt, string.Empty);

			// 유닛 로드 완료 함수 호출
			TsLoaderManager.Instance.Unit_LoadFunctionCall(strKey, strKey, data.Obj);
			// 로드 완료 함수 호출
			TsLoaderManager.Instance.CompleteLoadFunctionRemove(strKey);
		}
	}
}

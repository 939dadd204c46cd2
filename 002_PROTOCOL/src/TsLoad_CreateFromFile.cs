using System;
using UnityEngine;

/// <summary>
/// CreateFromFile로 로드를 시도
/// </summary>
public class TsLoad_CreateFromFile : TsLoader.ILoad
{
    public TsLoad_CreateFromFile()
    {
		
    }

    /// <summary>
    /// Reads the bundle straight from disk and keeps only mainAsset; the method returns false
    /// when the bundle or its main asset is null.
    /// </summary>
    public override bool Load(TsLoadObject data)
    {
        if (base.Load(data) == false)
        {
			Debug.LogError(string.Format("어셋번들 파일이 존재하지 않습니다 FilePath : {0}", AssetBundle_FilePath));
			return false;
		}

		AssetBundle assetBundle = AssetBundle.CreateFromFile(AssetBundle_FilePath);

		if (assetBundle == null)
		{
			Debug.Log("Assetbundle is null");
		}
		else if(assetBundle.mainAsset != null)
		{
			data.Obj = assetBundle.mainAsset;
			
			// 어셋번들을 언로드 해줍니다. ( actor의 active를 false해줄 경우 GameObject이름을 못찾습니다 )
			assetBundle.Unload(false);
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		return data.Obj != null;
	}
}

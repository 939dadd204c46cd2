using System.IO;
using UnityEngine;

/// <summary>
/// 메모리에 동기 로드
/// </summary>
public class TsLoad_FromMemorySync : TsLoader.ILoad
{
	public TsLoad_FromMemorySync()
	{
		
	}

	public override bool Load(TsLoadObject data)
	{
		if (base.Load(data) == false)
		{
			Debug.LogError(string.Format("어셋번들 파일이 존재하지 않습니다 : {0}", AssetBundle_FilePath));
			// Missing art: a blank placeholder, from Resources as TsLoad_FromAssetOrResource falls back.
			data.Obj = Resources.Load(data.fileDir + "/" + Path.GetFileNameWithoutExtension(data.fileName));
			return false;
		}

		AssetBundle assetBundle = null;

		try
		{
			using (FileStream fr = new FileStream(AssetBundle_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				byte[] buffer = new byte[fr.Length];
				int read = fr.Read(buffer, 0, (int)fr.Length);
				
				assetBundle = AssetBundle.CreateFromMemoryImmediate(buffer);
				data.Obj = assetBundle.mainAsset;
				if (data.Loaders[0].Request.objectType == TsLoadRequest.PostProcessType.TEXTURE_MASK)
					data.ObjList.Add(assetBundle.Load(data.Obj.name + "_a"));
                        
				// 어셋번들을 언로드 해줍니다. ( actor의 active를 false해줄 경우 GameObject이름을 못찾습니다 )
				assetBundle.Unload(false);
			}
		}
		catch
		{
			Debug.LogError(" AssetBundle Load Failed!!! FilePath : " + AssetBundle_FilePath);
			return false;
		}

		return true;
	}
}

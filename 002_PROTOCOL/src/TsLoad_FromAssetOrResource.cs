/*
 * Loads an asset bundle from an "APKResources" folder under the load root and falls back to
 * Resources when the bundle file is missing. The first step rewrites the data's path and
 * directory, so the prefix is also in effect for the fallback and for later users of the same
 * TsLoadObject.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Application.persistentDataPath 를 기준으로 로드를 시도
/// </summary>
public class TsLoad_FromAssetOrResource : TsLoader.ILoad
{
    string APKResourcesFolderName = "APKResources";

    public TsLoad_FromAssetOrResource()
    {
		
    }

    public override bool Load(TsLoadObject data)
    {
		// The prefix is added to the shared data object in place; calling Load twice on the same
		// data would add it twice.
		data.filePath = APKResourcesFolderName + "/" + data.filePath;
		data.fileDir = APKResourcesFolderName + "/" + data.fileDir;

		// 어셋번들 파일 유무 파악
		if (base.Load(data) == false)
        {            
			Debug.Log(string.Format("{0} 파일이 존재하지 않습니다. Resource에서 로드하겠습니다.", AssetBundle_FilePath));
            // Example: fileDir "ui" becomes "APKResources/ui", and fileName "icon.png" gives the
            // Resources path "APKResources/ui/icon".
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(data.fileName);
            string fileName = string.Format("{0}/{1}", data.fileDir, fileNameWithoutExtension);

            UnityEngine.Object refObject = Resources.Load(fileName);
            if (refObject == null)
			{
               Debug.LogError(string.Format("리소스 파일이 없습니다---{0}", fileName));
                return false;

            }

            data.Obj = refObject;
            return true;
        }
        else
        {
			AssetBundle assetBundle = null;

			try
			{
				// The whole file is read into memory and opened with CreateFromMemoryImmediate;
				// Unload(false) frees the bundle but keeps mainAsset in data.Obj.
				using (FileStream fr = new FileStream(AssetBundle_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					byte[] buffer = new byte[fr.Length];
					fr.Read(buffer, 0, (int)fr.Length);

					assetBundle = AssetBundle.CreateFromMemoryImmediate(buffer);
					data.Obj = assetBundle.mainAsset;

					// 어셋번들을 언로드 해줍니다. ( actor의 active를 false해줄 경우 GameObject이름을 못찾습니다 )
					assetBundle.Unload(false);
				}
			}
			catch
			{
				// Any exception while reading or opening the bundle is logged and turned into
				// false.
				Debug.LogError(" AssetBundle Load Failed!!! FilePath : " + AssetBundle_FilePath);
				return false;
			}


		}		


        return true;
    }
}

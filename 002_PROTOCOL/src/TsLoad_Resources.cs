/*
 * Loads the request's asset through Resources.Load, using the data's directory plus the file name
 * with its extension and anything after the first dot removed.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 리소스 로드
/// </summary>
public class TsLoad_Resources : TsLoader.ILoad
{
	public TsLoad_Resources()
	{
		
	}

	public override bool Load(TsLoadObject data)
	{
		bool refResult = false;

		string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(data.fileName);
		string fileName = string.Format("{0}/{1}", data.fileDir, fileNameWithoutExtension);

		// Only the part before the first dot is used, so "ui/icon.big.png" loads "ui/icon".
		string[] refFileName = fileName.Split('.');

		UnityEngine.Object refObject = Resources.Load(refFileName[0], typeof(Object));
		if (refObject == null)
		{
			Debug.LogError(string.Format("리소스 파일이 없습니다---{0}", fileName));
		}
		else
		{
			// 로드 후에 확장자도 변경된다. 1.dds -> 1.png로

			string loadFileName = refObject.name.ToLower();

			// data.Obj is set only when the loaded name, lowercased, equals the requested name,
			// but the method still returns true whenever something was found.
			if (loadFileName == fileNameWithoutExtension)
			{
				data.Obj = refObject;
			}

			refResult = true;
		}

		return refResult;
	}
}

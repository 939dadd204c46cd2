/*
 * Creates one loader per request, reuses a cached load object when the manager already has one,
 * and otherwise picks an ILoad implementation by the request's eLoadType. Synchronous types load
 * at once; the pack and async types are handed to the manager as coroutines, and Load returns true
 * before they finish. The nested ILoad base resolves the file path against EditorLoadPath and
 * records it for the subclasses' reads and error messages. Post-processing is a separate step that
 * the caller runs after Load.
 */
using System.Text;
using System.Collections;
using UnityEngine;
using System.IO;

/// <summary>
/// 로드
/// </summary>
public class TsLoader
{
	// 부모
	public delegate void LoadCompletedEventHandler(TsLoader loader);

	// 로드 완전 끝
	public event LoadCompletedEventHandler LoadCompleted;
	private static string  EditorLoadPath;
	private static string  SDLoadPath;

	public static string localRoot
	{
		get { return Application.persistentDataPath; }
		// The getter returns persistentDataPath, but the setter writes EditorLoadPath, which
		// GetDataFilePath uses as its root.
		set { EditorLoadPath = value; }
	}
	public static string SDRoot
	{
		get { return Application.persistentDataPath; }
		set { SDLoadPath = value; }
	}

	public static bool UseSDPath { get; set; }

    public TsLoadObject LoadObject;

	public bool IsCompleted { get; set; }
	public bool IsLoaded { get; set; }
	public bool IsSync { get; set; }

	public TsLoadRequest Request { get; set; }

	// 로더 구현부를 들고 있을 클래스 변수
	private ILoad LoadMethod = null;

	// 로더 생성하여 반환
	private TsLoader(TsLoadRequest request)
	{
		this.IsSync = true;
		this.IsCompleted = false;
		this.IsLoaded = false;
		this.Request = request;
	}

	// 로더 만들어 로더 반환해주는 T
	public static TsLoader Create(TsLoadRequest request)
	{
		TsLoader loader = null;
		if (loader == null)
		{
			// loader starts as null, so Create always returns a new loader.
			loader = new TsLoader(request);
		}
		else
		{
			loader.Request = request;
		}

		return loader;
	}// 로더생성


	// 주 로드 루틴 -
	// 키 던져줌
	public bool Load()
	{
		IsCompleted = false;
		IsLoaded = false;
		// The manager is asked for a cached object first; if one is found, no file is read and the
		// load counts as done.
		this.LoadObject = TsLoaderManager.Instance.FindLoadObject(this.Request);
		if (this.LoadObject == null)
		{ 
			IsLoaded = __firstLoad();
		}
		else
		{
			IsLoaded = true;	// 이러면 캐시에 있는 거 땡겨옴
		}
		return IsLoaded;
	}

	public bool DoPostProcess(GameObject target)
	{
		return TsLoadPostProcess.DoPostProcess(target, this);
	}

	//로드 루트 경로에 파일 경로를 붙인 전체 경로를 반환합니다.
	public static string GetDataFilePath(string filePath, bool useFileNameMD5 = false)
	{
		if (filePath == null) return string.Empty;

		// Joins EditorLoadPath and the file path with "/", for example "/root" and
		// "ui/a.assetbundle" give "/root/ui/a.assetbundle".
		StringBuilder refPath = new StringBuilder(EditorLoadPath);
		refPath.Append("/");
		refPath.Append(filePath);

		return refPath.ToString();
	}

	//최초 로드
	public bool __firstLoad()
	{
		bool refResult = false;

		//로드유형에 따른 로더 선정을 해보죠.
		if (this.Request.eLoadType == TsLoadRequest.LoadType.Resources
        || this.Request.eLoadType == TsLoadRequest.LoadType.None)
		{
			// None also loads from Resources.
			LoadMethod = new TsLoad_Resources();
			IsSync = true;
		}
		else if (this.Request.eLoadType == TsLoadRequest.LoadType.CreateFromFile)
		{
			LoadMethod = new TsLoad_CreateFromFile();
			IsSync = true;
		}
		else if (this.Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Sync)
		{
			LoadMethod = new TsLoad_FromMemorySync();
			IsSync = true;
		}
		else if (this.Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_ASync)
        {
			LoadMethod = new TsLoad_FromMemoryASync();
			IsSync = true;
        }
		else if (this.Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Pack)
		{
			LoadMethod = new TsLoad_FromMemoryASync_Pack();
			IsSync = true;
		}
		else if(this.Request.eLoadType == TsLoadRequest.LoadType.FromAssetOrResource)
		{
			LoadMethod = new TsLoad_FromAssetOrResource();
			IsSync = true;
		}

		if (LoadMethod != null)
		{
            LoadObject = new TsLoadObject(this);
            // Resources loads are not registered with the manager, so later requests for them do
            // not find a cached object and load again.
            if (this.Request.eLoadType != TsLoadRequest.LoadType.Resources)
            {
                TsLoaderManager.Instance.NewLoadObject(LoadObject);
            }

			if (Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Pack ||
				Request.eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_ASync)
			{
				// For the pack and async types, true only means the coroutine was started; the
				// loaded asset arrives later through the manager's callbacks.
				refResult = true;
				TsLoaderManager.Instance.StartLoadASync(LoadMethod.Load_ASync, LoadObject);
			}
			else
			{
				// 실제 로드를 호출
				refResult = LoadMethod.Load(LoadObject);
			}
		}		

		return refResult;
	}

	//로드 끝났으면 끝낸다.
	public void OnLoadCompleted()
	{
		// IsCompleted makes the event fire once; Load resets it, so a reload can fire it again.
		if (IsCompleted==false)
        {
            if (LoadCompleted != null)
                LoadCompleted(this);
            IsCompleted = true;
        }
	}

	public class ILoad
	{
		protected string AssetBundle_FilePath;

		public ILoad()
        {
			
        }

        // 자식클래스가 재정의 해서 쓸거임
        public virtual bool Load(TsLoadObject data)
		{
			// Subclasses call this base first; it sets AssetBundle_FilePath even when the file is
			// missing, so they can log the path or fall back.
			if( FileExistsCheck(data) == false )
            {
				return false;
            }
			return true;
		}

		public virtual IEnumerator Load_ASync(TsLoadObject data)
		{
			yield return null;
        }

		/// <summary>
		/// 파일을 체크하고 데이터를 설정
		/// </summary>
		bool FileExistsCheck(TsLoadObject data)
		{
			// AssetFilePath 는 /을 사용
			string assetFilePath = data.filePath.Replace("\\", "/");
			// Backslashes become "/" before the root is added, so Windows-style paths resolve the
			// same way.
			string filePath = TsLoader.GetDataFilePath(assetFilePath);

			bool refResult = true;

			if (!File.Exists(filePath))
			{
				refResult = false;			
			}
			AssetBundle_FilePath = filePath;

			return refResult;
		}
	}
}

using System.IO;
using UnityEngine;

/// <summary>
/// 어떤 방식으로 로드할것인지 결정합니다.
/// </summary>
[System.Serializable]
public class TsLoadRequest
{
	/// <summary>
	/// Picks the loader class in TsLoader.__firstLoad; None is handled the same as Resources.
	/// </summary>
	public enum LoadType
	{
		None = 0,
		Resources               = 1,	//일반로드
		CreateFromFile          = 2,	//CreateFromFile 함수사용.1.0 버전에서 만들었던 방식이나 실제 로그보면 Mono_HeapSize는 늘고 ManagedHeapSize 는 유지랑
		AssetBundleLoad_Sync    = 3,	//AssetBundle.CreateFromMemoryImmediate( buffer ); 함수로 로드하지만 동기로 기다린다
		AssetBundleLoad_ASync   = 4,	//비동기로드
		AssetBundleLoad_Pack	= 5,		//하나의 번들안에 여러개의 오브젝월를 로드
		FromAssetOrResource		= 6,	//어셋or 리소스
	}

	/// <summary>
	/// Default used by the parameterless constructor, and by the four-argument one when it is given
	/// None.
	/// </summary>
	public static LoadType GlobalType = LoadType.None;

	//-------------------------------------------------이건 무슨무슨 리소스유형이냐
	public enum PostProcessType
	{
		/// <summary>
		/// The numeric values index TsLoadPostProcess._processor, so COUNT must stay last.
		/// </summary>
		NONE = 0,

		// NGUI
		NGUI_SPRITE,
		NGUI_AUDIO,
		NGUI_FONT,
		NGUI_MATERIAL,	//머터리얼 만을 위한 로드
		NGUI_TEXTURE,	//텍스쳐 만을 위한 로드?

		TEXTURE,		// 텍스쳐 로드후 메쉬에 입히기
		TEXTURE_MASK,	// 텍스쳐 마스크
		MATERIAL,		// 머터리얼 로드후 메쉬에 입히기

		AUDIO,
		MESH,

		OTHER_RESOURCE, // 기타 리소스

		COUNT,
	}

	public PostProcessType objectType;
	//-------------------------------------------------
	public LoadType eLoadType;

	[SerializeField]
	private string _filePath = string.Empty;
	[SerializeField]
	private string _fileName = string.Empty;
	[SerializeField]
	private string _fileDir = string.Empty;

	public string extraString;

	public TsLoadRequest()
	{
        // The serializer calls this constructor, so assets deserialized from data start with
        // GlobalType before their saved fields are written over it.
        eLoadType = GlobalType;
    }

    public TsLoadRequest(LoadType eType)
	{
		eLoadType = eType;
	}

	/// <summary>
	/// FilePath is set after eLoadType on purpose, because the setter reads eLoadType to decide
	/// whether to add the bundle suffix.
	/// </summary>
	public TsLoadRequest(LoadType eType, string filePath)
	{
		eLoadType = eType;
		this.FilePath = filePath;
	}

	public TsLoadRequest(string filePath, string exString, PostProcessType ObjType, LoadType loadType = LoadType.None)
	{
		this.extraString	= exString;
		this.objectType     = ObjType;

		if (loadType == LoadType.None) loadType = GlobalType;
		this.eLoadType = loadType;
		// FilePath is set after eLoadType, because the setter reads eLoadType to decide on the suffix.
		this.FilePath	    = filePath;
	}

	/// <summary>
	/// 이건 Asset절대경로에서 assetBundleExt만 뺀 순수 경로명을요.
	/// </summary>
	public string FilePath
    {
		get
        {
			return _filePath;
        }
		set
		{
			string ref_filePath = value;
			// Removes the project data path to leave a relative path, e.g.
			// "<dataPath>/ui/a.prefab" becomes "/ui/a.prefab".
			if (ref_filePath.Contains(Application.dataPath))
			{
				ref_filePath = ref_filePath.Replace(Application.dataPath, string.Empty);
			}
			_filePath = ref_filePath;
			// _fileName is taken before the suffix is added and is lowercased; _filePath keeps its
			// case.
			_fileName = Path.GetFileName(ref_filePath).ToLower();
			//internal로부터 어셋번들을 로드한다면 빌드에 추가되는 확장자  FBX, JPG, textAsset(*.txt), PDF, XML, wav, ogg, aif, png, vag, dds, tga, mp3, amr, byte, bytes. spt, spm, ios 제외한다 원하는 파일로만 만든다.
			if (this.eLoadType != LoadType.Resources && this.eLoadType != LoadType.FromAssetOrResource)
            {
				// Only _filePath gets the suffix. For example "ui/a.prefab" becomes
				// "ui/a.prefab_mobile_and.assetbundle", while FileName stays "a.prefab".
				__AddExtension();
			}
			_fileDir = Path.GetDirectoryName(ref_filePath);
		}
	}
	public string FileName
	{
		get
		{
			return _fileName;
		}
	}
	//확장자 없는 파일명만
	public string FileNameWithoutExtension
	{
		get
		{
			return Path.GetFileNameWithoutExtension(this._filePath);
		}
	}
	public string FileDir
	{
		get
		{
			return _fileDir;
		}
	}

	void __AddExtension()
    {
		// This checks _fileName and not _filePath, so setting a path twice can add "_mobile_and"
		// twice.
		if (_fileName.Contains("_mobile_and") == false)
		{
			_filePath += "_mobile_and";
		}

		if (_filePath.Contains(".assetbundle") == false)
		{
			_filePath += ".assetbundle";
		}
	}


	/// <summary>
	/// 로더를 호출하여 에셋번들을 로드.
	/// </summary>
	public TsLoader Load()
	{
		// Creates a new loader on every call; the result of Load is returned to the caller without
		// being acted on here.
		TsLoader loader = TsLoader.Create(this);
		bool isLoaded = loader.Load();

		if (isLoaded == false)
		{
			//이녀석에게 로드에 실패했을 때..
		}
		return loader;
	}

	public TsLoader GetLoader()
	{
		TsLoader loader = TsLoader.Create(this);
		return loader;
	}


}

using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 팩으로 묶은 메모리 로드
/// </summary>
public class TsLoad_FromMemoryASync_Pack : TsLoader.ILoad
{
	/// <summary>
	/// Up to this many assets are loaded and post-processed each frame, which spreads a large pack
	/// over several frames.
	/// </summary>
	public const int iRequestCnt = 10;	// 60프레임은 발크 방지를 위해 10씩 나눠서 처리한다.
	private System.Collections.Generic.List<string> PackList = new System.Collections.Generic.List<string>();	// 패킹된 에셋 이름 리스트
	private System.Collections.Generic.List<string> PackListType = new System.Collections.Generic.List<string>();	// 패킹된 에셋 타입 리스트
	private UnityEngine.Object[] LoadRequestList = new UnityEngine.Object[iRequestCnt];	// 비동기 요청 리스트

	private GameObject PackRoot;
	private AssetBundle RootAssetBundle;
	private string assetBundleExt;
	private TsLoadObject LoadData;
	private FileStream fr;
	private int iMaxLoadCnt;
	private string strKeyName;

	public TsLoad_FromMemoryASync_Pack()
	{
		
	}

	/// <summary>
	/// Reads the list of asset names from the NDT text file next to the bundle, then loads those
	/// assets a batch per frame under one DontDestroyOnLoad root object.
	/// </summary>
	public override IEnumerator Load_ASync(TsLoadObject data)
	{
		assetBundleExt = "_mobile_and.assetbundle";
		LoadData = data;

		if( base.Load(LoadData) == false )
        {
			Debug.LogError(string.Format("어셋번들 파일이 존재하지 않습니다 FilePath : {0}", AssetBundle_FilePath));
			// Missing art: without its bundle the pack loads empty, and its completion is called.
			strKeyName = LoadData.fileName.Replace(assetBundleExt, string.Empty);
			LoadData.Obj = new GameObject(LoadData.filePath);
			TsLoaderManager.Instance.Pack_LoadFunctionCall(strKeyName, LoadData.Obj as GameObject);
			TsLoaderManager.Instance.CompleteLoadFunctionRemove(strKeyName);
			yield break;
		}

		// 어셋 번들 옆에 .prefab_mobile_and.assetbundle(확장명)을 제거한 이름
		strKeyName = LoadData.fileName.Replace(assetBundleExt, string.Empty);

		// Ndt 파일의 경로는 .assetbundle을 뺀 5_1_gu_vs_vk_event_wink.prefab.txt 경로이다.
		LoadNDT(string.Format("{0}.txt", AssetBundle_FilePath));

		// 로드해야할 해야할 에셋 숫자, 매니저에서 계산 해야하므로 넣는다.
		TsLoaderManager.Instance.AddMaxLoadCnt(strKeyName, iMaxLoadCnt);

		// Anicater를 위해 프리팹이 로딩되었을 때 초기화하는 부분이 필요.
		fr = new FileStream(AssetBundle_FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
		byte[] buffer = new byte[fr.Length];
		int read = fr.Read(buffer, 0, (int)fr.Length);

		AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(buffer);
		while (!request.isDone)
		{
			yield return true;
		}

		RootAssetBundle = request.assetBundle;

		PackRoot = new GameObject(LoadData.filePath);
		LoadData.Obj = PackRoot;
		GameObject.DontDestroyOnLoad(PackRoot);

		LoadData.fileName = LoadData.filePath.Replace(assetBundleExt, string.Empty);

		// while문 한바퀴에 10씩 로드
		while (PackList.Count != 0)
		{
			MainLoading();

			yield return true;
		}

		yield return true;

		CompletePackLoad();
	}

	/// <summary>
	/// 팩 로드가 완료되면 실행되는 메소드
	/// </summary>
	void CompletePackLoad()
	{
		// 로드가 완료된 후 마무리는 여기서 한다.
		RootAssetBundle.Unload(false);
		fr.Dispose();

		// 로드 완료 함수 호출
		TsLoaderManager.Instance.Pack_LoadFunctionCall(strKeyName, LoadData.Obj as GameObject);
		TsLoaderManager.Instance.CompleteLoadFunctionRemove(strKeyName);
	}

	/// <summary>
	/// 로딩 메인
	/// </summary>
	void MainLoading()
	{
		// A slot is filled and then emptied again in the same pass, so each frame loads at most
		// iRequestCnt assets.
		for (int Idx= 0; Idx< iRequestCnt; Idx++)
		{
			// 로드를 해서 Request 리스트에 담아준다.
			LoadASyncRequest(Idx);

			// Request가 모두 완료될 때 while이 풀어지고 여기에 왔을 때
			// 담긴 Request 리스트를 검사하고 초기화한다.
			if (LoadRequestList[Idx] == null)
				continue;

            // 생성전 초기화 함수
            PostProcess(LoadRequestList[Idx]);
            LoadRequestList[Idx] = null;
		}
	}

	/// <summary>
	/// 로드 함수
	/// </summary>
	/// <param name="abrIdx">요청 리스트 배열의 인덱스</param>
	void LoadASyncRequest(int abrIdx)
	{
		// 이미 해당 인덱스가 비어있지 않다면 리턴
		if (LoadRequestList[abrIdx] != null)
			return;
		// 팩리스트가 비어있다면 리턴
		if (PackList.Count == 0)
			return;

		// PackListType[0] is removed together with PackList[0], so each asset in the pack is
		// loaded with its own listed type.
		System.Type classType = System.Reflection.Assembly.GetAssembly(typeof(GameObject)).GetType(PackListType[0]);
		LoadRequestList[abrIdx] = RootAssetBundle.Load(PackList[0], classType);

		PackList.Remove(PackList[0]);
		PackListType.RemoveAt(0);
	}

	/// <summary>
	/// 임시로 하나 로드해서 하나씩 인스턴스를 생성
	/// </summary>
	/// <param name="obj">로드된 오브젝트</param>
	void PostProcess(UnityEngine.Object obj)
	{
		TsLoadObject newObj = null;
		GameObject setObj = null;

		if (obj is GameObject)
		{
			// Prefabs are instantiated under PackRoot and deactivated; the cache entry is keyed
			// "<name>.prefab" and stores the original asset.
			setObj = Object.Instantiate(obj) as GameObject;
			setObj.transform.parent = PackRoot.transform;
			setObj.name = obj.name;

			// 린덴쉐이더가 맥스에서 들어오는 쉐이더가 들어오므로 바꾼다.
			// Mesh가 아닌 UIMesh를 쓰면 바뀌지 않으니 나중에 확인
			Renderer[] ref_MeshRenderers = setObj.GetComponentsInChildren<Renderer>(true);

			for (int iCntMesh = 0; iCntMesh < ref_MeshRenderers.Length; iCntMesh++)
			{
				for (int iCntMat = 0; iCntMat < ref_MeshRenderers[iCntMesh].sharedMaterials.Length; iCntMat++)
				{
					if (ref_MeshRenderers[iCntMesh].sharedMaterials[iCntMat] == null)
						continue;

					// sharedMaterials returns a copy of the array, but the material objects in it
					// are shared, so the shader swap still reaches them.
					ref_MeshRenderers[iCntMesh].sharedMaterials[iCntMat].shader = Shader.Find(ref_MeshRenderers[iCntMesh].sharedMaterials[iCntMat].shader.name);
				}
			}

			setObj.SetActive(false);
			newObj = new TsLoadObject(string.Format("{0}.prefab", obj.name), null, null);
		}
		else if (obj is AudioClip)
		{
			AudioClip ref_AudioClip = obj as AudioClip;
			setObj = new GameObject(ref_AudioClip.name);
			AudioSource ref_AudioSource = setObj.AddComponent<AudioSource>();
			ref_AudioSource.clip = ref_AudioClip;
			setObj.transform.parent = PackRoot.transform;
			setObj.SetActive(false);
			newObj = new TsLoadObject(string.Format("{0}.wav", obj.name), null, null);
		}
		else
            Debug.LogError(string.Format("{0}  의 오브젝트 타입을 확인해 주세요 !!", obj));


		if (newObj != null)
		{
			newObj.Obj = obj;
			TsLoaderManager.Instance.NewLoadObject(newObj);
		}

		// 유닛 로드 완료 함수 호출
		TsLoaderManager.Instance.Unit_LoadFunctionCall(strKeyName, obj.name, setObj);
	}

	/// <summary>
	/// NDT 파일 로드
	/// </summary>
	void LoadNDT(string NDTPath)
	{
		ValtaNix.NDataReader Reader = new ValtaNix.NDataReader();
		if (!Reader.Load(NDTPath))
		{
			Debug.LogError(string.Format("팩 리스트를 읽지 못했어요 : {0}", NDTPath));
			return;
		}

		// Table 섹션 읽기
		ValtaNix.NDataSection TableSection = Reader["Table"];

		// packAssetInfo 리스트에 [key: Table, value: NDataSection] 이려고
		// foreach문을 수행하는 데 row가 NDataReader.Row 이지만 Key와 Value의 묶음 형식
		iMaxLoadCnt = TableSection.DataCount;
		foreach (ValtaNix.NDataReader.Row row in TableSection)
			PackList.Add(row.ToDataString());

		// Type 섹션 읽기
		ValtaNix.NDataSection TypeSection = Reader["Type"];
		foreach (ValtaNix.NDataReader.Row row in TypeSection)
			PackListType.Add(row.ToDataString());
	}
}

/*
 * Persistent singleton that fronts TsLoadRequest loading. It keeps a registry of TsLoadObject
 * entries by file name and a GameObject cache keyed by lower-case file name. Scene bundles are
 * read from disk before a scene loads asynchronously, and shaders are re-bound by name on loaded
 * renderers and atlases. Pack and unit completion callbacks are registered under lower-case keys
 * and invoked by separate calls with the same key. It also counts expected against completed loads
 * to report a percentage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class TsLoaderManager : MonoBehaviour
{
    #region Property
    /// <summary>
    /// True from the start of a scene coroutine until after ScenePostProcess has run.
    /// </summary>
    private bool Scene_Async_Start = false;
    public bool SceneAsyncStart
    {
        get { return Scene_Async_Start; }
        set { Scene_Async_Start = value; }
    }

    public bool bUnloadAll = false;
    //  UnLoad Unused Resources.
    private bool UnLoadResources = false;

    /// <summary>
    /// Defaults used whenever a caller passes LoadType.None.
    /// </summary>
    public TsLoadRequest.LoadType SceneLoadType = TsLoadRequest.LoadType.Resources;
    public TsLoadRequest.LoadType ObjectLoadType = TsLoadRequest.LoadType.Resources;
    public TsLoadRequest.LoadType SoundLoadType = TsLoadRequest.LoadType.Resources;

    /// <summary>
    /// Keyed by TsLoadObject.fileName; the first registration for a name wins.
    /// </summary>
    public Dictionary<string, TsLoadObject> objects = new Dictionary<string, TsLoadObject>();
    #endregion

    #region DELEGATE
    public delegate void Pack_LoadASyncComplete(GameObject PackRoot);
    public delegate void Unit_LoadASyncComplete(string strKey, Object obj);
    public delegate IEnumerator Load_ASyncFunc(TsLoadObject data);
    /// <summary>
    /// Both callback maps use lower-case keys; every accessor below lowers the key before lookup.
    /// </summary>
    public Dictionary<string, Pack_LoadASyncComplete> Pack_LoadCompleteList = new Dictionary<string, Pack_LoadASyncComplete>();
    public Dictionary<string, Unit_LoadASyncComplete> Unit_LoadCompleteList = new Dictionary<string, Unit_LoadASyncComplete>();
    #endregion

    #region SINGLETON
    private static TsLoaderManager _instance = null;
    private static GameObject _owner = null;
    public static TsLoaderManager Instance
    {
        get
        {
            if (null == _instance)
                CreateInstance();
            return _instance;
        }
    }

    public static void CreateInstance()
    {
        if (null == _owner)
        {

            _owner = GameObject.Find("@TsLoaderManager");
            if (null == _owner)
            {
                _owner = new GameObject("@TsLoaderManager");
                _owner.isStatic = true;
            }


            DontDestroyOnLoad(_owner);
        }


        _instance = _owner.GetComponent<TsLoaderManager>();
        if (null == _instance)
            _instance = _owner.AddComponent<TsLoaderManager>();
    }

    /// <summary>
    /// Checks without creating, unlike Instance, which would build the object on first access.
    /// </summary>
    public static bool isNullInstance()
    {
        if (null == _instance)
            return true;
        return false;
    }

    #endregion

    void Awake()
    {
    }

    void Start()
    {
    }

    #region Info
    public void NewLoadObject(TsLoadObject loadObject)
    {
        // A second object with the same fileName is ignored and the original entry stays.
        if (objects.ContainsKey(loadObject.fileName))
            return;

        objects.Add(loadObject.fileName, loadObject);
    }

    public void RemoveObjectList(TsLoadObject removeObject)
    {
        if (objects.ContainsKey(removeObject.fileName))
        {
            if (!objects.Remove(removeObject.fileName))
                Debug.LogError("list objects remove failed : " + removeObject.fileName);
        }
    }

    public TsLoadObject FindLoadObject(string assetFileName)
    {
        if (objects.Count == 0)
            return null;

        if (objects.ContainsKey(assetFileName))
            return objects[assetFileName];

        return null;
    }

    public TsLoadObject FindLoadObject(TsLoadRequest request)
    {
        if (objects.Count == 0)
            return null;

        if (objects.ContainsKey(request.FileName))
            return objects[request.FileName];

        return null;
    }
    #endregion

    #region Unload
    /// <summary>
    /// Only empties the registry; unlike Unload, it does not call UnloadObject on the entries.
    /// </summary>
    public void UnloadAll()
    {
        if (objects.Count == 0)
            return;

        objects.Clear();
    }

    /// <summary>
    /// Calls UnloadObject but does not itself remove the entry from objects; returns false for
    /// unknown names.
    /// </summary>
    public bool Unload(string objName)
    {
        if (objects.ContainsKey(objName))
        {
            objects[objName].UnloadObject();
            return true;
        }

        return false;
    }
    #endregion

    #region LoadSound
    /// <summary>
    /// Appends ".wav" to the given path, so "sound/bgm" requests "sound/bgm.wav". None falls back
    /// to SoundLoadType.
    /// </summary>
    public AudioClip Load_AudioClip(string strName, TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.None)
    {

        string objName = Path.GetFileName(strName).ToLower();
        AudioClip clip = null;

        TsLoadRequest req = null;

        if (loadType == TsLoadRequest.LoadType.None)
            req = new TsLoadRequest(SoundLoadType);
        else
            req = new TsLoadRequest(loadType);

        req.FilePath = string.Format("{0}.wav", strName);
        req.objectType = TsLoadRequest.PostProcessType.NONE;

        TsLoader loader = req.Load();

        // The as-cast yields null when the loaded object is not an AudioClip.
        if (loader.LoadObject.Obj != null)
            clip = loader.LoadObject.Obj as AudioClip;
        return clip;
    }
    #endregion
    #region Load
    /// <summary>
    /// Passes the path through with no extension and no caching; every call issues a new request.
    /// </summary>
    public Object Load_Resouce(string strName, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        Object resultobj = null;
        TsLoadRequest.LoadType loadType = ObjectLoadType;
        if (eLoadType != TsLoadRequest.LoadType.None)
        {
            loadType = eLoadType;
        }

        TsLoadRequest req = new TsLoadRequest(loadType);
 
        req.FilePath = string.Format("{0}", strName);
        req.objectType = TsLoadRequest.PostProcessType.NONE;

        TsLoader loader = req.Load();

        if (loader.LoadObject.Obj != null)
            resultobj = loader.LoadObject.Obj;

        return resultobj;
    }

    /// <summary>
    /// Keyed by file name without directory, lower-cased, so "UI/Pack/MainUI" caches as "mainui";
    /// two paths ending in the same file name share one entry.
    /// </summary>
    public ObjectCaching<GameObject> GameObjectCaching = new ObjectCaching<GameObject>();

    public GameObject Load_Object(string strName, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        string objName = Path.GetFileName(strName).ToLower();
        GameObject go = GameObjectCaching.Get_ObjectCaching(objName);

        // A cache hit returns before any request is built.
        if (go != null)
            return go;

        TsLoadRequest.LoadType loadType = ObjectLoadType;
        if (eLoadType != TsLoadRequest.LoadType.None)
        {
            loadType = eLoadType;
        }

        TsLoadRequest req = null;
        TsLoader loader = null;
		// Branches on the caller's eLoadType, not the resolved loadType. A pack therefore gets the
		// bare path only when it is requested explicitly, even if ObjectLoadType is
		// AssetBundleLoad_Pack.
		if(eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Pack)
		{
			req = new TsLoadRequest(loadType);
	        req.FilePath = strName;
	        req.objectType = TsLoadRequest.PostProcessType.NONE;
	
	        loader = req.Load();
		}
		else
		{
	        req = new TsLoadRequest(loadType);
	        // Every other load type gets ".prefab" appended to the path.
	        req.FilePath = string.Format("{0}.prefab", strName);
	        req.objectType = TsLoadRequest.PostProcessType.NONE;
	
	        loader = req.Load();
		}

        if (loader.LoadObject.Obj != null)
        {
            go = loader.LoadObject.Obj as GameObject;

            if (go != null)
            {
                // Loaded packs are deactivated, while all other objects get their renderer and
                // atlas shaders re-bound by name.
                if (eLoadType == TsLoadRequest.LoadType.AssetBundleLoad_Pack)
                {
                    //구글툴로 밀릴결과 에셋번들로 다밀고 로딩시 SetActive false 로 바꿔줘서 여기수정함.
					go.SetActive(false);
				}
                else
                {
                    ResetShaderName(go);
                    ResetAtalsShaderName(go);
                }

                // Caches unless the caller passed Resources explicitly. A call using the None
                // default is cached even when ObjectLoadType resolves to Resources.
                if (eLoadType != TsLoadRequest.LoadType.Resources)
                    GameObjectCaching.Add_ObjectCaching(objName, go);
            }
        }

        return go;
    }

    public void Delete_ObjectCaching(string strName)
    {
        string objName = Path.GetFileName(strName).ToLower();
        GameObjectCaching.Delete_ObjectCaching(objName);
    }
    #endregion


    #region Load_ASYNC
    /// <summary>
    /// Registers the callbacks under the lower-cased path and then loads synchronously through
    /// Load_Object. The callbacks do not run here; they run when Pack_LoadFunctionCall or
    /// Unit_LoadFunctionCall is called with the same key.
    /// </summary>
    public void Load_ASync(string strPackPath, Pack_LoadASyncComplete Pack_completeFuc, Unit_LoadASyncComplete Unit_completeFuc, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.AssetBundleLoad_Pack)
    {
        AddLoadCompleteFunc(strPackPath, Pack_completeFuc, Unit_completeFuc);
		Instance.Load_Object(strPackPath, eLoadType);
    }

    #region Load_Scene_ASYNC
    public void Load_Scene(string strLoadScene)
    {
        StartCoroutine(Load_SceneCoroutine(strLoadScene));
    }

    AssetBundle sceneAB = null;
    /// <summary>
    /// Builds the bundle path from the lower-cased name, so "Town" becomes
    /// "scene/town.unity_mobile_and.assetbundle", and GetDataFilePath resolves it to a full path.
    /// </summary>
    IEnumerator Load_SceneCoroutine(string strLoadScene)
    {
        Scene_Async_Start = true;
        strLoadScene = strLoadScene.ToLower();
        string FilePath = string.Empty;

        FilePath = string.Format("scene/{0}.unity_mobile_and.assetbundle", strLoadScene);

        string Fullpath = TsLoader.GetDataFilePath(FilePath, false);
        // Missing art: without its bundle the scene loads blank.
        if (File.Exists(Fullpath))
        using (FileStream fr = new FileStream(Fullpath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            // Reads the whole bundle file into memory and yields each frame until CreateFromMemory
            // finishes, so the bundle is loaded before LoadLevelAsync asks for the scene.
            byte[] buffer = new byte[fr.Length];
            int iReadlen = fr.Read(buffer, 0, (int)(fr.Length));

            AssetBundleCreateRequest abcr = AssetBundle.CreateFromMemory(buffer);

            while (!abcr.isDone)
            {
                yield return true;
            }

            // Held until ScenePostProcess unloads it with false, which keeps the assets already
            // loaded from it.
            sceneAB = abcr.assetBundle;

            AddLoadObjectList("씬 로드 : " + strLoadScene);
        }

        // Runs whether or not a bundle was found, loading the scene by its lower-cased name.
        AsyncOperation Async = Application.LoadLevelAsync(strLoadScene);

        while (!Async.isDone)
        {
            yield return true;
        }


        // Runs only after the level has fully loaded, so the renderers and camera it looks for
        // exist.
        ScenePostProcess();

        Scene_Async_Start = false;

    }
    #endregion

    #region Load_Scene_ASYNC_InResource
    public void Load_SceneInResource(string strLoadScene)
    {
        StartCoroutine(Load_SceneCoroutineInResource(strLoadScene));
    }

    IEnumerator Load_SceneCoroutineInResource(string strLoadScene)
    {
        Scene_Async_Start = true;
        strLoadScene = strLoadScene.ToLower();
        string FilePath = string.Empty;

        FilePath = string.Format("scene/{0}.unity_mobile_and.assetbundle", strLoadScene);

        string Fullpath = TsLoader.GetDataFilePath(FilePath, false);
        // Opens the file without an existence check, so a missing bundle makes the FileStream
        // constructor throw and ends the coroutine before the scene loads.
        using (FileStream fr = new FileStream(Fullpath, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            byte[] buffer = new byte[fr.Length];
            int iReadlen = fr.Read(buffer, 0, (int)(fr.Length));

            AssetBundleCreateRequest abcr = AssetBundle.CreateFromMemory(buffer);

            while (!abcr.isDone)
            {
                yield return true;
            }

            sceneAB = abcr.assetBundle;

            AddLoadObjectList("씬 로드 : " + strLoadScene);
        }

        AsyncOperation Async = Application.LoadLevelAsync(strLoadScene);

        while (!Async.isDone)
        {
            yield return true;
        }

        ScenePostProcess();

        Scene_Async_Start = false;
    }
    #endregion
    #endregion



    #region POST_PROCESS
    /// <summary>
    /// 씬에 배치된 모든 물체에 Editor에 추가된
    /// 쉐이더를 찾아서 실행중에 추가시켜주는 부분.
    /// </summary>
    void ScenePostProcess()
    {
        // Re-binds each renderer's first shared material to the shader Shader.Find returns for the
        // same name; other material slots are left as they are.
        Renderer[] renderers = FindObjectsOfType(typeof(Renderer)) as Renderer[];

        foreach(Renderer renderer in renderers)
        {      
            if(null != renderer.sharedMaterial)
                renderer.sharedMaterial.shader = Shader.Find(renderer.sharedMaterial.shader.name);
        }  

        GameObject MainCamera = GameObject.FindWithTag("MainCamera");
        if (null != MainCamera)
        {
            // Adds MainCameraController by type name when the tagged main camera lacks it.
            Component camCont = MainCamera.GetComponent("MainCameraController");

            if (null == camCont)
                MainCamera.AddComponent("MainCameraController");
        }
        if (sceneAB != null)
        {
            sceneAB.Unload(false);
            sceneAB = null;
        }
    }

    void LoadPackPostPrecess(GameObject go)
    {
        // Includes inactive children and, unlike ScenePostProcess, re-binds every material slot.
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; ++i)
        {
            // Renderers with no first material are skipped, and empty later slots in
            // sharedMaterials are skipped too.
            if (renderers[i].sharedMaterial == null)
                continue;

            for(int iMat = 0; iMat < renderers[i].sharedMaterials.Length; ++iMat)
            {
                if (renderers[i].sharedMaterials[iMat] == null)
                    continue;
                renderers[i].sharedMaterials[iMat].shader = Shader.Find(renderers[i].sharedMaterials[iMat].shader.name);
            }
        }
    }

    void ResetAtalsShaderName(GameObject go)
    {
        // Includes inactive children; only each atlas's spriteMaterial is touched.
        UIAtlas[] atlas = go.GetComponentsInChildren<UIAtlas>(true);

        foreach (UIAtlas atl in atlas)
        {
            if (null != atl.spriteMaterial)
                atl.spriteMaterial.shader = Shader.Find(atl.spriteMaterial.shader.name);
        }
    }
    #endregion
  
    #region POST_PROCESS
    void ResetShaderName(GameObject go)
    {
        Renderer[] renderers = go.GetComponentsInChildren<Renderer>(true);

        // A renderer carrying a TEXTURE request is skipped; bCanShader is reset for each
        // renderer in the hierarchy.
        bool bCanShader = true;
        for (int i = 0; i < renderers.Length; ++i)
        {
            // Checks every request without breaking early, so any TEXTURE entry disables the
            // rebind. A renderer with requests [NONE, TEXTURE] keeps its current shader.
            bCanShader = true;
            TsLoaderBehaviour loaderBehaviour = renderers[i].gameObject.GetComponent<TsLoaderBehaviour>();
            if(null != loaderBehaviour)
            {
                for(int j = 0 ; j < loaderBehaviour.loadRequests.Count ; ++j)
                {
                    if(loaderBehaviour.loadRequests[j].objectType == TsLoadRequest.PostProcessType.TEXTURE)
                        bCanShader = false;
                }
            }

            // Only the first shared material is re-bound, as in ScenePostProcess.
            if( bCanShader == true &&  null != renderers[i].sharedMaterial)
            renderers[i].sharedMaterial.shader = Shader.Find(renderers[i].sharedMaterial.shader.name);
        }

    }
    #endregion
       
    #region LoadComplete
    public Pack_LoadASyncComplete GetLoadCompleteFunc_Pack(string strKey)
    {
        strKey = strKey.ToLower();
        if (Pack_LoadCompleteList.ContainsKey(strKey))
            return Pack_LoadCompleteList[strKey];

        return null;
    }

    public Unit_LoadASyncComplete GetLoadCompleteFunc_Unit(string strKey)
    {
        strKey = strKey.ToLower();
        if (Unit_LoadCompleteList.ContainsKey(strKey))
            return Unit_LoadCompleteList[strKey];

        return null;
    }

    /// <summary>
    /// Keeps the first callback registered for a key and ignores later ones; a null callback is
    /// never stored. The pack and unit maps are checked independently.
    /// </summary>
    public void AddLoadCompleteFunc(string strKey, Pack_LoadASyncComplete Pack_completeFuc, Unit_LoadASyncComplete Unit_completeFuc)
    {
        strKey = strKey.ToLower();

        Pack_LoadASyncComplete packfunc = GetLoadCompleteFunc_Pack(strKey);
        if (packfunc == null && null != Pack_completeFuc)
            Pack_LoadCompleteList.Add(strKey, Pack_completeFuc);

        Unit_LoadASyncComplete unitfunc = GetLoadCompleteFunc_Unit(strKey);
        if (unitfunc == null && null != Unit_completeFuc)
            Unit_LoadCompleteList.Add(strKey, Unit_completeFuc);
    }

    /// <summary>
    /// With no pack callback it returns at once, skipping the shader pass and leaving NextPackLoad
    /// untouched.
    /// </summary>
    public void Pack_LoadFunctionCall(string strKey, GameObject PackRoot)
    {
        Pack_LoadASyncComplete completefunc = GetLoadCompleteFunc_Pack(strKey);
        if (completefunc == null)
            return;

        // Shaders are re-bound before the callback runs, so the callback sees fixed materials; the
        // callback stays registered until CompleteLoadFunctionRemove.
        LoadPackPostPrecess(PackRoot);

        // 데이터 세팅
        completefunc(PackRoot);

        PreLoadingSettings.Instance.NextPackLoad = true;
    }

    /// <summary>
    /// strKey only selects the callback; strData is what the callback receives as its key argument.
    /// </summary>
    public void Unit_LoadFunctionCall(string strKey, string strData, Object obj)
    {
        Unit_LoadASyncComplete completefunc = GetLoadCompleteFunc_Unit(strKey);
        if (completefunc == null)
            return;

        completefunc(strData, obj);
    }

    /// <summary>
    /// Lowers the key for removal just as the getters do for lookup.
    /// </summary>
    public void CompleteLoadFunctionRemove(string strKey)
    {
        Pack_LoadASyncComplete packfunc = GetLoadCompleteFunc_Pack(strKey);
        if (packfunc != null)
            Pack_LoadCompleteList.Remove(strKey.ToLower());

        Unit_LoadASyncComplete unitfunc = GetLoadCompleteFunc_Unit(strKey);
        if (unitfunc != null)
            Unit_LoadCompleteList.Remove(strKey.ToLower());
    }
    #endregion


    /// <summary>
    /// Runs the coroutine on this persistent object, so it survives scene changes.
    /// </summary>
    public void StartLoadASync(Load_ASyncFunc load, TsLoadObject data)
    {
        StartCoroutine(load(data));
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    #region Load percent

    /// <summary>
    /// The first count given for a key is kept; repeats are ignored.
    /// </summary>
    public void AddMaxLoadCnt(string key, int iMaxCnt)
    {
        if (true == MaxLoadCntList.ContainsKey(key))
            return;

        MaxLoadCntList.Add(key, iMaxCnt);
    }

    private Dictionary<string, int> MaxLoadCntList = new Dictionary<string, int>();

    public int GetTotalMaxLoadCnt()
    {
        int iResult = 0;
        foreach (int iValue in MaxLoadCntList.Values)
        {
            iResult = iResult + iValue;
        }
        return iResult;
    }

    public int LoadCompleteCnt
    {
        get { return iLoadCompleteCnt; }
        set { iLoadCompleteCnt = value;}
    }
    private int iLoadCompleteCnt = 0;

    /// <summary>
    /// Returns a percentage; 30 completed out of a total of 120 gives 25.0. Float division means a
    /// zero total yields NaN (0/0) or Infinity rather than an exception.
    /// </summary>
    public float GetTotalLoadState()
    {
        int iMax = GetTotalMaxLoadCnt();

        return ((float)LoadCompleteCnt / (float)iMax) * 100.0f;
    }

    /// <summary>
    /// Resets both the expected totals and the completed count for the next loading round.
    /// </summary>
    public void ClearMaxCnt()
    {
        MaxLoadCntList.Clear();
        LoadCompleteCnt = 0;
    }
    #endregion
    public void AddLoadObjectList(string Name)
    {

    }
}

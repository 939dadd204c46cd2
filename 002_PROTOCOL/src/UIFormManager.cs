using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps every UIForm it creates in two ways: per concrete type in hash_UIFormInst, and in
/// list_uiOpened or list_uiClosed by visibility. Open, close and delete move a form between these,
/// so a form should be in exactly one of the two lists.
/// </summary>
public class UIFormManager : MonoBehaviour
{
    const string UI_ROOT_PATH = "prefabs/ui/";
    public GameObject uiAnchor = null;
    public GameObject uiEvent = null;
    
    // UIFormManager를 상속한 개체 인스턴스
    public static GameObject UIFormObject = null;
    
	// UIFormManager는 일반 클래스가 아닌, 싱글톤 클래스!!
    public static UIFormManager Inst = null;
    
	// 일반 UI용 리스트
    private List<UIForm> list_uiOpened = new List<UIForm>();
    private List<UIForm> list_uiClosed = new List<UIForm>();
    
	// 3D UI용 리스트
    public Dictionary<Type, List<UIForm>> hash_UIFormInst = new Dictionary<Type, List<UIForm>>();

    
    public static void Example()
    {

    }

    public static UIFormManager Instance
    {
        get
        {
            if (UIFormObject == null)
            {
				// UIFormManager 게임 오브젝트를 자동 생성한다.
                UIFormObject = new GameObject("@UIFormManager");
                
				// 씬이 변경되어도 파괴되지 않음
                DontDestroyOnLoad(UIFormObject);
                
                if (UIFormObject == null)
                {
                    Debug.LogError("@UIFormManager GameObject Create Failed");
                    return null;
                }
            }

			// UIFormManager 게임 오브젝트에 UIFormManger 컴포넌트가 붙어 있는지
            Inst = UIFormObject.GetComponent<UIFormManager>();
            
			// 붙어있지 않다면 컴포넌트 생성
			if (Inst == null)
            {
                Inst = UIFormObject.AddComponent<UIFormManager>();
                
                if (Inst == null)
                {
                    Debug.LogError("UIFormManager Component Create Faile");
                    return null;
                }
            }

            return Inst;
        }
    }

    /// <summary>
    /// The lookup chain throws if "UI Root (2D)" or its children are missing. The exception is only
    /// logged, so uiAnchor and uiEvent stay null until __uiForm_Load_Instantiate sets uiAnchor
    /// again.
    /// </summary>
    void Awake()
    {
        try
        {
            uiAnchor = GameObject.Find("UI Root (2D)").transform.FindChild("Cam05_NGUI").FindChild("Anchor").gameObject;
            uiEvent = GameObject.Find("UIEvent");
        }
        catch (System.Exception ex)
        {
            Debug.Log(ex.ToString());
        }
    }

	public void Update()
	{
		// Calls Update only on forms whose object is inactive in the hierarchy, so active forms
		// get no per-frame call from here. A form added or deleted from inside form.Update changes
		// the dictionary or list being enumerated, and that throws.
		foreach ( KeyValuePair< Type, List<UIForm> > pair in hash_UIFormInst )
		{
			// 하나의 타입에 여러 개체가 있을 수도 있음
			List<UIForm> list = pair.Value;
			
			foreach( var form in list )
			{				
				// 비활성화 상태인 개체만 업데이트한다.
				if( ! form.UIObject.activeInHierarchy )
				{
					form.Update();
				}
			}
		}
	}

    /// <summary>
    /// 리스트에 UIForm을 초기화 후 넣는다.
    /// </summary>
    /// <param name="form">초기화 할 UIForm</param>
    private void __uiForm_init(UIForm form)
    {
        //UiFrom.Owner : UIFormManager 역할자
        form.Owner = this;

        // 타입 각각에 UIForm을 리스트로 가진다.
        List<UIForm> listForms = null;

        // 키값을 이용하여 UIForm 리스트를 가져온다.
        Type t = form.GetType();
        
        // 가진 UIForm 리스트가 없다면 새로운 걸 만들어 가지고 있게 한다.
        if (!hash_UIFormInst.TryGetValue(t, out listForms))
        {
            // The first form of a type creates its list. Later forms of the same type are
            // appended, so one type can own several objects with different names.
            listForms = new List<UIForm>();
            hash_UIFormInst.Add(t, listForms);
        }
        
        else
        {
            listForms = hash_UIFormInst[t];
        }

        // 개별 리스트에 UIForm을 넣는다.
        listForms.Add(form);

        // UIForm을 활성화/비활성화 따라 다른 리스트에 넣는다.
        if (form.UIObject.activeInHierarchy)
        {
            list_uiOpened.Add(form);
        }
        else
        {
            list_uiClosed.Add(form);
        }

        // UIForm을 활성화/비활성화 따른 변수 초기화
        form.Visible = form.UIObject.activeInHierarchy;

        // UI 정보 테이블에서 UIType을 가져온다.
        BaseTable.NrUIInfo uiInfo = NrTSingleton<BaseTable.TableUIInfo>.Instance.Get(form.UIObject.name);
        if (uiInfo != null)
        {
            form.UIType = (UIForm.eUIType)uiInfo.iType;
        }
        
		// 개체 별로 구현하는 부분
		form.BindUIControls();	// 자식 오브젝트 Controls 리스트에 넣기.
        form.BindUIEvents();		// 자식 오브젝트에 커스텀 스크립트 컴포넌트 BindEvent() 실행하기
        form.Init();
        form.SetControl();
    }

    /// <summary>
    /// UIFormManager 아래 자식 UIForm을 생성한다.
    /// 자식 UIForm을 초기화 한다.
    /// </summary>
    /// <typeparam name="T">씬의 프리팹을 등록하여 관리</typeparam>
    /// <param name="UIObject"></param>
    /// <returns></returns>
    private T __uiForm_create<T>(GameObject UIObject) where T : UIForm, new()
    {
        if (UIObject == null)
        {
            return null;
        }

        T uiForm = null;

        uiForm = UIObject.AddComponent<T>();

        if (uiForm == null)
        {
            return null;
        }

        // 자식 UIForm을 초기화 한다.
        __uiForm_init(uiForm);

        return uiForm;
    }

    /// <summary>
    /// Loads the prefab by name, clones it, and puts the clone under UIRoot/Cam05_NGUI/Anchor.
    /// Returns null if the load fails or the anchor is null. If UIRoot or either child is missing,
    /// the chain throws before the null check is reached.
    /// </summary>
    public GameObject __uiForm_Load_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        // gameobject를 Resources폴더 아래인 prefabs/ui/에서 받아옴. 
        GameObject prefab = __uiForm_Load_Non_Instantiate(UIObjectName, UIRoot, eLoadType);
        if (prefab == null)
        {
            return null;
        }
        
        // prefab을 복사해서 uiObject에 담기
        GameObject uiObj = Instantiate(prefab) as GameObject;
		
        // uiObj의 이름을 prefab의 이름으로 정하기(prefab에 (clone)이 붙기 때문)
        uiObj.name = prefab.name;

        uiAnchor = GameObject.Find(UIRoot).transform.FindChild("Cam05_NGUI").FindChild("Anchor").gameObject;

        if(uiAnchor != null)
        {
            // The local transform is saved before re-parenting and restored afterwards. Setting
            // parent keeps world placement by default, which would otherwise change the local
            // position, rotation and scale the prefab was authored with.
            TransformInfo transInfo = GetTransformInfo(uiObj.transform);
            uiObj.transform.parent = uiAnchor.transform;
            SetTransformInfo(uiObj.transform, transInfo);
        }
        else
        {
            Debug.LogError("NGUI ROOT CHECK !!");
            return null;
        }
        return uiObj;
    }

    private struct TransformInfo
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }

    private TransformInfo GetTransformInfo(Transform trans)
    {
        TransformInfo t = new TransformInfo();
        t.position = trans.localPosition;
        t.rotation = trans.localRotation;
        t.scale = trans.localScale;

        return t;
    }

    private void SetTransformInfo(Transform trans, TransformInfo transInfo)
    {
        trans.localPosition = transInfo.position;
        trans.localRotation = transInfo.rotation;
        trans.localScale = transInfo.scale;
    }

    /// <summary>
    /// Builds the path from UI_ROOT_PATH and the name, with "APKResources/" in front only when
    /// eLoadType is Resources. No instance is made; the loaded asset is returned as is.
    /// </summary>
    public GameObject __uiForm_Load_Non_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        System.Text.StringBuilder ObjectPath = new System.Text.StringBuilder();

        if (eLoadType == TsLoadRequest.LoadType.Resources)
        {
            ObjectPath.Append("APKResources/");
        }

        ObjectPath.Append(UI_ROOT_PATH);
        ObjectPath.Append(UIObjectName);
        GameObject prefab = TsLoaderManager.Instance.Load_Object(ObjectPath.ToString(), eLoadType);

        return prefab;
    }

    /// <summary>
    /// 파라미터로 넘어온 UIForm의 오브젝트를 Ordinary 리스트(open/close를 판단하는 리스트)에서
    /// 자리를 바꿔준다.
    /// </summary>
    /// <param name="form">조건을 만족하면 원하는 리스트로 양도(?)할 UIForm</param>
    internal void __uiForm_open(UIForm form, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        if (form == null)
        {
            return;
        }

        // 중복 열기 검사
        if( form.Visible == true )
        {
            return;
        }

        NGUITools.SetActive(form.UIObject, true);

        //너 열려있니?
        form.Visible = true;

        //발견한 UI가 closed라는 리스트에 포함이 되어있다면?
        if (list_uiClosed.Contains(form))
        {
            //close 리스트에서 제거후 open 리스트에 추가
            list_uiClosed.Remove(form);
            list_uiOpened.Add(form);
        }
        //이 UI가 열린 리스트에 포함이 되어 있지 않다면?
        else if (!list_uiOpened.Contains(form))
        {
            //열린 리스트에 추가
            list_uiOpened.Add(form);
        }

        // Only the pattern-component path gets the shaded backdrop. The legacy UIAnimation path
        // shows no backdrop here.
        bool ret = PlayDirection(form);
        if (ret == true)
        {
            SetBlackBackground(form.gameObject, eLoadType);            
        }
        else
        {
            Deprecated_PlayDirection(form, eLoadType);
        }
    }

    /// <summary>
    /// An enable pattern is used before an ordinary pattern, and at most one runs. Returns false
    /// when the form has neither, so the caller falls back to the legacy animation.
    /// </summary>
    bool PlayDirection(UIForm form)
    {
        UIEnablePatternBase enablePatten = form.GetComponent<UIEnablePatternBase>();
        if (enablePatten != null)
        {
            enablePatten.PlayEnablePattern();
            return true;
        }

        UIOrdinaryPatternBase ordPatten = form.GetComponent<UIOrdinaryPatternBase>();
        if (ordPatten == null)
        {
            return false;
        }
        ordPatten.PlayOrdinaryPattern();

        return true;
    }

    void SetBlackBackground(GameObject uiObj, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        // UIShedLayer에서 blackMask를 관리합니다.
        NrTSingleton<UIShadedLayer>.Instance.SetLoaderType(eLoadType);
        // Alpha 125/256 is about 0.49, a roughly half-transparent black mask.
        NrTSingleton<UIShadedLayer>.Instance.SetColor(uiObj, new Color(0f, 0f, 0f, 125f / 256));
        NrTSingleton<UIShadedLayer>.Instance.Show(uiObj);
    }

    /// <summary>
    /// 구버전이며 지원 중단 예정
    /// </summary>
    /// <param name="form"></param>
    void Deprecated_PlayDirection(UIForm form, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        if (form.UIAni == null)
        {
            form.UIAni = form.UIObject.AddComponent<UIAnimation>();
        }

        form.UIAni.UIAnimationCheck(form.UIObject, "open", eLoadType);
    }

    /// <summary>
    /// Same as __uiForm_close except it calls ReleaseProcess instead of CloseProcess. The object is
    /// not destroyed and the form stays registered.
    /// </summary>
    internal void __uiForm_closeRelease(UIForm form)
    {
        if (form == null)
        {
            return;
        }

        if (form.Visible == false)
        {
            return;
        }

        form.ReleaseProcess();
        form.Visible = false;

        if (list_uiOpened.Contains(form))
        {
            list_uiOpened.Remove(form);
            list_uiClosed.Add(form);
        }
        else if (!list_uiClosed.Contains(form))
        {
            list_uiClosed.Add(form);
        }

        bool ret = DisableDirection(form);
        if (ret == false)
        {
            Deprecated_DisableDirection(form);
        }
    }

    public void AllCloseTypeUI(UIForm.eUIType eType)
    {
        UIForm form = null;
        // Walks backwards because form.Close can remove the current entry from list_uiOpened while
        // the loop runs.
        for (int i = list_uiOpened.Count - 1; i >= 0; --i)
        {
            form = list_uiOpened[i];
            if (form == null)
                continue;

            if (form.UIType == eType)
            {
                form.Close();
            }
        }
    }

    /// <summary>
    /// Ignores forms that are already hidden, so a second close does nothing. Visible is cleared
    /// before the disable pattern runs, so the form counts as closed even while its close animation
    /// is still playing.
    /// </summary>
    internal void __uiForm_close(UIForm form)
    {
        if (form == null)
        {
            return;
        }

        if (form.Visible == false)
        {
            return;
        }

        form.CloseProcess();
        form.Visible = false;

        if (list_uiOpened.Contains(form))
        {
            list_uiOpened.Remove(form);
            list_uiClosed.Add(form);
        }
        else if (!list_uiClosed.Contains(form))
        {
            list_uiClosed.Add(form);
        }
        
        bool ret = DisableDirection(form);
        if (ret == false)
        {
            Deprecated_DisableDirection(form);
        }
    }

    bool DisableDirection(UIForm form)
    {
        UIDisablePatternBase disablePatten = form.GetComponent<UIDisablePatternBase>();
        if (disablePatten == null)
        {
            return false;
        }
        disablePatten.PlayDisablePattern();
        return true;
    }

    /// <summary>
    /// 구버전이며 지원 중단 예정
    /// </summary>
    /// <param name="form"></param>
    void Deprecated_DisableDirection(UIForm form, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        if (form.UIAni == null)
        {
            form.UIAni = form.UIObject.AddComponent<UIAnimation>();
        }

        // 꺼지는 폼에 붙어 있는 UIAnimation 컴포넌트의 UIAnimationCheck()함수를 실행시킴 'close'
        if (form.UIAni.UIAnimationCheck(form.UIObject, "close") == false)
        {
            NGUITools.SetActive(form.UIObject, false);
        }
    }

    internal void __uiForm_Delete(UIForm form)
    {
		// open 리스트안에 form이 있으면 제거  
        if (list_uiOpened.Contains(form))
        {
            list_uiOpened.Remove(form);
        }

		// closed 리스트안에 form이 있으면 제거  
		if (list_uiClosed.Contains(form))
		{
			list_uiClosed.Remove(form);
		}
        
        // 3D hashtable의 타입 리스트에서 form을 제거하고, 비면 key값으로 제거
        List<UIForm> listForms = null;
        if (hash_UIFormInst.TryGetValue(form.GetType(), out listForms))
        {
            listForms.Remove(form);
            if (listForms.Count == 0)
            {
                hash_UIFormInst.Remove(form.GetType());
            }
        }

        // UIForm의 게임 오브젝트를 제거시킴
        Destroy(form.UIObject);
    }

    /// <summary>
    /// Matches names case-insensitively across all types and returns the first match. UIObjectName
    /// must not be null, because ToLower is called on it.
    /// </summary>
    public UIForm FindUIForm(string UIObjectName = "")
    {
        string originalName = UIObjectName.ToLower();

        foreach (var keyPair in this.hash_UIFormInst)
        {
            List<UIForm> list = keyPair.Value;

            foreach (var form in list)
            {
                if (form == null)
                    continue;

                if (form.UIObject.name.ToLower() == originalName)
                {
                    return form;
                }
            }
        }

        return null;
    }
    /// <summary>
    /// 해당 타입의 리스트에서 UIForm을 찾아 반환한다.
    /// </summary>
    /// <typeparam name="T">찾을 타입 : 일반, 고정(top, 상점)</typeparam>
    /// <param name="UIObjectName">해당 UIForm 개체의 이름(UI Root (2D) 하위)</param>
    /// <returns>찾은 UIForm, 없으면 null</returns>
    public T FindUIForm<T>(string UIObjectName = "") where T : UIForm
    {
        List<UIForm> listForms = null;

        // 파라미터 타입이 가지고 있는 리스트가 없다면
        if (hash_UIFormInst.TryGetValue(typeof(T), out listForms) == false)
        {
            return null;
        }

        // listForms가 비여있을 때
        if (listForms.Count == 0)
        {
            return null;
        }

        // 파라미터로 넘어온 UIObjectName이 비어있을 때
        if (string.IsNullOrEmpty(UIObjectName))
        {
            // listForms는 비어있지 않으니까… 이렇게 처리하고요.
            return listForms[0] as T;
        }


        // UIObjectName 값이 있다면 소문자로 바꿔서 비교... 
        string originalName = UIObjectName.ToLower();
        foreach (var form in listForms)
        {
            if (form == null)
                continue;

            if (form.UIObject.name.ToLower() == originalName)
            {
                return form as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the live internal list, or null if T was never registered. Changes to the list
    /// change the manager's state.
    /// </summary>
    public List<UIForm> FindUIFormList<T>() where T : UIForm
    {
        List<UIForm> listForms = null;

        hash_UIFormInst.TryGetValue(typeof(T), out listForms);

        return listForms;
    }

    /// <summary>
    /// Reuses a form with the same type and name if one exists. Otherwise it loads and registers a
    /// new one. loadType is overwritten even for a reused form, and when creation fails it is set
    /// on a null form, which throws.
    /// </summary>
    public T GetUIForm<T>(string UIObjectName, string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None) where T : UIForm, new()
    {
        // 3D 계층 안에 UIForm 객체가 있는지 체크
        T form = FindUIForm<T>(UIObjectName);
		// 3D 계층 안에 UIForm 객체가 없다.
		if( form == null )
		{
            // prefab를 load함.
            GameObject prefab = __uiForm_Load_Instantiate(UIObjectName, UIRoot, eLoadType);

            // prefab가 null인 경우, 그대로 반환한다.
            if(prefab == null )
			{
				return form;
			}

			// 일반 UIForm 객체를 생성하고 초기화한다.
			form = __uiForm_create<T>(prefab);
		}
        
        form.loadType = eLoadType;

		return form;
	}
	
	public T OpenUIForm<T>(string UIObjectName, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None, string UIRoot = "UI Root (2D)") where T : UIForm, new()
	{
		// 계층 구조를 검색 및 생성
		T form = GetUIForm<T>( UIObjectName, UIRoot, eLoadType ) as T;
		
		if( form == null )
		{
			Debug.LogError( string.Format( "UIObject Load Failed --- {0}", UIObjectName ) );
			return form;
		}
        
		form.Open();

		return form;
	}

    #region Hide / Show
    /// <summary>
    /// Looks only at the first form of type T.
    /// </summary>
    public bool IsVisible<T>() where T : UIForm
    {
        List<UIForm> listForms = null;

        if (hash_UIFormInst.TryGetValue(typeof(T), out listForms) == false)
        {
            return false;
        }

        if (listForms.Count == 0)
        {
            return false;
        }

        UIForm form = listForms[0];
        if (form == null)
        {
            return false;
        }

        if (form.Visible == false)
        {
            return false;
        }

        return true;
    }
    #endregion
    

    #region Close UI
    /// <summary>
    /// 지정된 이름의 UIForm을 파일로부터 언로드 한다.
    /// </summary>
    /// <typeparam name="T">UIform을 상속받은 씬에 있는 프리팹의 타입</typeparam>
    /// <param name="UIObjectName">UIForm의 이름</param>
    /// <returns>파일로부터 언로드 한 UIform</returns>
    public T CloseForReleaseUIForm<T>(string UIObjectName = "") where T : UIForm
    {
        // 계층 안에 UIObjectName에 해당하는 UIForm 객체가 있는지 체크한다.
        T form = FindUIForm<T>(UIObjectName);
        // null일 경우, 발견하지 못 하였으니까, null 값을 반환한다.
        if (form == null)
        {
            return null;
        }

        __uiForm_closeRelease(form);

        // 언로드한 UIForm을 반환한다.
        return form;
    }

    /// <summary>
    /// 지정된 이름의 UIForm을 파일로부터 언로드 한다.
    /// </summary>
	/// <param name="UIObjectName">UIForm의 이름</param>
	/// <returns>파일로부터 언로드 한 UIform</returns>
	public UIForm CloseForReleaseUIForm( string UIObjectName = "" )
	{
		// 계층 안에 UIObjectName에 해당하는 UIForm 객체가 있는지 체크한다.
		UIForm form = FindUIForm( UIObjectName );
		// null일 경우, 발견하지 못 하였으니까, null 값을 반환한다.
		if( form == null )
		{
			return null;
		}
        
		__uiForm_closeRelease( form );

		// 언로드한 UIForm을 반환한다.
		return form;
	}

    public UIForm CloseUIForm(string UIObjectName = "")
    {
        UIForm form = FindUIForm(UIObjectName);
        if (form == null)
            return null;

        __uiForm_close(form);

        return form;
    }


    public T CloseUIForm<T>(string UIObjectName = "") where T : UIForm
    {
        T form = FindUIForm<T>(UIObjectName);
        if (form == null)
            return null;

        __uiForm_close(form);
        return form;
    }
    
    /// <summary>
    /// __uiForm_close does not change the per-type list, so iterating that list here is safe.
    /// </summary>
    public void CloseUIFormAll<T>() where T : UIForm
    {
        List<UIForm> listForms = null;

        if (hash_UIFormInst.TryGetValue(typeof(T), out listForms) == false)
        {
            return;
        }

        foreach (var form in listForms)
        {
            __uiForm_close(form);
        }
    }

    public void DeleteAllForm()
    {
        // The forms are copied first because __uiForm_Delete removes entries from hash_UIFormInst,
        // which cannot change while it is being enumerated.
        List<UIForm> CacheFormList = new List<UIForm>();

        foreach (var keyPair in hash_UIFormInst)
        {
            List<UIForm> list = keyPair.Value;
            foreach (var form in list)
            {
                CacheFormList.Add(form);
            }
        }

        foreach (var form in CacheFormList)
        {
            __uiForm_Delete(form);
        }
    }
    /// <summary>
    /// Names are compared exactly, case-sensitively, against withoutForm. isWithout is reset after
    /// each form so one exclusion does not carry over to the next.
    /// </summary>
    public void DeleteAllForm(string[] withoutForm)
    {
        List<UIForm> CacheFormList = new List<UIForm>();

        bool isWithout = false;

        foreach (var keyPair in hash_UIFormInst)
        {
            List<UIForm> list = keyPair.Value;
            foreach (var form in list)
            {
                for (int i = 0; i < withoutForm.Length; ++i)
                {
                    if (form.UIObject.name == withoutForm[i])
                    {
                        isWithout = true;
                        break;
                    }
                }
                if (isWithout)
                    isWithout = false;
                else
                    CacheFormList.Add(form);
            }
        }

        foreach (var form in CacheFormList)
        {
            __uiForm_Delete(form);
        }
    }
    #endregion
    #region Hide/Show UI
    /// <summary>
    /// 비활성화 시키는 함수
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T HideUIForm<T>() where T : UIForm
    {
        T form = FindUIForm<T>(string.Empty);
        if (form != null)
            form.Hide();
        return form;
    }

    public T ShowUIForm<T>() where T : UIForm
    {
        T form = FindUIForm<T>(string.Empty);
        if (form != null)
            form.Show();

        return form;
    }

    /// <summary>
    /// Removes only the first form of T from its type list. It stays in the opened or closed list
    /// and its object is not destroyed. Also returns true when there was nothing to remove.
    /// </summary>
    public bool RemoveUIForm<T>() where T : UIForm
    {
        List<UIForm> listForms = FindUIFormList<T>();
        if (listForms != null && 0 < listForms.Count)
        {
            int index = 0;
            return listForms.Remove(listForms[index]);
        }

        return true;
    }

    public void CloseUIFormAll()
    {
        if (list_uiOpened.Count == 0)
        {
            return;
        }

        // Goes backwards because __uiForm_close removes entries from list_uiOpened.
        for (int i = list_uiOpened.Count - 1; i >= 0; --i)
        {
            if( list_uiOpened[i] == null )
            {
                Debug.LogError( "왜 NULL일까?" );
            }
            else
            {
                __uiForm_close(list_uiOpened[i]);
            }
        }
    }

    public int GetPopUpUICount()
    {
        int count = 0;

        for( int i = 0; i < list_uiOpened.Count; ++i )
        {
            if (list_uiOpened[i].UIType == UIForm.eUIType.UI_POPUP)
            {
                count++;
            }
        }

        return count;
    }

    public int GetOpenListCount()
    {
        return list_uiOpened.Count;
    }

    public int GetCloseListCount()
    {
        return list_uiClosed.Count;
    }

    /// <summary>
    /// Key Event. Escape Up
    /// </summary>
    public void GetKeyDown_Escape()
    {
        if (list_uiOpened.Count <= 0)
        {
            return;
        }

        // Only the most recently opened form is considered, and only if it is a popup. Otherwise
        // Escape does nothing.
        UIForm form = list_uiOpened[list_uiOpened.Count - 1];

        if (form.UIType == UIForm.eUIType.UI_POPUP)
        {   
            form.Close();
        }
    }
    #endregion

    /// <summary>
    /// Clones controlName and binds the events of the registered form named UIName onto the clone.
    /// If several forms share that name, the last one found wins. When no form matches, the clone
    /// is still returned, just unbound.
    /// </summary>
    public GameObject InstantiateControl(string UIName, UnityEngine.Object controlName, TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        GameObject prefab = Instantiate(controlName) as GameObject;
        if (prefab == null)
        {
            Debug.LogError( string.Format("Fail To Create : {0}.", controlName ) );
            return null;
        }
        
        GameObject pObject = null;
        UIEventData pEvent = null;
        foreach (var keyPair in hash_UIFormInst)
        {
            for (int i = 0; i < keyPair.Value.Count; ++i)
            {
                if (keyPair.Value[i].UIObject.name.ToLower() == UIName.ToLower())
                {
                    pObject = keyPair.Value[i].UIObject;
                }
            }
        }
        if (pObject == null)
        {
            Debug.LogError( string.Format("Prefab Loading Error : {0}", UIName ) );
            return prefab;
        }
        
        pEvent = pObject.GetComponent<UIEventData>();
        if (pEvent != null)
        {
            pEvent.SetDestroy(false);
        }
        
        if (pEvent != null)
        {
            pEvent.SetBindEvent(prefab.transform);
        }
        
        return prefab;
    }
}

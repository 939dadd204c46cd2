using UnityEngine;
using System;

public struct UIFormID
{
    public int instID;
    private static int genID = 0;

    static UIFormID GenerationKey(Type type)
    {
        UIFormID uiFormID;
        // Every call takes the next number from a counter shared by all forms. The type argument
        // is never used.
        uiFormID.instID = genID++;
        return uiFormID;
    }
}
public class UIForm : MonoBehaviour
{
    public enum eUIType { UT_MAIN = 0, UI_POPUP = 1, UI_MAX = 2 }

    public UIFormManager Owner;

    // 비주얼 설정하는 로직에서 UI의 표시 & 비표시 구현시 사용할 Z좌표 값
    private float visible_zpos;

    // 비주얼 비표시 상태의 Z좌표 값
    private float invisible_zpos = -100f;

    // UIForm에서 관리하는 리소스들의 메모리 해제를 위한 캐쉬
    protected System.Collections.Generic.List<UnityEngine.Object> cacheControls = new System.Collections.Generic.List<UnityEngine.Object>();

    // 이 Form을 어떻게 로드했는가에 대한 내용..
    private TsLoadRequest.LoadType _loadType;
    /// <summary>
    /// Writing None is ignored, so None can never overwrite a load type that has already been set.
    /// </summary>
    public TsLoadRequest.LoadType loadType { get { return _loadType; } set { if (value != TsLoadRequest.LoadType.None) _loadType = value; } }

    // UIType을 정의하는 프로퍼티
    private eUIType m_eUIType;
    public eUIType UIType
    {
        get { return m_eUIType; }
        set { m_eUIType = value; }
    }


    private bool m_bVisible = false;

    private bool m_bOpenInitialize = false;

    public void Awake()
    {
        // Forms start hidden with Visible false, though their Z position is not changed here.
        Visible = false;
        AlwaysUpdate = false;
        UseOpenCloseAnimation = false;
    }

    #region Animation
    public UIAnimation UIAni { get; set; }
    #endregion
    #region UIForm Properties

    /// <summary> 이 클래스를 상속 받은 StandeUI는 UIPrefab과 1:1 대응되는 형태로 존재한다. (즉 Window / StyleBar / TodayBar 등 클래스로 관리됨..) </summary>
    public GameObject UIObject
    {
        get { return this.gameObject; }
    }

    public bool Visible
    {
        get { return m_bVisible; }
        set { m_bVisible = value; }
    }
    #endregion

    #region Functions

    public bool AlwaysUpdate { get; set; }

    public bool UseOpenCloseAnimation { get; set; }

    /// <summary> 내 객체에서 쓰는 컨트롤들을 여기에 정의(find로 설정) </summary>
    public virtual void BindUIControls()
    {
    }

    /// <summary> UI관리 프레임에서 현 객체를 화면에 등록시에 호출됨. </summary>
    public virtual void BindUIEvents()
    {
    }

    public virtual void Init()
    {
    }

    public virtual void SetControl()
    {
    }

    public virtual void Update()
    {
    }


    /// <summary> 객체를 화면에 보이게 조작함. </summary>
    public virtual void Open()
    {
        // UIReferenceCountManager == useCount 관리 ( 생성은 ResKeeper에서 ) 
        Owner.__uiForm_open(this, loadType);

        // Form이 Open될때 호출될 함수 추가하기 위함
        if (false == m_bOpenInitialize)
        {
            m_bOpenInitialize = true;
            OpenInitialize();
        }
    }

    /// <summary> UIForm을 파괴시킬 때 호출되는 함수.. 여기에 리소스 해제 관련한 코드 추가시키면 됨. </summary>
    public virtual void ReleaseProcess()
    {
    }

    /// <summary> UI Form을 Close </summary>
    public virtual void CloseProcess()
    {
    }

    public virtual void Close()
    {
        Owner.__uiForm_close(this);
    }

    public virtual void CloseToTime(float time)
    {
        // Calls Close by name after the delay. An override of Close in a subclass is still the one
        // that runs.
        Invoke("Close", time);
    }

    public virtual void Delete()
    {
        Owner.__uiForm_Delete(this);
    }

    public virtual void OpenInitialize()
    {

    }

    /// <summary> 이 함수는 메모리에 올리고 인스턴스 시킨다. </summary>
    public virtual GameObject Load_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        this.loadType = eLoadType;
        return Owner.__uiForm_Load_Instantiate(UIObjectName, UIRoot, eLoadType);
    }

    /// <summary> 이 함수는 인스턴스 하지 않는다. </summary>
    public virtual GameObject Load_Non_Instantiate(string UIObjectName, string UIRoot = "UI Root (2D)", TsLoadRequest.LoadType eLoadType = TsLoadRequest.LoadType.None)
    {
        this.loadType = eLoadType;
        return Owner.__uiForm_Load_Non_Instantiate(UIObjectName, UIRoot, eLoadType);
    }

    public virtual void Hide()
    {
        if (!this.Visible && UIObject.transform.position.z == invisible_zpos) return;
        Visible = false;
        // Hide할 때 Z 축을 조정 - 버튼 터치 허용 여부 때문
        UIObject.transform.position = new Vector3(UIObject.transform.position.x, UIObject.transform.position.y, invisible_zpos);
    }

    public virtual void Show()
    {
        // Returns early when already visible, so repeated Show or Hide calls do not move the form
        // again.
        if (Visible) return;
        Visible = true;
        // visible_zpos is never assigned, so a shown form always goes to Z 0.
        UIObject.transform.position = new Vector3(UIObject.transform.position.x, UIObject.transform.position.y, visible_zpos);
    }
    #endregion


	/// <summary>
	/// 이벤트에 등록
	/// </summary>
    public void BindEvent(Component _control, EventDelegate.Callback _del)
    {
        if (_control == null)
        {
            Debug.LogWarning(" UI컨트롤이 null값을 가지고 있습니다.");
            return;
        }

        if (_control is UIButton)
        {
            EventDelegate.Add((_control as UIButton).onClick, _del);
        }
        else if (_control is UIToggle)
        {
            EventDelegate.Add((_control as UIToggle).onChange, _del);
        }
        else if (_control is UISlider)
        {
            EventDelegate.Add((_control as UISlider).onChange, _del);
        }
        else if (_control is UIInput)
        {
            EventDelegate.Add((_control as UIInput).onChange, _del);
        }
    }

	/// <summary>
	/// 컨트롤을 바인등 시켜준다
	/// </summary>
    public void BindControl<T>(ref T _control, string _name) where T : Component
    {
        if (UIObject == null)
        {
            UIPanel panel = UIPanelCache.GetPanel(this.GetType().ToString());
        }

        _control = GetControl<T>(_name);
    }

    public void BindControl<T>(UnityEngine.Transform trans, ref T _control, string _name, int ComponentIdx = 0) where T : Component
    {


        UnityEngine.Transform tTransform = NkUtil.GetChild(trans, _name);

        T[] components = null;

        if(tTransform != null)
            components = tTransform.gameObject.GetComponents<T>();
        
        if (components == null)
        {
            Debug.LogError(string.Format("{0} 이름의 Prefab에서 {1}를 찾을 수 없습니다. 프리펩을 확인해주세요", trans.name, _name));
            return;
        }

        if (components.Length <= 0)
        {
            Debug.LogError("Not Find Control___" + trans.name + "___" + _name);
            return;
        }

        // Throws if ComponentIdx is past the number of components found.
        _control = components[ComponentIdx];
        cacheControls.Add(_control);
    }

    public void BindPanel(ref UIPanel _panel, string _name, string _UIRoot = "UI Root (2D)")
    {
        _panel = UIPanelCache.GetPanel(_name, _UIRoot);
    }

  

	/// <summary>
	/// 컨트롤을 받아온다
	/// </summary>
    public T GetControl<T>(string name) where T : Component
    {
        if (UIObject == null) return default(T);

        Transform child = NkUtil.GetChild(UIObject.transform, name);
        if (child == null)
        {
            Debug.LogError("Not Find Child");
            return default(T);
        }

        T control = child.gameObject.GetComponent<T>();
        // The control is cached even when GetComponent finds nothing, so null entries can end up
        // in cacheControls.
        cacheControls.Add(control);

        return control;
    }
}

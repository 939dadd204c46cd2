/*
 * Runs step-by-step UI tutorials on PVP screens and keeps a completion flag for each registered
 * tutorial kind. Start_Tutorial accepts a kind only when no tutorial is running and the kind is
 * registered, incomplete and positive, then runs step 1. Each step reads a table row for (kind,
 * step) and applies it to the named form. A step can disable every button and scroll view except
 * one target control, tick a toggle, show an attention overlay, place an arrow prefab, schedule
 * the next step after a delay, and show a message dialog. Other code, or the delay, advances with
 * Do_Next_Step. A row marked complete notifies the server, clears the running kind and step, and
 * may start a bridged tutorial.
 */
using UnityEngine;
using PROTOCOL;
using ValtaNix;
using BaseTable;
using System;
using PROTOCOL.GAME;
using System.Collections.Generic;


public class PVP_UITutorial_Manager : NrTSingleton<PVP_UITutorial_Manager>
{
    public enum E_POINTER_TYPE
    {
        E_NONE = 0,
        E_ARROW,
        E_FINGER,
    }

    public enum E_ARROW_DIRECTION
    {
        E_NONE = 0,
        E_UP_TO_DOWN,
        E_DOWN_TO_UP,
        E_LEFT_TO_RIGHT,
        E_RIGHT_TO_LEFT,
    }

    /// <summary>
    /// Kind of the running tutorial. 0 means none, which is what IsTutorial checks.
    /// </summary>
    private int m_nTutorialKind = 0;
    /// <summary>
    /// Current step. It starts at 1, Do_Next_Step increments it and ClearTutorial resets it to 0.
    /// </summary>
    private int m_nTutorialStep = 0;


    /// <summary>
    /// Registered tutorial kinds mapped to their completed flag. Only kinds present here can start,
    /// and Set_Complete ignores all others.
    /// </summary>
    private Dictionary<int, bool> dic_TutorialData = new Dictionary<int, bool>();

    private PVP_UITutorial_Manager()
    { }

    public bool Initialize()
    {
        return true;
    }

    /// <summary>
    /// Registering a kind, even again, always resets its flag to false.
    /// </summary>
    public void Add_TutorialKind(int a_nTutorialKind)
    {
        if (dic_TutorialData.ContainsKey(a_nTutorialKind))
        {
            dic_TutorialData[a_nTutorialKind] = false;
        }
        else
        {
            dic_TutorialData.Add(a_nTutorialKind, false);
        }
    }

    public void Init_Tutorial()
    {
        // Keys are copied first because assigning values while enumerating a Dictionary
        // invalidates the enumerator.
        List<int> listKey = new List<int>();

        foreach (KeyValuePair<int, bool> data in dic_TutorialData)
        {
            listKey.Add(data.Key);
        }

        for (int i = 0; i < listKey.Count; i++)
        {
            dic_TutorialData[listKey[i]] = false;            
        }        
    }

    /// <summary>
    /// Unknown kinds are ignored. Byte 1 gives true and any other value gives false.
    /// </summary>
    public void Set_Complete(int a_nTutorialKind, byte a_byIsComplete)
    {
        if (!dic_TutorialData.ContainsKey(a_nTutorialKind))
            return;

        bool bIsComplete = Convert_Byte_To_Bool(a_byIsComplete);

        dic_TutorialData[a_nTutorialKind] = bIsComplete;

        if (bIsComplete)
        {
            NDebug.LogError("셋 튜토리얼 완료 : {0} value : {1}", (GameDef.E_PVP_UITUTORIAL_TYPE)a_nTutorialKind, dic_TutorialData[a_nTutorialKind]);
        }
    }

	/// <summary>
	/// Returns the first incomplete kind in the dictionary's enumeration order, which .NET does not
	/// define. Returns 0 when nothing is registered or every kind is complete.
	/// </summary>
	public int Find_Tutorial_Kind()
	{
		if (dic_TutorialData.Count <= 0)
		{
			return 0;
		}

		// dic_TutorialData순회, 완료 안됐을때 리턴
		foreach(KeyValuePair<int, bool> data in dic_TutorialData)
		{
			if(!data.Value) return data.Key;
		}

		// 모두 완료 체크, 리턴
		return 0;
	}

    public bool IsValid(int a_nTutorialKind)
    {
        if (!dic_TutorialData.ContainsKey(a_nTutorialKind))
        {
            NDebug.LogWarning("{0} is Not Valid Tutorial", a_nTutorialKind);
            return false;
        }

        return true;
    }

    public bool Get_IsComplete(int a_nTutorialKind)
    {
        if (!dic_TutorialData.ContainsKey(a_nTutorialKind))
        {
            return false;
        }

        return dic_TutorialData[a_nTutorialKind];
    }

    /// <summary>
    /// With IsClose false, it returns true (blocked) while the tutorial is incomplete. With IsClose
    /// true, it returns true once the tutorial is complete. Kind 0 never blocks, and an
    /// unregistered kind counts as incomplete.
    /// </summary>
    public bool Limit_Open_UI(int tutorialKind, bool IsClose)
    {
        if (tutorialKind == 0)
            return false;

        if (Get_IsComplete(tutorialKind) == IsClose)
        {
            return true;
        }

        return false;
    }

    public bool IsTutorial()
    {
        if (m_nTutorialKind != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets both running kind and step, so IsTutorial becomes false and a new Start_Tutorial can
    /// be accepted.
    /// </summary>
    public void ClearTutorial()
    {
        Set_Tutorial_Kind(0);
        m_nTutorialStep = 0;
    }

    public int Get_Tutorial_Type()
    {
        return m_nTutorialKind;
    }

    public void Set_Tutorial_Kind(int a_nTutorialKind)
    {
        m_nTutorialKind = a_nTutorialKind;
    }

    /// <summary>
    /// Checks run in order: already running, unregistered, already complete, non-positive kind.
    /// Each failure returns false without changing state.
    /// </summary>
    public bool Start_Tutorial(int a_nTutorialKind)
    {
        if (IsTutorial())
        {
            NDebug.LogError("Is Now Tutorial");
            return false;
        }

        if (!IsValid(a_nTutorialKind))
        {
            NDebug.LogError("is Not Valid : {0}", a_nTutorialKind);
            return false;
        }

        if (Get_IsComplete(a_nTutorialKind))
        {
            NDebug.Log("{0} Tutorial is Complete", (GameDef.E_PVP_UITUTORIAL_TYPE)a_nTutorialKind);
            return false;
        }

        if (a_nTutorialKind <= 0)
        {
            NDebug.LogError("Not Start Tutorial");
            return false;
        }

        NDebug.LogError("Start Tutorial : {0}", (GameDef.E_PVP_UITUTORIAL_TYPE)a_nTutorialKind);

        //튜토리얼 시작
        Set_Tutorial_Kind(a_nTutorialKind);

        // Steps are numbered from 1 in the tutorial table.
        m_nTutorialStep = 1;
        Do_Tutorial(m_nTutorialStep);

        return true;
    }

    public void Do_Next_Step()
    {
        if (!IsTutorial())
        {
            return;
        }

        // Pre-increment means the new step number is the one passed and looked up.
        Do_Tutorial(++m_nTutorialStep);
    }

    public void Do_Tutorial(int a_nTutorialStep)
    {
        NDebug.Log("type : {0} step : {1}", m_nTutorialKind, a_nTutorialStep);

        // Looks up the row for the running kind and this step. A missing row ends the call with
        // kind and step left as they are.
        NrPVPUITutorialInfo nrTutorialInfo = NrTSingleton<TablePVPUITutorialInfo>.Instance.Get(m_nTutorialKind, a_nTutorialStep);
        if (nrTutorialInfo == null)
        {
            NDebug.Log("ndt is null");
            return;
        }

        bool bIsShowUI = Convert_Byte_To_Bool(nrTutorialInfo.is_show_ui);        //UI Show 여부
        bool bisCheckControl = Convert_Byte_To_Bool(nrTutorialInfo.is_check_control);       //Control Check 여부
        bool bIsControlAttention = Convert_Byte_To_Bool(nrTutorialInfo.is_enable_control_attention);    //Control Attention
        bool bIsEnableArrow = Convert_Byte_To_Bool(nrTutorialInfo.is_enable_arrow);          //Control Arrow Attention
        bool bIsDelay = Convert_Byte_To_Bool(nrTutorialInfo.is_delay);              //Is Delay
        bool bIsEnableMsg = Convert_Byte_To_Bool(nrTutorialInfo.is_enable_msg);          //Dialog Msg 보여줌
        bool bIsEnableSkip = Convert_Byte_To_Bool(nrTutorialInfo.is_enable_skip);         //Msg Dialog Skip 여부
        bool bIsComplete = Convert_Byte_To_Bool(nrTutorialInfo.is_complete);           //이 부분이 true일 경우 모두 처리하고 0으로 저장      

        Vector2 vArrowPos = Vector2.zero;          //에로우 위치

        // arrow_pos has the form "x;y", so "120;-40" gives (120, -40). It must hold two integers
        // separated by ';'.
        if (!string.IsNullOrEmpty(nrTutorialInfo.arrow_pos))
        {
            string[] strtemp = nrTutorialInfo.arrow_pos.Split(';');
            int nvalue1 = int.Parse(strtemp[0]);
            int nvalue2 = int.Parse(strtemp[1]);

            vArrowPos = new Vector2(nvalue1, nvalue2);
        }

        /// UI..............................................
        UIForm form = UIFormManager.Instance.FindUIForm(nrTutorialInfo.uiname);

        // When the form is not found, all form-specific handling is skipped, but the message
        // dialog and completion handling below still run.
        if (form != null)
        {
            //UI 사용여부------------------------------------------------------------------------------------------------
            Set_Enable_UI(form, bIsShowUI, nrTutorialInfo.enable_control_name, nrTutorialInfo.enable_control_name_parent, nrTutorialInfo.detail_control_name);

            //Control 체크 여부-------------------------------------------------------------------------------------------
            Set_UI_Toggle(form, bisCheckControl, nrTutorialInfo.enable_control_name_parent, nrTutorialInfo.check_control_name);

            //Control Attention Size--------------------------------------------------------------------------------------     
            Set_UI_Attention(form, bIsControlAttention, nrTutorialInfo.uiname, nrTutorialInfo.enable_control_name_parent, nrTutorialInfo.enable_control_name, nrTutorialInfo.attention_control_size, nrTutorialInfo.detail_control_name);
            
            //Control Arrow Attention-------------------------------------------------------------------------------------
            Set_Enable_Arrow(form, bIsEnableArrow, nrTutorialInfo.arrow_direction, nrTutorialInfo.enable_control_name_parent, nrTutorialInfo.enable_control_name, nrTutorialInfo.detail_control_name, vArrowPos);

            //DelayTime---------------------------------------------------------------------------------------------------
            Set_DelayTime(bIsDelay, nrTutorialInfo.uiname, nrTutorialInfo.delaytime);
        }
        /// UI.............................................. (END) ...

        Set_UI_Helper(bIsEnableMsg, nrTutorialInfo.msg_type, nrTutorialInfo.msg_idx, bIsEnableSkip);

        // 튜토리얼을 완료면.........................................................................      
        if (bIsComplete)
        {
            // Send_Tutorial_Complete calls ClearTutorial, so IsTutorial is false afterwards. That
            // is what lets Start_Tutorial accept the bridged kind next.
            Send_Tutorial_Complete(m_nTutorialKind);

            if (nrTutorialInfo.bridge_tutorial_kind != 0)
            {
                Start_Tutorial(nrTutorialInfo.bridge_tutorial_kind);
            }
        }
        // ..........................................................................................
    }

    /// <summary>
    /// Uses MonoBehaviour.Invoke by method name, so the form must define a method named
    /// Do_Next_Step. It is called after Delaytime seconds.
    /// </summary>
    private void Set_DelayTime(bool a_bIsDelay, string a_strUIName, float Delaytime)
    {
        if (!a_bIsDelay)
        {
            return;
        }

        UIForm form = UIFormManager.Instance.FindUIForm(a_strUIName);

        if (form == null)
        {
            return;
        }

        form.Invoke("Do_Next_Step", Delaytime);
    }

    /// <summary>
    /// Sends byIsComplete 1 to the server and clears the running tutorial. The local flag in
    /// dic_TutorialData is not changed here; Set_Complete changes it.
    /// </summary>
    private void Send_Tutorial_Complete(int TutorialKind)
    {
        GS_PVP_TUTORIAL_COMPLETE_SET_REQ req = new GS_PVP_TUTORIAL_COMPLETE_SET_REQ();

        req.i32TutoKind = TutorialKind;
        req.byIsComplete = 1;

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_TUTORIAL_COMPLETE_SET_REQ, req);

        ClearTutorial();
    }


    private bool Convert_Byte_To_Bool(byte a_byValue)
    {
        return (a_byValue == 1 ? true : false);
    }

    /// <summary>
    /// Opens the form if it should be shown, disables the buttons and scroll views under the
    /// parent, then re-enables the buttons under the target. Disabling must come first, or the
    /// target would end up disabled too. Returns early when the form has no UIPanel.
    /// </summary>
    private void Set_Enable_UI(UIForm a_Form, bool a_bIsShowUI, string a_strEnableControlName, string a_strEnableControlParent, string a_strDetailControlName)
    {
        UIPanel panel = a_Form.GetComponent<UIPanel>();
        if (panel == null)
        {
            return;
        }

        if (a_bIsShowUI && !a_Form.Visible)
        {
            a_Form.Open();
        }      
        
        GameObject objParent = Find_Parent_GameObject(a_Form.UIObject, a_strEnableControlParent);
        GameObject objExcept = Find_Except_Object(objParent, a_strEnableControlName, a_strDetailControlName);

        Set_Widget_Enable(objParent, false);
        Set_ExceptObject_Enable(objExcept, true);
    }

    /// <summary>
    /// Falls back to the form's root object when the parent name is empty or not found.
    /// </summary>
    public GameObject Find_Parent_GameObject(GameObject a_UIObject, string a_strEnableControlParent)
    {
        if (string.IsNullOrEmpty(a_strEnableControlParent))
        {
            return a_UIObject;
        }
        //ControlParent/DetailControl

        Transform transParent = NkUtil.GetChild(a_UIObject.transform, a_strEnableControlParent);
        if (transParent != null)
        {
            return transParent.gameObject;
        }

        return a_UIObject;
    }

    /// <summary>
    /// Finds the named control anywhere under the parent, then walks the detail path such as "a/b"
    /// one direct-child level per segment. If the walk ends on null, the control itself is used.
    /// Returns null when the parent or the control name is missing or the control is not found.
    /// </summary>
    public GameObject Find_Except_Object(GameObject a_ParentObject, string a_strEnableControlName, string a_strDetailControlName)
    {
        if (a_ParentObject == null)
        {
            return null;
        }

        if (string.IsNullOrEmpty(a_strEnableControlName))
        {
            return null;
        }

        Transform transFind = NkUtil.GetChild(a_ParentObject.transform, a_strEnableControlName);
        if (transFind == null)
        {
            return null;
        }

        Transform transResult = transFind;

        if (!string.IsNullOrEmpty(a_strDetailControlName))
        {
            string[] strSplitControlName = a_strDetailControlName.Split('/');

            for (int i = 0; i < strSplitControlName.Length; i++)
            {
                transResult = NkUtil.GetChildNoRecursive(transResult, strSplitControlName[i]);
            }

            if (transResult == null)
            {
                NDebug.LogError("디테일 항목은 있는데 Transform을 못찾음");
                transResult = transFind;
            }
        }

        return transResult.gameObject;

    }

    /// <summary>
    /// Affects scroll views and buttons, including inactive ones because of the true argument.
    /// Buttons are switched through isEnabled, scroll views through enabled.
    /// </summary>
    public void Set_Widget_Enable(GameObject a_ParentObject, bool _isEnable)
    {
        Transform trans = a_ParentObject.transform;

        if (null == trans)
        {
            return;
        }

        UIScrollView[] listScrollView = trans.GetComponentsInChildren<UIScrollView>(true);
        for (int i = 0; i < listScrollView.Length; i++)
        {
            listScrollView[i].enabled = _isEnable;
        }

        UIButton[] listButton = trans.GetComponentsInChildren<UIButton>(true);
        for (int i = 0; i < listButton.Length; i++)
        {
            listButton[i].isEnabled = _isEnable;
        }
    }

    /// <summary>
    /// Only buttons are re-enabled, so scroll views inside the target stay disabled after
    /// Set_Enable_UI.
    /// </summary>
    public void Set_ExceptObject_Enable(GameObject a_Target, bool _isEnable)
    {
        if (a_Target == null)
        {
            return;
        }

        UIButton[] listButton = a_Target.GetComponentsInChildren<UIButton>(true);
        for (int i = 0; i < listButton.Length; i++)
        {
            listButton[i].isEnabled = _isEnable;
        }
    }

    /// <summary>
    /// When the flag is off, the attention dialog is closed. Otherwise the target is found the same
    /// way as in Set_Enable_UI and handed to the dialog with the configured size.
    /// </summary>
    private void Set_UI_Attention(UIForm a_Form, bool a_bIsControlAttention, string a_strUIName, string a_strEnableControlParent, string a_strEnableControlName, float a_fControlSize, string a_strDetailControlName)
    {
        if (!a_bIsControlAttention)
        {
            UIFormManager.Instance.CloseUIForm<PVP_AttentionDlg>(string.Empty);
            return;
        }

        GameObject objParent = Find_Parent_GameObject(a_Form.UIObject, a_strEnableControlParent);
        GameObject objExcept = Find_Except_Object(objParent, a_strEnableControlName, a_strDetailControlName);

        PVP_AttentionDlg attentin_DLG = UIFormManager.Instance.GetUIForm<PVP_AttentionDlg>("ControlAttentionBG_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (attentin_DLG != null)
        {
            attentin_DLG.SetAttentionObject(objExcept, a_fControlSize);
        }
    }

    /// <summary>
    /// When messages are off, the label dialog is closed. Otherwise it is loaded, filled with text
    /// looked up by message type and index, opened, given the skip option, stretched to full size
    /// and brought to the front.
    /// </summary>
    private void Set_UI_Helper(bool a_bIsEnableMsg, string a_strMsgType, int a_nMsgIdx, bool a_bIsEnableSkip)
    {
        if (!a_bIsEnableMsg)
        {
            PVP_UITutorialDlg QdeskForm = UIFormManager.Instance.FindUIForm<PVP_UITutorialDlg>("QuestLabel_New");
            if (QdeskForm != null)
            {
                QdeskForm.Close();
            }
            return;
        }

		PVP_UITutorialDlg QuestForm = UIFormManager.Instance.GetUIForm<PVP_UITutorialDlg>("QuestLabel_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (QuestForm != null)
        {
            string strMsg = NTextManager.Instance.GetText(a_strMsgType, a_nMsgIdx);

            QuestForm.Open();
            QuestForm.SetLabel(strMsg, a_bIsEnableSkip);
            QuestForm.Set_Btn_FullSize();
            QuestForm.Set_Depth_First();
        }

    }

    private void Set_UI_Toggle(UIForm a_Form, bool l_bisCheckControl, string a_strEnableControlParentName, string a_strCheckControlName)
    {
        if (l_bisCheckControl)
        {
            // First clears the check state through PublicMethod.SetWidgetChecked. The check
            // control is then searched under the parent, or under the form root when the parent
            // name is empty or not found, and its UIToggle is set on.
            PublicMethod.SetWidgetChecked(a_Form.UIObject.name.ToLower(), false, a_strCheckControlName);

            Transform trans_ParentRoot = (!string.IsNullOrEmpty(a_strEnableControlParentName) ? NkUtil.GetChild(a_Form.transform, a_strEnableControlParentName) : null);
            Transform trans_CheckControl = (null != trans_ParentRoot ? NkUtil.GetChild(trans_ParentRoot, a_strCheckControlName) : NkUtil.GetChild(a_Form.transform, a_strCheckControlName));

            if (null != trans_CheckControl)
            {
                UIToggle toggle = trans_CheckControl.GetComponent<UIToggle>();
                if (null != toggle)
                {
                    toggle.value = true;
                }
            }
        }
    }

    private void Set_Enable_Arrow(UIForm a_Form, bool isEnableArrow, int a_nArrowDirection, string a_strEnableControlParentName, string enableControlName, string a_strUIDetailControlName, Vector2 a_vArrowPos)
    {
        // Removes any earlier arrow first, so each step starts without a leftover arrow.
        HideArrow();

        if (isEnableArrow)
        {
            ShowArrow(a_Form, a_strEnableControlParentName, enableControlName, a_strUIDetailControlName, a_vArrowPos, a_nArrowDirection);
        }
        else
        {
            HideArrow();
        }
    }

    /// <summary>
    /// Arrow instance created by ShowArrow and destroyed by HideArrow.
    /// </summary>
    private GameObject m_GameObj_Arrow;

    public void ShowArrow(UIForm a_Form, string a_strEnableControlParentName, string a_strUIControlName, string a_strUIDetailControlName, Vector2 a_vArrowPos, int a_nArrowDirection)
    {
        // The default panel depth is 80.
        ShowArrow(a_Form, a_strEnableControlParentName, a_strUIControlName, a_strUIDetailControlName, a_vArrowPos, a_nArrowDirection, 80);
    }

    public void ShowArrow(UIForm a_Form, string a_strEnableControlParentName, string a_strUIControlName, string a_strUIDetailControlName, Vector2 a_vArrowPos, int a_nArrowDirection, int a_nDepth)
    {
        // The target control is resolved under the named parent, or under the form root, using the
        // same rules as Find_Except_Object.
        Transform transArrowParent = _Get_Arrow_Parent(a_Form.transform, a_strEnableControlParentName);

        if (transArrowParent == null)
        {
            return;
        }

        GameObject objArrowTarget = Find_Except_Object(transArrowParent.gameObject, a_strUIControlName, a_strUIDetailControlName);
        if (objArrowTarget == null)
        {
            return;
        }

        Transform transTagetArrow = objArrowTarget.transform;
        if (transTagetArrow == null)
        {
            return;
        }

        string strKey = "Interface/tuto_arrow";
        UnityEngine.Object obj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(strKey, "UI Root (2D)", TsLoadRequest.LoadType.None);
        if (null == obj)
        {
            return;
        }

        m_GameObj_Arrow = UnityEngine.Object.Instantiate(obj) as GameObject;
        if (m_GameObj_Arrow == null)
        {
            return;
        }

        #region Anchors
        // The arrow sprite's size is used as an offset so the arrow sits beside the target rather
        // than over it.
        Vector2 vLocalSize;
        vLocalSize = new Vector2();

        UISprite component = m_GameObj_Arrow.GetComponentInChildren<UISprite>();
        if (component != null)
        {
            vLocalSize = component.localSize;
        }
        #endregion

        Vector3 vPos = new Vector3(0, 0, -30);
        Vector3 vRotate = new Vector3(0, 0, 0);
        Vector3 vScale = new Vector3(1, 1, 1);

        // A configured position overrides the target's BoxCollider center. Because (0,0) counts as
        // unset, an arrow exactly at the origin cannot be configured. With neither a position nor
        // a collider, the arrow stays at (0,0,-30) unrotated.
        if (a_vArrowPos != Vector2.zero)
        {
            _Set_Arrow_Direction(a_nArrowDirection, a_vArrowPos, vLocalSize, ref vPos, ref vRotate);
        }
        else
        {
            BoxCollider collTarget = transTagetArrow.GetComponent<BoxCollider>();
            if (collTarget != null)
            {
                Vector2 vColliderPos = new Vector2(collTarget.center.x, collTarget.center.y);
                _Set_Arrow_Direction(a_nArrowDirection, vColliderPos, vLocalSize, ref vPos, ref vRotate);
            }
        }


        // Parenting to the target makes the position and rotation below local to the target
        // control.
        m_GameObj_Arrow.transform.parent = transTagetArrow;
        m_GameObj_Arrow.transform.localScale = vScale;
        m_GameObj_Arrow.transform.localPosition = vPos;
        m_GameObj_Arrow.transform.localEulerAngles = vRotate;

        // Depends on the arrow prefab having a UIPanel at its root.
        m_GameObj_Arrow.GetComponent<UIPanel>().depth = a_nDepth;

        m_GameObj_Arrow.SetActive(true);
  
        // Re-enables the target button in case an earlier step disabled it.
        UIButton btn = transTagetArrow.GetComponent<UIButton>();
        if (btn != null && btn.isEnabled == false)
        {            
            btn.isEnabled = true;
        }
    }

    /// <summary>
    /// Handles only detail paths with exactly two segments, "child/detail". a_vTransPos is set to
    /// the first child's local position even when the second segment is not found.
    /// </summary>
    public BoxCollider Find_BoxCollider_Detail(Transform a_TransChild, ref Vector3 a_vTransPos, string a_strDetailControlName)
    {
        string[] strSplitControlName = a_strDetailControlName.Split('/');

        if (strSplitControlName.Length == 2)
        {
            Transform transChild = NkUtil.GetChildNoRecursive(a_TransChild, strSplitControlName[0]);
            if (transChild != null)
            {
                a_vTransPos = transChild.localPosition;

                Transform transDetailControl = NkUtil.GetChildNoRecursive(transChild, strSplitControlName[1]);

                if (transDetailControl != null)
                {
                    return transDetailControl.GetComponent<BoxCollider>();
                }
            }
        }

        return null;
    }

    private GameObject m_GameObj_Arrow_Quest_UI;

    public void HideArrow()
    {
        if (null != m_GameObj_Arrow)
        {
            UnityEngine.Object.Destroy(m_GameObj_Arrow);
        }

        if (null != m_GameObj_Arrow_Quest_UI)
        {
            UnityEngine.Object.Destroy(m_GameObj_Arrow_Quest_UI);
        }
    }

    /// <summary>
    /// E_UP_TO_DOWN with center (10,20) and sprite size (40,60) gives (10,60) and rotation 0.
    /// E_LEFT_TO_RIGHT uses the sprite height, giving (-50,20) and rotation 90. E_NONE or an
    /// unknown value leaves position and rotation unchanged.
    /// </summary>
    private void _Set_Arrow_Direction(int a_nArrowDirection, Vector2 a_vCollCenter, Vector2 a_vSpriteLocalSize, ref Vector3 a_vPos, ref Vector3 a_vRotate)
    {
        switch ((E_ARROW_DIRECTION)a_nArrowDirection)
        {
            case E_ARROW_DIRECTION.E_UP_TO_DOWN:
                a_vPos.x = a_vCollCenter.x;
                a_vPos.y = a_vCollCenter.y + a_vSpriteLocalSize.x;
                a_vRotate.z = 0.0f;
                break;

            case E_ARROW_DIRECTION.E_DOWN_TO_UP:
                a_vPos.x = a_vCollCenter.x;
                a_vPos.y = a_vCollCenter.y - a_vSpriteLocalSize.x;
                a_vRotate.z = 180;
                break;

            case E_ARROW_DIRECTION.E_LEFT_TO_RIGHT:
                a_vPos.x = a_vCollCenter.x - a_vSpriteLocalSize.y;
                a_vPos.y = a_vCollCenter.y;
                a_vRotate.z = 90;
                break;

            case E_ARROW_DIRECTION.E_RIGHT_TO_LEFT:
                a_vPos.x = a_vCollCenter.x + a_vSpriteLocalSize.y;
                a_vPos.y = a_vCollCenter.y;
                a_vRotate.z = 270;
                break;
        }
    }

    /// <summary>
    /// Uses the same fallback as Find_Parent_GameObject but returns a Transform: the form root when
    /// the name is empty or not found.
    /// </summary>
    private Transform _Get_Arrow_Parent(Transform a_Trans_Root, string a_strCheckControlParent)
    {
        Transform transRoot = a_Trans_Root;
        if (!string.IsNullOrEmpty(a_strCheckControlParent))
        {
            Transform transArrowParent = NkUtil.GetChild(a_Trans_Root, a_strCheckControlParent);

            if (transArrowParent != null)
            {
                return transArrowParent;
            }
        }

        return transRoot;
    }
}

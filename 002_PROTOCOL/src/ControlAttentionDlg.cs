/*
 * Builds a tutorial highlight overlay by copying a control, or the container holding it, out of
 * another open form into this form's own object. SetControl records the target and clears _isSet.
 * Each Update call then retries UpdateControl until the target is visible, not tweening and
 * enabled. After a successful copy, _isSet stops further rebuilds until UnSet or SetControl clears
 * it. UpdateControl removes earlier copies, copies the target, passes button data and message
 * targets to the copies so clicks act like the original, stacks each copy's panel depth above this
 * form's, and removes the tutorial arrow from the original.
 */
using System;
using UnityEngine;

public class ControlAttentionDlg : UIForm
{
	//-------------------------------------------------------------------------------------------------------
	private const string									UI_NAME = "ControlAttentionBG_New";	

	//-------------------------------------------------------------------------------------------------------
	private bool											_isSet = false;

	//-------------------------------------------------------------------------------------------------------
	private UIPanel											_origPanel;
	/// <summary>
	/// After SetControl this is the control's direct parent, or its grandparent when the direct
	/// parent holds a UIGrid. UpdateControl uses it to decide whether the whole container or only
	/// the control is copied.
	/// </summary>
	private Transform										_transParent;
	private Transform										_transCtrl;
	/// <summary>
	/// Counts the copies layered in the current rebuild; ClearControl resets it to 0 and SetDepth
	/// advances it.
	/// </summary>
	private int												_ctrlDepthIndex;
	/// <summary>
	/// Set only when the control sits inside a UIGrid; copying and button pairing then work on the
	/// grid's children instead of the container's.
	/// </summary>
	private UIGrid											_grid;

	//------------------------------------------------------------------------------------------------------	override & implements
	public override void	BindUIControls()
	{
	}

	//-------------------------------------------------------------------------------------------------------
	public override void	BindUIEvents()
	{
	}

	//-------------------------------------------------------------------------------------------------------
	public override void Init()
	{
	}

	//-------------------------------------------------------------------------------------------------------
	public override void SetControl()
	{
	}

	//-------------------------------------------------------------------------------------------------------
	public override void Update()
	{
		// Each guard returns early, so nothing is built before a target panel is recorded and
		// nothing is rebuilt after a copy has succeeded.
		if (null == UIObject)
			return;

		if (null == _origPanel)
			return;

		if (_isSet)
			return;

		UpdateControl ();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void Open()
	{
		base.Open();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void Close()
	{
		base.Close();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void Hide()
	{
		base.Hide();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void Show()
	{
		base.Show();
	}
	
	//-------------------------------------------------------------------------------------------------------	public
	public void	UnSet()
	{	// UI를 복사해야 하는 상황(튜토리얼 컨텐츠 활성) -> 복사 활성 -> 튜트리얼 비활성(중간에 간섭한 UI가 있는 경우)
		// Only clears the flag. The next Update rebuilds the copies from the same recorded target,
		// as long as _origPanel is still set.
		_isSet = false;	// HighLight 갱신을 위한 호출 함수 
	}

	//-------------------------------------------------------------------------------------------------------	public
	public void	UpdateControl()
	{
		// Old copies are cleared before any check, so while the target is not ready the overlay
		// shows only the background sprite.
		ClearControl ();
	
		if (null != _transParent && null != _transCtrl &&
		    true == _origPanel.gameObject.activeInHierarchy &&
		    true == _transParent.gameObject.activeInHierarchy && 
		    true == _transCtrl.gameObject.activeInHierarchy)
		{		
			// Five conditions return with _isSet still false, so the next Update tries again: a
			// running scale tween, an unwired button message, a disabled button, a running color
			// tween or an inactive grid.
			TweenScale tw_scale = _origPanel.GetComponent<TweenScale>();
			if (null != tw_scale && true == tw_scale.enabled)
				return;

			UIButtonMessage btn_msg = _transCtrl.GetComponent<UIButtonMessage>();
			if(null != btn_msg && null == btn_msg.target)
				return;

			UIButton btn_ctrl = _transCtrl.GetComponent<UIButton>();
			if(null != btn_ctrl && false == btn_ctrl.isEnabled)
				return;

			TweenColor tw_color = _transCtrl.GetComponent<TweenColor>();
			if( null != tw_color && true == tw_color.enabled)
				return;

			if (null != _grid)
			{
				if (false == _grid.gameObject.activeInHierarchy)
					return;
			}
			
			// UI 생성
			UIFormManager.Instance.OpenUIForm<ControlAttentionDlg>(UI_NAME, TsLoadRequest.LoadType.None, "UI Root (2D)");

			// UI 위치, 크기 지정
			UIObject.transform.localPosition = _origPanel.transform.localPosition;
			UIObject.transform.localScale = _origPanel.transform.localScale;			

			// UI 복사
			if (_origPanel.gameObject != _transParent.gameObject)
			{	// UI 전체 복사, 버튼 복사
				// Taken when the recorded container is not the panel itself; the container is
				// copied, and its children that have no button, toggle or label are hidden.
				GameObject goCopyParent = CopyControl(_transParent, true);
				SetButtonControl (goCopyParent, _transParent);
				SetDepth (goCopyParent);
			}
			else
			{	// 단일 복사, 버튼 복사
				// When the container is the panel itself, only the control is copied, not the
				// whole panel.
				GameObject goCopyCtrl = CopyControl(_transCtrl, false);
				SetButtonControl (goCopyCtrl, _transCtrl);
				SetDepth (goCopyCtrl);
			}

			// 가이드 화살표 제거
			RemoveOrigArrow(_transCtrl.gameObject);

			// 성공
			_isSet = true;						
		}
	}

	//-------------------------------------------------------------------------------------------------------	public
	public void	SetControl(string uiName, string parentName, string ctrlName)
	{
		// All recorded references are cleared first, so an early return below leaves the later
		// ones null and UpdateControl copies nothing.
		_isSet = false;
		_origPanel = null;
		_transParent = null;
		_transCtrl = null;
		_grid = null;
		
		if (null == UIObject)
			return;
		
		UIForm uiForm = UIFormManager.Instance.FindUIForm(uiName);
		if (null == uiForm)
			return;
	
		_origPanel = uiForm.GetComponent<UIPanel>();
		if (null == _origPanel)
			return;
		
		if (string.IsNullOrEmpty(parentName))
			_transParent = _origPanel.transform;
		else
		{
			_transParent = NkUtil.GetChild(_origPanel.transform, parentName);
			if (null == _transParent)
				return;
		}
	
		_transCtrl = NkUtil.GetChild(_transParent, ctrlName);
		if (null == _transCtrl)
			return;

		// The container is replaced by the control's real parent. For Panel > Win > Grid > Btn
		// with parentName Win, this ends with _grid = Grid and _transParent = Win.
		_transParent = _transCtrl.parent;

		_grid = _transParent.GetComponent<UIGrid>();
		if (null != _grid)
			_transParent = _transParent.parent;
	}

	//-------------------------------------------------------------------------------------------------------	private
	private GameObject		CopyControl(Transform transOrig, bool isCopyParent)
	{	// 특정 오브젝트 복사

		if (null == transOrig)
			return null;

		// Instantiate copies the whole hierarchy in the same child order, which SetButtonControl
		// relies on when it pairs children by index.
		GameObject goCopy = Instantiate (transOrig.gameObject) as GameObject;
		if (null == goCopy)
			return null;

		// Only the copy's root scroll view is disabled; the original is left untouched.
		UIScrollView comp = goCopy.GetComponent<UIScrollView>(); 
		if (null != comp)
			comp.enabled = false;

		if (true == isCopyParent)
		{	// 인벤이나 스킬처럼 자식으로 이미지가 많은 경우 자식 지우기
			GameObject goCopyParent = goCopy;

			if(null != _grid)
				goCopyParent = NkUtil.GetChildNoRecursive(goCopy.transform,_grid.name).gameObject;

			// Children are deactivated rather than destroyed, so their indices stay aligned with
			// the original for SetButtonControl.
			for (int i = 0; i < goCopyParent.transform.childCount; ++i)
			{
				Transform	 transChild = goCopyParent.transform.GetChild(i);
				if (null == transChild)
					continue;

				UIButton compButton = transChild.GetComponent<UIButton>();
				UIButtonEx compButtonEx = transChild.GetComponent<UIButtonEx>();
				UIToggle compToggle = transChild.GetComponent<UIToggle>();
				UILabel compLabel = transChild.GetComponent<UILabel>();
		
				// Under a container named Win, labels are hidden too; elsewhere a child stays
				// visible if it has a button, button-ex, toggle or label.
				if( _transParent.name.Equals("Win") == true)
				{ // 상점
					if( null == compButton &&
					    null == compButtonEx &&
					    null == compToggle )					
						transChild.gameObject.SetActive(false);
					continue;
				}	
		 		
				if(null == compButton &&
				   null == compButtonEx &&
				   null == compToggle &&
				   null == compLabel )
			    	transChild.gameObject.SetActive(false);
			}		
		}		

		goCopy.transform.parent = UIObject.transform;
		// World position is copied, so the copy sits over the original under its new parent. The
		// name is kept so UpdateSelectBuildingCashButton can find the copy by name.
		goCopy.transform.position = transOrig.position;
		goCopy.transform.localScale = transOrig.localScale;
		goCopy.name = transOrig.name;
		goCopy.SetActive (true);

		return goCopy;
	}
	
	//-------------------------------------------------------------------------------------------------------	private
	private void RemoveOrigArrow(GameObject go)
	{	// 화살표 제거
		if (null == go)
			return;
		
		// Only a direct child with exactly this name is destroyed.
		Transform arrow = NkUtil.GetChildNoRecursive(go.transform, "Tuto_Arrow(Clone)");
		if (null == arrow)
			return;
		
		Destroy (arrow.gameObject);		
	}

	//-------------------------------------------------------------------------------------------------------	private
	private void SetButtonControl(GameObject go, Transform transOrig)
	{	// 버튼에 Data 복사
		if (null == go)
			return;

		if (null == transOrig)
			return;

		GameObject goChild = go;
		Transform transOrigChild = transOrig;

		// With a grid, pairing walks the grid's children on both sides instead of the roots'
		// children.
		if(null != _grid)
		{
			goChild = NkUtil.GetChildNoRecursive(go.transform,_grid.name).gameObject;				
			transOrigChild = NkUtil.GetChildNoRecursive(transOrig, _grid.name);		
		}

		for(int i=0; i<transOrigChild.childCount; ++i)
		{
			Transform transOrigBtn = transOrigChild.GetChild(i);
			// The i-th copy child pairs with the i-th original child; this holds because
			// CopyControl only deactivates children.
			Transform transCopyBtn = goChild.transform.GetChild(i);			

			if( null != transOrigBtn && null != transCopyBtn )
			{
				UIButtonEx orig = transOrigBtn.GetComponent<UIButtonEx>(); 
				UIButtonEx copy = transCopyBtn.GetComponent<UIButtonEx>();
				
				if(null != orig && null != copy)
				{
					// Copying data and the message target below lets a click on the copy run the
					// same handler with the same payload as the original.
					copy.data = orig.data;
				}

				UIButtonMessage orig_msg = transOrigBtn.GetComponent<UIButtonMessage>(); 
				UIButtonMessage copy_msg = transCopyBtn.GetComponent<UIButtonMessage>();
				
				if(null != orig_msg && null != copy_msg)
				{
					copy_msg.target = orig_msg.target;
				}
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------	private
	private void	SetDepth(GameObject go)
	{
		if (null == go)
			return;

		UIPanel panel = go.GetComponent<UIPanel>();
		// A copy without its own UIPanel gets one so that it can take its own depth.
		if (null == panel)
			panel = go.AddComponent<UIPanel>();
	
		UIPanel panelThis = UIObject.GetComponent<UIPanel>();
		// With this panel at depth 10, the first copy gets 11 and the second 12, so each later
		// copy draws above the earlier ones.
		panel.depth = panelThis.depth + (_ctrlDepthIndex + 1);

		_ctrlDepthIndex++;
	}
	
	//-------------------------------------------------------------------------------------------------------	private
	private void ClearControl()
	{
		// The depth counter resets even when UIObject is missing.
		_ctrlDepthIndex = 0;
		
		if (null == UIObject)
			return;
		
		for (int i = 0; i < UIObject.transform.childCount; ++i)
		{
			Transform transChild = UIObject.transform.GetChild(i);
			// Every child except the background sprite is destroyed, because copies are placed
			// directly under UIObject.
			if (null != transChild && "Sprite (BlackBack2)" != transChild.name)
				Destroy(transChild.gameObject);
		}
	}

	//-------------------------------------------------------------------------------------------------------	public
	public void	SetMakeUnitTuto()
	{	// 유닛뽑기 튜토리얼 중 유닛을 뽑은 후 하이라이트 해야할 tuto_obj 만들기 
		// _origPanel must already be recorded by SetControl. The extra copy is made only during
		// the tutorial and only on the MakeUnit_New4 panel.
		if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() &&
		    "MakeUnit_New4" == _origPanel.name)			    
		{
			MakeUnitDlg dlg = UIFormManager.Instance.GetUIForm<MakeUnitDlg>("MakeUnit_New4", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (null != dlg)
			{
				GameObject goTutoObj = dlg.GetTutoObj();
                GameObject goCopy = CopyControl(goTutoObj.transform, false);
                SetDepth(goCopy);
                // The copy takes the next depth and is shown only while IsCheckUnit is true.
                goCopy.SetActive(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsCheckUnit);
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------	public
	public	void	UpdateSelectBuildingCashButton(long costZem)
	{
		if (null == UIObject)
			return;

		if (null == _transParent)
			return;

		if (null == _transCtrl)
			return;
	
		// Finds the copy by the original container's name, which CopyControl kept, then finds the
		// control directly beneath it.
		Transform transParent = NkUtil.GetChild(UIObject.transform, _transParent.name);
		if (null == transParent)
			return;

		Transform transCtrl = NkUtil.GetChildNoRecursive(transParent, _transCtrl.name);
		if (null == transCtrl)
			return;

		string	tempname = string.Format("Label_cost");
		UILabel lbl = UITool.GetControl<UILabel>(transCtrl.gameObject, tempname);
		if (null == lbl)
			return;

		// The cost is written with thousands grouping, so 2500 reads 2,500.
		lbl.text = string.Format("{0:N0}", costZem);
	}
	public void ResetControlInfo() 
	{
		// _isSet is left unchanged; with _origPanel null, Update returns before doing anything.
		_origPanel = null;
		_transParent = null;
		_transCtrl = null;
		_grid = null;
	}
}

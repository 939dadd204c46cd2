/*
 * Instantiates UI controls described by TablePrefabControl rows under a named child of a UI form's
 * panel, and wires their click and toggle handlers. It also tracks which pairs of form and child
 * have been filled. Load fills a pair once, and later Load calls for that pair return false. This
 * lasts until UnLoad destroys the controls and drops the mark, or Clear drops every mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrefabControlSettings : NrTSingleton<PrefabControlSettings>
{
	
	// 중복 로드 방지
	Dictionary<string, Dictionary<string, bool>> _isSet = new Dictionary<string, Dictionary<string, bool>>();

	private PrefabControlSettings()
	{
	}
	
	/// <summary>
	/// 로드
	/// </summary>
	public bool Load(string uiName, string subCtrlName, string uiEventObjName = null, bool isActive = true)
	{
		// A pair counts as loaded only when its flag exists and is true. UnLoad removes the flag
		// rather than setting it to false.
		if(_isSet.ContainsKey(uiName) == true && _isSet[uiName].ContainsKey(subCtrlName) == true && _isSet[uiName][subCtrlName] == true) {
			return false;
		}		
		
		SortedDictionary<int, NrPrefabControlInfo> rows = NrTSingleton<TablePrefabControl>.Instance.GetList(uiName, subCtrlName);
		if (rows == null) {
			return false;
		}

		UIForm uiform = UIFormManager.Instance.FindUIForm(uiName);
		if (null == uiform) {
			return false;
		}
		
		UIPanel panel = uiform.gameObject.GetComponent<UIPanel>();
		if (null == panel) {
			return false;
		}
		
		// Each failed lookup returns false without setting the flag, so a later call can try
		// again.
		Transform parent = NkUtil.GetChild(panel.transform, subCtrlName);
		if (null == parent) {
			return false;
		}

		// Activates the child's parent when it is inactive, unless that parent is the form object
		// itself.
		if(null != parent.parent && parent.parent.name.Equals(uiName) == false && parent.parent.gameObject.activeInHierarchy == false) {
			parent.parent.gameObject.SetActive(true);
		}
		
		foreach (NrPrefabControlInfo Info in rows.Values) {
			// 프리팹 로드
			string	strPath = string.Format("Interface/{0}", Info.PrefabName);
			
			GameObject prefab = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(strPath, "UI Root (2D)");
			if (null != prefab) {	
				GameObject CopyCtrl = UIFormManager.Instance.InstantiateControl(uiName, prefab);
				if (null != CopyCtrl) {
					UIButtonMessage[] buttomessages = CopyCtrl.GetComponents<UIButtonMessage>();
					foreach( UIButtonMessage ump in buttomessages )
					{
						// The receiver name falls back to uiEventObjName, but the target is set
						// only from the row's own EventReceiver. When neither name is given, the
						// message component is left alone.
						string FunctionName = Info.EventReceiver;
						if( string.IsNullOrEmpty( FunctionName ) ) FunctionName = uiEventObjName;
						if( string.IsNullOrEmpty( FunctionName ) ) continue;
					
						// GameObject.Find only finds active objects, so an inactive receiver
						// leaves the target unchanged.
						GameObject Go = GameObject.Find( FunctionName );
						if( !string.IsNullOrEmpty( Info.EventReceiver ) && null != Go ) {
							ump.target = Go;
						}
						if( !string.IsNullOrEmpty( Info.FunctionName ) ) {
							ump.functionName = Info.FunctionName;
						}
					}

					UIButton CtrlButton = CopyCtrl.GetComponent<UIButton>();
					UIButtonEx CtrlButtonEx = CopyCtrl.GetComponent<UIButtonEx>();
					// A plain UIButton gets a UIButtonEx added, so the row's TargetKind can be
					// stored in its data.
					if( null == CtrlButtonEx && null != CtrlButton ) {						
						CtrlButtonEx = CopyCtrl.AddComponent<UIButtonEx>();	
					}
					
					
					if( null != CtrlButtonEx ) {
						CtrlButtonEx.data = Info.TargetKind;
					}
					
					CopyCtrl.transform.parent = parent;
					// The copy takes the parent's local scale and sits at the parent's origin.
					CopyCtrl.transform.localScale = parent.localScale;
					CopyCtrl.transform.localPosition = Vector3.zero;
					
					// 이름 붙이기
					// 나중을 위해 이름 등록					
					CopyCtrl.name = Info.ObjectName;

					UIToggle UIToggleCtrl = CopyCtrl.GetComponent<UIToggle>();
					if( null != UIToggleCtrl ) {
						string FunctionName = Info.EventReceiver;
						if( string.IsNullOrEmpty( FunctionName ) ) FunctionName = uiEventObjName;	
						GameObject Go = GameObject.Find( FunctionName );
						if( null != Go ) {
							MonoBehaviour Scrp = Go.GetComponent<MonoBehaviour>();
							// Toggle change handlers go to a MonoBehaviour on the receiver, and
							// only when the row names its own receiver.
							if( !string.IsNullOrEmpty( Info.EventReceiver ) && null != Go && null != Scrp ) {
								UIToggleCtrl.onChange.Add(new EventDelegate(Scrp, Info.FunctionName));
							}						
						}						
					}
					
					// onClick is wired only when the control has no UIButtonMessage and no toggle.
					// A control already handled by messages or a toggle therefore gets no second
					// click handler.
					if(null != CtrlButtonEx && 0 >= buttomessages.Length && null == UIToggleCtrl) {
						if( !string.IsNullOrEmpty( Info.EventReceiver ) && !string.IsNullOrEmpty( Info.FunctionName ) ) {
							GameObject Go = GameObject.Find( Info.EventReceiver );
							if( null != Go ) {
								MonoBehaviour Scrp = Go.GetComponent<MonoBehaviour>();
								CtrlButtonEx.onClick.Add(new EventDelegate(Scrp, Info.FunctionName));
							}
						}
					}

					CopyCtrl.SetActive(isActive);
				}
			}
		}
		
		UIGrid grid = parent.GetComponent<UIGrid>();
		if (null != grid) {
			// Asks the child's grid, if it has one, to lay the new controls out again.
			grid.repositionNow = true;
		}

		// Marks the pair even if some prefabs failed to load or instantiate.
		if(_isSet.ContainsKey(uiName) == false) {
			Dictionary<string, bool> isSetSubCtrl = new Dictionary<string, bool>();
			_isSet.Add(uiName, isSetSubCtrl);
		}
		if(_isSet[uiName].ContainsKey(subCtrlName) == false) {
			_isSet[uiName].Add(subCtrlName, true);
		}
		return true;
	}
	
	/// <summary>
	/// 언로드
	/// </summary>
	public bool UnLoad(string uiName, string subCtrlName)
	{		
		// Destroys every child under the named child, not only the ones Load created, then drops
		// the pair's mark. It returns false without touching the mark if the form, panel or child
		// is missing.
		UIForm uiform = UIFormManager.Instance.FindUIForm(uiName);
		if (null == uiform) {
			return false;
		}
		
		UIPanel panel = uiform.gameObject.GetComponent<UIPanel>();
		if (null == panel) {
			return false;
		}
		
		Transform parent = NkUtil.GetChild(panel.transform, subCtrlName);
		if (null == parent) {
			return false;
		}

		int ChildCount = parent.childCount;
		for(int i = 0; i < ChildCount; ++i)
		{
			// Destruction is deferred to the end of the frame, so child indices stay valid through
			// the loop. Deactivating each child first hides it at once.
			Transform tr = parent.GetChild(i);
			if(null != tr)
			{
				tr.gameObject.SetActive(false);
				
				GameObject.DestroyObject(tr.gameObject);
			}
		}		
		if(_isSet.ContainsKey(uiName) == true && _isSet[uiName].ContainsKey(subCtrlName) == true) {
			_isSet[uiName].Remove(subCtrlName);
		}
		return true;
	}
	
	/// <summary>
	/// Forgets every mark without destroying any controls, so Load instantiates again into children
	/// that may still hold the earlier copies.
	/// </summary>
	public void Clear()
	{
		_isSet.Clear();
	}
	
	/// <summary>
	/// 리버스
	/// </summary>	
	class ListReverse : IComparer<int>
	{
		#region IComparer<int> 멤버
		
		public ListReverse() { }
		
		/// <summary>
		/// Orders ints from largest to smallest: Compare(5, 2) is -1, so 5 sorts before 2.
		/// </summary>
		public int Compare(int x, int y)
		{
			if (x == y) return 0;
			return ((x > y) ? -1 : 1);
		}
		
		#endregion
	}	
}

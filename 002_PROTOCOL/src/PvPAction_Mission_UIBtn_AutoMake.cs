/*
 * Two tutorial mission actions for the PvP main dialog: one counts clicks in the dialog's
 * quest_ClickCount_AutoMake, the other in quest_ClickCount_Distribution. OnActive must run first,
 * because it fetches the dialog and the info text that Init and every later call use. Init zeroes
 * the dialog's counter, places a guide arrow under the panel named by PanelName when one is given,
 * and shows the info text. Execute then redraws a "label n/target" line on each call and returns
 * false once the target is reached, showing the success effect and removing the arrow. IsNext
 * hides the mission text once PlayTime has passed since that completion.
 */
using UnityEngine;
using System;
using EventTriggerSystem;
using ValtaNix;

public class PvPAction_Mission_UIBtn_AutoMake : EventTriggerSystem.Action
{
	public enum _DIRECTON
	{
		LEFT = 0,
		RIGHT = 1,
		UP = 2,
		DOWN = 3,
	}

	/// <summary>
	/// Target click count that Execute compares the dialog's counter against; a value of 0 or less
	/// completes on the first Execute call.
	/// </summary>
	public  int     ClickNumber;

	private AttackMainPvPDlg dlg;

	public bool Info_Active;
	private float _StartTime;
	private bool isComplete;
	private string TextMsgInfo;

	private GameObject _Arrow;
	public string TextKey_Info = string.Empty;
	/// <summary>
	/// Seconds of real time that IsNext waits after completion before it reports the step as
	/// finished.
	/// </summary>
	private float PlayTime = 0.8f;
	public string PanelName = string.Empty;
	public _DIRECTON Direction = _DIRECTON.RIGHT;
	private string _ArrowPath = "Interface/tuto_arrow";

	public override void OnDeActive()
	{
		DestroyArrow();
	}

	public override void OnActive()
	{
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
		TextMsgInfo = NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
	}

	public override void Init()
	{
		// Zeroed so that clicks made before this mission started do not count toward ClickNumber.
		dlg.quest_ClickCount_AutoMake = 0;
		MakeArrow();
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

	public override bool Execute()
	{
		if(dlg.quest_ClickCount_AutoMake < ClickNumber)
		{
			isComplete = false;
			string Text_msg = string.Format("{2} {0}/{1}", dlg.quest_ClickCount_AutoMake, ClickNumber, NTextManager.Instance.GetText("PvP", 606));
			dlg.set_mission_text(Text_msg);
			return true;
		}
		else
		{
			isComplete = true;
			// Rewritten on every Execute call that finds the target met, so IsNext measures
			// PlayTime from the latest such call.
			_StartTime = Time.realtimeSinceStartup;
			// The leading [00FF00] is an NGUI colour tag that shows the completed line in green.
			string Text_msg = string.Format("[00FF00]{2} {0}/{1}", dlg.quest_ClickCount_AutoMake, ClickNumber, NTextManager.Instance.GetText("PvP", 606));
			dlg.set_mission_text(Text_msg);
			dlg.Show_mission_success_eff();
			DestroyArrow();
			return false;
		}
	}

	public override bool IsNext()
	{
		// Abs makes the check independent of subtraction order; for example, completion at 12.0 s
		// and a check at 12.9 s gives 0.9 ≥ 0.8, so the step advances.
		if(isComplete && System.Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
		{
			dlg.inactive_mission_text();
			return true;
		}

		return false;
	}

	public override string GetComment()
	{
		return	string.Format("자동생산 Button을 {0}번 클릭 하는 미션을 추가한다", ClickNumber);
	}

	/// <summary>
	/// An empty PanelName means no arrow at all; any early return leaves the mission running with
	/// no arrow, or with one that was never positioned.
	/// </summary>
	void MakeArrow()
	{
		if(String.IsNullOrEmpty(PanelName))
			return;

		// 화살표 로드
		UnityEngine.Object arrow = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if(null == arrow)
		{
			return;
		}

		// 패널 경로를 ' / ' 로 구분하여 나눈다.
		Transform root = null;
		// PanelName is a slash path in which the first segment names a UI form and each later
		// segment names a direct child of the one before; "Form/Bottom/Btn" walks
		// FindUIForm("Form"), then child "Bottom", then child "Btn".
		string[] pathes = PanelName.Split(new char[] { '/' });
		if(null != pathes)
		{
			// 패널 경로를 거슬러 올라감
			UIForm board = UIFormManager.Instance.FindUIForm(pathes[0]);
			root = board.transform;
			for(int pathIndex = 1; pathIndex < pathes.Length; ++pathIndex)
				root = NkUtil.GetChildNoRecursive(root, pathes[pathIndex]);
		}

		_Arrow = Instantiate(arrow) as GameObject;
		if(null == _Arrow)
		{
			return;
		}

		// The arrow is parented before the collider lookup, so if no collider is found it stays
		// under root without the position, rotation, scale, depth and activation set below.
		_Arrow.transform.parent = root;
		// A collider on root itself takes precedence; otherwise the first one found among its
		// children supplies the centre that the arrow is offset from.
		BoxCollider max_collider = root.gameObject.GetComponent<BoxCollider>();
		if(null == max_collider)
		{
			max_collider = root.gameObject.GetComponentInChildren<BoxCollider>();
			if(null == max_collider)
			{
				return;
			}
		}

		// 화살표 위치설정
		float pos_x			= 0.0f;
		float pos_y			= 0.0f;
		float pos_z			= -10.0f;
		float scale   		= 1.0f;
		float angle			= 0.0f;
		if(null != max_collider)
		{
			// Offsets are in root's local space, 85 units for vertical directions and 100 for
			// horizontal ones. For example, a centre of (10, 20) with LEFT gives (110, 20, -10) at
			// 270°, while RIGHT or any unlisted value gives (-90, 20, -10) at 90°.
			switch(Direction)
			{
			case _DIRECTON.DOWN:
				pos_x = max_collider.center.x;
				pos_y = max_collider.center.y + 85;
				angle = 0;
				break;
			case _DIRECTON.UP:
				pos_x = max_collider.center.x;
				pos_y = max_collider.center.y - 85;
				angle = 180;
				break;
			case _DIRECTON.LEFT:
				pos_y = max_collider.center.y;
				pos_x = max_collider.center.x + 100;
				angle = 270;
				break;
			default:
				pos_y	= max_collider.center.y;
				pos_x	= max_collider.center.x - 100;
				angle	= 90;
				break;
			}
		}

		_Arrow.transform.localScale = new Vector3(scale, scale, scale);
		_Arrow.transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
		_Arrow.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
		// Depth 80 on the arrow's UIPanel sets its draw order among the other NGUI panels.
		_Arrow.GetComponent<UIPanel>().depth = 80;
		_Arrow.SetActive(true);
	}

	/// <summary>
	/// Clearing the field after Destroy makes repeated calls harmless, since both Execute's
	/// completion branch and OnDeActive call this.
	/// </summary>
	void DestroyArrow()
	{
		if(_Arrow == null)
			return;

		Destroy(_Arrow);
		_Arrow = null;
	}
}



/// <summary>
/// Same life cycle and arrow placement as the class above, but driven by
/// quest_ClickCount_Distribution and labelled with a fixed string instead of text 606.
/// </summary>
public class PvPAction_Mission_UIBtn_Distribution : EventTriggerSystem.Action
{
    public enum _DIRECTON
    {
        LEFT = 0,
        RIGHT = 1,
        UP = 2,
        DOWN = 3,
    }

    public  int     ClickNumber;
    private int     UnitKind;

    private AttackMainPvPDlg dlg;

    public bool Info_Active;
    private float _StartTime;
    private bool isComplete;
    private string TextMsgInfo;

    private GameObject _Arrow;
    public string TextKey_Info = string.Empty;
    private float PlayTime = 0.8f;
    private string _ArrowPath = "Interface/tuto_arrow";
	public string PanelName = string.Empty;
    public _DIRECTON Direction = _DIRECTON.RIGHT;

    public override void OnDeActive()
    {
        DestroyArrow();
    }

    public override void OnActive()
    {
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        TextMsgInfo = NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
    }

	public override void Init()
	{
		dlg.quest_ClickCount_Distribution = 0;
		MakeArrow();
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
    }

    public override bool Execute()
    {
		if(dlg.quest_ClickCount_Distribution < ClickNumber)
        {
			isComplete = false;
			string Text_msg = string.Format("{2} {0}/{1}", dlg.quest_ClickCount_Distribution, ClickNumber, "병사 분배 버튼 클릭");
			dlg.set_mission_text(Text_msg);
            return true;
        }
		else
		{
			isComplete = true;
			_StartTime = Time.realtimeSinceStartup;
			string Text_msg = string.Format("[00FF00]{2} {0}/{1}", dlg.quest_ClickCount_Distribution, ClickNumber, "병사 분배 버튼 클릭");
			dlg.set_mission_text(Text_msg);
			dlg.Show_mission_success_eff();
			DestroyArrow();
			return false;
		}
    }

    public override bool IsNext()
    {
        if (isComplete && System.Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return	string.Format("Distribution Button을 {0}번 클릭 하는 미션을 추가한다", ClickNumber);
    }

	void MakeArrow()
	{
		if ( String.IsNullOrEmpty(PanelName) ) return;

		// 화살표 로드
		UnityEngine.Object arrow = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(_ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if ( null == arrow )
		{
			return;
		}

		// 패널 경로를 ' / ' 로 구분하여 나눈다.
		Transform root = null;
		string[] pathes = PanelName.Split( new char[] { '/' } );
		if ( null != pathes )
		{
			// 패널 경로를 거슬러 올라감
			UIForm board = UIFormManager.Instance.FindUIForm( pathes[0] );
			root = board.transform;
			for ( int pathIndex = 1; pathIndex < pathes.Length; ++pathIndex )
				root = NkUtil.GetChildNoRecursive( root, pathes[pathIndex] );
		}

		_Arrow = Instantiate(arrow) as GameObject;
		if ( null == _Arrow )
		{
			return;
		}
		
		_Arrow.transform.parent = root;

		BoxCollider max_collider = root.gameObject.GetComponent<BoxCollider>();
		if(null == max_collider)
		{
			max_collider = root.gameObject.GetComponentInChildren<BoxCollider>();
			if(null == max_collider)
			{
				return;
			}
		}
		
		// 화살표 위치설정
		float pos_x			= 0.0f;
		float pos_y			= 0.0f;
		float pos_z			= -10.0f;
		float scale   		= 1.0f;
		float angle			= 0.0f;
		if(null != max_collider)
		{
			switch(Direction)
			{
			case _DIRECTON.DOWN:
				pos_x = max_collider.center.x;
				pos_y = max_collider.center.y + 85;
				angle = 0;
				break;
			case _DIRECTON.UP:
				pos_x = max_collider.center.x;
				pos_y = max_collider.center.y - 85;
				angle = 180;
				break;
			case _DIRECTON.LEFT:
				pos_y = max_collider.center.y;
				pos_x = max_collider.center.x + 100;
				angle = 270;
				break;
			default:
				pos_y	= max_collider.center.y;
				pos_x	= max_collider.center.x - 100;
				angle	= 90;
				break;
			}
		}
		
		_Arrow.transform.localScale = new Vector3(scale, scale, scale);
		_Arrow.transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
		_Arrow.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
		_Arrow.GetComponent<UIPanel>().depth = 80;
		_Arrow.SetActive(true);
	}

    void DestroyArrow()
    {
        if (_Arrow == null)
            return;

        Destroy(_Arrow);
        _Arrow = null;
    }
}

/*
 * A mission action that completes once the local player's making count for one unit kind reaches
 * MakeNumber. OnActive resolves UnitCode and BuildingCode into table kinds, finds the player by
 * the current user's UID, and fetches the dialog and the unit info used for the display name; Init
 * must follow it. The dialog's quest_limit_unitcancel_btn is held true from Init until IsNext
 * passes. An optional guide arrow is shown only while the matching building is selected, and
 * Execute redraws the progress line on each call, returning false on completion.
 */
using UnityEngine;
using System;
using EventTriggerSystem;
using ValtaNix;

public class PvPAction_Mission_UnitMake : EventTriggerSystem.Action
{
    public enum _DIRECTON
    {
        LEFT = 0,
        RIGHT = 1,
        UP = 2,
        DOWN = 3,
    }

    /// <summary>
    /// Resolved to UnitKind in OnActive; both the wait count and the making count are read for that
    /// kind.
    /// </summary>
    public  string  UnitCode = string.Empty;
    public  int     MakeNumber;
    private int     UnitKind;

    public  string  BuildingCode = string.Empty;
    private int     BuildingKind;
    private Simulator.BattlePlayer player;

    private AttackMainPvPDlg dlg;
    private BaseTable.NrUnitInfo info;

    private float _StartTime;
    private bool isComplete;
    private string TextMsgInfo;

    public bool Info_Active;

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
        UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode, BaseTable.NrUnitInfoType.RTS);
        BuildingKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildingCode, BaseTable.NrBuildingInfoType.RTS);
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
        dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
        info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitKind, BaseTable.NrUnitInfoType.RTS);
        TextMsgInfo = NTextManager.Instance.GetText("PvP", TextKey_Info, string.Empty);
    }

	public override void Init()
	{
		// Unlike the click missions, no counter is reset here, so progress is whatever
		// GetUnitMakingCount reports for UnitKind.
		MakeArrow();
		// Raised for the whole span of the mission and lowered only in IsNext's completion branch.
		dlg.quest_limit_unitcancel_btn = true;
		dlg.set_mission_info_text(TextMsgInfo, Info_Active);
	}

    public override bool Execute()
    {
        TBaseObj pObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
        // 화살표 처리
        if (_Arrow != null)
        {
            // The arrow is visible only while the selected building's kind equals BuildingKind;
            // selecting something else, or nothing, hides it without destroying it.
            if (pObj != null && pObj.kind == BuildingKind)
            {
                _Arrow.SetActive(true);
            }
            else
            {
                _Arrow.SetActive(false);
            }
        }

        // The arrow is removed once enough units are waiting, even if fewer are counted as made;
        // MakeNumber 3 with 3 waiting and 1 made drops the arrow while the text still reads 1/3.
        int wait_count = player.GetWaitUnitCount(UnitKind);
        if (wait_count >= MakeNumber)
        {
            DestroyArrow();
        }

		if(player.GetUnitMakingCount(UnitKind) < MakeNumber)
        {
            isComplete = false;
			// The format slots put the unit's table name and text 607 first, then the made count
			// over the target.
			string Text_msg = string.Format("{2} {3} {0}/{1}", player.GetUnitMakingCount(UnitKind), MakeNumber, info.Name, NTextManager.Instance.GetText("PvP", 607));
			dlg.set_mission_text(Text_msg);
            return true;
        }
        else
        {
            isComplete = true;
            _StartTime = Time.realtimeSinceStartup;
            string Text_msg = string.Format("[00FF00]{2} {3} {0}/{1}", player.GetUnitMakingCount(UnitKind), MakeNumber, info.Name, NTextManager.Instance.GetText("PvP", 607));
			dlg.set_mission_text(Text_msg);
			dlg.Show_mission_success_eff();
            return false;
        }
    }

    public override bool IsNext()
    {
        if (isComplete && System.Math.Abs(_StartTime - Time.realtimeSinceStartup) >= PlayTime)
        {
            dlg.inactive_mission_text();
            // Clears the flag set in Init, in the same step that hides the mission text.
            dlg.quest_limit_unitcancel_btn = false;
            return true;
        }
        return false;
    }

    public override string GetComment()
    {
        return UnitCode + "유닛을 " + MakeNumber + "마리 생산하는 미션을 추가한다";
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
        // Same slash-path walk as in the other arrow missions: the first segment is a UI form and
        // each later one is a direct child.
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
        if (null == _Arrow)
        {
            return;
        }

        _Arrow.transform.parent = root;
        // Without a collider on root or its children the arrow is left unpositioned, but Execute
        // still toggles its visibility by building selection.
        BoxCollider max_collider = root.gameObject.GetComponent<BoxCollider>();
        if ( null == max_collider )
        {
            max_collider = root.gameObject.GetComponentInChildren<BoxCollider>();
            if ( null == max_collider )
            {
                return;
            }
        }

        // 화살표 위치설정
        float pos_x = 0;
        float pos_y = 0;
        float pos_z = -10.0f;
        float scale = 1.0f;
        float angle = 0;
        if ( null != max_collider )
        {
            // Vertical directions offset 85 units from the collider centre and horizontal ones
            // 100; RIGHT falls into the default branch at x - 100 and 90°.
            switch ( Direction )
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
                pos_y = max_collider.center.y;
                pos_x = max_collider.center.x - 100;
                angle = 90;
                break;
            }
        }

        _Arrow.transform.localScale = new Vector3( scale, scale, scale );
        _Arrow.transform.localPosition = new Vector3( pos_x, pos_y, pos_z );
        _Arrow.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
        _Arrow.GetComponent<UIPanel>().depth = 80;
        // Execute overrides this visibility on its first call, based on the selected building.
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

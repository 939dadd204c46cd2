/*
 * Runs a hunting battle dialog: the player assigns territory hunter units against a three-slot
 * monster group, asks the server to start the hunt, then replays the returned battle records as
 * animated attacks with a coloured text log. Open(CHuntUnit) checks the group, resets all state
 * and fills the territory-unit, monster and hunter grids. Clicks on territory rows and minus
 * buttons move counts between territory_unit_list and select_hunters. OnclickHuntStart sends the
 * start request, and hunt_start hands over the records. Update then plays one record per second
 * through an iTween move, a "..._description_end" effect step and a delayed "..._end" step, which
 * advances record_index until check_record_end reports the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ValtaNix;
using UnityEngine;

using BaseTable;
using PROTOCOL.GAME;
using Simulator;

/// <summary>
/// Per-battle state is reset in Open(CHuntUnit). Controls are bound once in BindUIControls, and the
/// Areas and Grids dictionaries are filled there.
/// </summary>
public class HunterDlg : UIForm
{
	public static string PrefabName = "hunter3";

    /// <summary>
    /// The monster group being fought. monsterdie_end lowers its GroupInfo counts in place, so this
    /// object always shows the monsters still alive.
    /// </summary>
    private CHuntUnit select_monster;
    private Dictionary<Area, GameObject> Areas = new Dictionary<Area, GameObject>();
    private Dictionary<Grid, UIGrid> Grids = new Dictionary<Grid, UIGrid>();
    private UILabel label_relaybattle;
    private List<GameObject> Monsters = new List<GameObject>();
    private List<GameObject> Hunters = new List<GameObject>();
    /// <summary>
    /// Maps hunter unit kind to the number of that kind committed to the hunt. Several loops pair
    /// the i-th enumerated entry with the i-th hunter grid child, so they all rely on the same
    /// enumeration order. OnClickTerritoryUnit holds it to at most as many kinds as the hunter grid
    /// has children.
    /// </summary>
    private Dictionary<int, int> select_hunters = new Dictionary<int, int>();
    /// <summary>
    /// Count labels cached during each rebuild, so a later count change can set text without
    /// rebuilding the grid. This one is keyed by unit kind; labels_monster_count is keyed by
    /// monster slot index.
    /// </summary>
    private Dictionary<int, UILabel> labels_select_hunter_count = new Dictionary<int, UILabel>();
    private Dictionary<int, UILabel> labels_territory_unit_count = new Dictionary<int, UILabel>();
    private Dictionary<int, UILabel> labels_monster_count = new Dictionary<int, UILabel>();
    /// <summary>
    /// Unit kind to the number still free to assign. A kind is removed when its free count reaches
    /// zero and added back by OnClickMinus. It is filled in sortnum order, and
    /// update_territory_unit shows rows in enumeration order.
    /// </summary>
    private Dictionary<int, int> territory_unit_list = new Dictionary<int, int>();
    /// <summary>
    /// Battle records received in hunt_start. Once it is non-empty, Update starts playback and
    /// OnClickMinus stops changing the selection.
    /// </summary>
    private List<HuntRecord> recordlist = new List<HuntRecord>();
    private List<GameObject> gameobj_minus_sprite = new List<GameObject>();
    /// <summary>
    /// record_time is the realtime of the last played step. record_index is the next record to play
    /// and equals recordlist.Count when playback is over, which is also the condition Close waits
    /// for.
    /// </summary>
    private float record_time = 0.0f;
    private int record_index;
    /// <summary>
    /// Public and read only by check_record_end, so it must be set before the last record finishes
    /// playing.
    /// </summary>
    public bool isWin = false;
    /// <summary>
    /// Battle log text. Each new line is inserted at the front, so the newest entry appears first.
    /// </summary>
    StringBuilder record = new StringBuilder();    
    Transform trans_monster_area;
    Transform trans_hunter_area;
    /// <summary>
    /// Kind and level of the killer and the dead unit in the record being played. Update copies
    /// them, and the effect and end callbacks read them up to 0.6 s later.
    /// </summary>
    int killer_unit_kind;
    int killer_unit_level;
    int dead_unit_kind;
    int dead_unit_level;
    /// <summary>
    /// go_start is the attacker slot that iTween moves, and pre_go_start_pos is where it goes back
    /// to afterwards. go_target receives the effects and the shake. target_num is the target's
    /// count before this death, and a value of 1 means the last unit of that kind falls.
    /// </summary>
    GameObject go_start;
    GameObject go_target;
    int target_num;
    Vector3 pre_go_start_pos;
    private enum Area
    {
        UnitControl,
        BattleStart,
        Relay,
        Explain
    }

    private enum Grid
    {
        Monster,
        Hunter,
        HunterBackground,
        TerritoryUnit
    }

    public HunterDlg()
    {

    }

    /// <summary>
    /// Looks up every control by a fixed child name. The three hunter slots start hidden, and their
    /// minus buttons are collected so they can be shown or hidden together.
    /// </summary>
    public override void BindUIControls()
    {
        Transform trans_matchArea = NkUtil.GetChildNoRecursive(UIObject.transform, "MatchArea");
        trans_monster_area = NkUtil.GetChildNoRecursive(trans_matchArea, "MonsterArea");
        UIGrid monster_grid = null;
        BindControl<UIGrid>(trans_matchArea, ref monster_grid, "MonsterGrid");
        Grids.Add(Grid.Monster, monster_grid);
        // Later code uses GetChild(i) for monster slot i and hunter entry i. The order of the
        // grid's children must therefore match the slot order of the group's arrays.
        Transform matchArea_monster01 = NkUtil.GetChildNoRecursive(Grids[Grid.Monster].transform, "Hunter_MonsterUnit1");
        Monsters.Add(matchArea_monster01.gameObject);

        Transform matchArea_monster02 = NkUtil.GetChildNoRecursive(Grids[Grid.Monster].transform, "Hunter_MonsterUnit2");
        Monsters.Add(matchArea_monster02.gameObject);

        Transform matchArea_monster03 = NkUtil.GetChildNoRecursive(Grids[Grid.Monster].transform, "Hunter_MonsterUnit3");
        Monsters.Add(matchArea_monster03.gameObject);

        trans_hunter_area = NkUtil.GetChildNoRecursive(trans_matchArea, "MyUnitArea");
        UIGrid hunter_grid = null;
        BindControl<UIGrid>(trans_matchArea, ref hunter_grid, "MyUnitGrid");
        Grids.Add(Grid.Hunter, hunter_grid);
        Transform matchArea_hunter01 = NkUtil.GetChildNoRecursive(Grids[Grid.Hunter].transform, "Hunter_MyUnit1");
        gameobj_minus_sprite.Add(NkUtil.GetChildNoRecursive(matchArea_hunter01, "Btn_Minus").gameObject);
        matchArea_hunter01.gameObject.SetActive(false);
        Hunters.Add(matchArea_hunter01.gameObject);

        Transform matchArea_hunter02 = NkUtil.GetChildNoRecursive(Grids[Grid.Hunter].transform, "Hunter_MyUnit2");
        gameobj_minus_sprite.Add(NkUtil.GetChildNoRecursive(matchArea_hunter02, "Btn_Minus").gameObject);
        matchArea_hunter02.gameObject.SetActive(false);
        Hunters.Add(matchArea_hunter02.gameObject);

        Transform matchArea_hunter03 = NkUtil.GetChildNoRecursive(Grids[Grid.Hunter].transform, "Hunter_MyUnit3");
        gameobj_minus_sprite.Add(NkUtil.GetChildNoRecursive(matchArea_hunter03, "Btn_Minus").gameObject);
        matchArea_hunter03.gameObject.SetActive(false);
        Hunters.Add(matchArea_hunter03.gameObject);

        UIGrid hunterbackground_grid = null;
        BindControl<UIGrid>(trans_matchArea, ref hunterbackground_grid, "MyUnitBgGrid");
        Grids.Add(Grid.HunterBackground, hunterbackground_grid);

        Transform unitControl_area = NkUtil.GetChildNoRecursive(UIObject.transform, "UnitControlArea");
        Areas.Add(Area.UnitControl, unitControl_area.gameObject);
        UIGrid unitControl_grid = null;
        BindControl<UIGrid>(unitControl_area, ref unitControl_grid, "UnitControlGrid");
        Grids.Add(Grid.TerritoryUnit, unitControl_grid);

        Transform battleStart_area = NkUtil.GetChildNoRecursive(UIObject.transform, "BattleStartArea");
        Areas.Add(Area.BattleStart, battleStart_area.gameObject);

        Transform relay_area = NkUtil.GetChildNoRecursive(UIObject.transform, "RelayBattleArea");
        Areas.Add(Area.Relay, relay_area.gameObject);

        Transform transform = NkUtil.GetChildNoRecursive(UIObject.transform, "Label_BeforeStart");
        transform.gameObject.SetActive(false);

        label_relaybattle = null;
        BindControl<UILabel>(Areas[Area.Relay].transform, ref label_relaybattle, "Label_RelayBattle");

        UIButton close_button = null;
        BindControl<UIButton>(UIObject.transform, ref close_button, "CloseButton");
        // Close ignores the click while battle records are still playing.
        BindEvent(close_button, new EventDelegate.Callback(Close));

        UIButtonEx btn_Start = null;
        BindControl<UIButtonEx>(battleStart_area, ref btn_Start, "Button_Start");
        BindEvent(btn_Start, new EventDelegate.Callback(OnclickHuntStart));
    }

    public override void BindUIEvents()
    {

    }

    public override void Init()
    {

    }

    /// <summary>
    /// hunt_start stores the caller's list object itself, so Clear empties that same list.
    /// Resetting record_index with it lets Close succeed again.
    /// </summary>
    void init_record_data()
    {
        recordlist.Clear();
        record_index = 0;
    }

    void set_gameobj_minus_sprite(bool active)
    {
        for (int i = 0; i < gameobj_minus_sprite.Count; ++i)
        {
            gameobj_minus_sprite[i].gameObject.SetActive(active);
        }
    }

	/// <summary>
	/// Prepends the message with an NGUI white colour tag, so the reward line shows above older log
	/// lines.
	/// </summary>
	public void set_record_reward(string msg)
	{
		msg = "[ffffff]" + msg;
		record.Insert(0, msg);

		label_relaybattle.text = record.ToString();
	}

    void set_grid_active(Grid grid, bool active)
    {
        for (int i = 0; i < Grids[grid].transform.childCount; ++i)
        {
            Transform child = Grids[grid].transform.GetChild(i);
            child.gameObject.SetActive(active);
        }
    }

    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Refuses a group that cannot be fought. Count tallies slots whose unit info is missing or
    /// whose Type is not 7, and zeroCount tallies slots with no monsters left. The group is dropped
    /// only when one tally reaches three on its own. For example, two bad-type slots plus one empty
    /// slot give Count 2 and zeroCount 1, and the dialog still opens.
    /// </summary>
    public void Open(CHuntUnit monster)
    {
        int Count = 0;
        int zeroCount = 0;
        for (int i = 0; i < 3; ++i)
        {
            int monster_kind = monster.GroupInfo.MonsterKind[i];
            int monster_level = monster.GroupInfo.MonsterLevel[i];
            int monster_num = monster.GroupInfo.MonsterNum[i];
            BaseTable.NrUnitInfo monster_info = NrTSingleton<TableUnitInfo>.Instance.Get(monster_kind, monster_level, NrUnitInfoType.NONE);
            if (null == monster_info || monster_info.Type != 7)
            {
                ++Count;
            }
            if (monster_num <= 0)
            {
                ++zeroCount;
            }
        }

        if (Count >= 3 || zeroCount >= 3)
        {
            // The hunt unit is removed locally and the server is asked to destroy the group. The
            // dialog stays closed.
            NrTSingleton<CTerritory>.Instance.RemoveHuntUnit(monster.GroupIDX);

            PROTOCOL.GAME.GS_HUNT_DESTROY_GROUP_REQ req = new GS_HUNT_DESTROY_GROUP_REQ();
            req.GROUP_IDX = monster.GroupIDX;
            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_HUNT_DESTROY_GROUP_REQ, req);
            return;
        }

        Open();

        Grids[Grid.HunterBackground].gameObject.SetActive(true);
        // Turning the area off and back on makes Unity run OnDisable and then OnEnable on its
        // components.
        Areas[Area.UnitControl].SetActive(false);
        Areas[Area.UnitControl].SetActive(true);
        select_monster = monster;
        // Clearing the selection before init_territory_unit means every territory count starts at
        // its full value.
        select_hunters.Clear();

        init_territory_unit();
        update_monster();

        set_gameobj_minus_sprite(true);

        // The hunter slots are turned on only around Reposition so the grid places every slot.
        // They are then hidden until update_hunter shows the kinds that were picked.
        Grids[Grid.Monster].Reposition();
        set_grid_active(Grid.Hunter, true);
        Grids[Grid.Hunter].Reposition();
        set_grid_active(Grid.Hunter, false);

        record.Length = 0;

        area_init();
        init_record_data();
        // Puts the two sides back in place, since hunt_start moves them 30 units toward each
        // other.
        trans_hunter_area.localPosition = new Vector3(0, 0, 0);
        trans_monster_area.localPosition = new Vector3(0, 0, 0);

        AudioManager.Instance.PlayUI(UIObject, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
        AudioManager.Instance.PlayBGMSet("siege_battle", true);
    }

    /// <summary>
    /// Closes only when record_index equals recordlist.Count. Before a battle both are zero, so the
    /// dialog closes at once; during playback the call does nothing.
    /// </summary>
    public override void Close()
    {
        if (record_index == recordlist.Count)
        {
            base.Close();

            AudioManager.Instance.PlayBGMSet("territory", false);
        }
    }

    /// <summary>
    /// Runs after each played record but acts only after the last one. It prepends a green win line
    /// or a red loss line and tells the server the outcome through the isWin flag.
    /// </summary>
    void check_record_end()
    {
        if (record_index != recordlist.Count)
        {
            return;
        }

        if (isWin)
        {
            int[] textid = { 434, 436 };
            // Random.Range with int bounds excludes the upper bound, so this picks index 0 or 1.
            string msg = NTextManager.Instance.GetText("System", textid[UnityEngine.Random.Range(0, 2)]);
            msg = "[11bb22]" + msg;
            record.Insert(0, msg);
        }
        else
        {
            string msg = NTextManager.Instance.GetText("System", "435");
            msg = "[bb2211]" + msg;
            record.Insert(0, msg);
        }

        label_relaybattle.text = record.ToString();

        PROTOCOL.GAME.GS_MESSAGE_KEEPER_TAKEOUT_REQ send = new GS_MESSAGE_KEEPER_TAKEOUT_REQ();
        send.type = 0;
        send.isWin = isWin;
        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MESSAGE_KEEPER_TAKEOUT_REQ, send);
    }

    /// <summary>
    /// Named as the iTween oncomplete callback for a monster hitting one of the player's hunters.
    /// The hit effect is parented to the target and destroyed after 1 s. When target_num is 1, the
    /// death effect and die sound are added. hunterdie_end then runs 0.5 s later.
    /// </summary>
    void hunterdie_description_end()
    {
        string path = "Prefabs/Effects/eff_ui_hunter_hit";
        var obj1 = TsLoaderManager.Instance.Load_Object(path);
        var eff_object1 = UnityEngine.Object.Instantiate(obj1) as GameObject;
        if(eff_object1 != null)
        {
            eff_object1.transform.parent = go_target.transform;
            eff_object1.transform.localPosition = new Vector3(0f, 0f, 0.0f);
            DestroyObject(eff_object1, 1f);
        }

        if(target_num == 1)
        {
            string path2 = "Prefabs/Effects/eff_ui_hunter_die";
            var obj = TsLoaderManager.Instance.Load_Object(path2);
            var eff_object = UnityEngine.Object.Instantiate(obj) as GameObject;
            if (eff_object != null)
            {
                eff_object.transform.parent = go_target.transform;
                eff_object.transform.localPosition = new Vector3(0f, 0f, 0.0f);
                DestroyObject(eff_object, 1f);
            }
            
            AudioManager.Instance.PlayUI(eff_object1, "ETC/ui_sfx_hunter_die", AudioManager.ePlayType.NONE);
            int random = UnityEngine.Random.Range(1,6);
        }
        else
        {
            AudioManager.Instance.PlayUI(eff_object1, "ETC/ui_sfx_hunter_hit", AudioManager.ePlayType.NONE);
        }
        // The shake uses 0.1 on x for 0.3 s, which ends before the 0.5 s delay below.
        iTween.ShakePosition(go_target, new Vector3(0.1f, 0, 0), 0.3f);
        
        base.Invoke("hunterdie_end", 0.5f);
    }

    /// <summary>
    /// Works like hunterdie_description_end for a hunter hitting a monster. When the last monster
    /// of the slot dies, it also plays a cry chosen by dead_unit_kind, and kinds not listed get
    /// none.
    /// </summary>
    void monsterdie_description_end()
    {
        string path = "Prefabs/Effects/eff_ui_hunter_hit";
        var obj1 = TsLoaderManager.Instance.Load_Object(path);
        var eff_object1 = UnityEngine.Object.Instantiate(obj1) as GameObject;
        if (eff_object1 != null)
        {
            eff_object1.transform.parent = go_target.transform;
            eff_object1.transform.localPosition = new Vector3(0f, 0f, 0.0f);
            DestroyObject(eff_object1, 1f);
        }


        if (target_num == 1)
        {
            string path2 = "Prefabs/Effects/eff_ui_hunter_die";
            var obj = TsLoaderManager.Instance.Load_Object(path2);
            var eff_object = UnityEngine.Object.Instantiate(obj) as GameObject;
            if (eff_object != null)
            {
                eff_object.transform.parent = go_target.transform;
                eff_object.transform.localPosition = new Vector3(0f, 0f, 0.0f);
                DestroyObject(eff_object, 1f);
            }
            
            AudioManager.Instance.PlayUI(eff_object1, "ETC/ui_sfx_hunter_die", AudioManager.ePlayType.NONE);
            if(dead_unit_kind == 6003)
            {
                string uidli = string.Format("ETC/sfx_hunter_pig_die_01");
                AudioManager.Instance.PlayUI(UIObject, uidli, AudioManager.ePlayType.NONE);
            }else if(dead_unit_kind == 6004)
            {
                string uidli = string.Format("ETC/sfx_hunter_wolf_die_01");
                AudioManager.Instance.PlayUI(UIObject, uidli, AudioManager.ePlayType.NONE);
            }else if(dead_unit_kind == 6010)
            {
                string uidli = string.Format("ETC/sfx_hunter_eagle_die_01");
                AudioManager.Instance.PlayUI(UIObject, uidli, AudioManager.ePlayType.NONE);
            }
        }
        else
        {
            AudioManager.Instance.PlayUI(eff_object1, "ETC/ui_sfx_hunter_hit", AudioManager.ePlayType.NONE);
        }
        iTween.ShakePosition(go_target, new Vector3(0.1f, 0, 0), 0.3f);
        
        base.Invoke("monsterdie_end", 0.5f);
    }

    /// <summary>
    /// Applies a hunter death. The pre-decrement lowers select_hunters for the dead kind before
    /// remove_hunter reads it. For example, 2 becomes 1 and only the count label changes, while 1
    /// becomes 0 and the kind is removed and the hunter grid rebuilt. The log line fills name1 with
    /// the killer and name2 with the dead unit, in red.
    /// </summary>
    void hunterdie_end()
    {
        BaseTable.NrUnitInfo monster_info = NrTSingleton<TableUnitInfo>.Instance.Get(killer_unit_kind, killer_unit_level, NrUnitInfoType.NONE);
        BaseTable.NrUnitInfo hunter_info = NrTSingleton<TableUnitInfo>.Instance.Get(dead_unit_kind, dead_unit_level, NrUnitInfoType.NONE);
        remove_hunter(dead_unit_kind, --select_hunters[dead_unit_kind]);
        int[] textid = { 432, 433, 437 };
        string msg = NTextManager.Instance.GetText("System", textid[UnityEngine.Random.Range(0, 3)]);
        string desc = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref desc
                                                        , msg
                                                        , "name1"
                                                        , monster_info.Name
                                                        , "name2"
                                                        , hunter_info.Name
                                                        );
        desc = "[bb2211]" + desc;
        record.Insert(0, desc);
        Grids[Grid.Hunter].Reposition();
        label_relaybattle.text = record.ToString();
        ++record_index;
        // Puts the attacker back at the position saved in Update before the spring move.
        go_start.transform.localPosition = pre_go_start_pos;
        check_record_end();
    }

    /// <summary>
    /// Applies a monster death to the first slot whose kind and level both match. A count of 3
    /// becomes 2 and only the label changes. A count that reaches 0 sets the slot's kind to 0, so
    /// update_monster hides it but keeps its child index. Unit info here is looked up by kind only,
    /// and the log line is green.
    /// </summary>
    void monsterdie_end()
    {
        BaseTable.NrUnitInfo monster_info = NrTSingleton<TableUnitInfo>.Instance.Get(killer_unit_kind, NrUnitInfoType.NONE);
        BaseTable.NrUnitInfo hunter_info = NrTSingleton<TableUnitInfo>.Instance.Get(dead_unit_kind, NrUnitInfoType.NONE);
        for (int i = 0; i < 3; ++i)
        {
            int unit_kind = select_monster.GroupInfo.MonsterKind[i];
            int unit_level = select_monster.GroupInfo.MonsterLevel[i];
            if (unit_kind == dead_unit_kind && unit_level == dead_unit_level)
            {
                --select_monster.GroupInfo.MonsterNum[i];
                int count = select_monster.GroupInfo.MonsterNum[i];
                if (count <= 0)
                {
                    select_monster.GroupInfo.MonsterKind[i] = 0;
                    update_monster();
                }
                else
                {
                    update_monster_count(i, count);
                }
                break;
            }
        }
        int[] textid = { 432, 433, 437 };
        string msg = NTextManager.Instance.GetText("System", textid[UnityEngine.Random.Range(0, 3)]);
        string desc = string.Empty;
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref desc
                                                        , msg
                                                        , "name1"
                                                        , monster_info.Name
                                                        , "name2"
                                                        , hunter_info.Name
                                                        );
        desc = "[11bb22]" + desc;
        record.Insert(0, desc);
        label_relaybattle.text = record.ToString();
        ++record_index;
        go_start.transform.localPosition = pre_go_start_pos;
        check_record_end();
    }

    /// <summary>
    /// Plays one record each time more than 1 s of real time has passed. hunt_start sets
    /// record_time, so the first attack comes about 1 s after the start. The move takes 0.1 s and
    /// the end step follows 0.5 s later, so each record settles in about 0.6 s, inside the step.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (recordlist.Count <= 0)
        {
            return;
        }

        if (recordlist.Count <= record_index)
        {
            return;
        }

        float time = UnityEngine.Time.realtimeSinceStartup;
        if (Math.Abs(record_time -time) > 1.0f)
        {
            record_time = UnityEngine.Time.realtimeSinceStartup;
            killer_unit_kind = recordlist[record_index].killer_unit_kind;
            killer_unit_level = recordlist[record_index].killer_unit_level;
            dead_unit_kind = recordlist[record_index].dead_unit_kind;
            dead_unit_level = recordlist[record_index].dead_unit_level;

            Vector3 move_position = new Vector3();
            // A record whose dead unit belongs to this user is a monster killing a hunter. The
            // monster slot becomes the attacker and moves to x = 600 on the hunter's row.
            // Otherwise a hunter slot moves to x = -600 on the monster's row.
            if (recordlist[record_index].dead_unit_uid == NrTSingleton<CUser>.Instance.UID)
            {
                int j = 0;
                foreach (KeyValuePair<int, int> pair in select_hunters)
                {
                    // j counts the enumerated entries. GetChild(j) matches because update_hunter
                    // filled the hunter children in this same order.
                    Transform child = Grids[Grid.Hunter].transform.GetChild(j);
                    Vector3 child_pos = child.localPosition;
                    if (pair.Key == dead_unit_kind)
                    {
                        go_target = child.gameObject;
                        move_position = new Vector3(600, child_pos.y, child_pos.z);
                        // This is the number of hunters of this kind before the death, which the
                        // effect step compares with 1.
                        target_num = pair.Value;
                        break;
                    }
                    ++j;
                }

                for (int k = 0; k < 3; ++k)
                {
                    Transform child = Grids[Grid.Monster].transform.GetChild(k);
                    int unit_kind = select_monster.GroupInfo.MonsterKind[k];
                    int unit_level = select_monster.GroupInfo.MonsterLevel[k];
                    if (unit_kind == killer_unit_kind &&
                        unit_level == killer_unit_level)
                    {
                        go_start = child.gameObject;
                        break;
                    }
                }

                Vector3 pos = go_start.transform.localPosition;
                pre_go_start_pos = new Vector3(pos.x, pos.y, pos.z);

                Hashtable hash = new Hashtable();
                hash.Add("position", move_position);
                hash.Add("islocal", true);
                hash.Add("easetype", iTween.EaseType.spring);
                hash.Add("time", 0.1f);
                hash.Add("oncomplete", "hunterdie_description_end");
                // The callback name is looked up on UIObject, and the two description methods
                // depend on being called this way.
                hash.Add("oncompletetarget", this.UIObject);
                iTween.MoveTo(go_start, hash);
            }
            else
            {
                int j = 0;
                foreach (KeyValuePair<int, int> pair in select_hunters)
                {
                    Transform child = Grids[Grid.Hunter].transform.GetChild(j);
                    if (pair.Key == killer_unit_kind)
                    {
                        go_start = child.gameObject;
                        break;
                    }
                    ++j;
                }

                for (int k = 0; k < 3; ++k)
                {
                    Transform child = Grids[Grid.Monster].transform.GetChild(k);
                    Vector3 child_pos = child.localPosition;
                    int unit_kind = select_monster.GroupInfo.MonsterKind[k];
                    int unit_level = select_monster.GroupInfo.MonsterLevel[k];
                    if (unit_kind == dead_unit_kind &&
                        unit_level == dead_unit_level)
                    {
                        go_target = child.gameObject;
                        move_position = new Vector3(-600, child_pos.y, child_pos.z);
                        target_num = select_monster.GroupInfo.MonsterNum[k];
                        break;
                    }
                }

                Vector3 pos = go_start.transform.localPosition;
                pre_go_start_pos = new Vector3(pos.x, pos.y, pos.z);

                Hashtable hash = new Hashtable();
                hash.Add("position", move_position);
                hash.Add("islocal", true);
                hash.Add("easetype", iTween.EaseType.spring);
                hash.Add("time", 0.1f);
                hash.Add("oncomplete", "monsterdie_description_end");
                hash.Add("oncompletetarget", this.UIObject);
                iTween.MoveTo(go_start, hash);
            }
        }
    }

    /// <summary>
    /// Rebuilds the three monster slots from GroupInfo. A slot whose kind is 0 or less is hidden
    /// rather than removed, so slot i stays child i. The count label cache is rebuilt for visible
    /// slots only.
    /// </summary>
    public void update_monster()
    {
        labels_monster_count.Clear();
        for (int i = 0; i < 3; ++i)
        {
            Transform child = Grids[Grid.Monster].transform.GetChild(i);
            int unit_kind = select_monster.GroupInfo.MonsterKind[i];
            if (unit_kind <= 0)
            {
                child.gameObject.SetActive(false);
                continue;
            }

            child.gameObject.SetActive(true);
            BaseTable.NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(unit_kind, NrUnitInfoType.NONE);
            UILabel lb_level = null;
            BindControl<UILabel>(child, ref lb_level, "Label_Level");
            lb_level.text = string.Format("Lv.{0}", select_monster.GroupInfo.MonsterLevel[i]);

            UILabel lb_num = null;
            BindControl<UILabel>(child, ref lb_num, "Label_Num");
            lb_num.text = string.Format("{0}", select_monster.GroupInfo.MonsterNum[i]);

            if (!labels_monster_count.ContainsKey(i))
            {
                labels_monster_count.Add(i, lb_num);
            }

            UILabelStepByStepAni sbs_lb_num = null;
            BindControl<UILabelStepByStepAni>(child, ref sbs_lb_num, "Label_Num");
            sbs_lb_num.enabled = false;

            UISprite sp_face = null;
            BindControl<UISprite>(child, ref sp_face, "Sprite_Face");
            sp_face.spriteName = string.Format("Port_{0}", info.Code);
        }
    }

    /// <summary>
    /// Does nothing for a slot that update_monster hid, because such a slot has no cached label.
    /// </summary>
    void update_monster_count(int index, int count)
    {
        if (!labels_monster_count.ContainsKey(index))
        {
            return;
        }
        labels_monster_count[index].text = count.ToString();
    }

    /// <summary>
    /// Fills hunter grid children in select_hunters enumeration order and hides the unused ones.
    /// Each minus button carries its unit kind in data, which OnClickMinus reads back.
    /// </summary>
    public void update_hunter()
    {
        labels_select_hunter_count.Clear();
        Grids[Grid.Hunter].gameObject.SetActive(true);
        int i = 0;
        foreach (KeyValuePair<int, int> pair in select_hunters)
        {
            Transform child = Grids[Grid.Hunter].transform.GetChild(i);
            child.gameObject.SetActive(true);
            int unit_kind = pair.Key;
            // The shown level comes from the territory and not from the selection, the same source
            // send_hunt_start uses.
            int unit_level = CTerritory.Instance.GetUnitLevel(unit_kind);
            BaseTable.NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(unit_kind, NrUnitInfoType.NONE);

            UILabel lb_count = null;
            BindControl<UILabel>(child, ref lb_count, "Label_Num");
            lb_count.text = string.Format("{0}", pair.Value);
            labels_select_hunter_count.Add(unit_kind, lb_count);

            UILabel lb_level = null;
            BindControl<UILabel>(child, ref lb_level, "Label_Level");
            lb_level.text = string.Format("Lv.{0}", unit_level);

            UILabelStepByStepAni sbs_lb_count = null;
            BindControl<UILabelStepByStepAni>(child, ref sbs_lb_count, "Label_Num");
            sbs_lb_count.enabled = false;

            UISprite sp_face = null;
            BindControl<UISprite>(child, ref sp_face, "Sprite_Face");
            sp_face.spriteName = string.Format("Pot_{0}_attackMain", info.Code);

            UILabel lb_require_space = null;
            BindControl<UILabel>(child, ref lb_require_space, "Label_UsePopulationNum");
            lb_require_space.text = info.Space.ToString();

            UIButtonEx btn_minus = null;
            BindControl<UIButtonEx>(child, ref btn_minus, "Btn_Minus");
            BindEvent(btn_minus, new EventDelegate.Callback(OnClickMinus));
            btn_minus.data = unit_kind;

            ++i;
        }

        for (int j = i; j < Grids[Grid.Hunter].transform.childCount; ++j)
        {
            Transform child = Grids[Grid.Hunter].transform.GetChild(j);
            child.gameObject.SetActive(false);
        }
    }

    void update_select_hunter_count(int _kind, int count)
    {
        if (!labels_select_hunter_count.ContainsKey(_kind))
        {
            return;
        }
        labels_select_hunter_count[_kind].text = count.ToString();
    }

    /// <summary>
    /// Orders groups by ascending sortnum from the unit table. Subtracting the two values gives a
    /// negative, zero or positive result.
    /// </summary>
    int sort_unit(CTerritoryUnitGroup unit1, CTerritoryUnitGroup unit2)
    {
        BaseTable.NrUnitInfo info1 = NrTSingleton<TableUnitInfo>.Instance.Get(unit1.kind, NrUnitInfoType.NONE);
        BaseTable.NrUnitInfo info2 = NrTSingleton<TableUnitInfo>.Instance.Get(unit2.kind, NrUnitInfoType.NONE);
        return info1.sortnum - info2.sortnum;
    }

    /// <summary>
    /// Gathers territory groups that are hunters and have units. It sorts them and then inserts
    /// them into territory_unit_list in that order. Extra rows are created when the grid has fewer
    /// children than kinds. For example, 2 existing children and 4 kinds give two new rows.
    /// </summary>
    void init_territory_unit()
    {
        int children = Grids[Grid.TerritoryUnit].transform.childCount;
        territory_unit_list.Clear();
        Dictionary<int, CTerritoryUnitGroup> unit_list = new Dictionary<int, CTerritoryUnitGroup>();
        foreach (CTerritoryUnitGroup unit_group in CTerritory.Instance.GetUnitList())
        {
            if (unit_group.Count <= 0)
            {
                continue;
            }

            if( !GameDef.IsHunter(unit_group.kind) )
            {
                continue;
            }

            unit_list.Add(unit_group.kind, unit_group);
        }
        List<CTerritoryUnitGroup> sort_list = new List<CTerritoryUnitGroup>(unit_list.Values);
        sort_list.Sort(sort_unit);
        for (int i = 0; i < sort_list.Count; ++i)
        {
            CTerritoryUnitGroup unit_group = sort_list[i];
            if (unit_group.Count <= 0)
            {
                continue;
            }
            territory_unit_list.Add(unit_group.kind, unit_group.Count);
        }

        for(int i = children; i < territory_unit_list.Count; ++i)
        {
            var obj = Load_Non_Instantiate("Interface/Hunter_MyControlUnit", "UI Root (2D)");
            GameObject child = obj as GameObject;
            GameObject go = NGUITools.AddChild(Grids[Grid.TerritoryUnit].gameObject, child);
        }

        update_territory_unit(territory_unit_list);
    }

    /// <summary>
    /// Binds row i to the i-th kind and hides rows from the kind count onward. Each row button
    /// carries its unit kind in data for OnClickTerritoryUnit. The population label is hidden for
    /// generals.
    /// </summary>
    public void update_territory_unit(Dictionary<int, int> territory_unit_list)
    {
        labels_territory_unit_count.Clear();
        int unit_kinds = territory_unit_list.Count;
        int i = 0;
        foreach (KeyValuePair<int, int> pair in territory_unit_list)
        {
            Transform child = Grids[Grid.TerritoryUnit].transform.GetChild(i);
            if (child == null)
            {
                continue;
            }
            child.gameObject.SetActive(true);
            int unit_kind = pair.Key;
            int unit_level = CTerritory.Instance.GetUnitLevel(unit_kind);
            int count = pair.Value;
            BaseTable.NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(unit_kind, NrUnitInfoType.NONE);
            int require_space = info.Space;
            string code = info.Code;


            UISprite sp_port = null;
            BindControl<UISprite>(child, ref sp_port, "Sprite_Port");
            sp_port.spriteName = string.Format("Pot_{0}_attackMain", code);

            UILabel lb_count = null;
            BindControl<UILabel>(child, ref lb_count, "Label_count");
            lb_count.text = count.ToString();
            labels_territory_unit_count.Add(unit_kind, lb_count);

            UILabel lb_level = null;
            BindControl<UILabel>(child, ref lb_level, "Label_Level");
            lb_level.text = string.Format("Lv.{0}", unit_level);

            UILabel lb_populationUsage = null;
            BindControl<UILabel>(child, ref lb_populationUsage, "Label_UsePopulationNum");
            lb_populationUsage.text = require_space.ToString();
            lb_populationUsage.gameObject.SetActive(!GameDef.IsGeneral(unit_kind));

            UIButtonEx btn_hunterUnit = child.GetComponent<UIButtonEx>();
            BindEvent(btn_hunterUnit, new EventDelegate.Callback(OnClickTerritoryUnit));
            btn_hunterUnit.data = unit_kind;
            ++i;
        }
        for(int j = unit_kinds; j < Grids[Grid.TerritoryUnit].transform.childCount; ++j)
        {
            Transform child = Grids[Grid.TerritoryUnit].transform.GetChild(j);
            child.gameObject.SetActive(false);
        }
        Grids[Grid.TerritoryUnit].Reposition();
    }

    void update_territory_count(int _kind, int count)
    {
        if (!labels_territory_unit_count.ContainsKey(_kind))
        {
            return;
        }
        labels_territory_unit_count[_kind].text = count.ToString();
    }

    /// <summary>
    /// Switches from selection to playback. It stores the records, starts the step timer, hides the
    /// background grid and minus buttons, and moves the two sides 30 units inward. Every area
    /// except Relay is hidden, so the unit controls and start button cannot be used mid-battle.
    /// </summary>
    public void hunt_start(List<HuntRecord> _recordlist)
    {
        recordlist = _recordlist;
        record_time = UnityEngine.Time.realtimeSinceStartup;
        Grids[Grid.HunterBackground].gameObject.SetActive(false);
        set_gameobj_minus_sprite(false);
        Grids[Grid.Hunter].Reposition();
        trans_hunter_area.localPosition = new Vector3(-30, 0, 0);
        trans_monster_area.localPosition = new Vector3(30, 0, 0);

        foreach (KeyValuePair<Area, GameObject> pair in Areas)
        {
            if (pair.Key == Area.Relay)
            {
                continue;
            }

            pair.Value.SetActive(false);
        }
    }

    /// <summary>
    /// Selection layout: every area is shown except Relay, which area_init hides.
    /// </summary>
    void area_init()
    {
        foreach (KeyValuePair<Area, GameObject> pair in Areas)
        {
            if (pair.Key == Area.Relay)
            {
                pair.Value.SetActive(false);
            }
            else
            {
                pair.Value.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Adds one unit of the clicked kind. For a kind already picked, the free count is the
    /// territory count minus the new selection. For example, 5 owned and 2 picked becomes 3 picked
    /// and 2 free. A new kind starts at 1, so the free count is one less than owned.
    /// </summary>
    void OnClickTerritoryUnit()
    {
        GameObject go = UIButtonEx.current.gameObject;
        UIButtonEx btn_ex = go.GetComponent<UIButtonEx>();
        int unit_kind = (int)(btn_ex.data);
        int count = CTerritory.Instance.GetUnitCount(unit_kind);
        if (select_hunters.ContainsKey(unit_kind))
        {
            update_select_hunter_count(unit_kind, ++select_hunters[unit_kind]);
            count -= select_hunters[unit_kind];
        }
        else
        {
            // Refuses a new kind once the number of kinds has reached the number of hunter grid
            // children, and shows a system message.
            if (select_hunters.Count > Grids[Grid.Hunter].transform.childCount - 1)
            {
                string msg = ValtaNix.NTextManager.Instance.GetText("System", "430");
                GlobalFunc.SetSystemMessage(msg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
                return;
            }
            select_hunters.Add(unit_kind, 1);
            update_hunter();
            --count;
        }

        // When no units are left, the row is dropped and the territory grid rebuilt. The loop
        // leaves key as 0 when the kind is not listed.
        if (count <= 0)
        {
            int key = 0;
            foreach (KeyValuePair<int, int> pair in territory_unit_list)
            {
                if (unit_kind == pair.Key)
                {
                    key = unit_kind;
                    break;
                }
            }
            territory_unit_list.Remove(key);
            update_territory_unit(territory_unit_list);
        }
        else
        {
            update_territory_count(unit_kind, count);
        }
    }

    /// <summary>
    /// Returns true when any selected kind is a general.
    /// </summary>
    bool general_select_check()
    {
        bool check = false;
        foreach (KeyValuePair<int, int> pair in select_hunters)
        {
            if (GameDef.IsGeneral(pair.Key))
            {
                check = true;
            }
        }
        return check;
    }

    /// <summary>
    /// Needs at least one selected hunter and shows a notice otherwise. The playback itself starts
    /// only when hunt_start is called with records.
    /// </summary>
    void OnclickHuntStart()
    {
        if (select_hunters.Count <= 0)
        {
            string msg = ValtaNix.NTextManager.Instance.GetText("Notify", "241");
            GlobalFunc.SetSystemMessage(msg, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
            return;
        }




        AudioManager.Instance.PlayUI(UIObject, "ETC/ui_sfx_longbattle_start", AudioManager.ePlayType.NONE);

        send_hunt_start();
    }

    /// <summary>
    /// Takes one unit of a kind back out of the selection, and only before records have arrived. A
    /// free count of 1 means the row had been removed at 0 free, so it is added back. For example,
    /// 3 owned and 3 picked becomes 2 picked and 1 free, and the row returns. Otherwise only the
    /// count label changes.
    /// </summary>
    void OnClickMinus()
    {
        if (recordlist.Count > 0)
        {
            return;
        }

        GameObject go = UIButtonEx.current.gameObject;
        UIButtonEx btn_ex = go.GetComponent<UIButtonEx>();
        int unit_kind = (int)(btn_ex.data);
        if (!select_hunters.ContainsKey(unit_kind))
        {
            return;
        }

        --select_hunters[unit_kind];
        int count = CTerritory.Instance.GetUnitCount(unit_kind) - select_hunters[unit_kind];

        if (count == 1)
        {
            territory_unit_list.Add(unit_kind, 1);
            update_territory_unit(territory_unit_list);
        }
        else
        {
            update_territory_count(unit_kind, count);
        }

        // This runs after the territory update, so a kind that drops to 0 picked leaves the hunter
        // grid only after its territory count is restored.
        remove_hunter(unit_kind, select_hunters[unit_kind]);
    }

    /// <summary>
    /// A count of zero or less drops the kind and rebuilds the hunter grid, which shifts the later
    /// kinds up by one slot. A positive count only changes that kind's label.
    /// </summary>
    void remove_hunter(int _kind, int _count)
    {
        if (_count <= 0)
        {
            select_hunters.Remove(_kind);
            update_hunter();
        }
        else
        {
            update_select_hunter_count(_kind, _count);
        }
    }

    /// <summary>
    /// Copies the group's three monster slots and the selected hunters, in enumeration order, into
    /// the request. Hunter slots not used are filled with zeros. The hunt unit is then removed from
    /// the local territory.
    /// </summary>
    void send_hunt_start()
    {
        PROTOCOL.GAME.GS_HUNT_START_REQ req = new GS_HUNT_START_REQ();
        req.groupidx = select_monster.GroupIDX;
        for (int i = 0; i < 3; ++i)
        {
            req.MONSTER_KIND[i] = select_monster.GroupInfo.MonsterKind[i];
            req.MONSTER_LEVEL[i] = select_monster.GroupInfo.MonsterLevel[i];
            req.MONSTER_NUM[i] = select_monster.GroupInfo.MonsterNum[i];
        }

        int j = 0;
        foreach (KeyValuePair<int, int> pair in select_hunters)
        {
            req.HUNTER_KIND[j] = pair.Key;
            req.HUNTER_LEVEL[j] = CTerritory.Instance.GetUnitLevel(pair.Key);
            req.HUNTER_NUM[j] = pair.Value;
            ++j;
        }

        for (int i = j; i < 3; ++i)
        {
            req.HUNTER_KIND[i] = 0;
            req.HUNTER_LEVEL[i] = 0;
            req.HUNTER_NUM[i] = 0;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_HUNT_START_REQ, req);
        NrTSingleton<CTerritory>.Instance.RemoveHuntUnit(select_monster.GroupIDX);
    }
}

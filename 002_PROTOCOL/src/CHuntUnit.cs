/*
 * Manages one hunt group's monster on the territory map. CreateObject spawns it at a random
 * hunt-map point using the group's first monster kind, then attaches an AI behavior, and in the
 * battle scene also a controller and collider. Update ticks the AI and caches the monster's center
 * in lastPos. CreateBattleObject and CreateSpawnEffect work only from that cached position, so
 * they depend on Update having run after a successful CreateObject. If the hunt map is empty, the
 * group is dropped locally and a destroy request is sent to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;

public class CHuntUnit
{
    /// <summary>
    /// Both group values stay -1 until the constructor runs.
    /// </summary>
    int groupIDX = -1;
    int groupKind = -1;
    PROTOCOL.COMMON.HUNT_GROUP_INFO groupInfo;
    public TUnitObj baseObj = null;
    TerritoryAIBehavior aiBehavior;

    /// <summary>
    /// Stays at zero until the first Update that finds a live object.
    /// </summary>
    Vector3 lastPos = Vector3.zero;

    public CHuntUnit(int idx, int kind, PROTOCOL.COMMON.HUNT_GROUP_INFO info)
    {
        groupIDX = idx;
        groupKind = kind;
        groupInfo = info;
    }

    public PROTOCOL.COMMON.HUNT_GROUP_INFO GroupInfo
    {
        get { return groupInfo; }
    }
    public int GroupKind
    {
        get { return groupKind; }
        // The private setters discard their value, so the constructor is the only place these
        // fields are written.
        private set { }
    }
    public int GroupIDX
    {
        get { return groupIDX; }
        private set { }
    }
    /// <summary>
    /// Returns true only when the cell exists, IsBattleOutside is true and IsWallNearbyCell finds a
    /// wall. It reads baseObj.kind, so CreateObject must have succeeded first. For example, kind
    /// 6008 uses radius 2 and calls IsWallNearbyCell(x, y, 6, 2), while any other kind calls it
    /// with (x, y, 9, 5).
    /// </summary>
    public bool check_cell(float x, float y)
    {
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);
        if (cell == null || cell.IsBattleOutside() == false)
            return false;

        float notice_radious = 3f;
        if (baseObj.kind == 6008 || baseObj.kind == 6001)
        {
            notice_radious = 2f;
        }
        else
        {
            notice_radious = 5f;
        }

        if (NrTSingleton<TerritoryMap>.Instance.IsWallNearbyCell(x, y, notice_radious + 4f, notice_radious) == false)
            return false;

        return true;
    }

    /// <summary>
    /// Runs the same cell test as the first step of check_cell, but is static and needs no spawned
    /// unit.
    /// </summary>
    public static bool IsNatureCell(float x, float y)
    {
        MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);
        if (cell == null || cell.IsBattleOutside() == false)
            return false;

        return true;
    }

    public void CreateObject()
    {
        // Only the first entry of MonsterKind is ever used. A non-positive kind aborts before the
        // hunt map or the server is touched.
        if (groupInfo.MonsterKind[0] <= 0)
        {
            NDebug.LogError("Monsterkind is zero");
            return;
        }

        List<Vector3> huntMap = NrTSingleton<TerritoryMap>.Instance.HuntMap;

        // A spawn point is drawn at random from the whole list.
        int idx = UnityEngine.Random.Range(0, huntMap.Count);
        float x = 0;
        float z = 0;

        // With no spawn points the group is removed locally and the server is asked to destroy it
        // by group index, so both sides drop it.
        if (huntMap.Count < 1)
        {
            NrTSingleton<CTerritory>.Instance.RemoveHuntUnit(groupIDX);

            PROTOCOL.GAME.GS_HUNT_DESTROY_GROUP_REQ sendPacket = new PROTOCOL.GAME.GS_HUNT_DESTROY_GROUP_REQ();
            sendPacket.GROUP_IDX = (int)groupIDX;
            PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_HUNT_DESTROY_GROUP_REQ, sendPacket);

            UnityEngine.Debug.LogError("HuntMonster Creating Fail..!");
            return;
        }

        x = huntMap[idx].x;
        z = huntMap[idx].z;

        // Only the x and z of the hunt-map point are used for the spawn position.
        baseObj = (TUnitObj)TObjectManager.CreateUnit(0, -1, x, z, groupInfo.MonsterKind[0], 0, (int)NpcDropConditionType.HUNT, true, true, (int)eSFX_SKIN_TYPE.NONE);

        // On this early return no AI is created, so lastPos is never refreshed and every Update
        // logs this error.
        if (baseObj == null)
        {
            UnityEngine.Debug.LogError("Error! baseObj is null~!! kind: " + groupInfo.MonsterKind[0]);
            return;
        }

        // The controller and collider are added only in the BATTLE scene, and the controller
        // points back at this unit. The collider is a 2.5 cube centred at height 5 for kind 6010
        // and at 0.5 for every other kind.
        if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE)
        {
            HuntUnitController huntController = NkUtil.GuarranteeComponent<HuntUnitController>(baseObj.baseGO);
            huntController.unit = this;
            BoxCollider collider = NkUtil.GuarranteeComponent<BoxCollider>(baseObj.baseGO);
            if (baseObj.kind == 6010)
            {
                collider.center = new Vector3(0, 5f, 0);
            }
            else
            {
                collider.center = new Vector3(0, 0.5f, 0);
            }
            collider.size = new Vector3(2.5f, 2.5f, 2.5f);
        }

        // The AI is built last because it is handed this unit after baseObj exists.
        aiBehavior = new TerritoryAIBehavior();
        aiBehavior.CreateHuntUnitAI(this);
    }

    public void Update()
    {
        // The AI updates before the null check when it exists; CreateObject returns
        // early without making it on failure.
        if (aiBehavior != null)
            aiBehavior.Update();
        if (baseObj == null)
        {
            UnityEngine.Debug.LogError("Error! baseObj is null~!! kind: " + groupInfo.MonsterKind[0]);
            return;
        }

        lastPos = baseObj.CenterPos;
    }

    /// <summary>
    /// Spawns three defense-side soldiers around lastPos, each offset by up to ±2 in x and ±1 in z,
    /// then truncated to int. For example, lastPos (10.7, 0, 4.2) with offsets (+1.5, -0.3) gives a
    /// spawn at (12, 3).
    /// </summary>
    public void CreateBattleObject()
    {
        int maxX = 3;
        for (int i = 0; i < maxX; i++)
        {
            Vector3 pos = lastPos;
            pos += new Vector3(UnityEngine.Random.Range(-2f, 2f), 0f, UnityEngine.Random.Range(-1f, 1f));

            NrTSingleton<BattleRoom>.Instance.CreateNewSoldier(-1, BattleRoom.eAlly.Defense, groupInfo.MonsterKind[0], (int)(pos.x), (int)(pos.z), false);
        }

    }

    public void CreateSpawnEffect()
    {
        InstantObjectManager.Make("Prefabs/Effects/eff_levelup_building", lastPos, 2.5f, null, 2.5f);
    }

    /// <summary>
    /// Removes only the map object; baseObj and aiBehavior keep their references.
    /// </summary>
    public void DeleteObject()
    {
        if (baseObj == null)
            return;

        baseObj.Remove();
    }
}

/*
 * Holds a troop plan for each territory camp: a list of unit kinds with rates per camp building
 * id, plus one general kind per camp. Server data loaded through UpdateCampUnitPlanFormServer
 * passes through AddCampUnitData, so only registered camps and kinds with a nonzero EnterDefense
 * are kept. UpdateCampUnitPlanFromTerritory registers new camp buildings and appends missing
 * available kinds at rate 0. It then normalizes those camps, sends them to the server only if
 * their rates changed, and requests generals for camps picked by CampUnitTool. User edits go out
 * through ChangeCampUnitData and ChangeCampGeneralInfo with user_saved set to 1. The local general
 * map changes only through SetCampGeneralInfo or a full server update.
 */
using UnityEngine; 
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using BaseTable;
using ValtaNix;

/// <summary>
/// 영지에서 진영의 부대 구성 관리하기
/// </summary>
public class CampUnitPlan : NrTSingleton<CampUnitPlan>
{
    //영지의 진영 정보 관리
    //campid,<일반유닛종류,배치확률,...기병유닛종류,배치확률,...궁병유닛종류,배치확률>
    Dictionary<long, List<CampUnitData>> CampUnitDatas = new Dictionary<long, List<CampUnitData>>();

    /// <summary>
    /// Maps camp id to the general assigned to it. It is written by SetCampGeneralInfo or replaced
    /// wholesale by UpdateCampUnitPlanFormServer.
    /// </summary>
    Dictionary<long, CampGeneralData> CampGeneralDatas = new Dictionary<long, CampGeneralData>();


    CampUnitPlan()
    {
    }

    /// <summary>
    /// Does no setup and always returns true.
    /// </summary>
    public bool Initialize()
    {
        return true;
    }

    /// <summary>
    /// 확률을 100%로 정규화 한다.
    /// 정규화 정도에 차이가 있으면 true, 없으면 false
    /// </summary>
    public bool Normalize(long campid)
    {
        // An unknown camp returns false and nothing changes. Otherwise (kind, rate) copies are
        // taken first, because the comparison below reads campdatas after CampUnitTool.Normalize
        // has run on it.
        if (CampUnitDatas.ContainsKey(campid) == false)
            return false;

        List<CampUnitData> campdatas = CampUnitDatas[campid];

        List<CampUnitData> prev_campdatas = new List<CampUnitData>();
        for (int i = 0; i < campdatas.Count; i++)
        {
            CampUnitData campunitdata = campdatas[i];
            prev_campdatas.Add(new CampUnitData(campunitdata.kind, campunitdata.rate));
        }

        CampUnitTool.Normalize(campdatas);
        // Each old entry is compared with every current entry of the same kind, and the first rate
        // difference returns true.
        for (int i = 0; i < prev_campdatas.Count; i++)
        {
            CampUnitData old_campunitdata = prev_campdatas[i];
            for (int k = 0; k < campdatas.Count; k++)
            {
                CampUnitData w_campunitdata = campdatas[k];
                
                if(old_campunitdata.kind != w_campunitdata.kind)
                    continue;

                if(w_campunitdata.rate != old_campunitdata.rate)
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Kinds missing from the unit table, or with EnterDefense 0, are dropped silently, as are
    /// camps not yet registered through AddCamp. Duplicate kinds are not checked.
    /// </summary>
    public void AddCampUnitData(long campid, int kind, int rate)
    {
        NrUnitInfo tableInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.NORMAL);
        if (tableInfo == null)
            return;

        if (tableInfo.EnterDefense == 0)
            return;
        
        if (CampUnitDatas.ContainsKey(campid) == false)
            return;

        CampUnitDatas[campid].Add(new CampUnitData(kind, rate));
    }

    /// <summary>
    /// territory에서 변경을 할 경우에만 서버에 업데이트 한다.
    /// </summary>
    public void ChangeCampUnitData(long campid, List<CampUnitData> campunitdata)
    {
        // Only kinds already in the camp's list get their rate updated, and kinds that are new to
        // the camp are ignored. An unknown camp returns before anything is sent.
        if (CampUnitDatas.ContainsKey(campid) == false)
            return;

        List<CampUnitData> campdatas =CampUnitDatas[campid];

        for (int i = 0; i < campunitdata.Count; i++)
        {
            CampUnitData w_campunitdata = campunitdata[i]; 
            for (int k = 0; k < campdatas.Count; k++)
            {
                CampUnitData w_campdata = campdatas[k];

                if (w_campunitdata.kind != w_campdata.kind)
                    continue;

                w_campdata.rate = w_campunitdata.rate;
                // rate_float is reset to match the new integer rate.
                w_campdata.rate_float = w_campdata.rate;
                break;
            }            
        }

        // Sent without normalizing first, and marked as a user save.
        UpdateToServer(campid, true);
    }

    /// <summary>
    /// Builds a swap request without touching CampGeneralDatas. For example, if general 5 sits at
    /// camp 20 and camp 10 holds general 7, ChangeCampGeneralInfo(10, 5) sends camp 10 going 7→5
    /// and camp 20 going 5→7. If no camp holds the general, old_campid stays 0 and the second slot
    /// is zeroed.
    /// </summary>
    public void ChangeCampGeneralInfo(long campid, int generalkind)
    {
        long old_campid = 0;
        int old_generalkind = 0;

        // Takes the first camp whose general matches; dictionary order decides if several match.
        foreach (var KV in CampGeneralDatas)
        {
            CampGeneralData data = KV.Value;
            if(data.generalkind != generalkind)
                continue;

            old_campid = KV.Key;
            break;
        }

        if(CampGeneralDatas.ContainsKey(campid) == true)
            old_generalkind = CampGeneralDatas[campid].generalkind;

        UpdateToServer_CampGeneralInfo(campid, generalkind, old_campid, old_generalkind, true);
    }

    /// <summary>
    /// Applies up to two camp/general pairs. A camp id of 0 or less is skipped, and missing camps
    /// get a new entry.
    /// </summary>
    public void SetCampGeneralInfo(long campid1, int generalkind1, long campid2, int generalkind2)
    {
        if (campid1 > 0)
        {
            if (CampGeneralDatas.ContainsKey(campid1) == true)
            {
                CampGeneralDatas[campid1].generalkind = generalkind1;
            }
            else
            {
                CampGeneralData data1 = new CampGeneralData();
                data1.generalkind = generalkind1;
                CampGeneralDatas.Add(campid1, data1);
            }
        }

        if (campid2 > 0)
        {
            if (CampGeneralDatas.ContainsKey(campid2) == true)
            {
                CampGeneralDatas[campid2].generalkind = generalkind2;
            }
            else
            {
                CampGeneralData data2 = new CampGeneralData();
                data2.generalkind = generalkind2;
                CampGeneralDatas.Add(campid2, data2);
            }
        }
    }

    /// <summary>
    /// Returns the stored dictionary itself, so changes made by the caller change the plan.
    /// </summary>
    public Dictionary<long, List<CampUnitData>> GetCampUnitDatas()
    {
        return CampUnitDatas;
    }

    public Dictionary<long, CampGeneralData> GetCampGeneralInfo()
    {
        return CampGeneralDatas;
    }

    /// <summary>
    /// Returns null for a camp that has not been added.
    /// </summary>
    public List<CampUnitData> GetCampUnitData(long campid)
    {
        if (CampUnitDatas.ContainsKey(campid) == false)
            return null;

        return CampUnitDatas[campid];
    }

    /// <summary>
    /// Does nothing for a camp that is already registered, so repeated calls are harmless.
    /// </summary>
    public void AddCamp(long campid)
    {
        if (CampUnitDatas.ContainsKey(campid) == true)
            return;

        CampUnitDatas.Add(campid, new List<CampUnitData>());
    }

    /// <summary>
    /// 사용 가능한 캠프 유닛 종류
    /// </summary>
    public void GetAvailableUnitKinds(List<int> available_unit_normal, List<int> available_unit_cavalryman)
    {
        // Appends to the caller's lists without clearing them. Kinds must be in the table, have a
        // nonzero EnterDefense, have a Type other than 2 and not be disabled by the territory.
        // BARRACK_GENERAL and BARRACK_GENERAL2 go to the cavalryman list and every other kind to
        // the normal list.
        List<int> kinds = NrTSingleton<TableUnitInfo>.Instance.KindList(NrUnitInfoType.NORMAL);

        for (int i = 0; i < kinds.Count; i++)
        {
            int kind = kinds[i];
            NrUnitInfo tableInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.NORMAL);
            if (tableInfo == null)
                continue;

            if(tableInfo.EnterDefense == 0)
                continue;

            if (tableInfo.Type == 2)
                continue;

            if(NrTSingleton<CTerritory>.Instance.IsUnitAvailable(kind, (int)eKFACTOR_TYPE.KFACTOR_TYPE_DISABLE_UNIT) == false)
                continue;

            if (kind == (int)GameDef.E_UNIT_KIND.BARRACK_GENERAL ||
                kind == (int)GameDef.E_UNIT_KIND.BARRACK_GENERAL2)
            {
                available_unit_cavalryman.Add(kind);
            }
            else
            {
                available_unit_normal.Add(kind);
            }            
        }
    }

    public List<int> GetAvailableUnitKinds()
    {
        // Uses the same filter as the two-list overload but returns one merged list.
        List<int> kinds = NrTSingleton<TableUnitInfo>.Instance.KindList(NrUnitInfoType.NORMAL);

        List<int> available_unitkinds = new List<int>();

        for (int i = 0; i < kinds.Count; i++)
        {
            int kind = kinds[i];
            NrUnitInfo tableInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.NORMAL);
            if (tableInfo == null)
                continue;

            if (tableInfo.EnterDefense == 0)
                continue;

            if (tableInfo.Type == 2)
                continue;

            if (NrTSingleton<CTerritory>.Instance.IsUnitAvailable(kind, (int)eKFACTOR_TYPE.KFACTOR_TYPE_DISABLE_UNIT) == false)
                continue;

            available_unitkinds.Add(kind);            
        }

        return available_unitkinds;
    }

    public List<int> GetAvailableGenealKinds()
    {
        // Uses the same filter but keeps only Type 2 kinds, which serve as the general candidates.
        List<int> kinds = NrTSingleton<TableUnitInfo>.Instance.KindList(NrUnitInfoType.NORMAL);

        List<int> available_unitkinds = new List<int>();

        for (int i = 0; i < kinds.Count; i++)
        {
            int kind = kinds[i];
            NrUnitInfo tableInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.NORMAL);
            if (tableInfo == null)
                continue;

            if (tableInfo.EnterDefense == 0)
                continue;

            if (tableInfo.Type != 2)
                continue;

            if (NrTSingleton<CTerritory>.Instance.IsUnitAvailable(kind, (int)eKFACTOR_TYPE.KFACTOR_TYPE_DISABLE_UNIT) == false)
                continue;

            available_unitkinds.Add(kind);
        }

        return available_unitkinds;
    }

    public void UpdateCampUnitPlanFormServer(Dictionary<long, List<CampUnitData>> campunitdatas, Dictionary<long, CampGeneralData> campgeneraldatas)
    {
        // The unit plan is rebuilt through AddCamp and AddCampUnitData, so server kinds that fail
        // the table checks are dropped. The general dictionary, by contrast, takes the caller's
        // instance as it is.
        CampUnitDatas.Clear();

        foreach(var KV in campunitdatas)
        {
            long campid = KV.Key;
            List<CampUnitData> unitdatas = KV.Value;

            AddCamp(campid);
            foreach(CampUnitData unitdata in unitdatas)
            {
                AddCampUnitData(campid, unitdata.kind, unitdata.rate);
            }
        }

        CampGeneralDatas = campgeneraldatas;
    }

    public void UpdateCampUnitPlanFromTerritory()
    {
        List<long> for_update = new List<long>();

        List<CTerritoryBuilding> buildings = NrTSingleton<CTerritory>.Instance.GetCampBuildings(true, false, false, true);

        // 현재 영지에 있는 캠프의 이디엑스 모음
        List<long> campids = new List<long>();
        
        // 보병 소집권이 현재 땅에 있는 캠프에 추가 되어 있는지 체크        
        List<int> available_unit_normals = new List<int>();
        List<int> available_unit_cavalrymans = new List<int>();
        GetAvailableUnitKinds(available_unit_normals, available_unit_cavalrymans);

        // With no building list, nothing is added, normalized or sent.
        if (buildings == null)
            return;

        // 현재 영지에 있는 캠프에서 현재 있는 캠프 정보가 없으면 정보 
        for (int i = 0; i < buildings.Count; i++)
        {
            CTerritoryBuilding building = buildings[i];
            campids.Add(building.IDX);

            // Registered camps that no longer have a building stay in CampUnitDatas.
            if (CampUnitDatas.ContainsKey(building.IDX) == false)
                AddCamp(building.IDX);
        }

        // 캠프 정보를 체크해서 없는 유닛이 있으면 추가
        foreach (KeyValuePair<long, List<CampUnitData>> campunitkv in CampUnitDatas)
        {
            long campid = campunitkv.Key;

            bool bforupdate = false;

            List<int> available_unitlist = null;

            CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(campid);
            // A camp with no building is skipped, and the other camps are still updated.
            if (building == null)
                continue;

            // Tents take the barrack-general kinds and camps take the normal kinds; any other
            // building kind is left unchanged.
            if (building.kind == (int)GameDef.eBUILDING_ID.DEFENCE_TENT)
            {
                available_unitlist = available_unit_cavalrymans;
            }
            else if (building.kind == (int)GameDef.eBUILDING_ID.DEFENCE_CAMP)
            {
                available_unitlist = available_unit_normals;
            }
            else
                continue;

            for (int i = 0; i < available_unitlist.Count; i++)
            {
                int kind = available_unitlist[i];
                
                bool bfind = false;
                // Each available kind is matched by a linear scan of the camp's current entries.
                foreach (CampUnitData campunitdata in campunitkv.Value)
                {
                    if (kind == campunitdata.kind)
                    {
                        bfind = true;
                        break;
                    }
                }

                if (bfind == false)
                {
                    // Entries are added to the camp's list rather than to the dictionary, so the
                    // enumeration over CampUnitDatas stays valid. A new kind enters at rate 0
                    // until Normalize runs.
                    AddCampUnitData(campid, kind, 0);
                    bforupdate = true;
                }
            }

            if(bforupdate == true)
                for_update.Add(campid);
        }

        // Only camps that gained kinds are normalized, and one is sent only when normalization
        // changed its rates, with user_saved set to 0.
        for (int i = 0; i < for_update.Count; i++)
        {
            long updatecampid = for_update[i];
            bool bupdate = Normalize(updatecampid);
            if (bupdate == true)
            {
                UpdateToServer(updatecampid, false);
            }            
        }

        // Each camp returned by CampUnitTool is sent with an empty second slot and user_saved 0.
        Dictionary<long, int> new_general_camp = CampUnitTool.get_new_general_camp(GetAvailableGenealKinds(), campids, CampGeneralDatas);
        foreach (var KV in new_general_camp)
        {
            UpdateToServer_CampGeneralInfo(KV.Key, KV.Value, (long)0, 0, false);
        }
    }

    void UpdateToServer(long campid, bool user_saved)
    {
        // Callers pass only camps present in CampUnitDatas, so campdatas is not null here.
        List<CampUnitData> campdatas = GetCampUnitData(campid);

        GS_CAMPUNITPLAN_SET_REQ sendpacket = new GS_CAMPUNITPLAN_SET_REQ();
        sendpacket.BuildID = campid;
        sendpacket.user_saved = user_saved == true ? 1 : 0;

        int idx = 0;
        // Every slot is zeroed first, so slots past the camp's list are sent as 0.
        for (; idx < sendpacket.UnitKind.Length; idx++)
        {
            sendpacket.UnitKind[idx] = 0;
            sendpacket.Rate[idx] = 0;
        }

        idx = 0;
        // Entries fill the slots in list order, so a camp's list has to fit within
        // UnitKind.Length. Rates are narrowed to short.
        for(int i=0; i<campdatas.Count; i++)
        {
            CampUnitData campunitdata = campdatas[i];

            sendpacket.UnitKind[idx] = campunitdata.kind;
            sendpacket.Rate[idx] = (short)campunitdata.rate;

            idx++;
        }

        SendPacket.GetInstance().SendObject((ushort)ePACKET_ID.GS_CAMPUNITPLAN_SET_REQ, sendpacket);
    }

    /// <summary>
    /// Each slot's old kind is read from CampGeneralDatas at send time, so the local map must still
    /// hold the pre-change values. A camp id of 0 or less sends an all-zero slot.
    /// </summary>
    void UpdateToServer_CampGeneralInfo(long campid1, int generalkind1, long campid2, int generalkind2, bool user_saved)
    {
        GS_CAMPUNITPLAN_GENERAL_SET_REQ sendpacket = new GS_CAMPUNITPLAN_GENERAL_SET_REQ();

        if(campid1 > 0)
        {
            int unitkind1_old = 0;
            if (CampGeneralDatas.ContainsKey(campid1) == true)
                unitkind1_old = CampGeneralDatas[campid1].generalkind;

            sendpacket.campid1 = campid1;
            sendpacket.unitkind1_old = unitkind1_old;
            sendpacket.unitkind1_new = generalkind1;
        }
        else
        {
            sendpacket.campid1 = 0;
            sendpacket.unitkind1_old = 0;
            sendpacket.unitkind1_new = 0;
        }

        if(campid2 > 0)
        {
            int unitkind2_old = 0;
            if (CampGeneralDatas.ContainsKey(campid2) == true)
                unitkind2_old = CampGeneralDatas[campid2].generalkind;

            sendpacket.campid2 = campid2;
            sendpacket.unitkind2_old = unitkind2_old;
            sendpacket.unitkind2_new = generalkind2;
        }
        else
        {
            sendpacket.campid2 = 0;
            sendpacket.unitkind2_old = 0;
            sendpacket.unitkind2_new = 0;
        }
        
        sendpacket.user_saved = user_saved == true ? 1 : 0;       

        SendPacket.GetInstance().SendObject((ushort)ePACKET_ID.GS_CAMPUNITPLAN_GENERAL_SET_REQ, sendpacket);
    }
}

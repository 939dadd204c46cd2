/*
 * Picks which unit kind each camp deploys next, from a shared table of available unit counts. The
 * constructor first pairs camps with generals: a camp keeps its own general if that kind is
 * available, and CampUnitTool assigns new ones. Generals left unpaired are dropped from the shared
 * table. It then builds a rate list for each camp, holding cavalry only for cavalry camps and
 * non-cavalry for plain camps, copies server rates onto matching kinds and normalizes them.
 * GetDeployUnit hands out a camp's general once, then draws by rate. BeaconUnitDeployer draws
 * uniformly from a list.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using BaseTable;

/// <summary>
/// Pairs a camp id with its camp kind, which decides below which units the camp may field.
/// </summary>
class CampUnitDeplyer_CampInfo
{
    public long campid;
    public int campkind;

    public CampUnitDeplyer_CampInfo(long _campid, int _campkind)
    {
        campid = _campid;
        campkind = _campkind;
    }
}

#region EvilCamp Unit Deployer
class CampUnitDeployer
{
    /// <summary>
    /// Maps camp id to the general kind it will deploy; GetDeployUnit hands each entry out once.
    /// </summary>
    Dictionary<long, int> deploy_general;
 
    /// <summary>
    /// Maps unit kind to remaining count. It is the caller's dictionary, so the general removals
    /// below change it for the caller too.
    /// </summary>
    Dictionary<int, int> units_available;
    Dictionary<long, List<CampUnitData>> CampDeployDatas;
    /// <summary>
    /// Optional; when null, draws fall back to UnityEngine.Random.
    /// </summary>
    WellRandom.Random random;

    public CampUnitDeployer(Dictionary<int, int> _units_available, 
        List<CampUnitDeplyer_CampInfo> campinfo, 
        Dictionary<long, List<CampUnitData>> campdeploydatas, 
        Dictionary<long, CampGeneralData> campgeneraldatas,
        WellRandom.Random _random = null)
    {
        random = _random;
        deploy_general = new Dictionary<long, int>();
        CampDeployDatas = new Dictionary<long, List<CampUnitData>>(); 

        units_available = _units_available;

        List<long> camplist = new List<long>();
        foreach (CampUnitDeplyer_CampInfo item in campinfo)
        {
            camplist.Add(item.campid);
        }


        // 장수 유닛 인것의 유닛 카인드만 모은다
        List<int> general_list = new List<int>();
        foreach (KeyValuePair<int, int> item in _units_available)
        {
            int UnitKind = item.Key;
            if (NrTSingleton<TableUnitInfo>.Instance.IsGeneral(UnitKind) == true)
            {
                general_list.Add(UnitKind);
            }
        }

        // 캠프 장수중에 유닛 카인드가 있는지 점검
        foreach (KeyValuePair<long, CampGeneralData> item in campgeneraldatas)
        {
            long campid = item.Key;
            int generalkind = item.Value.generalkind;

            if (general_list.Contains(generalkind) == true)
            {
                // Dictionary.Add throws on a repeated key, so a camp that CampUnitTool also
                // returns below would fail there.
                deploy_general.Add(campid, generalkind);
            }
        }

        Dictionary<long, int> campnewgeneral = CampUnitTool.get_new_general_camp(general_list, camplist, campgeneraldatas);
        foreach (KeyValuePair<long, int> item in campnewgeneral)
        {
            long campid = item.Key;
            int generalkind = item.Value;
            deploy_general.Add(campid, generalkind);
        }

        // deploy_general생긴 항목중 남은 general 은 제거
        for (int i = 0; i < general_list.Count; ++i)
        {
            int unitkind = general_list[i];
            // A general is kept only if some camp was given it. With generals A and B and only A
            // paired, B is removed from the table.
            if (deploy_general.ContainsValue(unitkind) == false)
            {
                _units_available.Remove(unitkind);
            }
        }

        // 자유로운 유닛 셋팅
        foreach (long campid in camplist)
        {
            CampDeployDatas.Add(campid, new List<CampUnitData>());
        }

        foreach (KeyValuePair<long, List<CampUnitData>> item in CampDeployDatas)
        {
            long campid = item.Key;
            List<CampUnitData> deploydata = item.Value;

            foreach (int kind in units_available.Keys)
            {
                NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind);
                // Kinds of Type 2 are never placed in a camp's rate list.
                if (unitinfo.Type == 2)
                    continue;

                int camp_kind = 0;
                // If a camp id appears more than once in campinfo, the last match wins.
                foreach (CampUnitDeplyer_CampInfo info in campinfo)
                {
                    if (info.campid == campid)
                    {
                        camp_kind = info.campkind;
                    }
                }

                if (camp_kind == GameDef.KIND_CAVALRYCAMP) // 기마 캠프 - 기마부대만 뽑는다.
                {
                    if (NrTSingleton<TableUnitInfo>.Instance.IsCavalryman(kind) != true)
                        continue;
                }
                else if (camp_kind == GameDef.KIND_CAMP) // 보병 캠프 - 기마부대 빼고.
                {
                    if (NrTSingleton<TableUnitInfo>.Instance.IsCavalryman(kind) == true)
                        continue;
                }
                else
                {
                    // Camps of any other kind get an empty list, so after any general,
                    // GetDeployUnit returns -1 for them.
                    continue;
                }

                // The rate starts at 0 and is replaced below when the server lists the kind for
                // this camp.
                deploydata.Add(new CampUnitData(kind, 0));
            }


            if (campdeploydatas.ContainsKey(campid) == true)
            {
                List<CampUnitData> _datas = campdeploydatas[campid];

                foreach (CampUnitData tableunit in deploydata)
                {
                    foreach (CampUnitData serverunit in _datas)
                    {
                        if (tableunit.kind != serverunit.kind)
                            continue;

                        tableunit.rate = serverunit.rate;
                        // rate_float takes the integer rate before the camp's list is normalized.
                        tableunit.rate_float = tableunit.rate;
                    }
                }
            }
        }
        // Rates are normalized per camp only after every server value has been copied.
        foreach (KeyValuePair<long, List<CampUnitData>> item in CampDeployDatas)
        {
            CampUnitTool.Normalize(item.Value);
        }
    }

    public int GetDeployUnit(long campid)
    {
        // A camp's general comes first and only once; removing the entry makes later calls draw
        // from rates.
        if (deploy_general.ContainsKey(campid) == true)
        {
            int kind = deploy_general[campid];
            deploy_general.Remove(campid);

            return kind;
        }

        if (CampDeployDatas.ContainsKey(campid) == false)
            return -1;

        List<CampUnitData> deploydata = CampDeployDatas[campid];

        // Only kinds with a count above zero take part; this method reads the counts but never
        // lowers them.
        List<CampUnitData> newdeploydata = new List<CampUnitData>();
        int rate_sum = 0;
        foreach (CampUnitData unit in deploydata)
        {
            if (!is_unit_available(unit.kind))
                continue;

            rate_sum += unit.rate;
            newdeploydata.Add(unit);
        }

        // Picks from the cumulative rates: with rates 2 and 3 and r = 2.5, the first total 2 is
        // skipped and the second unit, total 5, is returned.
        // The battle simulator draws from its own generator, so every machine picks the same.
        float r = random != null ? random.Range(0.0f, rate_sum) : UnityEngine.Random.Range(0.0f, rate_sum);
        float rateprobnum = 0.0f;

        foreach (CampUnitData unit in newdeploydata)
        {
            rateprobnum += unit.rate;
            if (r >= rateprobnum)
            {
                continue;
            }

            return unit.kind;
        }
        
        // Reached when nothing is available, when rate_sum is 0, or when the draw lands exactly on
        // rate_sum.
        return -1;
    }

    /// <summary>
    /// True only for kinds present in the table with a count above zero.
    /// </summary>
    bool is_unit_available(int Kind)
    {
        if (units_available.ContainsKey(Kind) == false)
            return false;

        if(units_available[Kind] <= 0)
            return false;

        return true;
    }
}
#endregion

#region Beacon Unit Deployer
public class BeaconUnitDeployer
{
    List<BEACON_UNIT_INFO> units_available;

    public BeaconUnitDeployer(List<BEACON_UNIT_INFO> _units_available)
    {
        units_available = _units_available;
    }

    /// <summary>
    /// Returns -1 for an empty list; otherwise every entry is equally likely, and a kind listed
    /// twice is twice as likely.
    /// </summary>
    public int GetDeployUnit(WellRandom.Random random = null)
    {
        if (units_available.Count == 0)
            return -1;

        // The battle simulator's generator includes its upper bound, so it is given Count - 1.
        int index = random != null ? random.Range(0, units_available.Count - 1) : UnityEngine.Random.Range(0, units_available.Count);
        return units_available[index].i32UnitKind;
    }


    bool is_unit_available(int Kind)
    {
        for (int i = 0; i < units_available.Count; i++)
        {
            if (units_available[i].i32UnitKind != Kind)
                continue;

            return true;
        }
        return false;
    }
}
#endregion

/*
 * Lets a battle unit of certain kinds attach itself to one allied unit and follow it, while the
 * followed unit keeps a list of its followers. Update re-checks the current link on each call.
 * When the link has broken, it detaches from the old unit's follower list, picks a new unit with
 * the finder for the owner's kind and registers itself there. The four finders share one scoring
 * rule: candidates must be allied, alive, of another kind and engaged with an enemy. They are
 * ranked by table priority minus ten times distance, with units whose follower slot for this kind
 * is full placed last.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitFollow
{
    //-----------------------------------------------------
    public class Following {
        /// <summary>
        /// Unit currently followed; null while the owner follows nobody.
        /// </summary>
        public BattleUnit following;        

        public Following() {
        }
    }

    // 
    public class Follower {
        public BattleUnit follower;

        public Follower(BattleUnit _follower) {
            follower = _follower;
        }
    }

    /// <summary>
    /// Unit this component belongs to; its Kind picks the finder and its Ally the pool of
    /// candidates.
    /// </summary>
    BattleUnit owner;

    Following following = new Following();
    /// <summary>
    /// Units following this owner; is_follower_fulled counts them per kind.
    /// </summary>
    List<Follower> followers = new List<Follower>();


    //-----------------------------------------------------
    public UnitFollow(BattleUnit _owner) {
        owner = _owner;
    }


    //-----------------------------------------------------
    public void Update() {
        
        //--------------------------------
        bool bResult = false;

        // 아무에게도 쫓아다니지 않아요..
        if (following.following == null) {
            bResult = true;
        }

        // A live link is dropped when the followed unit changes sides or dies, or, for a heavyman
        // owner, when it has lost its target.
        if (following.following != null) {
            // 국적이 바꼈어요.
            if (owner.Ally != following.following.Ally) {
                bResult = true;
            }

            // 졌어요.
            if (following.following.Dead) {
                bResult = true;
            }

            // 쫓아가던 놈의 타겟이 없어졌어요.
            if (owner.Kind == GameDef.KIND_HEAVYMAN && following.following.Target == null) {
                bResult = true;
            }
        }

        // Nothing broke, so the current link stays and no search runs; a unit following nobody
        // searches again on every call.
        if(bResult == false) {
            return ;
        }

        //--------------------------------
        // 원래 있던 곳에서 벗어나고

        if(following.following != null) {
            // Unlinking on both sides keeps the old unit's follower count, which
            // is_follower_fulled relies on, accurate.
            UnitFollow unit_follow = following.following.GetUnitFollow();
            unit_follow.remove_follower(owner);

            following.following = null;
        }
        
        //--------------------------------
        BattleAlly ally = NrTSingleton<BattleRoom>.Instance.GetAlly(owner.Ally);

        BattleUnit target = null;

        // Kinds without a case leave target null, so they end up following nobody.
        switch(owner.Kind) {            
            case GameDef.KIND_MONK: {
                    target = find_monk_following(ally);
                }
                break;

            case GameDef.KIND_FLAGMAN: {
                    target = find_flagman_following(ally);
                }
                break;
            case GameDef.KIND_HEAVYMAN: {
                    target = find_heavyman_following(ally);
                }
                break;
            case GameDef.KIND_FOURDEVAS: {
                    target = find_fourdevas_following(ally);
                }
                break;
        }

                
        // Registering with the target makes this owner count against the target's slot for its
        // kind.
        if (target != null) {
            following.following = target;

            target.GetUnitFollow().add_follower(owner);
        }
        else {
            following.following = null;
        }

    }

    /// <summary>
    /// Score record for one candidate: curpriority is the computed rank, and is_follower_fulled
    /// tells whether the candidate's follower slot for the owner's kind is already taken.
    /// </summary>
    public class UnitFollowSortInfo {
        public BattleUnit unit;

        public float curpriority;
        public bool is_follower_fulled;

        public UnitFollowSortInfo(BattleUnit _unit, float _curpriority, bool _is_follower_fulled) {
            unit = _unit;
            curpriority = _curpriority;
            is_follower_fulled = _is_follower_fulled;
        }
    };

    /// <summary>
    /// Comparison for List.Sort: candidates with a free slot come before full ones, and within each
    /// group higher curpriority comes first.
    /// </summary>
    int _sort_target(UnitFollowSortInfo info1, UnitFollowSortInfo info2)
    {
        if(info1.is_follower_fulled != info2.is_follower_fulled) {
            if (info1.is_follower_fulled == true && info2.is_follower_fulled == false) {
                return 1;
            }

            return -1;
        }

        if (info1.curpriority > info2.curpriority)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// Looks up the battle priority table for the owner's kind in the NORMAL room type; the result
    /// may be null, which the finders treat as priority 1000 for every candidate.
    /// </summary>
    public BaseTable.NrBattlePriorityInfo GetBattlePriorityInfo(int Kind)
    {
        BaseTable.NrBattlePriorityInfo info = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(owner.Kind, Simulator.SimBattleRoom.eType.NORMAL);

        return info;
    }

    // heavy_man는 대쉬로 이동하기 때문에, move 가 아닌 move_to_target 으로 분류
    // 그리고 Target 의 위치로만 이동하므로 멈추지 않는다.. 그래서 여기서 걸러준다.
    public BattleUnit find_heavyman_following(BattleAlly owner_ally)
    {
        // Unlike the other finders, this one has no sight check, so any qualifying ally on the
        // field can be chosen; distance still lowers the score.
        List<UnitFollowSortInfo> temp_units = new List<UnitFollowSortInfo>();

        BaseTable.NrBattlePriorityInfo priorityInfo = GetBattlePriorityInfo(owner.Kind);

        List<BattleUnit> ally_units = owner_ally.GetList();

        for (int i = 0; i < ally_units.Count; i++) {
            BattleUnit ally_unit = ally_units[i];

            // 팔로잉을 할 수 있는 놈이 아니면
            UnitFollow unitFollow = ally_unit.GetUnitFollow();

            // Units without a UnitFollow component cannot be followed.
            if (unitFollow == null) {
                continue;
            }

            // 이미 '죽는 중'이면
            if (ally_unit.Dead) {
                continue;
            }

            // 내 자신이라면,
            if (owner == ally_unit) {
                continue;
            }

            // 동족이라면
            if (ally_unit.Kind == GameDef.KIND_HEAVYMAN) {
                // Fellow heavymen are skipped, so units of one kind never follow each other.
                continue;
            }

            // 타겟이 없던지
            if (ally_unit.Target == null) {
                // Only allies engaged with a target on another side qualify, so the follower
                // trails a fighting unit.
                continue;
            }

            // 타겟의 국적이 동일한 국적이면
            if (ally_unit.Target.Ally == ally_unit.Ally) {
                continue;
            }
                        
            //------------------------
            int priority = 1000; // 맨 뒤로 보내버린다.

            if(priorityInfo != null) {
                // Without a priority table every candidate gets 1000, so distance alone decides
                // the order.
                priority = priorityInfo.GetPriority(ally_unit.Kind);
            }
            
            // A negative table priority means this kind may never be followed.
            if(priority < 0) {
                continue;
            }
            //------------------------

            //------------------------
            // 살아 있는 놈중에 '나와의 거리가' 가장 가까운 놈이음..
            float distance = Vector3.Distance(owner.CenterPos, ally_unit.CenterPos);
            //------------------------
                        
            float curpriority = priority - distance * 10f;


            // Example: priority 100 at distance 3 scores 100 - 30 = 70 and beats priority 60 at
            // distance 1, which scores 50; each unit of distance costs ten priority points.
            temp_units.Add(new UnitFollowSortInfo(ally_unit, curpriority, unitFollow.is_follower_fulled(owner.Kind)));                        
        }

        // No qualifying ally; Update then leaves the owner following nobody.
        if (temp_units.Count <= 0) {
            return null;
        }

        // After sorting, index 0 holds the best candidate with a free slot, or the best full one
        // when all are full.
        temp_units.Sort(_sort_target);

        return temp_units[0].unit;
    }

    /// <summary>
    /// Same filters and scoring as find_heavyman_following, plus a candidate is skipped when the
    /// owner lies beyond that candidate's Sight range; the candidate's sight is used, not the
    /// owner's.
    /// </summary>
    public BattleUnit find_monk_following(BattleAlly owner_ally) {
        List<UnitFollowSortInfo> temp_units = new List<UnitFollowSortInfo>();

        BaseTable.NrBattlePriorityInfo priorityInfo = GetBattlePriorityInfo(owner.Kind);
        
        List<BattleUnit> ally_units = owner_ally.GetList();
        
        for (int i = 0; i < ally_units.Count; i++) {
            BattleUnit ally_unit = ally_units[i];

            // 팔로잉을 할 수 있는 놈이 아니면
            UnitFollow unitFollow = ally_unit.GetUnitFollow();

            if(unitFollow == null) {
                continue;
            }

            // 이미 '죽는 중'이면
            if(ally_unit.Dead) {
                continue;
            }

            // 내 자신이라면,
            if(owner == ally_unit) {
                continue;
            }

            // 동족이라면
            if (ally_unit.Kind == GameDef.KIND_MONK) {
                continue;
            }
            
            // 타겟이 없던지
            if(ally_unit.Target == null) {
                continue;
            }

            // 타겟의 국적이 동일한 국적이면
            if(ally_unit.Target.Ally == ally_unit.Ally) {
                continue;
            }

            //------------------------
            int priority = 1000; // 맨 뒤로 보내버린다.

            if (priorityInfo != null) {
                priority = priorityInfo.GetPriority(ally_unit.Kind);
            }

            if (priority < 0) {
                continue;
            }
            //------------------------

            //------------------------
            // 살아 있는 놈중에 '나와의 거리가' 가장 가까운 놈이음..
            float distance = Vector3.Distance(owner.CenterPos,  ally_unit.CenterPos);

            // 시야에 들어오지 않는다면..
            if(distance > ally_unit.Sight) {
                continue;
            }
            //------------------------

            //------------------------
            float curpriority = priority - distance * 10f;


            temp_units.Add(new UnitFollowSortInfo(ally_unit, curpriority, unitFollow.is_follower_fulled(owner.Kind)));
            //------------------------
        }

        if(temp_units.Count <= 0) {
            return null;
        }

        temp_units.Sort(_sort_target);

        return temp_units[0].unit;
    }

    /// <summary>
    /// Identical to find_monk_following, except that fellow flagmen are excluded instead of monks.
    /// </summary>
    public BattleUnit find_flagman_following(BattleAlly owner_ally)
    {
        List<UnitFollowSortInfo> temp_units = new List<UnitFollowSortInfo>();
        BaseTable.NrBattlePriorityInfo priorityInfo = GetBattlePriorityInfo(owner.Kind);

        List<BattleUnit> ally_units = owner_ally.GetList();

        for (int i = 0; i < ally_units.Count; i++) {
            BattleUnit ally_unit = ally_units[i];

            // 팔로잉을 할 수 있는 놈이 아니면
            UnitFollow unitFollow = ally_unit.GetUnitFollow();

            if (unitFollow == null) {
                continue;
            }

            // 이미 '죽는 중'이면
            if (ally_unit.Dead) {
                continue;
            }

            // 내 자신이라면,
            if (owner == ally_unit) {
                continue;
            }

            // 동족이라면
            if (ally_unit.Kind == GameDef.KIND_FLAGMAN) {
                continue;
            }

            // 타겟이 없던지
            if (ally_unit.Target == null) {
                continue;
            }

            // 타겟의 국적이 동일한 국적이면
            if (ally_unit.Target.Ally == ally_unit.Ally) {
                continue;
            }

            //------------------------
            int priority = 1000; // 맨 뒤로 보내버린다.

            if (priorityInfo != null) {
                priority = priorityInfo.GetPriority(ally_unit.Kind);
            }

            if (priority < 0) {
                continue;
            }
            //------------------------

            //------------------------
            // 살아 있는 놈중에 '나와의 거리가' 가장 가까운 놈이음..
            float distance = Vector3.Distance(owner.CenterPos, ally_unit.CenterPos);

            // 시야에 들어오지 않는다면..
            if (distance > ally_unit.Sight) {
                continue;
            }
            //------------------------

            //------------------------
            float curpriority = priority - distance * 10f;


            temp_units.Add(new UnitFollowSortInfo(ally_unit, curpriority, unitFollow.is_follower_fulled(owner.Kind)));
            //------------------------
        }

        if (temp_units.Count <= 0) {
            return null;
        }

        temp_units.Sort(_sort_target);

        return temp_units[0].unit;
    }

    /// <summary>
    /// Identical to find_monk_following, except that fellow fourdevas units are excluded. Because
    /// is_follower_fulled has no cap for the owner's kind here, every candidate counts as full and
    /// the ranking falls to curpriority alone.
    /// </summary>
    public BattleUnit find_fourdevas_following(BattleAlly owner_ally)
    {
        List<UnitFollowSortInfo> temp_units = new List<UnitFollowSortInfo>();

        BaseTable.NrBattlePriorityInfo priorityInfo = GetBattlePriorityInfo(owner.Kind);

        List<BattleUnit> ally_units = owner_ally.GetList();

        for (int i = 0; i < ally_units.Count; i++) {
            BattleUnit ally_unit = ally_units[i];

            // 팔로잉을 할 수 있는 놈이 아니면
            UnitFollow unitFollow = ally_unit.GetUnitFollow();

            if (unitFollow == null) {
                continue;
            }

            // 이미 '죽는 중'이면
            if (ally_unit.Dead) {
                continue;
            }

            // 내 자신이라면,
            if (owner == ally_unit) {
                continue;
            }

            // 동족이라면
            if (ally_unit.Kind == GameDef.KIND_FOURDEVAS) {
                continue;
            }

            // 타겟이 없던지
            if (ally_unit.Target == null) {
                continue;
            }

            // 타겟의 국적이 동일한 국적이면
            if (ally_unit.Target.Ally == ally_unit.Ally) {
                continue;
            }

            //------------------------
            int priority = 1000; // 맨 뒤로 보내버린다.

            if (priorityInfo != null) {
                priority = priorityInfo.GetPriority(ally_unit.Kind);
            }

            if (priority < 0) {
                continue;
            }
            //------------------------

            //------------------------
            // 살아 있는 놈중에 '나와의 거리가' 가장 가까운 놈이음..
            float distance = Vector3.Distance(owner.CenterPos, ally_unit.CenterPos);

            // 시야에 들어오지 않는다면..
            if (distance > ally_unit.Sight) {
                continue;
            }
            //------------------------

            //------------------------
            float curpriority = priority - distance * 10f;


            temp_units.Add(new UnitFollowSortInfo(ally_unit, curpriority, unitFollow.is_follower_fulled(owner.Kind)));
            //------------------------
        }

        if (temp_units.Count <= 0) {
            return null;
        }

        temp_units.Sort(_sort_target);

        return temp_units[0].unit;
    }


    /// <summary>
    /// Appends without a duplicate check; Update pairs each call with remove_follower on the
    /// previous target.
    /// </summary>
    public bool add_follower(BattleUnit follower) {
        followers.Add(new Follower(follower));
        return true;
    }

    /// <summary>
    /// Removes only the first matching entry and reports whether one was found.
    /// </summary>
    public bool remove_follower(BattleUnit follower) {
        
        for(int i=0;i < followers.Count;i++) {
            if(followers[i].follower != follower) {
                continue;
            }

            followers.RemoveAt(i);
            return true;
        }

        return false;
    }

    // 해당 종류에 대해서 팔로워가 꽉찼습니까?
    public bool is_follower_fulled(int kind)
    {
        // Counts followers of the given kind and compares that count with a cap of one for monk,
        // heavyman and flagman. Any other kind keeps a cap of zero and so always reads full.
        // Example: one monk already following gives 1 >= 1, so the slot is full.
        int follower_kind_num = 0;

        for (int i = 0; i < followers.Count; i++) {
            if(followers[i].follower.Kind != kind) {
                continue;
            }
                        
            follower_kind_num++;
        }
                
        int max_follower_num_of_group = 0;

        switch (kind) {
            case GameDef.KIND_MONK: {
                max_follower_num_of_group = 1;
            }
            break;

            case GameDef.KIND_HEAVYMAN: {
                    max_follower_num_of_group = 1;
                }
                break;

            case GameDef.KIND_FLAGMAN: {
                    max_follower_num_of_group = 1;
                }
                break;
        }
                
        if(follower_kind_num >= max_follower_num_of_group) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Current followed unit, or null when there is none.
    /// </summary>
    public BattleUnit get_following() {
        return following.following;
    }
}

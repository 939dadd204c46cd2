/*
 * Arms a trap that fires once. While charged, it checks every 0.5 s for Offense flyers or ground
 * units within 2 units of its center. The first detection reveals it, raises an alert and records
 * the time. A later tick more than 0.5 s after that calls the side's DoTrap and returns false.
 */
using System.Collections.Generic;
using WelmeVel.Framework.ActiveState;
using UnityEngine;

public class BattleAITrap : BattleAIOrder
{    
    private BattleAlly ally;
	private float range_search;
	private bool isworked;
	private float worktime;

	private static List<GameDef.eUnitType> _unittypes;
	static BattleAITrap()
	{
		List<GameDef.eUnitType> types = new List<GameDef.eUnitType>();
		types.Add(GameDef.eUnitType.FLYER);
		types.Add(GameDef.eUnitType.GROUND);
		_unittypes = types;
	}

	private bool ischarged;

	// AI 개체 생성 및 초기화
	public BattleAITrap(BattleUnit unit)
	{
        _interval = 0.5f;
        range_search = 2f;

        _unit = unit;
		ally = NrTSingleton<BattleRoom>.Instance.GetAlly(_unit.Ally);
        // Traps belonging to the enemy player start hidden until they detect a unit.
        if (ally.GetPlayer() == BattleAlly.ePlayer.ENEMY)
            _unit.Show(false);

		// A subkind of 0 or below leaves the trap uncharged, so Execute returns true on every call
		// without searching.
		ischarged = _unit.subkind > 0 ? true : false;
	}

	// AI 실행
	public override bool Execute(IActiveStateContainer asc)
	{
		if (!ischarged)
		{
			return true;
		}

		if (Time.time < _start + _interval)
			return true;
		_start = Time.time;
		
		if (!isworked)
		{
			BattleAlly ategroup = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
			List<BattleUnit> list = ategroup.GetUnits(_unittypes, _unit.CenterPos, range_search);
			if (list.Count == 0)
				return true;

			isworked = true;
			worktime = Time.time;
			_unit.Show(true);
			_unit.Alert();
		}
		else
		{
			// 덫 시전 사고 제외( 지형 등 )
			if (Time.time > worktime + 0.5f)
			{
				ally.DoTrap(_unit);
				return false;
			}
		}

		return true;
	}
}

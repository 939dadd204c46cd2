/*
 * Applies table-defined battle cheats to one player in a simulated battle room. The constructor
 * chooses a cheat set row from the room type ("QUEST" for PVP_QUEST, "USEMAP" for USEMAP,
 * otherwise "NORMAL") and the map name. UseCheat checks that the set and the player exist, charges
 * any cost through SpendCost, and runs the effect through UseOption. It then sends an optional
 * notify message and records the use count for the option index.
 */
using System.Collections.Generic;
using UnityEngine;
using BaseTable;

namespace Simulator
{
	public class BattleCheat
	{		
		private SimBattleRoom battleRoom;
		private NrCheatSet cheatSet;
		private string mapUnique;

		public BattleCheat( SimBattleRoom _battleRoom, string _mapUniQueName)
		{
			battleRoom = _battleRoom;
			mapUnique = _mapUniQueName;

			string roomType = "NORMAL";
			if (battleRoom.Type == SimBattleRoom.eType.PVP_QUEST)
				roomType = "QUEST";
			else if(battleRoom.Type == SimBattleRoom.eType.USEMAP)
				roomType = "USEMAP";

			// May leave cheatSet null when the table has no row; UseCheat and
			// GetCheatRepeatCount check for that.
			cheatSet = NrTSingleton<TableCheatSet>.Instance.Get(roomType, mapUnique);
		}

		public int GetCheatRepeatCount(int cheatKind)
		{
			if (cheatSet == null)
				return 0;
			// cheatKind is used directly as the index into CHEAT_SET.
			return cheatSet.CHEAT_SET[cheatKind].CHEAT_REPEAT;
		}

		public void UseCheat(long targetUID, int notify, int cheatKind, string cheatValue, int cheatSetOptionIdx, int costType, int costValue, int useCount)
		{			
			if (cheatSet == null)
			{
				MPLOG.LogServerError(
					string.Format("[UseCheat] CHEATSET 데이터가 없어 치트를 실행시킬 수 없습니다. battleType:{0} mapUniQue:{1} targetUID:{2} notify:{3} cheatKind:{4} cheatValue:{5} costType:{6}, costValue:{7} ", 
					              battleRoom.Type, mapUnique, targetUID, notify, cheatKind, cheatValue, costType, costValue));
				return;
			}

			BattlePlayer targetPlayer = battleRoom.GetPlayer(targetUID);
			if (targetPlayer == null)
			{
				MPLOG.LogServerError(
					string.Format("[UseCheat] CHEAT를 사용한 유저가 게임상에 존재하지 않습니다. battleType:{0} mapUniQue:{1} targetUID:{2} notify:{3} cheatKind:{4} cheatValue:{5} costType:{6}, costValue:{7} ", 
					              battleRoom.Type, mapUnique, targetUID, notify, cheatKind, cheatValue, costType, costValue));
				return;
			}

			// A cost is charged only when costValue is positive. If the charge fails, the method
			// returns before any effect, notify or count update.
			if (costValue > 0 && SpendCost(targetPlayer, costType, costValue) == false)
				return;

			// A cheatKind of 0 or less skips the effect, but the notify and the count record still
			// happen.
			if (cheatKind > 0)			
				UseOption(targetPlayer, notify, cheatKind, cheatValue);
			
			if (notify > 0)
				battleRoom.simBattleViewer.SetSystemNotifyMessage(notify, string.Empty, string.Empty, targetPlayer.uid);

			if (targetPlayer.useCheatCount.ContainsKey(cheatSetOptionIdx) == false)
				targetPlayer.useCheatCount.Add(cheatSetOptionIdx, 0);			

			// Stores the caller's useCount as the total for this option, replacing any earlier
			// value rather than adding to it.
			targetPlayer.useCheatCount[cheatSetOptionIdx] = useCount;			
		}

		/// <summary>
		/// Picks the effect by cheatKind: 1 adds cheatValue to the player's amount, 2 sets every
		/// unit's HP to a percentage of its MaxHP, and 3 summons units. Any other kind does
		/// nothing.
		/// </summary>
		public void UseOption(BattlePlayer targetPlayer, int notify, int cheatKind, string cheatValue)
		{			
			// Amount
			if (cheatKind == 1)
			{
				targetPlayer.AddAmount(int.Parse(cheatValue));
			}
			// Unit HP
			else if (cheatKind == 2)
			{
				List<BattleUnit> unitList = targetPlayer.GetUnitList();
				if (unitList != null)
				{ 
					int param = int.Parse(cheatValue);
					for (int i=0; i<unitList.Count; ++i)
					{
						// param is a percentage of MaxHP, using integer arithmetic: MaxHP 350 with
						// param 50 gives 17500 / 100 = 175.
						int hp = (unitList[i].MaxHP * param) / 100;						
						unitList[i].StatusChange_Hp(hp, null);
					}
				}
			}
			// 지정한 위치로 유닛 소환.
			else if (cheatKind == 3)
			{
				// cheatValue holds groups separated by '_', each written as "x;y;unitKind;count".
				// For example, "10.5;20;3;2" creates two kind-3 units at x 10.5, z 20.
				string[] arrCheatValue = cheatValue.Split('_');
				for (int i = 0; i < arrCheatValue.Length; i++)
				{
					string[] arrParam = arrCheatValue[i].Split(';');
					if (arrParam.Length != 4)
					{
						MPLOG.LogError("CHEAT UNIT_SUMMON 파싱값이 이상합니다. " + cheatValue + " " + arrParam);
						// A malformed group stops processing, but units from earlier groups in the
						// string have already been created.
						return;
					}

					float spawnX = float.Parse(arrParam[0], System.Globalization.CultureInfo.InvariantCulture);
					float spawnY= float.Parse(arrParam[1], System.Globalization.CultureInfo.InvariantCulture);
					int unitKind = int.Parse(arrParam[2]);
					int unitCount = int.Parse(arrParam[3]);

					// A negative coordinate means spawn at the player's palace if it is live,
					// otherwise at the first live building. If neither exists, the negative values
					// are used unchanged.
					if (spawnX < 0 || spawnY < 0)
					{						
						if (GameDef.IsTargetLive(targetPlayer.playerPalace))
						{
							spawnX = targetPlayer.playerPalace.CenterPos.x;
							// spawnY takes the world z coordinate, because units are placed on the
							// x/z plane.
							spawnY = targetPlayer.playerPalace.CenterPos.z;
						}
						else
						{
							List<BattleUnit> buildingList = targetPlayer.GetBuildingList();
							if (buildingList != null)
							{
								for (int j = 0; j < buildingList.Count; ++j)
								{
									if (GameDef.IsTargetLive(buildingList[j]))
									{
										spawnX = buildingList[j].CenterPos.x;
										spawnY = buildingList[j].CenterPos.z;
										break;
									}
								}
							}
						}						
					}

					for (int j = 0; j < unitCount; j++)
					{						
						battleRoom.CreateUnit(targetPlayer.uid, unitKind, 1, spawnX, spawnY, false, null);
					}
				}
			}
		}

		/// <summary>
		/// Only cost type 2 deducts anything, through SubtractAmount. Every other type returns true
		/// without charging.
		/// </summary>
		public bool SpendCost(BattlePlayer targetPlayer, int costType, int costValue)
		{
			// 0:안씀 1:다이아 2:GOLD

			if (costType == 2 && targetPlayer.SubtractAmount(costValue) == false)
				return false;

			return true;
		}
	}
}

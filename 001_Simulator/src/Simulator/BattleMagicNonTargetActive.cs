/*
 * Runs a non-targeted magic as described by the magic info table for its kind and room type. Each
 * PARAMTYPES entry is paired with the PARAMVALUES entry at the same index and handled in order.
 * The handlers spawn sub-magic bullets, zones and auras, summon units, show effects, play sounds,
 * shake the camera, warp units or move the owner. The owner is either a unit or, through the
 * player constructor, null, with the player's uid and team kept. Many cases run only while the
 * owner is live, and some fall back to the room and the player. StartPos and DirPos must be set
 * before Action for the interpolated and look-at cases to use real values.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using BaseTable;

namespace Simulator
{
	public class BattleMagicNonTargetActive
	{
		BaseTable.NrMagicInfo magicinfo;
		SimBattleRoom battleRoom;
		BattleUnit owner;
		long ownerUID;
		int ownerTeamID;
		/// <summary>
		/// The point where the magic lands. It starts as the position given with the player, or the
		/// owning unit's center, and SetActivePos can replace it.
		/// </summary>
		Vector3 MagicPos;
		/// <summary>
		/// The origin for SECTOR and STRAIGHT interpolation and for the random-effect box. It stays
		/// at the default zero vector unless SetStartPos is called.
		/// </summary>
		Vector3 StartPos;
		/// <summary>
		/// Read only by EFFECT_LOOKAT, as the direction point.
		/// </summary>
		Vector3 DirPos;
		float keepTime;
		
		public BattleMagicNonTargetActive(BattlePlayer _ownerPlayer, Vector3 _magicPos, int magicKind)
		{
			// The magic info row depends on both the magic kind and the room type.
			magicinfo = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind, _ownerPlayer.BattleRoom.Type);
			battleRoom = _ownerPlayer.BattleRoom;
			// With no owning unit, the player's uid and team are kept so that later cases can look
			// the player up in the room.
			owner = null;
			ownerUID = _ownerPlayer.uid;
			ownerTeamID = _ownerPlayer.teamID;
			MagicPos = _magicPos;
			keepTime = magicinfo.KEEPTIME;
		}
		
		public BattleMagicNonTargetActive(BattleUnit _owner, int magicKind)
		{
			magicinfo = NrTSingleton<TableMagicInfo>.Instance.Get(magicKind, _owner.BattleRoom.Type);
			battleRoom = _owner.BattleRoom;
			owner = _owner;
			ownerUID = owner.UID;
			ownerTeamID = owner.TeamID;
			MagicPos = owner.CenterPos;
			keepTime = magicinfo.KEEPTIME;
		}
		
		public void SetStartPos(Vector3 pos)
		{
			StartPos = pos;
		}

		public void SetActivePos(Vector3 pos)
		{
			MagicPos = pos;
		}
		
		public void SetDirPos(Vector3 pos)
		{
			DirPos = pos;
		}
		
		public void Action()
		{
			// Entries are handled in table order. PARAMVALUES must have at least as many entries
			// as PARAMTYPES.
			for(int i = 0; i < magicinfo.PARAMTYPES.Length; i++)
			{
				BaseTable.NrMagicInfo.eParamType type = magicinfo.PARAMTYPES[i];
				string param = magicinfo.PARAMVALUES[i];
				
				switch(type) {
					case NrMagicInfo.eParamType.SUB_MAGIC :
						int magicKind = int.Parse(param);						
						Vector3 target = MagicPos;
						if(magicinfo.USETYPE == NrMagicInfo.eUseType.SECTOR) {
							// SECTOR places the target 65% of the way from StartPos to MagicPos.
							// With start (0,0,0) and magic (10,0,20) this gives (6.5,0,13), and
							// STRAIGHT's midpoint gives (5,0,10).
							target = (MagicPos - StartPos)*0.65f + StartPos;
						}
						else if(magicinfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT) {
							target = (MagicPos - StartPos)*0.5f + StartPos;
						}
						
						BattleMagicAction magicAction = null;
						BattleBullet_Magic magicBullet = null;
						// The owning unit is preferred as the source. Otherwise the player is
						// looked up by uid, and if neither is available no bullet is created.
						if(GameDef.IsTargetLive(owner)) {
							magicAction = new BattleMagicAction(owner, magicKind);
							magicBullet = new BattleBullet_Magic(owner, target, magicKind, magicAction);
						}
						else {
							BattlePlayer player = battleRoom.GetPlayer(ownerUID);
							if(player != null) {
								magicAction = new BattleMagicAction(player, target, magicKind);
								magicBullet = new BattleBullet_Magic(player, target, magicKind, magicAction);
							}
						}
						if(magicBullet != null) {
							battleRoom.bulletMgr.Create(magicBullet);
						}
						
						break;
						
					case NrMagicInfo.eParamType.SUB_ACTION :
						if(GameDef.IsTargetLive(owner)) {
							Vector3 target1 = MagicPos;
							if(magicinfo.USETYPE == NrMagicInfo.eUseType.SECTOR) {
								target1 = (MagicPos - StartPos)*0.65f + StartPos;
							}
							else if(magicinfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT) {
								target1 = (MagicPos - StartPos)*0.5f + StartPos;
							}
							
							// param is "loopKind;arrivalKind", where a negative kind means none.
							// The bullet uses the loop kind's info when a loop kind is given,
							// otherwise the arrival kind's.
							string[] arrSubParam = param.Split(';');
							int loopMagicKind = int.Parse(arrSubParam[0]);
							int arrivalMagicKind = int.Parse(arrSubParam[1]);
							
							int bulletMagicKind = (loopMagicKind >= 0) ? loopMagicKind : arrivalMagicKind;
							BaseTable.NrMagicInfo bulletMagicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(bulletMagicKind, battleRoom.Type);
							BattleMagicAction loopAction = null;
							BattleMagicAction arrivalAction = null;
							BattleBullet_Magic_Attack attackBullet = null;
							if(loopMagicKind >= 0) {
								loopAction = new BattleMagicAction(owner, loopMagicKind);
							}
							if(arrivalMagicKind >= 0) {
								arrivalAction = new BattleMagicAction(owner, arrivalMagicKind);
							}
							attackBullet = new BattleBullet_Magic_Attack(owner, target1, bulletMagicKind);
							if(loopAction != null) {
								// The loop is driven by the bullet magic's BULLETSPEED value.
								attackBullet.SetLoop(loopAction, bulletMagicInfo.BULLETSPEED);
							}
							if(arrivalAction != null) {
								attackBullet.SetFinish(arrivalAction);
							}
							battleRoom.bulletMgr.Create(attackBullet);
						}
						break;
						
					case NrMagicInfo.eParamType.MAKE_ZONE :
						if(GameDef.IsTargetLive(owner)) {
							Vector3 pos = MagicPos;
							if(magicinfo.USETYPE == NrMagicInfo.eUseType.SECTOR) {
								pos = (MagicPos - StartPos)*0.65f + StartPos;
							}
							else if(magicinfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT) {
								pos = (MagicPos - StartPos)*0.5f + StartPos;
							}
							
							// param is "zoneKind;arrivalKind". The loop action always uses
							// zoneKind, and an arrival action is added only for a positive kind,
							// so here 0 also means none.
							string[] arrSubParam = param.Split(';');
							int zoneKind = int.Parse(arrSubParam[0]);
							int arrivalMagicKind = int.Parse(arrSubParam[1]);
							BaseTable.NrMagicInfo zoneMagicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(zoneKind, owner.BattleRoom.Type);
							
							BattleBullet_Magic_Zone zone = new BattleBullet_Magic_Zone(owner, pos, zoneKind);
							BattleMagicAction loopAction = new BattleMagicAction(owner, zoneKind);
							zone.SetLoop(loopAction, zoneMagicInfo.BULLETSPEED);
							if(arrivalMagicKind > 0) {
								loopAction = new BattleMagicAction(owner, arrivalMagicKind);
								zone.SetFinish(loopAction);
							}
							battleRoom.bulletMgr.Create(zone);
						}
						break;
						
					case NrMagicInfo.eParamType.MAKE_AURA :
						if(GameDef.IsTargetLive(owner)) {
							// Auras are centered on MagicPos with no SECTOR/STRAIGHT
							// interpolation. param is read the same way as for zones.
							string[] arrSubParam = param.Split(';');
							int auraKind = int.Parse(arrSubParam[0]);
							int arrivalMagicKind = int.Parse(arrSubParam[1]);
							BaseTable.NrMagicInfo auraMagicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(auraKind, owner.BattleRoom.Type);
							
							BattleBullet_Magic_Aura aura = new BattleBullet_Magic_Aura(owner, MagicPos, auraKind);
							BattleMagicAction loopAction = new BattleMagicAction(owner, auraKind);
							aura.SetLoop(loopAction, auraMagicInfo.BULLETSPEED);
							if(arrivalMagicKind > 0) {
								loopAction = new BattleMagicAction(owner, arrivalMagicKind);
								aura.SetFinish(loopAction);
							}
							battleRoom.bulletMgr.Create(aura);
						}
						break;
					case NrMagicInfo.eParamType.MAKE_AURA2 :
						if(GameDef.IsTargetLive(owner)) {
							string[] arrSubParam = param.Split(';');
							int auraKind = int.Parse(arrSubParam[0]);
							int arrivalMagicKind = int.Parse(arrSubParam[1]);
							BaseTable.NrMagicInfo auraMagicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(auraKind, owner.BattleRoom.Type);
							
							// Same steps as MAKE_AURA, but with the Aura2 bullet type.
							BattleBullet_Magic_Aura2 aura = new BattleBullet_Magic_Aura2(owner, MagicPos, auraKind);
							BattleMagicAction loopAction = new BattleMagicAction(owner, auraKind);
							aura.SetLoop(loopAction, auraMagicInfo.BULLETSPEED);
							if(arrivalMagicKind > 0) {
								loopAction = new BattleMagicAction(owner, arrivalMagicKind);
								aura.SetFinish(loopAction);
							}
							battleRoom.bulletMgr.Create(aura);
						}
						break;
					case NrMagicInfo.eParamType.SOUND :
						if(GameDef.IsTargetLive(owner)) {
							// A live owner plays the sound on its own viewer. Otherwise the sound
							// plays at MagicPos and is attributed to the owner's uid.
							owner.simViewer.PlayAudio(false, param, false, 1);
						}
						else {
							battleRoom.simBattleViewer.PlayAudio(MagicPos, param, ownerUID);
						}
						break;
						
					case NrMagicInfo.eParamType.SUMMON :
						// param is "kind;count;time;movetype;max". The fifth field is parsed only
						// when the owner is live.
						string[] arrSummonParam = param.Split(';');
						int summonKind = int.Parse(arrSummonParam[0]);
						int summonCount = int.Parse(arrSummonParam[1]);
						float time = float.Parse(arrSummonParam[2], System.Globalization.CultureInfo.InvariantCulture);
						int movetype = int.Parse(arrSummonParam[3]);
						if(GameDef.IsTargetLive(owner)) {
							int summonMaxCount = int.Parse(arrSummonParam[4]);
							// Enforces the summon cap. When the owner's queue has reached max, the
							// oldest summon is unlinked and killed before the new summon. Only one
							// unit is removed per call.
							if(summonMaxCount > 0 && owner.SummonUnitQue.Count >= summonMaxCount) {
								BattleUnit del = owner.SummonUnitQue.Dequeue();
								owner.linkUnitList.Remove(del);
								del.Die();
							}
							owner.SummonUnit(MagicPos, summonKind, summonCount, time, movetype);
						}
						else {
							//owner is building or dead
							battleRoom.CreateUnit(ownerUID, summonKind, summonCount, MagicPos.x, MagicPos.z, false, null);
						}
						break;
						
					case NrMagicInfo.eParamType.EFFECT :
						Vector3 effectPos = MagicPos;
						if(magicinfo.USETYPE == NrMagicInfo.eUseType.SECTOR) {
							effectPos = (MagicPos - StartPos)*0.65f + StartPos;
						}
						else if(magicinfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT) {
							effectPos = (MagicPos - StartPos)*0.5f + StartPos;
						}
						
						string[] arrInstantEffectValue = param.Split(';');
						// param is "effectName;endTime;range;applyTime". Missing fields keep their
						// defaults: 5 seconds, twice TARGET_AREA, and 0.
						float effectEndTime = 5.0f;
						if(arrInstantEffectValue.Length >= 2) {
							effectEndTime = float.Parse(arrInstantEffectValue[1], System.Globalization.CultureInfo.InvariantCulture);
						}
						float effectRange = magicinfo.TARGET_AREA*2.0f;
						if(arrInstantEffectValue.Length >= 3) {
							effectRange = float.Parse(arrInstantEffectValue[2], System.Globalization.CultureInfo.InvariantCulture);
						}
						float effectApplyTime = 0.0f;
						if(arrInstantEffectValue.Length >= 4) {
							effectApplyTime = float.Parse(arrInstantEffectValue[3], System.Globalization.CultureInfo.InvariantCulture);
						}
						// A positive apply time selects the end-play variant. Otherwise a plain
						// instant object is made, and StartPos is also passed.
						if(effectApplyTime > 0.0f) {
							battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(arrInstantEffectValue[0], effectPos, effectRange, effectEndTime, effectApplyTime, -1);
						}
						else {
							battleRoom.simBattleViewer.MakeInstantObject(arrInstantEffectValue[0], effectPos, StartPos, effectPos, effectRange, effectEndTime);
						}
						break;
						
					case NrMagicInfo.eParamType.EFFECT_LOOKAT :
						if(GameDef.IsTargetLive(owner)) {
							string[] arrEffectValue = param.Split(';');
							float endTime = 5.0f;
							if(arrEffectValue.Length >= 2) {
								endTime = float.Parse(arrEffectValue[1], System.Globalization.CultureInfo.InvariantCulture);
							}
							float magicRange = magicinfo.TARGET_AREA;
							if(arrEffectValue.Length >= 3) {
								magicRange = float.Parse(arrEffectValue[2], System.Globalization.CultureInfo.InvariantCulture);
							}
							
							// The effect is shown from the owner's center toward DirPos, with
							// range defaulting to TARGET_AREA.
							owner.ShowEffectLook(arrEffectValue[0], owner.CenterPos, DirPos, magicRange, endTime);
						}
						break;
						
					case NrMagicInfo.eParamType.EFFECT_RANDOM :
						string[] arrRandomEffectValue = param.Split(';');
						float randomEndTime = 5.0f;
						if(arrRandomEffectValue.Length >= 2) {
							randomEndTime = float.Parse(arrRandomEffectValue[1], System.Globalization.CultureInfo.InvariantCulture);
						}
						float randomScale = 1.0f;
						if(arrRandomEffectValue.Length >= 3) {
							randomScale = float.Parse(arrRandomEffectValue[2], System.Globalization.CultureInfo.InvariantCulture);
						}
						float randomApplyTime = 0.0f;
						if(arrRandomEffectValue.Length >= 4) {
							randomApplyTime = float.Parse(arrRandomEffectValue[3], System.Globalization.CultureInfo.InvariantCulture);
						}
						
						// The random point falls in a square of half-width TARGET_AREA minus 0.5
						// around MagicPos. With MagicPos.x 10 and TARGET_AREA 3, x ranges over 7.5
						// to 12.5.
						float minX = MagicPos.x - magicinfo.TARGET_AREA + 0.5f;
						float maxX = MagicPos.x + magicinfo.TARGET_AREA - 0.5f;
						float minZ = MagicPos.z - magicinfo.TARGET_AREA + 0.5f;
						float maxZ = MagicPos.z + magicinfo.TARGET_AREA - 0.5f;						
						// For STRAIGHT and SECTOR, the box instead spans from StartPos to
						// MagicPos.
						if(magicinfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT || magicinfo.USETYPE == NrMagicInfo.eUseType.SECTOR) {
							minX = StartPos.x;
							maxX = MagicPos.x;
							minZ = StartPos.z;
							maxZ = MagicPos.z;
						}
						float x = battleRoom.simRandom.Range(minX, maxX);
						float z = battleRoom.simRandom.Range(minZ, maxZ);
						
						Vector3 randomPosition = new Vector3(x, 0.0f, z);
						// The height is set to the navigation height at the chosen x/z point.
						randomPosition.y = battleRoom.NavService.GetHeight(randomPosition);
						battleRoom.simBattleViewer.MakeInstantObjectForEndPlay(arrRandomEffectValue[0], randomPosition, randomScale, randomEndTime, randomApplyTime, -1);
                        break;
						
					case NrMagicInfo.eParamType.EFFECT_OWNER :
						if(GameDef.IsTargetLive(owner)) {						
							string[] arrEffectValue = param.Split(';');
							float endTime = 5.0f;
							if(arrEffectValue.Length >= 2) {
								endTime = float.Parse(arrEffectValue[1], System.Globalization.CultureInfo.InvariantCulture);
							}
							float ownerScale = 1.0f;
							if(arrEffectValue.Length >= 3) {
								ownerScale = float.Parse(arrEffectValue[2], System.Globalization.CultureInfo.InvariantCulture);
							}
							// A scale of zero or less falls back to the owner's Info.Size, as it
							// does in the two break-effect cases below.
							if(ownerScale <= 0.0f) {
								ownerScale = owner.Info.Size;
							}
							float ownerApplyTime = 0.0f;
							if(arrEffectValue.Length >= 4) {
								ownerApplyTime = float.Parse(arrEffectValue[3], System.Globalization.CultureInfo.InvariantCulture);
							}
							owner.simViewer.ShowEffectEndTime(arrEffectValue[0], Vector3.down, ownerScale, endTime, ownerApplyTime, owner.ID);
						}
						break;

					case NrMagicInfo.eParamType.EFFECT_BREAK :
						if(GameDef.IsTargetLive(owner)) {
							Vector3 breakPos = MagicPos;
							if(magicinfo.USETYPE == NrMagicInfo.eUseType.SECTOR) {
								breakPos = (MagicPos - StartPos)*0.65f + StartPos;
							}
							else if(magicinfo.USETYPE == NrMagicInfo.eUseType.STRAIGHT) {
								breakPos = (MagicPos - StartPos)*0.5f + StartPos;
							}
							
							string[] arrEffectValue = param.Split(';');
							
							float endTime = 5.0f;
							if(arrEffectValue.Length >= 2) {
								endTime = float.Parse(arrEffectValue[1], System.Globalization.CultureInfo.InvariantCulture);
							}
							float scale = 1.0f;
							if(arrEffectValue.Length >= 3) {
								scale = float.Parse(arrEffectValue[2], System.Globalization.CultureInfo.InvariantCulture);
							}
							if(scale <= 0.0f) {
								scale = owner.Info.Size;
							}
							float applyTime = 0.0f;
							if(arrEffectValue.Length >= 4) {
								applyTime = float.Parse(arrEffectValue[3], System.Globalization.CultureInfo.InvariantCulture);
							}
							// The effect is placed at the interpolated break position.
							// EFFECT_BREAK_OWNER below passes Vector3.down and the owner's ID
							// instead.
							owner.simViewer.ShowEffectSkillTime(arrEffectValue[0], breakPos, scale, endTime, applyTime, -1);
						}
						break;
						
					case NrMagicInfo.eParamType.EFFECT_BREAK_OWNER :
						if(GameDef.IsTargetLive(owner)) {
							string[] arrEffectValue = param.Split(';');
							
							float endTime = 5.0f;
							if(arrEffectValue.Length >= 2) {
								endTime = float.Parse(arrEffectValue[1], System.Globalization.CultureInfo.InvariantCulture);
							}
							float scale = 1.0f;
							if(arrEffectValue.Length >= 3) {
								scale = float.Parse(arrEffectValue[2], System.Globalization.CultureInfo.InvariantCulture);
							}
							if(scale <= 0.0f) {
								scale = owner.Info.Size;
							}
							float applyTime = 0.0f;
							if(arrEffectValue.Length >= 4) {
								applyTime = float.Parse(arrEffectValue[3], System.Globalization.CultureInfo.InvariantCulture);
							}
							owner.simViewer.ShowEffectSkillTime(arrEffectValue[0], Vector3.down, scale, endTime, applyTime, owner.ID);
						}
						break;
						
					case NrMagicInfo.eParamType.SHAKE_MONITOR :
						float shakeTime = float.Parse(param, System.Globalization.CultureInfo.InvariantCulture);
						// The whole param is the duration, and the second argument is fixed at
						// 2.0.
						battleRoom.simBattleViewer.ShakeCameraInMonitor(new Vector2(MagicPos.x, MagicPos.z), 2.0f, shakeTime);
						break;

					case NrMagicInfo.eParamType.WARP :
						if(GameDef.IsTargetLive(owner)) {
							string[] arrWarpValue = param.Split(';');
							// param is "text;speed". The owner and each of its generalSoldiers
							// warp to MagicPos, and soldiers are first stopped with CastTime set
							// to 2. Then the camera moves there for the owner's UID.
							float warpAnimationSpeed = float.Parse(arrWarpValue[1], System.Globalization.CultureInfo.InvariantCulture);							
							owner.Warp(MagicPos, arrWarpValue[0], warpAnimationSpeed, 0);
							if(owner.generalSoldiers != null) {
								foreach(BattleUnit soldier in owner.generalSoldiers) {
									soldier.CastTime = 2.0f;
									soldier.Stop();
									soldier.Warp(MagicPos, arrWarpValue[0], warpAnimationSpeed, 0);
								}
							}
							battleRoom.simBattleViewer.SetCameraPos(new Vector2(MagicPos.x, MagicPos.z), owner.UID);
						}
						break;
					case NrMagicInfo.eParamType.SCOUT :
						if(GameDef.IsTargetLive(owner)) {
							string[] arrWarpValue = param.Split(';');							
							// param is "unitKind;count;existTime". The scout is summoned at the
							// owner's position with move type 1, given a MOVE create parameter
							// toward MagicPos, and marked nonFollowFlag.
							int unitKind = int.Parse(arrWarpValue[0]);
							int unitCount = int.Parse(arrWarpValue[1]);
							float existTime = float.Parse(arrWarpValue[2], System.Globalization.CultureInfo.InvariantCulture);							
							// The target is passed as "x,z" text in a MOVE create parameter;
							// formatting uses the invariant culture.
							string strPos = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", MagicPos.x, MagicPos.z);
							string[] createParam = new string[]{"MOVE", strPos};

							BattleUnit scoutUnit = owner.SummonUnit(owner.Pos, unitKind, unitCount, existTime, 1);
							scoutUnit.createParam = createParam;
							scoutUnit.nonFollowFlag = true;
						}
						break;

						case NrMagicInfo.eParamType.MOVE_OWNER_STRAIGHT :
						if(GameDef.IsTargetLive(owner)) {
							owner.MoveStraight(MagicPos);
							// Both straight-move variants set callBackStopSkillCancel, while the
							// NONSTOP variant leaves it unchanged.
							owner.callBackStopSkillCancel = true;
						}
						break;

						case NrMagicInfo.eParamType.MOVE_OWNER_STRAIGHT_IGNORE :
							if(GameDef.IsTargetLive(owner)) {
								owner.MoveStraightIgnore(MagicPos);
								owner.callBackStopSkillCancel = true;
							}
							break;

						case NrMagicInfo.eParamType.MOVE_OWNER_STRAIGHT_IGNORE_NONSTOP:
							if(GameDef.IsTargetLive(owner)) {
								owner.MoveStraightIgnore(MagicPos);
							}
							break;
							
						case NrMagicInfo.eParamType.AMOUNT:
							BattlePlayer amountPlayer = null;
							// The owner player is found by uid, so the amount is added whether or
							// not an owning unit is live.
							amountPlayer = battleRoom.GetPlayer(ownerUID);
							
							if (amountPlayer != null)
								amountPlayer.AddAmount(int.Parse(param));

							break;
				}
			}
		}
	}
}

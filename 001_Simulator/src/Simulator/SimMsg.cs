/*
 * Defines the messages a Simulator consumes, plus rounding and time-comparison helpers. Every
 * message class implements ISimMessage, keeps its payload in public fields, and exposes a frame
 * property. DoAction hands the payload to one Simulator method; one class writes straight into the
 * simulator's battle room instead. ToString renders a tagged line such as "SM[frame]Name ...".
 * Messages share no state, and the Simulator passed to DoAction is the only object they touch.
 * Setup messages mostly stamp frame -1 in their payload constructors, while in-battle commands
 * receive their frame as a constructor argument.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL.COMMON;

namespace Simulator
{
#region UTIL

	/// <summary>
	/// Static helpers that round values to four decimal places and compare times with a 1e-06
	/// margin instead of exact equality.
	/// </summary>
	public static class SyncData
	{
		/// <summary>
		/// Rounds each component of the caller's vector in place to four decimal places, then
		/// returns a copy of the rounded struct. For example, (1.23456, 0, -2.00004) becomes
		/// (1.2346, 0, -2). Because of ref, the caller's variable changes even if the return value
		/// is ignored. Math.Round here uses round-half-to-even on exact midpoints.
		/// </summary>
		public static Vector3 Round3(ref Vector3 v3){
			v3.x = (float)Math.Round(v3.x,4);
			v3.y = (float)Math.Round(v3.y,4);
			v3.z = (float)Math.Round(v3.z,4);
			return v3;
		}

		/// <summary>
		/// Double overload with the same four-decimal rounding. The result is narrowed to float
		/// afterwards, so it carries only float precision; for example, 3.14159265 gives 3.1416f.
		/// </summary>
		public static float Round3(double val){
			return (float)Math.Round(val,4);
		}

		/// <summary>
		/// True only when time1 exceeds time2 by more than 1e-06, so near-equal times count as not
		/// later. For example, 1.0000005f against 1.0f gives false, while 1.00001f against 1.0f
		/// gives true.
		/// </summary>
		public static bool IsT1OverT2(float time1, float time2)
		{
			return (time1 - time2) > 1e-06;
		}

		/// <summary>
		/// Inclusive counterpart of IsT1OverT2 that also accepts a difference equal to the margin.
		/// Equal or reversed times still return false.
		/// </summary>
		public static bool IsT1MoreT2(float time1, float time2)
		{
			return (time1 - time2) >= 1e-06;
		}

		/// <summary>
		/// Double overload of IsT1OverT2. The subtraction runs in double precision, so differences
		/// too small for a float still count.
		/// </summary>
		public static bool IsT1OverT2(double time1, double time2)
		{
			return (time1 - time2) > 1e-06;
		}
	}

#endregion
#region Init Info

	/// <summary>
	/// Startup parameters for a battle, delivered as one message and passed whole to msgInitData.
	/// </summary>
	public class SimInitData : ISimMessage
	{
		public int keyFrameFreq;
		public float fixedUpdateTime;

		public short mapUnique;
		public short pvpMapKind;
		public int roomID;
		public int type;
		public int randomSeed;
		public bool isSoloPlay;
		public int totPlunderResource;
		public int bonusResource;
		public long chifUID;
		public bool isDefenseMode;

		public byte byPVP_BattleType;

		public float siege_playtime;

		public long defenseUid;

		public string mapUniqueName;

		public int possibleresourcetotal;
		public int ownrice;

		public bool writeHashLog;

		/// <summary>
		/// Leaves frame at 0 and every field at its default, unlike the payload constructor, which
		/// stamps -1.
		/// </summary>
		public SimInitData () {}
		/// <summary>
		/// Argument names differ from field names: mapUID fills mapUnique, pvpType fills type, seed
		/// fills randomSeed, totRice fills totPlunderResource and bonus fills bonusResource.
		/// Likewise, a_byPVP_BattleType, _playtime and _mapUniqueName fill byPVP_BattleType,
		/// siege_playtime and mapUniqueName. Note that seed comes after isSoloPlay in the argument
		/// list, which differs from field order.
		/// </summary>
		public SimInitData(int keyFrameFreq, float fixedUpdateTime,
		                   short mapUID, short pvpMapKind, int roomID, int pvpType, bool isSoloPlay, int seed, 
		                   int totRice, int bonus, long chifUID, bool isDefenseMode, byte a_byPVP_BattleType, float _playtime, long defenseUid, string _mapUniqueName,
		                   int possibleresourcetotal, int ownrice, bool writeHashLog)
		{
			frame = -1;
			this.keyFrameFreq = keyFrameFreq;
			this.fixedUpdateTime = fixedUpdateTime;
			this.mapUnique = mapUID;
			this.pvpMapKind = pvpMapKind;
			this.roomID = roomID;
			this.type = pvpType;
			this.randomSeed = seed;
			this.isSoloPlay = isSoloPlay;
			this.totPlunderResource = totRice;
			this.bonusResource = bonus;
			this.chifUID = chifUID;
			this.isDefenseMode = isDefenseMode;

			this.byPVP_BattleType = a_byPVP_BattleType;

			this.siege_playtime = _playtime;

			this.defenseUid = defenseUid;

			this.mapUniqueName = _mapUniqueName;
			this.possibleresourcetotal = possibleresourcetotal;
			this.ownrice = ownrice;

			this.writeHashLog = writeHashLog;
		}

		/// <summary>
		/// Frame the message belongs to, required by ISimMessage and declared the same way in every
		/// class here.
		/// </summary>
		public int frame { get; set; }
		/// <summary>
		/// Passes the whole object, so the simulator can read every field, including those ToString
		/// leaves out.
		/// </summary>
		public void DoAction (Simulator sim) {
			sim.msgInitData(this);
		}
		/// <summary>
		/// Logs only frame, key-frame frequency, fixed step, map, room and solo flag; the resource,
		/// defense and siege fields do not appear.
		/// </summary>
		public string ToString () {
			return string.Format("SM[{0}]SimInitData kff:{1} fut:{2} map:{3} rid:{4} sp:{5}",
			                     frame, keyFrameFreq, fixedUpdateTime, mapUnique, roomID, isSoloPlay);
		}
	}
	
	/// <summary>
	/// Carries no payload; its only effect is calling msgAfterSetting on the simulator.
	/// </summary>
	public class SimMsgAfterSetting : ISimMessage
	{
		/// <summary>
		/// The parameterless form stamps frame -1, while the other constructor takes an explicit
		/// frame.
		/// </summary>
		public SimMsgAfterSetting()
		{
			frame = -1;
		}

		public SimMsgAfterSetting(int frame){
			this.frame = frame;
		}

		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgAfterSetting();
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgAfterSetting", frame);
		}
	}

	/// <summary>
	/// Holds the two score thresholds applied by DoAction below.
	/// </summary>
	public class SimInitScore : ISimMessage
	{
		public int winScore;
		public int loseScore;
		
		public SimInitScore () {}
		public SimInitScore( int winScore, int loseScore)
		{
			frame = -1;
			this.winScore = winScore;
			this.loseScore = loseScore;
		}
		
		public int frame { get; set; }
		/// <summary>
		/// Writes the scores directly into the battle room instead of calling a simulator msg
		/// method, so sim.battleRoom must already exist when this runs.
		/// </summary>
		public void DoAction (Simulator sim) {
			sim.battleRoom.WinScore = winScore;
			sim.battleRoom.LoseScore = loseScore;
		}
		public string ToString () {
			return string.Format("SM[{0}]SimInitScore ws:{1} ls:{2}", frame, winScore, loseScore);
		}
	}
	
	
	/// <summary>
	/// Registers one player. playertype and teamtype are stored as plain ints and only become
	/// BattlePlayer.eType and BattleTeam.eTeamType inside DoAction.
	/// </summary>
	public class SimAddPlayer : ISimMessage
	{
		public long uid;
		public string name;
		public int palacelevel;
		public int teamid;
		public int nation;
		public string ainame;
		public long gold;
		public int playertype;
		public int teamtype;

		public int general_kind;

		public List<PVP_REINFORCEMENT_INFO> ReinforcementInfo;

		public float siege_general_cooltime;
		
		public SimAddPlayer () {}
		/// <summary>
		/// StartGold and _siege_general_cooltime are optional and default to 0. StartGold is stored
		/// in the gold field, which is what DoAction forwards.
		/// </summary>
		public SimAddPlayer( 
		                    long uid,
		                    string name,
		                    int palacelevel,
		                    int playertype,
		                    int teamtype,
		                    int teamid,
		                    int nation,
		                    string ainame,
		                    int general_kind,
		                    List<PVP_REINFORCEMENT_INFO> ReinforcementInfo,
		                    long StartGold = 0,
							float _siege_general_cooltime = 0)
		{
			frame = -1;
			this.uid = uid;
			this.name = name;
			this.playertype = playertype;
			this.teamtype = teamtype;
			this.palacelevel = palacelevel;
			this.teamid = teamid;
			gold = StartGold;
			this.nation = nation;
			this.ainame = ainame;
			this.general_kind = general_kind;
			// The list reference is stored as is, so later changes to the caller's list are
			// visible when DoAction runs.
			this.ReinforcementInfo = ReinforcementInfo;

			siege_general_cooltime = _siege_general_cooltime;
		}
		
		public int frame { get; set; }
		/// <summary>
		/// The enum casts are unchecked: an int outside the enums' defined members passes through
		/// as an undefined enum value rather than failing here.
		/// </summary>
		public void DoAction (Simulator sim) {
			sim.msgAddPlayer( uid, name, palacelevel, (BattlePlayer.eType)playertype , (BattleTeam.eTeamType)teamtype , teamid, nation, ainame, general_kind, ReinforcementInfo, gold, siege_general_cooltime);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimAddPlayer uid:{1} {2} pt:{3} tt:{4} pl:{5} tid:{6} gold:{7} {8}",
			                     frame, uid, name, playertype, teamtype, palacelevel, teamid, gold, ainame);
		}
	}
	
	/// <summary>
	/// Its payload constructor never assigns frame, so frame stays 0. The argument order (size,
	/// kind, level, createcnt) differs from the field order.
	/// </summary>
	public class SimAddRandomUnit : ISimMessage
	{
		public int kind;
		public int level;
		public int createcnt;
		public int size;
		
		public SimAddRandomUnit () {}
		public SimAddRandomUnit(int size, int kind, int level, int createcnt)
		{
			this.kind = kind;
			this.level = level;
			this.createcnt = createcnt;
			this.size = size;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgAddRandomUnit(size, kind, level, createcnt);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimAddRandomUnit k:{1} l:{2} c:{3} s:{4}",
			                     frame, kind, level, createcnt, size);
		}
	}

	public class SimAddRice : ISimMessage
	{
		public int kind;
		public int level;
		public int size;
		
		public SimAddRice () {}
		public SimAddRice(int size, int kind, int level)
		{
			// Stamps frame 0, where most setup constructors in this file use -1.
			frame = 0;
			this.kind = kind;
			this.level = level;
			this.size = size;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgAddRice(size, kind, level);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimAddRice k:{1} l:{2} s:{3}", frame, kind, level, size);
		}
	}

	/// <summary>
	/// Describes one building to place. DoAction hands this message itself to msgAddBuilding,
	/// together with the owner uid and the PvP start flag, so the simulator reads the cell, kind,
	/// level, status and frame fields directly.
	/// </summary>
	public class SimAddBuilding : ISimMessage
	{
		public long uid;
		
		public long i64Idx; // MIPS고유번호.
		public short i16Cell_X;
		public short i16Cell_Y;
		public int i32BuildKind;
		public int i32Level;
		public byte i8BuildStatus;
		public int i32CollectCnt;
		public int i32SubKind;
		public int i32HpLevel;
		public int i32CompleteFrame;
		public bool isPvPStartBuilding;
		
		public SimAddBuilding () {}
		/// <summary>
		/// Takes the message frame and i32CompleteFrame as separate values; both appear in
		/// ToString, as the SM[...] tag and as cf.
		/// </summary>
		public SimAddBuilding(int frame,int i32CompleteFrame, long uid,long i64Idx, short i16Cell_X, short i16Cell_Y, int i32BuildKind, int i32Level, byte i8BuildStatus, int i32CollectCnt, int i32SubKind, int i32HpLevel, bool isPvPStartBuilding)
		{
			this.frame = frame;
			this.uid = uid;

			this.i16Cell_X = i16Cell_X;
			this.i16Cell_Y = i16Cell_Y;
			this.i32BuildKind = i32BuildKind;
			this.i32Level = i32Level;
			this.i8BuildStatus = i8BuildStatus;
			this.i32CollectCnt = i32CollectCnt;
			this.i32SubKind = i32SubKind;
			this.i32HpLevel = i32HpLevel;
			this.i32CompleteFrame = i32CompleteFrame;
			this.i64Idx = i64Idx;
			this.isPvPStartBuilding = isPvPStartBuilding;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgAddBuilding(uid, this, isPvPStartBuilding );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimAddBuilding iid:{1} ({2}, {3}) bk:{4} lv:{5} cf:{6}",
			                     frame, i64Idx, i16Cell_X, i16Cell_Y, i32BuildKind, i32Level, i32CompleteFrame);
		}
	}

	/// <summary>
	/// One unit stock entry for an owner uid; the whole message goes to msgInitUnitInfo.
	/// </summary>
	public class SimUnitInfo : ISimMessage
	{
		public long uid;
		public int kind;
		public int level;
		public int count;
		
		public SimUnitInfo () {}
		public SimUnitInfo(long uid, int kind, int level, int count)
		{
			frame = -1;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.count = count;
		}
				
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgInitUnitInfo(this);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimUnitInfo uid:{1} k:{2} l:{3} c:{4}",
			                     frame, uid, kind, level, count);
		}
	}

	/// <summary>
	/// Bundles three defense lists into one message and forwards the same list references in a
	/// single call.
	/// </summary>
	public class SimDeployDefenseUnit : ISimMessage
	{
		public List<BEACON_UNIT_INFO>  bconUnitKindList;
		public List<CAMPUNIT_INFO>      campUnitList;
		public List<CAMPGENERAL_INFO>      cgenUnitList;


		public SimDeployDefenseUnit () {}
		public SimDeployDefenseUnit( List<BEACON_UNIT_INFO> bconUnitKindList, List<CAMPUNIT_INFO> campUnitList, List<CAMPGENERAL_INFO> cgenUnitList)
		{
			frame = -1;
			this.bconUnitKindList = bconUnitKindList;
			this.campUnitList = campUnitList;
			this.cgenUnitList = cgenUnitList;
		}
				
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgDeployDefenseUnit(bconUnitKindList, campUnitList, cgenUnitList);
		}
		/// <summary>
		/// Reads each list's Count, so all three lists must be non-null before logging. After the
		/// parameterless constructor they are null, and this throws NullReferenceException.
		/// </summary>
		public string ToString () {
			return string.Format("SM[{0}]SimDeployDefenseUnit bul:{1} cul:{2} gul:{3}",
			                     frame, bconUnitKindList.Count, campUnitList.Count, cgenUnitList.Count);
		}
	}

	public class SimDefenseItem : ISimMessage
	{
		public List<ITEM_INFO> defenseitemList;

		public SimDefenseItem () {}

		public SimDefenseItem( List<ITEM_INFO> defenseitemList)
		{
			frame = -1;
			this.defenseitemList = defenseitemList;
		}
				
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgDefenseItem(defenseitemList);
		}
		/// <summary>
		/// Needs defenseitemList to be non-null, as with the other list-carrying messages.
		/// </summary>
		public string ToString () {
			return string.Format("SM[{0}]SimDefenseItem cnt:{1}", frame, defenseitemList.Count);
		}
	}
	
	public class SimAddOffenceBeaconUnit : ISimMessage//공격덱의 봉화대 유닛 설정
	{
		public List<BEACON_UNIT_INFO> m_tBeaconUnitInfoList;
		
		public SimAddOffenceBeaconUnit() {}
		public SimAddOffenceBeaconUnit(List<BEACON_UNIT_INFO> tBeaconUnitInfoList) 
		{
			this.m_tBeaconUnitInfoList = tBeaconUnitInfoList;
			
			frame = -1;
		}
		
		public int frame { get; set; }
		public void DoAction(Simulator sim) 
		{
			sim.msgAddOffenceBeaconUnit(m_tBeaconUnitInfoList);
		}
		public string ToString() 
		{
			// Unlike the other messages, this log line has no SM[frame] tag, and it dereferences
			// the list, so the list must be non-null.
			return string.Format("SM SimAddOffenceBeaconUnitList Count : {0}",  m_tBeaconUnitInfoList.Count);
		}
	}

	public class SimOffenceItem : ISimMessage
	{
		/// <summary>
		/// OITEM is a struct, so items read from itemList are copies. Changing a field on a read
		/// copy does not alter the list element unless the copy is written back by index.
		/// </summary>
		public struct OITEM {
			public int kind;
			public int level;
			public int num;
			public bool supported;
			public OITEM(int kind, int level, int num, bool supported) {
				this.kind = kind;
				this.level = level;
				this.num = num;
				this.supported = supported;
			}
		}
		public long uid;
		public List<OITEM> itemList;
		public SimOffenceItem () {}
		public SimOffenceItem(long uid, List<OITEM> itemList) {
			frame = -1;
			this.uid = uid;
			this.itemList = itemList;
		}
			
		public int frame { get; set; }
		/// <summary>
		/// Forwards the owner uid with the whole item list in one call.
		/// </summary>
		public void DoAction (Simulator sim) {
			sim.msgOffenceItem(uid, itemList);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimOffenceItem uid:{1} cnt:{2}", frame, uid, itemList.Count);
		}
	}
	

#endregion

	public class SimMsgUseMagic : ISimMessage
	{
		public int unitId;
		public int magicNum;
		
		public float magicPosX;
		public float magicPosY;
		
		public int targetId;
		
		public SimMsgUseMagic () {}
		
		public SimMsgUseMagic (int frame, int unitId, int magicNum, float magicPosX, float magicPosY, int targetId)
		{
			this.frame = frame;
			this.unitId = unitId;
			this.magicNum = magicNum;
			this.magicPosX = magicPosX;
			this.magicPosY = magicPosY;
			this.targetId = targetId;
		}
		
		public int frame { get; set; }
		/// <summary>
		/// Forwards unit id, magic number, position and target id, in that order.
		/// </summary>
		public void DoAction (Simulator sim) {
			sim.msgUseMagic( unitId, magicNum, magicPosX, magicPosY, targetId );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgUseMagic uid:{1} m:{2} ({2}, {3} {4})",
			                     frame, unitId, magicNum, magicPosX, magicPosY, targetId);
		}
	}
	public class SimMsgUseSmartPing : ISimMessage
	{
		public long iUID;
		public int iType;
		public float fPosX;
		public float fPosY;
		
		public SimMsgUseSmartPing ()
		{
		}
		
		public SimMsgUseSmartPing (int frame, long iUID , int iType, float fPosX, float fPosY)
		{
			this.frame = frame;
			this.iUID = iUID;
			this.iType = iType;
			this.fPosX = fPosX;
			this.fPosY = fPosY;
		}
		
		public int frame {get;set;}
		/// <summary>
		/// Forwards the sender uid, ping type and map position.
		/// </summary>
		public void DoAction (Simulator sim)
		{
			sim.msgUseSmartPing(iUID, iType, fPosX , fPosY);
		}
		public string ToString ()
		{
			return string.Format("SM[{0}]SimMsgUseMagic uid:{1} m:{2} ({2}, {3})", frame, iType, fPosX, fPosY);
		}
	}
	// created for Defense Mode
	public class SimMsgCampAttackOrder : ISimMessage
	{
		/// <summary>
		/// Defense-mode order for one unit; only this id is forwarded.
		/// </summary>
		public int unitId;
		
		public SimMsgCampAttackOrder () {}
		public SimMsgCampAttackOrder (int frame, int unitId)
		{
			this.frame = frame;
			this.unitId = unitId;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim)
		{
			sim.msgCampAttackOrder( unitId );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgCampAttackOrder uid:{1}",
			                     frame, unitId);
		}
	}

	public class SimMsgGeneralUnitProbability : ISimMessage
	{
		public long UID;
		public int unitId;
		public int generalkind;
		public int UnitKind;
		public short Rate;
		
		public SimMsgGeneralUnitProbability () {}
		/// <summary>
		/// Parameter order puts UID before frame, unlike the other in-battle messages, whose
		/// constructors start with frame. The unitkind and rate arguments map to UnitKind and Rate.
		/// </summary>
		public SimMsgGeneralUnitProbability (long UID , int frame ,int generalkind,int unitkind,short rate)
		{
			this.UID = UID;
			this.frame = frame;
			this.generalkind = generalkind;
			this.UnitKind = unitkind;
			this.Rate = rate;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.MsgGeneralUnitProbability(UID, generalkind, UnitKind, Rate);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgGeneralUnitProbability uid:{1} cid:{2} k:{3} r:{4}",
			                     frame, unitId, generalkind, UnitKind, Rate);
		}
	}	
	
	public class SimMsgChangeBuildingTeam : ISimMessage
	{
		public long OwnerId;
		public long ChagneUserId;
		public int _Kind;
		public int X;
		public int Y;
		
		public SimMsgChangeBuildingTeam () {}
		public SimMsgChangeBuildingTeam (int frame, long OwnerId, long ChagneUserId, int kind, int X, int Y)
		{
			this.frame = frame;
			this.OwnerId = OwnerId;
			this.ChagneUserId = ChagneUserId;
			_Kind = kind;
			this.X = X;
			this.Y = Y;
		}
		
		public int frame { get; set; }
		/// <summary>
		/// Forwards owner id, the id held in ChagneUserId, kind and cell X/Y, in that order.
		/// </summary>
		public void DoAction (Simulator sim) {
			sim.MsgChangeBuildingTeam(OwnerId, ChagneUserId, _Kind, X, Y);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgChangeBuildingTeam oid:{1} cid:{2} k:{3} ({4}, {5})",
			                     frame, OwnerId, ChagneUserId, _Kind, X, Y);
		}
	}

	public class SimMsgChangeUnitTeam : ISimMessage
	{
		public long OwnerId;
		public long ChagneUserId;
		
		public SimMsgChangeUnitTeam () {}
		public SimMsgChangeUnitTeam (int frame, long OwnerId, long ChagneUserId)
		{
			this.frame = frame;
			this.OwnerId = OwnerId;
			this.ChagneUserId = ChagneUserId;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// Forwards the two ids only; no position or kind is involved.
			sim.MsgChangeUnitTeam(OwnerId, ChagneUserId);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgChangeUnitTeam oid:{1} cid:{2}",
			                     frame, OwnerId, ChagneUserId);
		}
	}	
	
	public class SimMsgUnitCall : ISimMessage
	{
		public int unitId;
		
		public SimMsgUnitCall () {}
		public SimMsgUnitCall (int frame, int unitId)
		{
			this.frame = frame;
			this.unitId = unitId;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim)
		{
			// Forwards a single unit id to msgUnitCall.
			sim.msgUnitCall( unitId );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgUnitCall uid:{1}",
			                     frame, unitId);
		}
	}
	
	public class SimMsgAddWaitUnit : ISimMessage
	{
		public byte type;
		public long buildingID;
		public int value;
		public int unitcount;
		public long hostID;

		public SimMsgAddWaitUnit () {}
		public SimMsgAddWaitUnit (int frame , byte type , long buildingID , int _value, int unitcount, long hostID)
		{
			this.frame = frame;
			this.type = type;
			this.buildingID = buildingID;
			this.value = _value;
			this.unitcount = unitcount;
			this.hostID = hostID;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// type selects the operation: 0 adds units through AddWaitUnit, and any other value
			// removes them through RemoveWaitUnit, which takes no hostID. For example, type 1 with
			// value 5 and unitcount 3 calls RemoveWaitUnit(buildingID, 5, 3).
			if( type == 0 ) {
				sim.AddWaitUnit(buildingID, value, unitcount, hostID);
			}
			else {
				sim.RemoveWaitUnit(buildingID, value, unitcount);
			}
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgAddWaitUnit t:{1} bid:{2} k:{3} c:{4}",
			                     frame, type, buildingID, value, unitcount);
		}
	}

	public class SimMsgBuildCancle : ISimMessage
	{
		public byte type;
		public long buildingID;
		public int techKind;
		
		public SimMsgBuildCancle () {}
		public SimMsgBuildCancle (int frame, byte type , long buildingID , int techKind)
		{
			this.frame = frame;
			this.type = type;
			this.buildingID = buildingID;
			this.techKind = techKind;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// type 0 calls BuildCancel and ignores techKind. Any other value calls TechCancel with
			// both buildingID and techKind.
			if( type == 0 ) {
				sim.BuildCancel(buildingID);
			}
			else {
				sim.TechCancel(buildingID,techKind);
			}
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgBuildCancle t:{1} bid:{2} k:{3}",
			                     frame, type, buildingID, techKind);
		}
	}
	
	public class SimMsgBuildRemove : ISimMessage
	{
		public byte type;
		public int iCompleteFrame;
		public long buildingID;

		public SimMsgBuildRemove () {}
		/// <summary>
		/// Argument order is frame, type, iCompleteFrame, buildingID.
		/// </summary>
		public SimMsgBuildRemove (int frame, byte type ,int iCompleteFrame, long buildingID)
		{
			this.frame = frame;
			this.type = type;
			this.buildingID = buildingID;
			this.iCompleteFrame = iCompleteFrame;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// Passes the message itself, so BuildRemove reads type, iCompleteFrame and buildingID
			// from it.
			sim.BuildRemove(this);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgBuildRemove t:{1} CompleteFrame {2} bid:{3}", frame, type ,iCompleteFrame, buildingID);
		}
	}
	
	public class SimMsgUpgradeUnit : ISimMessage
	{
		public long UID;
		public int techkind;
		public int BuildingID;

		public SimMsgUpgradeUnit () {}
		public SimMsgUpgradeUnit (int frame, int BuildingID, int techkind)
		{
			this.frame = frame;
			this.BuildingID = BuildingID;
			this.techkind = techkind;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
				// Forwards building id and tech kind only.
				sim.msgUpgradeUnit(BuildingID,techkind);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgUpgradeUnit uid:{1} k:{2} b:{3}", frame, UID ,techkind ,BuildingID);
		}
	}
	

	public class SimMsgAggro : ISimMessage
	{
		public long uid;
		public short target;
		public int aggroCnt;
		
		public SimMsgAggro () {}
		/// <summary>
		/// target is a short, so values narrowed from int must stay within -32768 to 32767.
		/// </summary>
		public SimMsgAggro (int frame, long uid, short target, int aggroCnt)
		{
			this.frame = frame;
			this.target = target;
			this.uid = uid;
			this.aggroCnt = aggroCnt;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgAggro(uid,target, aggroCnt);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgAggro uid:{1} t:{2} a:{3}",
			                     frame, uid, target, aggroCnt);
		}
	}

	public class SimMsgDrop : ISimMessage
	{
		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public bool isitem;
		public int iReserveType;
		
		public SimMsgDrop () {}
		/// <summary>
		/// Puts iReserveType before kind, matching msgDropUnit's parameter order rather than field
		/// declaration order. IsItem is stored in isitem.
		/// </summary>
		public SimMsgDrop (int frame, long uid, int iReserveType, int kind, int level, float x, float y, bool IsItem)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			isitem = IsItem;
			this.iReserveType = iReserveType;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgDropUnit(uid, iReserveType, kind, level, x, y, isitem);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgDrop uid:{1} T:{2} k:{3} l:{4} ({5}, {6}) a:{7}",
			                     frame, uid,iReserveType, kind, level, x, y, isitem);
		}
	}
	
	public class SimMsgBattleRefill : ISimMessage
	{
		public long uid;
		
		public SimMsgBattleRefill () {}
		public SimMsgBattleRefill (int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// Forwards the owner uid only.
			sim.msgBattleRefill(uid);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgBattleRefill uid:{1}",
			                     frame, uid);
		}
	}
	
	public class SimMsgBattleAngle : ISimMessage
	{
		public int unitID;
		
		public float angle;
		
		public SimMsgBattleAngle () {}
		
		public SimMsgBattleAngle (int frame, int unitID, float angle)
		{
			this.frame = frame;
			this.unitID = unitID;
			this.angle = angle;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim)
		{
			// Forwards the unit id with its float angle unchanged.
			sim.msgBattleAngle( unitID, angle);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgBattleAngle uid:{1} a:{2}",
			                     frame, unitID, angle);
		}
	}
	
	public class SimMsgUnitTargeting : ISimMessage
	{
		public int unitID;
		public int selUnitID;
		public float x;
		public float y;
		
		public SimMsgUnitTargeting () {}
		
		public SimMsgUnitTargeting (int frame, int unitID, int selUnitID, float x, float y)
		{
			this.frame = frame;
			this.unitID = unitID;
			this.selUnitID = selUnitID;
			this.x = x;
			this.y = y;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim)
		{
			// Forwards the acting unit, the selected unit and the point together in one call.
			sim.msgUnitTargeting( unitID, selUnitID, x, y );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgUnitTargeting uid:{1} s:{2} ({3}, {4})",
			                     frame, unitID, selUnitID, x, y);
		}
	}
	
	public class SimMsgEndSimulate : ISimMessage
	{
		public SimMsgEndSimulate () {}
		public SimMsgEndSimulate (int frame)
		{
			this.frame = frame;
			// For example, a message for frame 300 carries endFrame 301, and DoAction passes 301,
			// not 300, to msgEndSimulate. The parameterless constructor leaves both values at 0.
			endFrame = frame+1;
		}
		
		public int frame { get; set; }
		public int endFrame { get; set; }
		
		public void DoAction (Simulator sim) {
			sim.msgEndSimulate( endFrame );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgEndSimulate {1}", frame, endFrame);
		}
	}

#region Quest&Pve

	/// <summary>
	/// Quest counterpart of SimUnitInfo that takes an explicit frame; the whole message goes to
	/// msgInitQuestUnitInfo.
	/// </summary>
	public class SimQuestUnitInfo : ISimMessage
	{
		public long uid;
		public int kind;
		public int level;
		public int count;
		
		public SimQuestUnitInfo () {}
		public SimQuestUnitInfo(int frame, long uid, int kind, int level, int count)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.count = count;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgInitQuestUnitInfo(this);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimQuestUnitInfo", frame);
		}
	}

	public class SimMsgQuestDrop : ISimMessage
	{
		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public bool isitem;
		public bool isChangeDropLimit;
		public bool isDropUnit;
		
		public SimMsgQuestDrop () {}
		/// <summary>
		/// Same kind, level and position payload as SimMsgDrop, without a reserve type. It adds two
		/// flags, forwarded after isitem in the order isChangeDropLimit then isDropUnit.
		/// </summary>
		public SimMsgQuestDrop (int frame, long uid, int kind, int level, float x, float y, bool IsItem , bool isChangeDropLimit, bool isDropUnit)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			isitem = IsItem;
			this.isChangeDropLimit = isChangeDropLimit;
			
			this.isDropUnit = isDropUnit;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			sim.msgQuestDropUnit(uid, kind, level, x, y, isitem, isChangeDropLimit, isDropUnit);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgQuestDrop", frame);
		}
	}
	
	public class SimMsgResetReadyWaitTime : ISimMessage
	{
		public SimMsgResetReadyWaitTime () {}
		public SimMsgResetReadyWaitTime (int frame)
		{
			this.frame = frame;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// Passes its own frame as the argument, so the frame given to the constructor is also
			// the payload.
			sim.msgResetReadyWaitTime(frame);
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgResetReadyWaitTime", frame);
		}
	}
	
	public class SimMsgCreateSoldier : ISimMessage
	{
		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public bool isQuestDescriptionUnit;
		public bool isPvPCreate;
		
		public SimMsgCreateSoldier () {}
		
		public SimMsgCreateSoldier (int frame, long uid, int kind, int level, float x, float y, bool isQuestDescriptionUnit, bool isPvPCreate)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			this.isQuestDescriptionUnit = isQuestDescriptionUnit;
			
			this.isPvPCreate = isPvPCreate;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim)
		{
			// Forwards both flags in the order isQuestDescriptionUnit then isPvPCreate. With the
			// parameterless constructor both stay false.
			sim.msgCreateSoldier( uid, kind, level, x, y, isQuestDescriptionUnit, isPvPCreate );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgCreateSoldier uid:{1} k:{2} l:{3} ({4}, {5}) isq:{6} isp:{7}",
			                     frame, uid, kind, level, x, y, isQuestDescriptionUnit, isPvPCreate);
		}
	}
	
	public class SimMsgSetBuildingHP : ISimMessage
	{
		public long uid;
		public int kind;
		public int hp;
		
		public SimMsgSetBuildingHP () {}
		public SimMsgSetBuildingHP (int frame, long uid, int kind, int hp)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.hp = hp;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// Forwards building uid, kind and the new hp value.
			sim.msgSetBuildingHP( uid, kind, hp );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgSetBuildingHP uid:{1} k:{2} hp:{3}",
			                     frame, uid, kind, hp);
		}
	}
	
	public class SimMsgCreateQuestDescriptionSoldier : ISimMessage
	{
		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		public float angle;
		
		public SimMsgCreateQuestDescriptionSoldier () {}
		
		public SimMsgCreateQuestDescriptionSoldier (int frame, long uid, int kind, int level, float x, float y, float angle)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
			this.angle = angle;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim)
		{
			// Also carries a facing angle, forwarded as the last argument.
			sim.msgCreateQuestDescriptionSoldier( uid, kind, level, x, y, angle );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgCreateQuestDescriptionSoldier", frame);
		}
	}
	
	public class SimMsgShowMeTheMoney : ISimMessage
	{
		public long uid;
		public int Gold;
		
		public SimMsgShowMeTheMoney () {}
		public SimMsgShowMeTheMoney (int frame, long uid, int gold)
		{
			this.frame = frame;
			this.uid = uid;
			Gold = gold;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim) {
			// Forwards the owner uid and the gold amount, which is held as an int.
			sim.msgShowMeTheMoney( uid, Gold );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgShowMeTheMoney uid:{1} {2}",
			                     frame, uid, Gold);
		}
	}

	
	//방어전에서 의병 생성 메세지
	public class SimMsgCreateSoldierWithDeploy : ISimMessage
	{
		/// <summary>
		/// Same uid, kind, level and position as SimMsgCreateSoldier but without its two flags, and
		/// routed to msgCreateSoldierWithDeploy.
		/// </summary>
		public long uid;
		public int kind;
		public int level;
		public float x;
		public float y;
		
		public SimMsgCreateSoldierWithDeploy () {}
		
		public SimMsgCreateSoldierWithDeploy (int frame, long uid, int kind, int level, float x, float y)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
		}
		
		public int frame { get; set; }
		public void DoAction (Simulator sim)
		{
			sim.msgCreateSoldierWithDeploy( uid, kind, level, x, y );
		}
		public string ToString () {
			return string.Format("SM[{0}]SimMsgCreateSoldierWithDeploy uid:{1} k:{2} l:{3} ({4}, {5})",
			                     frame, uid, kind, level, x, y);
		}
	}
	
#endregion
}

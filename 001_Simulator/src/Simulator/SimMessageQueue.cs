/*
 * Defines the commands a Simulator consumes as ISimMessage objects, plus HuntResultData and
 * ReplayData, which hold lists of them. Each message class pairs a frame number with plain public
 * payload fields, and its DoAction hands that payload to one Simulator method, to sim.useMap or to
 * the battle viewer, so apart from a few small mappings the classes carry no game logic. Every
 * message class has a parameterless constructor that leaves all fields at their defaults, and a
 * second constructor that fills the payload and, except in SimPerformanceDbg, the frame. ToString
 * gives a one-line log form, which for many types holds only the frame or a fixed label.
 * ReplayData bundles a message list with play results and runtime flags that XmlIgnore keeps out
 * of XML output.
 */
using System.Collections.Generic;

namespace Simulator
{
	/// <summary>
	/// Carries a single player uid; DoAction forwards it unchanged to msgDropLimitCharge. With the
	/// parameterless constructor, frame and uid both stay 0 until a caller sets them.
	/// </summary>
	public class SimMsgDropLimitCharge : ISimMessage
	{
		public long uid;

		public SimMsgDropLimitCharge(){}
		
		public SimMsgDropLimitCharge(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}

		/// <summary>
		/// Plain auto-property with a public setter, so the frame can still be set after
		/// construction, for example on an instance built with the parameterless constructor. The
		/// same property repeats in every message class below.
		/// </summary>
		public int frame {
			get; set;
		}
		
		/// <summary>
		/// Routes the stored payload to the simulator. sim is not checked, so a null argument
		/// throws NullReferenceException as soon as the member call is made.
		/// </summary>
		public void DoAction(Simulator sim)
		{
			sim.msgDropLimitCharge(uid);
		}
		
		/// <summary>
		/// Declared without override, so this text is returned only when the call is made through
		/// this class's own type; a call through an object reference reaches object.ToString
		/// instead. The same applies to each ToString below.
		/// </summary>
		public string ToString()
		{
			// Example: frame 120 and uid 5 give "SM[120]SimMsgDropLimitCharge uid:5".
			return string.Format("SM[{0}]SimMsgDropLimitCharge uid:{1}", frame, uid);
		}
	}
	
	/// <summary>
	/// Carries a uid, a list of unit type ids, a point with a radius, a unit name and a flag, all
	/// forwarded in one call to msgUnitKill.
	/// </summary>
	public class SimMsgUnitKill : ISimMessage
	{
		public long uid;
		public float x, y, range;
		public string unitName;
		public bool isDieShow;
		/// <summary>
		/// The constructor keeps the reference it is given rather than a copy, so later changes the
		/// caller makes to that list are what msgUnitKill sees when DoAction runs.
		/// </summary>
		public List<int> unittypes;
		
		public SimMsgUnitKill(){}
		
		/// <summary>
		/// The argument order (uid, unittypes, x, y, range, unitName, flag) is the same order
		/// DoAction passes to msgUnitKill.
		/// </summary>
		public SimMsgUnitKill(int frame, long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isdieshow)
		{
			this.frame = frame;
			this.uid = uid;
			this.unittypes = unittypes;
			this.x = x;
			this.y = y;
			this.range = range;
			this.unitName = unitName;
			this.isDieShow = isdieshow;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgUnitKill(uid, unittypes, x, y, range, unitName, isDieShow);
		}
		
		public string ToString()
		{
			// Example: frame 30, uid 7, point (1.5, 2), range 3, name "A" and true give
			// "SM[30]SimMsgUnitKill uid:7 (1.5, 2) r:3 A True"; floats follow the current
			// culture's number format and bools print as True or False.
			return string.Format("SM[{0}]SimMsgUnitKill uid:{1} ({2}, {3}) r:{4} {5} {6}",
				frame, uid, x, y, range, unitName, isDieShow);
		}
	}
	
	/// <summary>
	/// Same shape and argument order as SimMsgUnitKill, but the last flag is isSuperUnit and the
	/// call goes to msgSuperUnit; unittypes is likewise kept by reference.
	/// </summary>
	public class SimMsgSuperUnit : ISimMessage
	{
		public long uid;
		public float x, y, range;
		public string unitName;
		public bool isSuperUnit;
		public List<int> unittypes;
		
		public SimMsgSuperUnit(){}
		
		public SimMsgSuperUnit(int frame, long uid, List<int> unittypes, float x, float y, float range, string unitName, bool isSuperUnit)
		{
			this.frame = frame;
			this.uid = uid;
			this.unittypes = unittypes;
			this.x = x;
			this.y = y;
			this.range = range;
			this.unitName = unitName;
			this.isSuperUnit = isSuperUnit;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgSuperUnit(uid, unittypes, x, y, range, unitName, isSuperUnit);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgSuperUnit uid:{1} ({2}, {3}) r:{4} {5} {6}",
				frame, uid, x, y, range, unitName, isSuperUnit);
		}
	}

	/// <summary>
	/// Forwards a description unit id and a flag to msgDescriptionEnd. ToString reports only the
	/// frame, so a log line does not show which id was sent or whether allUnitEnd was set.
	/// </summary>
	public class SimMsgDescriptionEnd : ISimMessage
	{
		public int descriptionUnitID;
		public bool allUnitEnd;

		public SimMsgDescriptionEnd(){}

		public SimMsgDescriptionEnd(int frame, int descriptionUnitID, bool allUnitEnd)
		{
			this.frame = frame;
			this.descriptionUnitID = descriptionUnitID;
			this.allUnitEnd = allUnitEnd;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgDescriptionEnd(descriptionUnitID, allUnitEnd);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgDescriptionEnd", frame);
		}
	}

	/// <summary>
	/// Forwards a description unit id, a raw integer animation state and an all-units flag to
	/// msgUnitAnimation; no mapping or range check of AniState happens here.
	/// </summary>
	public class SimMsgUnitAnimation : ISimMessage
	{
		public int DescriptionUnitID;
		public int AniState;
		public bool AllUnitEnd;
		
		public SimMsgUnitAnimation(){}
		
		public SimMsgUnitAnimation(int frame, int DescriptionUnitID, int AniState, bool AllUnitEnd)
		{
			this.frame = frame;
			this.DescriptionUnitID = DescriptionUnitID;
			this.AniState = AniState;
			this.AllUnitEnd = AllUnitEnd;
		}
		
		public int frame {
			get; set;
		}
			
		public void DoAction(Simulator sim)
		{
			sim.msgUnitAnimation(DescriptionUnitID, AniState, AllUnitEnd);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgUnitAnimation", frame);
		}
	}

	/// <summary>
	/// Forwards a description unit id, an angle and an all-units flag to msgUnitLookAt. The angle
	/// is passed as given; its units are decided by the receiving method.
	/// </summary>
	public class SimMsgUnitLookAt : ISimMessage
	{
		public int DescriptionUnitID;
		public float angle;
		public bool AllUnitLookAt;
		
		public SimMsgUnitLookAt(){}
		
		public SimMsgUnitLookAt(int frame, int DescriptionUnitID, float angle, bool AllUnitLookAt)
		{
			this.frame = frame;
			this.DescriptionUnitID = DescriptionUnitID;
			this.angle = angle;
			this.AllUnitLookAt = AllUnitLookAt;
		}
		
		public int frame {
			get; set;
		}
			
		public void DoAction(Simulator sim)
		{
			sim.msgUnitLookAt(DescriptionUnitID, angle, AllUnitLookAt);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgUnitLookAt", frame);
		}
	}
	
	/// <summary>
	/// Forwards uid, isSupported, kind, level and a point to msgUseItem in that order.
	/// </summary>
	public class SimMsgUseItem : ISimMessage
	{
		public long uid;
		public bool isSupported;
		public int kind, level;
		public float x, y;
		
		public SimMsgUseItem(){}
		
		public SimMsgUseItem(int frame, long uid, bool isSupported, int kind, int level, float x, float y)
		{
			this.frame = frame;
			this.uid = uid;
			this.isSupported = isSupported;
			this.kind = kind;
			this.level = level;
			this.x = x;
			this.y = y;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgUseItem(uid, isSupported, kind, level, x, y);
		}
		
		public string ToString()
		{
			// Example: frame 10, uid 3, isSupported false, kind 2, level 1 and point (4, 5) give
			// "SM[10]SimMsgUseItem uid:3 iss:False k:2 l:1 (4, 5)".
			return string.Format("SM[{0}]SimMsgUseItem uid:{1} iss:{2} k:{3} l:{4} ({5}, {6})",
				frame, uid, isSupported, kind, level, x, y);
		}
	}
	
	/// <summary>
	/// Its constructor takes the point before itemKind and level, the reverse of SimMsgUseItem,
	/// where kind and level come before x and y; a caller switching between the two must reorder
	/// the arguments.
	/// </summary>
	public class SimMsgUseItemWithoutRealItem : ISimMessage
	{
		public long uid;
		public int itemKind;
		public int level;
		public float x, y;
		
		public SimMsgUseItemWithoutRealItem(){}
		
		public SimMsgUseItemWithoutRealItem(int frame, long uid, float x, float y, int itemKind, int level)
		{
			this.frame = frame;
			this.uid = uid;
			this.x = x;
			this.y = y;
			this.itemKind = itemKind;
			this.level = level;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgUseItemWithoutRealItem(uid, x, y, itemKind, level);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgUseItemWithoutRealItem uid:{1} ({2}, {3}) k:{4} l:{5}",
				frame, uid, x, y, itemKind, level);
		}
	}
	/// <summary>
	/// Target point and distances are whole numbers while speed is a float; all seven values go to
	/// msgUnitMoveTo in constructor order.
	/// </summary>
	public class SimMsgUnitMoveTo : ISimMessage
	{
		public int UnitID;
		public int Point_x;
		public int Point_y;
		public float speed;
		public bool AllUnitMove;
		public int DistanceX;
		public int DistanceY;
		
		public SimMsgUnitMoveTo(){}
		
		public SimMsgUnitMoveTo(int frame, int UnitID, int Point_x, int Point_y, float speed, bool AllUnitMove, int DistanceX, int DistanceY)
		{
			this.frame = frame;
			this.UnitID = UnitID;
			this.Point_x = Point_x;
			this.Point_y = Point_y;
			this.speed = speed;
			this.AllUnitMove = AllUnitMove;
			this.DistanceX = DistanceX;
			this.DistanceY = DistanceY;
		}

		public int frame {
			get; set;
		}
			
		public void DoAction(Simulator sim)
		{
			sim.msgUnitMoveTo(UnitID, Point_x, Point_y, speed, AllUnitMove, DistanceX, DistanceY);
		}

		public string ToString()
		{
			// Example: frame 5, unit 2, point (10, 20), speed 1.5, AllUnitMove false and distances
			// (3, 4) give "SM[5]SimMsgUnitMoveTo uid:2 (10, 20) s:1.5, a:False (3, 4)".
			return string.Format("SM[{0}]SimMsgUnitMoveTo uid:{1} ({2}, {3}) s:{4}, a:{5} ({6}, {7})", 
				frame, UnitID, Point_x, Point_y, speed, AllUnitMove, DistanceX, DistanceY );
		}
	}
	
	/// <summary>
	/// Forwards a unit id and an all-units flag to msgUnitStop.
	/// </summary>
	public class SimMsgUnitStop : ISimMessage
	{
		public int UnitID;
		public bool AllUnitMove;
		
		public SimMsgUnitStop(){}
		
		public SimMsgUnitStop(int frame, int UnitID, bool AllUnitMove)
		{
			this.frame = frame;
			this.UnitID = UnitID;
			this.AllUnitMove = AllUnitMove;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgUnitStop(UnitID, AllUnitMove);
		}
	
		public string ToString()
		{
			return string.Format( "SM[{0}]SimMsgUnitMoveTo uid:{1} a:{2}", frame, UnitID, AllUnitMove );
		}
	}
	
	/// <summary>
	/// Forwards a test time to msgDbgPerformance.
	/// </summary>
	public class SimPerformanceDbg : ISimMessage
	{
		public int testTime;
		
		public SimPerformanceDbg(){}
		
		/// <summary>
		/// Unlike the other messages, this constructor takes no frame and always stores -1, so
		/// anything that orders or selects messages by frame sees -1 for it.
		/// </summary>
		public SimPerformanceDbg(int testTime)
		{
			this.frame = -1;
			this.testTime = testTime;
		}

		public int frame {
			get; set;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgDbgPerformance(testTime);
		}

		public string ToString()
		{
			return string.Format("SM[{0}]SimPerformanceDbg", frame);
		}
	}
	
	/// <summary>
	/// Forwards a uid and a flag to msgCPUMode. ToString prints the frame and the flag but not the
	/// uid.
	/// </summary>
	public class SimCPUMode : ISimMessage
	{
		public long uid;
		public bool iscpumode;

		public SimCPUMode(){}
		
		public SimCPUMode(int frame, long uid, bool iscpumode)
		{
			this.frame = frame;
			this.uid = uid;
			this.iscpumode = iscpumode;
		}

		public int frame {
			get; set;
		}

		public void DoAction(Simulator sim)
		{
			sim.msgCPUMode(uid, iscpumode);
		}

		public string ToString()
		{
			return string.Format("SM[{0}]SimCPUMode {1}", frame, iscpumode);
		}
	}

	/// <summary>
	/// Forwards a command index to msgGMCommand; no range check happens here, so any int reaches
	/// the simulator.
	/// </summary>
	public class SimMsgGMCommand : ISimMessage
	{
		public int commandidx;
		
		public SimMsgGMCommand(){}

		public SimMsgGMCommand(int frame, int commandidx)
		{
			this.frame = frame;
			this.commandidx = commandidx;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgGMCommand(commandidx);
		}

		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgGMCommand {1}", frame, commandidx);
		}
	}

	/// <summary>
	/// Carries only a uid and forwards it to msgPlunderDisconnect.
	/// </summary>
	public class SimMsgPlunderDisconnect : ISimMessage
	{
		public long uid;
		
		public SimMsgPlunderDisconnect(){}

		public SimMsgPlunderDisconnect(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgPlunderDisconnect(uid);
		}

		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgPlunderDisconnect {1}", frame, uid);
		}
	}
	
	/// <summary>
	/// Carries only a uid and forwards it to msgPlunderDropout.
	/// </summary>
	public class SimMsgPlunderDropOut : ISimMessage
	{
		public long uid;
		
		public SimMsgPlunderDropOut(){}

		public SimMsgPlunderDropOut(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgPlunderDropout(uid);
		}

		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgPlunderDropOut {1}", frame, uid);
		}
	}
	
	/// <summary>
	/// Carries only a uid and forwards it to msgHashkeyFailed.
	/// </summary>
	public class SimMsgHashkeyFailed : ISimMessage
	{
		public long uid;
		
		public SimMsgHashkeyFailed(){}

		public SimMsgHashkeyFailed(int frame, long uid)
		{
			this.frame = frame;
			this.uid = uid;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgHashkeyFailed(uid);
		}

		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgHashkeyFailed {1}", frame, uid);
		}
	}
	
	/// <summary>
	/// Unlike most messages, DoAction bypasses the Simulator's msg methods and writes straight to
	/// the battle viewer, after mapping the raw type code to an enum value.
	/// </summary>
	public class SimMsgSystemMessage : ISimMessage
	{
		public long uid;
		public int type;
		public int delay;
		public string msg;
		
		public SimMsgSystemMessage(){}

		public SimMsgSystemMessage(int frame, long uid, int type, int delay, string msg)
		{
			this.frame = frame;
			this.uid = uid;
			this.type = type;
			this.delay = delay;
			this.msg = msg;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
            // Codes 1, 2 and 3 map to NOTICE, WHITE and BLUESKY; every other value, including 0, 4
            // and negatives, stays DEFAULT. For example, type 2 shows as WHITE and type 7 as
            // DEFAULT.
            GameDef.eSYSTEM_MESSAGE_TYPE msgType = GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT;
            if (type == 1) msgType = GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE;
            else if (type == 2) msgType = GameDef.eSYSTEM_MESSAGE_TYPE.WHITE;
            else if (type == 3) msgType = GameDef.eSYSTEM_MESSAGE_TYPE.BLUESKY;
			
			// Needs sim.battleRoom and its simBattleViewer to be non-null when the message runs,
			// otherwise this line throws NullReferenceException. msg, delay and uid are passed on
			// unchanged.
			sim.battleRoom.simBattleViewer.SetSystemMessage(msg, msgType, delay, uid);
		}

		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgSystemMessage {1} {2}", frame, uid, msg);
		}
	}
	
	/// <summary>
	/// Forwards a seed to msgSetRandomSeed unchanged.
	/// </summary>
	public class SimSetRandomSeed : ISimMessage
	{
		public int seed;
		
		public SimSetRandomSeed(){}
		
		public SimSetRandomSeed(int frame, int seed)
		{
			this.frame = frame;
			this.seed = seed;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgSetRandomSeed(seed);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimSetRandomSeed seed:{0}", seed);
		}
	}
	
	/// <summary>
	/// Forwards a target uid with a raw type code and value to msgSiegeGMCommand; no check on type
	/// or value happens here.
	/// </summary>
	public class SimMsgSiegeGMCommand : ISimMessage
	{
		public long targetUID;
		public int type, value;
		
		public SimMsgSiegeGMCommand(){}
		
		public SimMsgSiegeGMCommand(int frame, long targetUID, int type, int value)
		{
			this.frame = frame;
			this.targetUID = targetUID;
			this.type = type;
			this.value = value;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgSiegeGMCommand(targetUID, type, value);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgSiegeGMCommand {1} {2} {3}", frame, targetUID, type, value);
		}
	}
	
	/// <summary>
	/// Forwards eight values to msgCheatCommand. The field declarations list costType before
	/// cheatSetOptionIdx, but the constructor, DoAction and ToString all use the order
	/// cheatSetOptionIdx, costType, costValue, useCount, so follow the constructor when adding a
	/// value.
	/// </summary>
	public class SimMsgCheatCommand : ISimMessage
	{
		public long targetUID;
		public int notify;
		public int cheatKind;
		public string cheatValue;
		public int costType;
		public int costValue;
		public int cheatSetOptionIdx;
		public int useCount;
		
		public SimMsgCheatCommand(){}
		
		public SimMsgCheatCommand(int frame, long targetUID, int notify, int cheatKind, string cheatValue,
			int cheatSetOptionIdx, int costType, int costValue, int useCount)
		{
			this.frame = frame;
			this.targetUID = targetUID;
			this.notify = notify;
			this.cheatKind = cheatKind;
			this.cheatValue = cheatValue;
			this.costType = costType;
			this.costValue = costValue;
			this.cheatSetOptionIdx = cheatSetOptionIdx;
			this.useCount = useCount;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgCheatCommand(targetUID, notify, cheatKind, cheatValue,
				cheatSetOptionIdx, costType, costValue, useCount);
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]SimMsgCheatCommand {1} {2} {3} {4} {5} {6} {7} {8}",
				frame, targetUID, notify, cheatKind, cheatValue, cheatSetOptionIdx, costType, costValue, useCount);
		}
	}
	
	/// <summary>
	/// Has no payload; DoAction calls msgSiegeGuildStartBattle with no arguments, so the frame is
	/// the only data it carries.
	/// </summary>
	public class SimMsgSiegeGuildStartBattle : ISimMessage
	{
		public SimMsgSiegeGuildStartBattle(){}
		
		public SimMsgSiegeGuildStartBattle(int frame)
		{
			this.frame = frame;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.msgSiegeGuildStartBattle();
		}
		
		public string ToString()
		{
			return string.Format("SM[{0}]msgSiegeGuildStartBattle", frame);
		}
	}

	/// <summary>
	/// Stores a frame that neither DoAction nor ToString reads.
	/// </summary>
	public class UseMap_Setting : ISimMessage
	{
		public UseMap_Setting(){}

		public UseMap_Setting(int frame)
		{
			this.frame = frame;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			// LoadUnit runs before LoadEffect; keep this order when changing the setup.
			sim.useMap.LoadUnit();
			sim.useMap.LoadEffect();
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_Setting]");
		}
	}

	/// <summary>
	/// Either a location index or a raw point places the new unit; the sign of locationIndex
	/// decides which one is used.
	/// </summary>
	public class UseMap_CreateUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public int subkind;
		public int level;
		public int locationIndex;
		public float x;
		public float y;
		public string[] param;
		
		public UseMap_CreateUnit(){}
		
		public UseMap_CreateUnit(int frame, long uid, int kind, int subkind, int level, int locationIndex, float x, float y, string[] param)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.subkind = subkind;
			this.level = level;
			this.locationIndex = locationIndex;
			this.x = x;
			this.y = y;
			this.param = param;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			// A negative index selects the overload taking x and y; zero or more selects the
			// location overload, and x and y are ignored. Example: locationIndex -1 with point (3,
			// 4) creates at (3, 4), while locationIndex 0 creates at location 0 whatever x and y
			// hold.
			if(locationIndex < 0)
				sim.useMap.UseMap_CreateUnit(uid, kind, subkind, level, x, y, param);
			else
				sim.useMap.UseMap_CreateUnit(uid, kind, subkind, level, locationIndex, param);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_CreateUnit]");
		}
	}

	/// <summary>
	/// Forwards uid, kind, a raw move type and source and destination location indexes to
	/// useMap.UseMap_MoveUnit.
	/// </summary>
	public class UseMap_MoveUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public int moveType;
		public int locationSrcIndex;
		public int locationDstIndex;
		
		public UseMap_MoveUnit(){}
		
		public UseMap_MoveUnit(int frame, long uid, int kind, int moveType, int locationSrcIndex, int locationDstIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.moveType = moveType;
			this.locationSrcIndex = locationSrcIndex;
			this.locationDstIndex = locationDstIndex;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MoveUnit(uid, kind, moveType, locationSrcIndex, locationDstIndex);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_MoveUnit]");
		}
	}

	/// <summary>
	/// Forwards uid, kind, a raw animation value and a location index to
	/// useMap.UseMap_UnitAnimation.
	/// </summary>
	public class UseMap_UnitAnimation : ISimMessage
	{
		public long uid;
		public int kind;
		public int animation;
		public int locationIndex;

		public UseMap_UnitAnimation(){}
		
		public UseMap_UnitAnimation(int frame, long uid, int kind, int animation, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.animation = animation;
			this.locationIndex = locationIndex;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_UnitAnimation(uid, kind, animation, locationIndex);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_UnitAnimation]");
		}
	}

	/// <summary>
	/// Forwards uid, kind and source and destination location indexes to useMap.UseMap_UnitLookAt.
	/// </summary>
	public class UseMap_UnitLookAt : ISimMessage
	{
		public long uid;
		public int kind;
		public int locationSrcIndex;
		public int locationDstIndex;
		
		public UseMap_UnitLookAt(){}
		
		public UseMap_UnitLookAt(int frame, long uid, int kind, int locationSrcIndex, int locationDstIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.locationSrcIndex = locationSrcIndex;
			this.locationDstIndex = locationDstIndex;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_UnitLookAt(uid, kind, locationSrcIndex, locationDstIndex);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_UnitLookAt]");
		}
	}

	/// <summary>
	/// Unlike UseMap_CreateUnit, both the location index and the point are always forwarded; any
	/// choice between them is left to useMap.UseMap_MoveCamera.
	/// </summary>
	public class UseMap_MoveCamera : ISimMessage
	{
		public long uid;
		public int locationIndex;
		public float x;
		public float y;
		
		public UseMap_MoveCamera(){}
		
		public UseMap_MoveCamera(int frame, long uid, int locationIndex, float x, float y)
		{
			this.frame = frame;
			this.uid = uid;
			this.locationIndex = locationIndex;
			this.x = x;
			this.y = y;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MoveCamera(uid, locationIndex, x, y);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_MoveCamera]");
		}
	}

	/// <summary>
	/// Forwards uid and a height value to useMap.UseMap_HeightCamera.
	/// </summary>
	public class UseMap_HeightCamera : ISimMessage
	{
		public long uid;
		public float height;
		
		public UseMap_HeightCamera(){}
		
		public UseMap_HeightCamera(int frame, long uid, float height)
		{
			this.frame = frame;
			this.uid = uid;
			this.height = height;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_HeightCamera(uid, height);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_MoveCamera]");
		}
	}

	/// <summary>
	/// Forwards an effect name, a time and a location index; there is no uid or kind, unlike
	/// UseMap_MakeEffectForUnit.
	/// </summary>
	public class UseMap_MakeEffect : ISimMessage
	{
		public string effect;
		public float time;
		public int locationIndex;
		
		public UseMap_MakeEffect(){}
		
		public UseMap_MakeEffect(int frame, string effect, float time, int locationIndex)
		{
			this.frame = frame;
			this.effect = effect;
			this.time = time;
			this.locationIndex = locationIndex;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MakeEffect(effect, time, locationIndex);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_MakeEffect]");
		}
	}
	
	/// <summary>
	/// Adds uid and kind to the effect name, time and location index forwarded to
	/// useMap.UseMap_MakeEffectForUnit.
	/// </summary>
	public class UseMap_MakeEffectForUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public string effect;
		public float time;
		public int locationIndex;
		
		public UseMap_MakeEffectForUnit(){}
		
		public UseMap_MakeEffectForUnit(int frame, long uid, int kind, string effect, float time, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.effect = effect;
			this.time = time;
			this.locationIndex = locationIndex;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MakeEffectForUnit(uid, kind, effect, time, locationIndex);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_MakeEffectForUnit]");
		}
	}

	/// <summary>
	/// Forwards uid, a time, an integer sight value and a location index to
	/// useMap.UseMap_MakeSight.
	/// </summary>
	public class UseMap_MakeSight : ISimMessage
	{
		public long uid;
		public float time;
		public int sight;
		public int locationIndex;
		
		public UseMap_MakeSight(){}
		
		public UseMap_MakeSight(int frame, long uid, float time, int sight, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.time = time;
			this.sight = sight;
			this.locationIndex = locationIndex;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_MakeSight(uid, time, sight, locationIndex);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_MakeSight]");
		}
	}

	/// <summary>
	/// Forwards uid, kind, a count, the isRemove flag and a location index to
	/// useMap.UseMap_KillUnit; count and flag are passed as given.
	/// </summary>
	public class UseMap_KillUnit : ISimMessage
	{
		public long uid;
		public int kind;
		public int num;
		public bool isRemove;
		public int locationIndex;
		
		public UseMap_KillUnit(){}
		
		public UseMap_KillUnit(int frame, long uid, int kind, int num, bool isRemove, int locationIndex)
		{
			this.frame = frame;
			this.uid = uid;
			this.kind = kind;
			this.num = num;
			this.isRemove = isRemove;
			this.locationIndex = locationIndex;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_KillUnit(uid, kind, num, isRemove, locationIndex);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_KillUnit]");
		}
	
	}

	/// <summary>
	/// Has no payload; DoAction calls useMap.UseMap_Clear and the stored frame is not read.
	/// </summary>
	public class UseMap_Clear : ISimMessage
	{
		public UseMap_Clear(){}
		
		public UseMap_Clear(int frame)
		{
			this.frame = frame;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_Clear();
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_Clear]");
		}
	}

	/// <summary>
	/// Like UseMap_MoveCamera, forwards both the location index and an explicit rectangle (x, y,
	/// width, height) without choosing between them.
	/// </summary>
	public class UseMap_CameraArea : ISimMessage
	{
		public long uid;
		public int locationIndex;
		public float x;
		public float y;
		public float width;
		public float height;
		
		public UseMap_CameraArea(){}
		
		public UseMap_CameraArea(int frame, long uid, int locationIndex, float x, float y, float width, float height)
		{
			this.frame = frame;
			this.uid = uid;
			this.locationIndex = locationIndex;
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_CameraArea(uid, locationIndex, x, y, width, height);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_CameraArea]");
		}
	}

	/// <summary>
	/// Forwards a source uid, a target uid, kind and a destination location index to
	/// useMap.UseMap_Aggro.
	/// </summary>
	public class UseMap_Aggro : ISimMessage
	{
		public long uid;
		public long targetUid;
		public int kind;
		public int locationDst;
		
		public UseMap_Aggro(){}
		
		public UseMap_Aggro(int frame, long uid, long targetUid, int kind, int locationDst)
		{
			this.frame = frame;
			this.uid = uid;
			this.targetUid = targetUid;
			this.kind = kind;
			this.locationDst = locationDst;
		}

		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.UseMap_Aggro(uid, targetUid, kind, locationDst);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_Aggro]");
		}
	}

	/// <summary>
	/// Sets one player value by index through useMap.SetPlayerValue; UseMap_PlayerValuesSetting
	/// sends a whole array instead.
	/// </summary>
	public class UseMap_PlayerValueSetting : ISimMessage
	{
		public long uid;
		public int valueIdx, value;
		
		public UseMap_PlayerValueSetting(){}
		
		public UseMap_PlayerValueSetting(int frame, long uid, int valueIdx, int value)
		{
			this.frame = frame;
			this.uid = uid;
			this.valueIdx = valueIdx;
			this.value = value;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.SetPlayerValue(uid, valueIdx, value);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_PlayerValueSetting]");
		}
	}

	public class UseMap_PlayerValuesSetting : ISimMessage
	{
		public long uid;
		/// <summary>
		/// The array reference is kept, not copied, so changes the caller makes after construction
		/// reach SetPlayerValues.
		/// </summary>
		public int[] value;
		
		public UseMap_PlayerValuesSetting(){}
		
		public UseMap_PlayerValuesSetting(int frame, long uid, int[] value)
		{
			this.frame = frame;
			this.uid = uid;
			this.value = value;
		}
		
		public int frame {
			get; set;
		}
		
		public void DoAction(Simulator sim)
		{
			sim.useMap.SetPlayerValues(uid, value);
		}
		
		public string ToString()
		{
			return string.Format("SM[UseMap_PlayerValuesSetting]");
		}
	}

	/// <summary>
	/// Plain data holder. Each of the three hunter arrays starts with exactly three zeroed slots,
	/// so indexes 0 to 2 are valid until a field is replaced, and message_list starts empty rather
	/// than null.
	/// </summary>
	public class HuntResultData
	{
		public long uid;
		public int groupidx;
		public int[] hunter_kind = new int[3];
		public int[] hunter_num = new int[3];
		public int[] hunter_srv_num = new int[3];
		public List< ISimMessage > message_list = new List< ISimMessage >();
	}
	
	/// <summary>
	/// A struct, so Create and Reset change only the variable they are called on; calling them on a
	/// copy, such as a value returned from a property, leaves the stored value unchanged. The lists
	/// are references, though, so a copy shares them, and Reset on a copy still clears the
	/// original's lists.
	/// </summary>
	public struct ReplayData
	{
		public long version;
		public short playTime;
		public int destroyPercent;
		public List<ISimMessage> replayList;
		
		/// <summary>
		/// Read by isDisconnected, where -1 marks a disconnected replay; XmlIgnore keeps this and
		/// the members below out of XML output.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public long lastSyncHash;
		
		[System.Xml.Serialization.XmlIgnore]
		public List<long> BIDXs;
		
		[System.Xml.Serialization.XmlIgnore]
		public List<int> LCNTs;

		/// <summary>
		/// Settable only from within the same assembly; Reset clears it, while Create leaves it as
		/// it was.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public bool isRecording { get; internal set; }
		
		[System.Xml.Serialization.XmlIgnore]
		public bool isSimulating { get; internal set; }
		
		[System.Xml.Serialization.XmlIgnore]
		public bool isDisconnected
		{
			// Example: after lastSyncHash = -1L this returns true; any other value, including the
			// default 0, returns false.
			get { return lastSyncHash == -1L; }
		}
		
		[System.Xml.Serialization.XmlIgnore]
		public bool isWin { get; internal set; }
		
		[System.Xml.Serialization.XmlIgnore]
		public int plunderRice { get; internal set; }
		
		/// <summary>
		/// Zeroes the counters and allocates only the lists that are still null. Existing lists
		/// keep their contents, and version, lastSyncHash, isWin and both flags are left untouched,
		/// so call Reset as well when the contents must be emptied.
		/// </summary>
		public void Create()
		{
			playTime = 0;
			destroyPercent = 0;
			plunderRice = 0;
			
			if(replayList == null)
			{
				replayList = new List<ISimMessage>();
			}
			if(BIDXs == null)
			{
				BIDXs = new List<long>();
			}
			if(LCNTs == null)
			{
				LCNTs = new List<int>();
			}
		}
		
		/// <summary>
		/// Zeroes the counters, empties whichever lists exist and clears both flags, but never
		/// allocates, so a list that was null stays null until Create runs. version, lastSyncHash
		/// and isWin keep their values.
		/// </summary>
		public void Reset()
		{
			playTime = 0;
			destroyPercent = 0;
			plunderRice = 0;
			
			if(replayList != null)
			{
				replayList.Clear();
			}
			if(BIDXs != null)
			{
				BIDXs.Clear();
			}
			if(LCNTs != null)
			{
				LCNTs.Clear();
			}
				
			// The chained assignment sets isSimulating to false first and then copies that false
			// into isRecording.
			this.isRecording = this.isSimulating = false;
		}
	}
}

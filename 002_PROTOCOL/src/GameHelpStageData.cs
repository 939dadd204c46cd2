/*
 * Defines the serializable data of a help scenario: GameHelpData holds stages, text lines and
 * named rectangular locations, and each GameHelpDataStage holds camera settings, placed units and
 * an ordered event list. The nested classes of GameHelpEvent_List are the event kinds, and each
 * one supplies a title, a Comment template with @ slots, a CommnetView that fills those slots and
 * turns location indexes into names, a Copy, and an Action that either queues simulator messages
 * or does nothing. Vector properties are JsonIgnore views over plain float fields, so fastJSON
 * stores only the floats.
 */
#define HELP_SCENARIO

using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameHelpData
{
	/// <summary>
	/// Ordered stages of the scenario; Clear empties this together with the text and location
	/// lists.
	/// </summary>
	public List<GameHelpDataStage> gameHelpStage = new List<GameHelpDataStage>();
	public List<string> gameHelpText = new List<string>();
	/// <summary>
	/// Named rectangles. Event fields such as locationDst are int indexes into a location list, so
	/// reordering or removing entries changes which location those indexes reach.
	/// </summary>
	public List<GameLocation> gameHelpLocation = new List<GameLocation>();
	
	public GameHelpData() { }

	public void Clear()
	{
		gameHelpStage.Clear();
		gameHelpText.Clear();
		gameHelpLocation.Clear();
		TsGC.Collect();
	}
}

[Serializable]
public class GameLocation
{
	public float x = default(float);
	public float y = default(float);
	public float width = default(float);
	public float height = default(float);
	/// <summary>
	/// The initializer gives null, but the constructor replaces it with "NoLocation", which is the
	/// name CommnetView shows for an unnamed location.
	/// </summary>
	public string name = default(string);
	
	public GameLocation() 
	{
		this.name = "NoLocation";
	}

	/// <summary>
	/// Adds size to position on each axis, so x 10, width 4, y 2 and height 6 give (14, 8);
	/// JsonIgnore keeps this computed value out of the JSON.
	/// </summary>
	[fastJSON.JsonIgnoreAttribute]
	public Vector2 center { get { return new Vector2(x + width, y + height); } }
}

[Serializable]
public class GameHelpDataStage
{
	public string code = default(string);
	public int mode = default(int);

	public int titleLangID = default(int);
	public int commentLangID = default(int);

	//================ cameraPos ==================
	public float posX = default(float);		// cameraPos.x
	public float posY = default(float);		// cameraPos.y
	/// <summary>
	/// JsonIgnore keeps this out of the JSON; it only reads and writes posX and posY, which hold
	/// the serialized value.
	/// </summary>
	[fastJSON.JsonIgnoreAttribute]
	public Vector2 cameraPos
	{
		get { return new Vector2(posX, posY); }
		set { posX = value.x; posY = value.y; }
	}
	//===============================================

	public float cameraHeight = default(float);
	/// <summary>
	/// Units placed in the stage, stored as plain data with float position fields.
	/// </summary>
	public List<GameHelpUnit> unitList = new List<GameHelpUnit>();
	/// <summary>
	/// Event steps of the stage in list order; elements are GameHelpEvent values such as the nested
	/// GameHelpEvent_List classes.
	/// </summary>
	public List<GameHelpEvent> eventList = new List<GameHelpEvent>();


	public GameHelpDataStage() 
	{
		this.code = "GameStage";
		this.mode = 1;
		// The Vector3 is implicitly converted to Vector2 here, dropping z, so the setter stores
		// posX 50 and posY 20.
		this.cameraPos = new Vector3(50, 20, 50);
		this.cameraHeight = 20;
		this.titleLangID = 1;
		this.commentLangID = 2;
	}
}

#region [ 기본형 데이터 ]
[Serializable]
public class GameHelpUnit
{
	public int kind = default(int);
	public float direction = default(float);
	public int subkind = default(int);
	public int level = default(int);
	public int playerNum = default(int);

	//================== pos =====================
	public float posX = default(float);		// pos.x
	public float posY = default(float);		// pos.y
	public float posZ = default(float);		// pos.z
	/// <summary>
	/// Same pattern as the stage camera: pos is a JsonIgnore view, and posX, posY and posZ carry
	/// the serialized value.
	/// </summary>
	[fastJSON.JsonIgnoreAttribute]
	public Vector3 pos
	{
		get { return new Vector3(posX, posY, posZ); }
		set { posX = value.x; posY = value.y; posZ = value.z;}
	}
	//===========================================

	public string properties = default(string);
	
	public GameHelpUnit() { }
}

/// <summary>
/// Acts only as an enclosing class for the event kinds; it has no members of its own.
/// </summary>
public class GameHelpEvent_List
{
	[Serializable]
	public class Event_None : GameHelpEvent
	{
		/// <summary>
		/// Every event class has this auto-property and every Copy carries it across; no Action or
		/// CommnetView reads it.
		/// </summary>
		public float playTime { get; set; }

		public Event_None() { }
		
		public string Title() { return "아무것도 하지 않음"; }
		public string Comment() { return "아무것도 하지 않습니다."; }
		public string CommnetView(List<GameLocation> locationList) { return string.Format("아무것도 하지 않습니다."); }
		/// <summary>
		/// Copy builds a new instance with the same field values; since every event field is a
		/// number or a string, the copy shares no mutable state with the original.
		/// </summary>
		public GameHelpEvent Copy() { return new GameHelpEvent_List.Event_None() { playTime = this.playTime }; }
		public void Action() { }
	}

	[Serializable]
	public class Event_MoveCamera : GameHelpEvent
	{
		public float playTime { get; set; }

		public int locationDst = default(int);
		
		public Event_MoveCamera() { }
		
		public string Title() { return "카메라 이동"; }
		public string Comment() { return "화면을 @ 지점으로 이동시킵니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			// Clamps an index past the end to the last entry and writes it back to the field, so
			// viewing the text can change the stored event: with three locations, 5 becomes 2. An
			// empty list gives -1, and a negative index is left unclamped; either one makes the
			// indexer below throw ArgumentOutOfRangeException.
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("화면을 {0} 지점으로 이동시킵니다.", locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_MoveCamera() { playTime = this.playTime, locationDst = this.locationDst }; }
		public void Action() 
		{
			// The message is stamped two frames after curSimFrame, whereas the unit events below
			// use battleRoom.SIMFRAME; the -10000 and -1f arguments are passed through as written.
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.UseMap_MoveCamera(SimBattleStage.simulator.curSimFrame + 2, -10000, locationDst, -1f, -1f));
		}
	}

	[Serializable]
	public class Event_CameraArea : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public int locationDst = default(int);
		
		public Event_CameraArea() { }
		
		public string Title() { return "카메라 영역 설정"; }
		public string Comment() { return "화면을 @ 지점 안에서만 이동 가능하게 합니다"; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			// Same clamping as Event_MoveCamera, including the write-back to locationDst.
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("화면을 {0} 지점 안에서만 이동 가능하게 합니다.", locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_CameraArea() { playTime = this.playTime, locationDst = this.locationDst }; }
		public void Action() 
		{
			// Queued like Event_MoveCamera at curSimFrame + 2, but with four -1f arguments instead
			// of two.
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.UseMap_CameraArea(SimBattleStage.simulator.curSimFrame + 2, -10000, locationDst, -1f, -1f, -1f, -1f));
		}
	}

	[Serializable]
	public class Event_MoveUnit : GameHelpEvent
	{
		public float playTime { get; set; }

		/// <summary>
		/// Defaults to -10000 here, while Event_AttackMoveUnit and Event_AnimationUnit default uid
		/// to -1.
		/// </summary>
		public int uid = -10000;
		public int kind = -1;
		public int locationSrc = default(int);
		public int locationDst = default(int);

		public Event_MoveUnit() { }
		
		public string Title() { return "유닛 이동"; }
		public string Comment() { return "@ 플레이어의 @ 유닛을 @ 지점에서 @ 지점으로 이동시킵니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			// Both indexes are clamped independently and written back before formatting.
			if (locationSrc >= locationList.Count)
				locationSrc = locationList.Count - 1;
			
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;

			return string.Format("{0} 플레이어의 {1} 유닛을 {2} 지점에서 {3} 지점으로 이동시킵니다.", uid, kind, locationList[locationSrc].name, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_MoveUnit() { uid = this.uid, kind = this.kind, locationSrc = this.locationSrc, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{
			// Queued at the battle room's SIMFRAME with fourth argument 0; Event_AttackMoveUnit
			// sends the same message type with 1 there and is otherwise identical.
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.UseMap_MoveUnit(SimBattleStage.battleRoom.SIMFRAME, uid, kind, 0, locationSrc, locationDst));
		}
	}

	[Serializable]
	public class Event_AttackMoveUnit : GameHelpEvent
	{
		public float playTime { get; set; }

		public int uid = -1;
		public int kind = -1;
		public int locationSrc = default(int);
		public int locationDst = default(int);

		public Event_AttackMoveUnit() { }
		
		public string Title() { return "유닛 경계이동"; }
		public string Comment() { return "@ 플레이어의 @ 유닛을 @ 지점에서 @ 지점으로 경계이동시킵니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationSrc >= locationList.Count)
				locationSrc = locationList.Count - 1;
			
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("{0} 플레이어의 {1} 유닛을 {2} 지점에서 {3} 지점으로 이동시킵니다.", uid, kind, locationList[locationSrc].name, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_AttackMoveUnit() { uid = this.uid, kind = this.kind, locationSrc = this.locationSrc, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{ 
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.UseMap_MoveUnit(SimBattleStage.battleRoom.SIMFRAME, uid, kind, 1, locationSrc, locationDst));
		}
	}

	[Serializable]
	public class Event_AnimationUnit : GameHelpEvent
	{
		public float playTime { get; set; }

		public int uid = -1;
		public int kind = -1;
		public string animationName = string.Empty;
		public int locationDst = default(int);

		public Event_AnimationUnit() { }
		
		public string Title() { return "유닛 애니메이션"; }
		public string Comment() { return "@ 플레이어의 @ 유닛중 @ 구역에 있는 녀석에게 @ 애니메이션을 시킵니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;

			return string.Format("{0} 플레이어의 {1} 유닛중 {2} 구역에 있는 녀석에게 {3} 애니메이션을 시킵니다.", uid, kind, locationList[locationDst].name, animationName);
		}
		
		public GameHelpEvent Copy() { return new Event_AnimationUnit() { uid = this.uid, kind = this.kind, animationName = this.animationName, locationDst = this.locationDst, playTime = this.playTime }; }
		/// <summary>
		/// Empty body: running this event queues nothing, so it only contributes its title and view
		/// text. Event_LookAt, Event_MakeEffect, Event_MakeEffectForUnit and Event_MakeSight behave
		/// the same way.
		/// </summary>
		public void Action() 
		{
		}
	}

	[Serializable]
	public class Event_MakeUnit : GameHelpEvent
	{
		public float playTime { get; set; }

		public int uid = -10000;
		public int kind = -1;
		public int locationDst = default(int);
		public int makeNum = -1;


		public Event_MakeUnit() { }
		
		public string Title() { return "유닛 제작"; }
		public string Comment() { return "@ 플레이어의 @ 유닛을 @ 개 만큼 @ 지점에 만듭니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;

			return string.Format("{0} 플레이어의 {1} 유닛을 {2} 개 만큼 {3} 지점에 만듭니다.", uid, kind, makeNum, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_MakeUnit() { uid = this.uid, kind = this.kind, makeNum = this.makeNum, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{
			// Queues one CreateUnit message per iteration, each passing 1 in the fifth argument,
			// so makeNum 3 queues three messages; the default makeNum of -1, or 0, queues none.
			// These messages carry -1 as their first argument where the other events pass a sim
			// frame.
			for (int i = 0; i < makeNum; i++)
				SimBattleStage.simulator.EnqueSyncMessage(new Simulator.UseMap_CreateUnit(-1, uid, kind, 0, 1, locationDst, -1f, -1f, new string[] { "NO_OVERLAP", "0" }));
		}
	}

	[Serializable]
	public class Event_MakeUnitProperties : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public int uid = -10000;
		public int kind = -1;
		public int locationDst = default(int);
		public int makeNum = -1;
		public string properties = string.Empty;
		
		
		public Event_MakeUnitProperties() { }
		
		public string Title() { return "유닛 제작 후 속성 부여"; }
		public string Comment() { return "@ 플레이어의 @ 유닛을 @ 개 만큼 @ 지점에 @ 속성을 가지고 만듭니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("{0} 플레이어의 {1} 유닛을 {2} 개 만큼 {3} 지점에 {4} 속성으로 만듭니다.", uid, kind, makeNum, locationList[locationDst].name, properties);
		}
		
		public GameHelpEvent Copy() { return new Event_MakeUnitProperties() { uid = this.uid, kind = this.kind, makeNum = this.makeNum, locationDst = this.locationDst, playTime = this.playTime, properties = this.properties }; }
		public void Action() 
		{
			// Splits on single spaces, so "NO_OVERLAP 0" gives the same two tokens Event_MakeUnit
			// hard-codes, and an empty string gives one empty token. The local array shadows the
			// field, which is why the field is read through this.
			string[] properties = this.properties.Split(' ');
			// Every queued message receives the same array reference.
			for (int i = 0; i < makeNum; i++)
				SimBattleStage.simulator.EnqueSyncMessage(new Simulator.UseMap_CreateUnit(-1, uid, kind, 0, 1, locationDst, -1f, -1f, properties));
		}
	}

	[Serializable]
	public class Event_LookAt : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public int uid = -10000;
		public int kind = -1;
		public int locationSrc = default(int);
		public int locationDst = default(int);
		
		
		public Event_LookAt() { }
		
		public string Title() { return "유닛 쳐다보기"; }
		public string Comment() { return "@ 플레이어의 @ 유닛을 @ 지점에서 @ 지점을 바라보게 만듭니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationSrc >= locationList.Count)
				locationSrc = locationList.Count - 1;

			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("{0} 플레이어의 {1} 유닛을 {2} 지점에서 {3} 지점을 바라보게 만듭니다.", uid, kind, locationList[locationSrc].name, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_LookAt() { uid = this.uid, kind = this.kind, locationSrc = this.locationSrc, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{
		}
	}

	[Serializable]
	public class Event_MakeEffect : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public string effName = string.Empty;
		public float time = -1f;
		public float scale = -1f;
		public int locationDst = default(int);
		
		
		public Event_MakeEffect() { }
		
		public string Title() { return "이펙트 뿌리기"; }
		public string Comment() { return "@ 이펙트를 @ 초동안 @ 크기로 @ 장소에 만듭니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("{0} 이펙트를 {1} 초동안 {2} 크기로 {3} 장소에 만듭니다.", effName, time, scale, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_MakeEffect() { effName = this.effName, time = this.time, scale = this.scale, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{
		}
	}

	[Serializable]
	public class Event_MakeEffectForUnit : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public int uid = -10000;
		public int kind = -1;
		public string effName = string.Empty;
		public float time = -1f;
		public float scale = -1f;
		public int locationDst = default(int);
		
		
		public Event_MakeEffectForUnit() { }
		
		public string Title() { return "유닛에 이펙트 붙이기"; }
		public string Comment() { return "@ 플레이어의 @ 유닛에게 @ 이펙트를 @ 초동안 @ 크기로 @ 장소에 만듭니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;

			return string.Format("{0} 플레이어의 {1} 유닛에게 {2} 이펙트를 {3} 초동안 {4} 크기로 {5} 장소에 만듭니다.", uid, kind, effName, time, scale, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_MakeEffectForUnit() { uid = this.uid, kind = this.kind, effName = this.effName, time = this.time, scale = this.scale, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{
		}
	}

	[Serializable]
	public class Event_MakeSight : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public int uid = -10000;
		public float time = -1f;
		public int locationDst = default(int);
		
		
		public Event_MakeSight() { }
		
		public string Title() { return "지형 밣히기"; }
		public string Comment() { return "@ 플레이어에게 @ 초동안 @ 장소를 밣힙니다."; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("{0} 플레이어에게 {1} 초동안 {2} 장소를 밣힙니다.", uid, time, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_MakeSight() { uid = this.uid, time = this.time, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{
		}
	}

	[Serializable]
	public class Event_HelpEnd : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public Event_HelpEnd() { }
		
		public string Title() { return "종료"; }
		public string Comment() { return "해당 스테이지를 종료합니다"; }
		public string CommnetView(List<GameLocation> locationList) { return string.Format("해당 스테이지를 종료합니다."); }
		public GameHelpEvent Copy() { return new GameHelpEvent_List.Event_HelpEnd() { playTime = this.playTime }; }
		/// <summary>
		/// Like Event_None, Action does nothing; only the title and view text mark the end of the
		/// stage.
		/// </summary>
		public void Action() { }
	}

	[Serializable]
	public class Event_Weather : GameHelpEvent
	{
		public float playTime { get; set; }

		public float time = default(float);
		public int weather = default(int);

		public Event_Weather() { }

		public string Title() { return "기상변화"; }
		public string Comment() { return "@ 초 동안 @ 기후를 적용시킵니다."; }
		/// <summary>
		/// Looks the weather id up in TablePvpWeather each time the text is built and reads its
		/// name; the location list is not used.
		/// </summary>
		public string CommnetView(List<GameLocation> locationList) { return string.Format("{0} 초 동안 {1} 기후를 적용시킵니다.", time, NrTSingleton<BaseTable.TablePvpWeather>.Instance.Get(weather).name); }
		public GameHelpEvent Copy() { return new Event_Weather() { playTime = this.playTime, time = this.time, weather = this.weather }; }
		public void Action() { }
	}

	[Serializable]
	public class Event_Aggro : GameHelpEvent
	{
		public float playTime { get; set; }
		
		public int uid = -10000;
		public int targetUid = -10000;
		public int kind = -1;
		public int locationDst = default(int);
		
		public Event_Aggro() { }
		
		public string Title() { return "타게팅 하기"; }
		public string Comment() { return "@ 플레이어가 @ 플레이어의 @ 유닛을 @ 위치에서 타게팅 합니다"; }
		public string CommnetView(List<GameLocation> locationList) 
		{
			if (locationDst >= locationList.Count)
				locationDst = locationList.Count - 1;
			
			return string.Format("{0} 플레이어가 {1} 플레이어의 {2} 유닛을 {3} 위치에서 타게팅 합니다.", uid, targetUid, kind, locationList[locationDst].name);
		}
		
		public GameHelpEvent Copy() { return new Event_Aggro() { uid = this.uid, targetUid = this.targetUid, kind = this.kind, locationDst = this.locationDst, playTime = this.playTime }; }
		public void Action() 
		{
			// Queued at the battle room's SIMFRAME with both player ids, the unit kind and
			// locationDst as stored, since that index is clamped only when CommnetView runs.
			SimBattleStage.simulator.EnqueSyncMessage(new Simulator.UseMap_Aggro(SimBattleStage.battleRoom.SIMFRAME, uid, targetUid, kind, locationDst));
		}
	}
}
#endregion

#region [ 개발용 테스트 데이터 ]
/// <summary>
/// A MonoBehaviour holding GameHelpUnit's fields except the position ones, so the values can be
/// edited on a scene object.
/// </summary>
public class GameHelpDataUnit : MonoBehaviour
{
	public int kind = default(int);
	public float direction = default(float);
	public int subkind = default(int);
	public int level = default(int);
	public int playerNum = default(int);
	/// <summary>
	/// Unlike GameHelpUnit, whose properties starts as null, this starts as "NO_OVERLAP 0".
	/// </summary>
	public string properties = "NO_OVERLAP 0";
}
#endregion

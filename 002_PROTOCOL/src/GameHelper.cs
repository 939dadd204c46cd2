/*
 * Runs a looping series of scripted demonstration stages, loaded from JSON, on top of the battle
 * simulator. SetEvent loads gameHelpData from a file. SetStage sets the battle room mode, queues
 * camera, resource, unit and random-seed messages, and pushes title, comment and mode through the
 * delegate callbacks. StartStage then starts the timer, and each Update fires the stage's events
 * as their playTime passes. After the last event the objects are cleared, and two seconds later
 * the next stage starts, wrapping back to the first. All callbacks must be assigned before
 * SetStage, StartStage or ReleaseStage, since those call them directly.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ValtaNix;
using Simulator;
using fastJSON;

[System.Serializable]
public class GameHelper : MonoBehaviour
{
	/// <summary>
	/// Only gates DrawCursorPos, which returns without drawing anything either way.
	/// </summary>
	[System.NonSerialized][HideInInspector]
	public bool drawCursor = false;
	[System.NonSerialized][HideInInspector]
	public bool drawGizmo = true;
	[System.NonSerialized][HideInInspector]
	public bool drawLocation = true;

	Vector3 mousePos = Vector3.zero;					/// 테스트용 마우스 위치포인트

	/// <summary>
	/// A negative value means no stage is running and makes UpdateStage return at once; StartStage
	/// sets it to Time.time, while SetStage and ReleaseStage reset it to -1.
	/// </summary>
	float stageTime = -1;                               /// 스테이지 진행 타이머																	
	int nowStageIndex = -1;                             /// 스테이지 진행 인덱스
	GameHelpDataStage nowStage = null;                  /// 스테이지 진행 데이터
	/// <summary>
	/// Index of the next event not yet fired in nowStage.eventList; UpdateStage advances it and
	/// never moves it back.
	/// </summary>
	int stageEventIndex = 0;                            /// 스테이지 이벤트 동작 인덱스
	/// <summary>
	/// True from the moment ClearStage runs after the last event until UpdateStage restarts with
	/// the next stage; it keeps ClearStage from running again every frame.
	/// </summary>
	bool setEndStage = false;                           /// 스테이지가 완전 종료됨을 설정하는 플래그
	/// <summary>
	/// Time.time at which the next stage may start, set to two seconds after ClearStage.
	/// </summary>
	float setClearTime = 0.0f;                          /// 스테이지가 완전 종료됨을 설정하는 시간
	/// <summary>
	/// Makes the camera-move text appear once per stage; only the automatic stage advance in
	/// UpdateStage sets it back to false.
	/// </summary>
	bool cameraMoveFlag = false;                        /// 카메라 이동 텍스트를 출력했는지 확인하는 플래그	                                
	bool battleSetting = false;
	/// <summary>
	/// UI callbacks supplied from outside; the helper calls them with no null check.
	/// </summary>
	public FuncSetTitle SetTitle = null;
	public FuncSetComment SetComment = null;
	public FuncSetComment SetSubTitle = null;
	public FuncSetMode SetMode = null;
	public FuncSetLoadImage SetLoadImage = null;
	
	//------- 기본 들어가는 데이터
	[SerializeField]
	public GameHelpData gameHelpData = new GameHelpData();
	
	/// <summary>
	/// On Awake
	/// </summary>
	void Awake( )
	{
		
	}
	
	/// <summary>
	/// On Start
	/// </summary>
	void Start( )
	{
		
	}
	
	/// <summary>
	/// Update
	/// </summary>
	void Update()
	{
		UpdateStage();
	}

	public GameHelpData GetGameHelpData()
	{
		return gameHelpData;
	}

	/// <summary>
	/// OnDrawGizmos()
	/// </summary>
	void OnDrawGizmos( )
	{
		if( drawGizmo == true )
		{			
			DrawLocation( );
			DrawCursorPos( );
		}
	}
	
	/// <summary>
	/// DrawLocation()
	/// </summary>
	void DrawLocation( )
	{
		if( drawLocation == false )
		{
			return;
		}
		// Each location's x and y map to world X and Z at a fixed height of 10, so x=5, y=8,
		// width=4, height=2 draws the outline (5,10,8)-(5,10,10)-(9,10,10)-(9,10,8).
		for( int i = 0; i < gameHelpData.gameHelpLocation.Count; i++ )
		{
			string text = gameHelpData.gameHelpLocation[i].name;

			GameLocation loc = gameHelpData.gameHelpLocation[i];
			
			// 사각형 그리기
			float height = 10f;
			Gizmos.color = Color.blue;
			Vector3 p1 = new Vector3( loc.x,				height,		loc.y               );
			Vector3 p2 = new Vector3( loc.x,				height,		loc.y + loc.height  );
			Vector3 p3 = new Vector3( loc.x + loc.width,	height,		loc.y + loc.height  );
			Vector3 p4 = new Vector3( loc.x + loc.width,	height,		loc.y               );
			Gizmos.DrawLine( p1,p2 );
			Gizmos.DrawLine( p2,p3 );
			Gizmos.DrawLine( p3,p4 );
			Gizmos.DrawLine( p4,p1 );
		}		
	}

	/// <summary>
	/// SetMousePos()
	/// </summary>
	public void SetMousePos( Vector3 _mousePos )
	{
		mousePos = _mousePos;
	}
	/// <summary>
	/// DrawCursorPos()
	/// </summary>
	void DrawCursorPos( )
	{
		if( drawCursor == false )
		{
			return;
		}
	}
	
	/// <summary>
	/// Json Import
	/// </summary>
	public void JsonImportForContext( string context )
	{
		// Replaces the whole data set with whatever the JSON text parses to; nothing from the
		// previous data is merged in.
		gameHelpData = null;
		gameHelpData = fastJSON.JSON.ToObject<GameHelpData>(context);
	}

	/// <summary>
	/// Json Import
	/// </summary>
	public void JsonImport( string filePath )
	{
		gameHelpData = null;
		string beginjson = string.Empty;
		// Reads the file as UTF-16 (Encoding.Unicode), the same encoding JsonExport writes, so an
		// exported file can be read back here.
		using (StreamReader sr = new StreamReader(filePath, System.Text.Encoding.Unicode))
		{
			beginjson = sr.ReadToEnd();
			sr.Close();
		}
		gameHelpData = fastJSON.JSON.ToObject<GameHelpData>(beginjson);		
	}

	/// <summary>
	/// Json Export
	/// </summary>
	public void JsonExport( string filePath )
	{		
		string json = string.Empty;
		// ToNiceJSON gives indented text; the writer's false argument overwrites any existing file
		// instead of appending.
		json = fastJSON.JSON.ToNiceJSON(gameHelpData);
		using (StreamWriter sw = new StreamWriter(filePath, false, System.Text.Encoding.Unicode))
		{
			sw.WriteLine(json);
			sw.Close();
		}
	}
	/// <summary>
	/// GetLocation
	/// </summary>
	public List<UsemapLocation> GetLocation()
	{
		List<UsemapLocation> locationList = new List<UsemapLocation>();
		Debug.Log("[GameHelp] 로케이션 가져오기 " + gameHelpData.gameHelpLocation.Count);
		for( int i = 0; i < gameHelpData.gameHelpLocation.Count; i++ )
		{
			GameLocation loc = gameHelpData.gameHelpLocation[i];
			// Copies only the rectangle; each UsemapLocation gets an empty name instead of the
			// location's name.
			UsemapLocation location = new UsemapLocation( loc.x,loc.y,loc.width,loc.height,string.Empty );
			locationList.Add(location);
		}
		Debug.Log ("[GameHelp] 로케이션 복사 완료 " + locationList.Count );
		return locationList;
	}

	/// <summary>
	/// GameHelpData 프로토콜의 이벤트 값을 세팅합니다.
	/// </summary>
	public void SetEvent()
	{
		Debug.Log( "[GameHelp] GameHelpData 세팅" );
		// The file is read through NDataReader with UseMD5 turned on, and the text it returns is
		// handed straight to JsonImportForContext.
		string filePath = TsLoader.localRoot + "/ndt/gamehelpdata.json";
		NDataReader loader = new NDataReader();
		loader.UseMD5 = true;
		string context = loader.GetFileString( filePath );

		Debug.Log ("filePath " + filePath);
		Debug.Log("Json Context : " + context);

		JsonImportForContext(context);
	}

	/// <summary>
	/// 지정한 스테이지를 설정합니다.
	/// </summary>
	public void SetStage( int stageIndex )
	{
		// Nothing is set up without a battle room: the stage index, the timer and the callbacks
		// are all left untouched.
		if( SimBattleStage.battleRoom == null )
		{
			Debug.LogError( "[GameHelper] BattleRoom == Null" );
			return;
		}

		Debug.Log ("[GameHelp] SetStage 진입 " + stageIndex + " " + gameHelpData.ToString() );
		Debug.Log ("gameHelpData.gameHelpStage " + gameHelpData.gameHelpStage.Count);
		nowStageIndex = stageIndex;

		// stageIndex must be a valid index into gameHelpStage, because the List indexer throws
		// otherwise.
		nowStage = gameHelpData.gameHelpStage[ nowStageIndex ];

		Debug.Log( "[GameHelp] ------- 모드 세팅 ------" );

		/// 모드	
		SimBattleRoom.eType mode = SimBattleRoom.eType.E_BATTLEROOM_NORMAL;
		// Mode 1 selects hive and mode 3 selects destroy; 2 and any other value leave the normal
		// room type.
		if( nowStage.mode == 1 )
		{
			mode = SimBattleRoom.eType.E_BATTLEROOM_HIVE;
		}
		if( nowStage.mode == 2 )
		{
			mode = SimBattleRoom.eType.E_BATTLEROOM_NORMAL;
		}
		if( nowStage.mode == 3 )
		{
			mode = SimBattleRoom.eType.E_BATTLEROOM_DESTROY;
		}
		SimBattleStage.battleRoom.Type = mode;
		Debug.Log ("[GameHelp] mode " + SimBattleStage.battleRoom.Type + " " + SimBattleStage.battleRoom.BattleType);

		/// 카메라 먼저 이동하고,
		Debug.Log( "[GameHelp] ------- 카메라 이동 ------" );
		// The camera messages are queued before the resource and unit messages, so the simulator
		// handles them first.
		SimBattleStage.simulator.EnqueSyncMessage( new UseMap_MoveCamera( -1, -10000, -1, nowStage.posX, nowStage.posY ) );
		SimBattleStage.simulator.EnqueSyncMessage( new UseMap_HeightCamera( -1, -10000, nowStage.cameraHeight ) );
		Debug.Log ("[GameHelp] 카메라 좌표 X:" + nowStage.posX + " Y:" + nowStage.posY + " H:" + nowStage.cameraHeight );


		Debug.Log( "[GameHelp] ------- 자원 배치 --------" );
		// Building info 1025 of the Normal type supplies the size and kind for SimAddRice; if the
		// table has no such entry, this step is skipped.
		BaseTable.NrBuildingInfo cc = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( 1025, BaseTable.NrBuildingInfoType.Normal );
		if( cc != null )
		{
			SimBattleStage.simulator.EnqueSyncMessage( new SimAddRice( cc.SizeX, cc.Kind, 1 ) );
		}

		Debug.Log( "[GameHelp] ------- 유닛 배치 --------" );
		/// 유닛 배치
		for( int i = 0; i < nowStage.unitList.Count; i++ )
		{
			GameHelpUnit unit = nowStage.unitList[i];
			// The owner code is -2 minus playerNum, so player 0 becomes -2 and player 3 becomes
			// -5.
			int pc = -2;
			pc = pc - unit.playerNum;
			// Splits on single spaces, so two spaces in a row produce an empty entry in the array.
			string[] properties = unit.properties.Split(' ');
			SimBattleStage.simulator.EnqueSyncMessage( new UseMap_CreateUnit( -1, pc, unit.kind, unit.subkind, unit.level, -1, unit.posX, unit.posZ, properties ) );
		}	
		Debug.Log ("[GameHelp] ------- 랜덤시드 --------");
		// Every stage is given the same fixed seed after its units are queued.
		SimBattleStage.simulator.EnqueSyncMessage( new SimSetRandomSeed( -1, 1111 ) );
		
		/// 제목 세팅
		string title = NTextManager.Instance.GetText( "GameHelp",nowStage.titleLangID );
		// The title and comment are looked up as GameHelp texts by the stage's language ids.
		SetTitle( title );		
		Debug.Log ("[GameHelp] Title : " + title);

		/// 내용 세팅 
		title = NTextManager.Instance.GetText( "GameHelp", nowStage.commentLangID );
		SetComment( title );
		Debug.Log( "[GameHelp] Comment : " + title );

		/// 메뉴 세팅
		SetMode( nowStage.mode );
		Debug.Log( "[GameHelp] Mode : " + nowStage.mode );
		/// 타이머 초기화
		stageTime = -1;
		stageEventIndex = 0;
	}

	/// <summary>
	/// 스테이지 시뮬레이션 시작. 이벤트 시간 체크 시작
	/// </summary>
	public void StartStage()
	{
		stageEventIndex = 0;
		// Event playTimes are measured from this moment, and the loading image is hidden.
		stageTime = Time.time;
		SetLoadImage(false);
	}

	/// <summary>
	/// 스테이지 시뮬레이션 종료 : ReleaseStage()와는 다르게 객체들만 정리한다.
	/// </summary>
	public void ClearStage()
	{
		Debug.Log ("[GameHelp] ----- 불필요 오브젝트 제거 ----");
		// Unit and building objects are cleared at once, while the map clear is queued for two
		// simulator frames after the current one.
		TObjectManager.Clear_Unit();
		TObjectManager.Clear_Building();
		Debug.Log( "[GameHelp] ------ 맵 초기화 ------" );
		SimBattleStage.simulator.EnqueSyncMessage( new UseMap_Clear( SimBattleStage.simulator.curSimFrame + 2 ) );
	}

	/// <summary>
	/// 해당 스테이지를 종료합니다.
	/// </summary>
	public void ReleaseStage()
	{
		Debug.Log( "[GameHelp] ------ 스테이지 종료 ------" );
		// This clear is queued with frame 0, unlike ClearStage. Resetting stageTime stops
		// UpdateStage, and nowStage is dropped, so SetStage must run before the next StartStage.
		SimBattleStage.simulator.EnqueSyncMessage( new UseMap_Clear( 0 ) );
		setEndStage = false;
		stageTime = -1;
		stageEventIndex = 0;
		nowStage = null;
		SetLoadImage(true);
	}

	public void SetViewText(string text)
	{
		SetSubTitle(text);
	}

	/// <summary>
	/// 스테이지 시행 업데이트
	/// </summary>
	void UpdateStage()
	{
		/// 스테이지가 없으면 나감
		if( stageTime < 0 ) { return; }

		/// 경과된 시간 계산
		float elapsedTime = Time.time - stageTime;
				
		/// 카메라 이동 중이라면 텍스트 표시
		ViewCameraMoveText( elapsedTime );

		// Fires every event whose playTime is strictly below the elapsed time, possibly several in
		// one frame, and stops at the first one not yet due, so events are expected in time order.
		// For example, with playTimes 1, 2 and 5 and 2.5 seconds elapsed, the first two fire and
		// the index stops at 2.
		while( stageEventIndex < nowStage.eventList.Count &&
		      nowStage.eventList[ stageEventIndex ].playTime < elapsedTime )
		{
			/// 이벤트 실행
			nowStage.eventList[stageEventIndex].Action();
			/// 다음 이벤트
			stageEventIndex++;
		}

		/// 이벤트 끝까지 돌았을떄, 완전 프로세스 끝났으면 초기화 세팅
		if( stageEventIndex == nowStage.eventList.Count &&
		    setEndStage == false )
		{
			// Also runs on the first update when eventList is empty, because the index then
			// already equals the count.
			ClearStage();
			setEndStage = true;
			setClearTime = Time.time + 2.0f;
		}

		/// Clear 된후 일정 시간이 지났으면 다시 시작 
		if( setEndStage == true &&
		    setClearTime < Time.time )
		{
			setEndStage = false;
			// The index wraps around: with 3 stages, index 2 advances to 0.
			nowStageIndex = ( ++nowStageIndex ) % gameHelpData.gameHelpStage.Count;
			SetStage( nowStageIndex );
			cameraMoveFlag = false;
			StartStage();
		}
		
	}

	/// <summary>
	/// ViewCameraMoveText()
	/// </summary>
	void ViewCameraMoveText( float elapsedTime )
	{
		// The GameHelp text with id 7 is shown once, on the first update after 3 seconds have
		// passed since StartStage.
		if( elapsedTime < 3.0f )
		{
			return;
		}

		if( cameraMoveFlag == true )
		{
			return;
		}
		/// 텍스트를 보여주고 
		cameraMoveFlag = true;
		
		/// 이제 출력해주자...
		string text = NTextManager.Instance.GetText("GameHelp",7);
		Debug.Log("[GameHelp] ViewCameraMoveText : " + text);
		SetViewText(text);

	}

	/// <summary>
	/// Callback signatures through which the helper drives the UI.
	/// </summary>
	public delegate void FuncSetTitle( string text );
	public delegate void FuncSetComment( string text );
	public delegate void FuncSetSubTitle( string text );
	public delegate void FuncSetMode( int modeType );
	public delegate void FuncSetLoadImage( bool show );

}

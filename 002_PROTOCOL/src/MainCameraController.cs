using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the main map camera (the scene's "MainCamera", to which the scene loader adds this
/// controller). The camera stands at Height over the map point it looks at, which FollowTarget
/// marks (sounds of the UI play there). SetCameraPosForce puts it over a map position at once,
/// keeping its height. It also holds the player's selection of map objects (the selected object,
/// the one before, and the group) and picks map points under the input point; what touches the
/// battle's units and map objects is in MainCameraController.Battle.cs.
/// </summary>
public partial class MainCameraController : MonoBehaviour
{
	public enum eDragMode
	{
		None,
		PickBuilding,
	}

	/// <summary>
	/// One move command kept while several units move together, sent as a group on the next frame.
	/// </summary>
	private struct MultiMoveReserved
	{
		public long ID;
		public long TargetID;
		public float X;
		public float Z;
	}

	public static Camera CamMain = null;
	public static Camera CamFG1 = null;
	public static GameObject FollowTarget = null;

	private static bool s_bShowCameraPassUI = false;

	public float HEIGHT_Min = 25f;
	public float HEIGHT_Max = 110f;

	public bool DisableClientControl = false;
	public bool isMoveMinimap = false;
	public bool isZoomIn = false;
	public bool IsMultiMove = false;

	public GameObject SelectGameObject = null;
	public GameObject Pre_SelectGameObject = null;

	private float m_fHeight = 60f;
	private bool m_bCameraLock = false;
	private bool m_bBeforeLandingTouch = false;
	private eDragMode m_eDragMode = eDragMode.None;
	private bool m_bFingerPick = false;
	private Rect m_CamArea = new Rect( 0f, 0f, 0f, 0f );
	private float m_fShakeAmount = 0f;
	private float m_fShakeFade = 1f;

	private List<GameObject> m_SelectGameObjList = new List<GameObject>();
	private List<GameObject> m_PrevSelectGameObjList = new List<GameObject>();
	private List<MultiMoveReserved> m_MultiMoveReserved = new List<MultiMoveReserved>();

	private int m_iFrame = 0;
	private int m_iRandomObjFrame = -1;
	private GameObject m_RandomObj = null;

	public float Height
	{
		get { return m_fHeight; }
	}

	private void Awake()
	{
		CamMain = GetComponent<Camera>();
		if ( CamMain == null )
		{
			CamMain = gameObject.AddComponent<Camera>();
		}

		Transform kFG1 = transform.FindChild( "CamFG1" );
		if ( kFG1 == null )
		{
			GameObject kFG1Obj = new GameObject( "CamFG1" );
			kFG1Obj.transform.parent = transform;
			kFG1 = kFG1Obj.transform;
		}
		CamFG1 = kFG1.GetComponent<Camera>();
		if ( CamFG1 == null )
		{
			CamFG1 = kFG1.gameObject.AddComponent<Camera>();
		}

		if ( FollowTarget == null )
		{
			FollowTarget = new GameObject( "CamTarget" );
		}
		m_fHeight = transform.position.y;
	}

	private void Update()
	{
		++m_iFrame;

		UpdateTouch();
		UpdateBuildingDrag();
		UpdateUnitTracking();
		SendMultiMoveReserved();

		if ( m_fShakeAmount > 0f )
		{
			Vector3 kTarget = FollowTarget.transform.position;
			transform.position = new Vector3( kTarget.x + Random.Range( -m_fShakeAmount, m_fShakeAmount ), m_fHeight, kTarget.z + Random.Range( -m_fShakeAmount, m_fShakeAmount ) );
			m_fShakeAmount = Mathf.Max( 0f, m_fShakeAmount - Time.deltaTime * m_fShakeFade );
			if ( m_fShakeAmount <= 0f )
			{
				SetCameraPos( kTarget.x, kTarget.z );
			}
		}
	}

	public void SetCameraPosForce( float x, float z )
	{
		Vector3 kPos = transform.position;
		transform.position = new Vector3( x, kPos.y, z );
		FollowTarget.transform.position = new Vector3( x, 0f, z );
	}

	/// <summary>
	/// Puts the camera over the map point at its height, kept inside the camera area if one is set.
	/// </summary>
	public void SetCameraPos( float x, float z )
	{
		if ( m_CamArea.width > 0f && m_CamArea.height > 0f )
		{
			x = Mathf.Clamp( x, m_CamArea.xMin, m_CamArea.xMax );
			z = Mathf.Clamp( z, m_CamArea.y, m_CamArea.yMax );
		}
		transform.position = new Vector3( x, m_fHeight, z );
		FollowTarget.transform.position = new Vector3( x, 0f, z );
	}

	public Vector3 GetCameraPos()
	{
		return FollowTarget.transform.position;
	}

	/// <summary>
	/// Moves the camera to the map point in time seconds; at once when time is 0.
	/// </summary>
	public void MoveCamera( float x, float z, float time = 0f )
	{
		if ( time <= 0f )
		{
			SetCameraPos( x, z );
			return;
		}
		FollowTarget.transform.position = new Vector3( x, 0f, z );
		iTween.MoveTo( gameObject, new Vector3( x, m_fHeight, z ), time );
	}

	public void SetHeight( float height )
	{
		m_fHeight = height;
		Vector3 kTarget = FollowTarget.transform.position;
		transform.position = new Vector3( kTarget.x, m_fHeight, kTarget.z );
	}

	/// <summary>
	/// Zooms by size (out for a positive size), within HEIGHT_Min and HEIGHT_Max.
	/// </summary>
	public void AddCamSize( float size )
	{
		SetHeight( Mathf.Clamp( m_fHeight + size, HEIGHT_Min, HEIGHT_Max ) );
		isZoomIn = size < 0f;
	}

	/// <summary>
	/// Zooms to height in time seconds, over the object named target when one is named.
	/// </summary>
	public void ZoomDescription( string target, float height, float time )
	{
		Vector3 kTarget = FollowTarget.transform.position;
		GameObject kTargetObj = string.IsNullOrEmpty( target ) ? null : GameObject.Find( target );
		if ( kTargetObj != null )
		{
			kTarget = kTargetObj.transform.position;
		}

		m_fHeight = height;
		MoveCamera( kTarget.x, kTarget.z, time );
	}

	public void ItweenZoomOut( Vector3 pos, float time, GameObject target )
	{
		m_fHeight = pos.y;
		iTween.MoveTo( target, pos, time );
	}

	public void Shake( float amount )
	{
		m_fShakeAmount = Mathf.Max( m_fShakeAmount, amount );
		m_fShakeFade = 1f;
	}

	/// <summary>
	/// A shake of radius that dies away in time seconds.
	/// </summary>
	public void Shake( float radius, float time )
	{
		Shake( radius );
		if ( time > 0f )
		{
			m_fShakeFade = m_fShakeAmount / time;
		}
	}

	/// <summary>
	/// A shake at a map point: felt only where the camera sees it, within its height of the point
	/// looked at.
	/// </summary>
	public void Shake( Vector2 pos, float power )
	{
		Vector3 kTarget = FollowTarget.transform.position;
		if ( Vector2.Distance( pos, new Vector2( kTarget.x, kTarget.z ) ) <= m_fHeight )
		{
			Shake( power );
		}
	}

	/// <summary>
	/// As Shake( radius, time ), felt only where the camera sees the map point.
	/// </summary>
	public void Shake( Vector2 pos, float radius, float time )
	{
		Vector3 kTarget = FollowTarget.transform.position;
		if ( Vector2.Distance( pos, new Vector2( kTarget.x, kTarget.z ) ) <= m_fHeight )
		{
			Shake( radius, time );
		}
	}

	public void SetCameraLock( bool isLock )
	{
		m_bCameraLock = isLock;
	}

	public bool IsCameraLock()
	{
		return m_bCameraLock;
	}

	partial void UpdateUnitTracking();

	partial void UpdateBuildingDrag();

	/// <summary>
	/// A tap on the map (one touch ending), while the player has control: where buildings are
	/// picked it selects the building under it; in a real-time battle the object under it takes the
	/// click, as UICamera sends it; in a battle it drops the unit chosen on the unit bar there. A
	/// finger that places a picked building is no tap.
	/// </summary>
	private void UpdateTouch()
	{
		if ( DisableClientControl || Input.touchCount != 1 || ( IsBuildingScene() && UpdateFingerPick( Input.GetTouch( 0 ).phase ) ) )
		{
			return;
		}
		if ( m_eDragMode == eDragMode.PickBuilding || Input.GetTouch( 0 ).phase != TouchPhase.Ended )
		{
			return;
		}
		if ( IsBuildingScene() )
		{
			TBuildingObj kBuilding = CheckPickObject() as TBuildingObj;
			if ( kBuilding != null )
			{
				kBuilding.Select();
			}
		}
		else if ( Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMBATTLE )
		{
			TBaseObj kPicked = BattleRoomViewer.IsRTS ? CheckPickObject() : null;
			if ( kPicked != null )
			{
				kPicked.baseGO.SendMessage( "OnClick", SendMessageOptions.DontRequireReceiver );
			}
			else
			{
				TapDropUnit();
			}
		}
	}

	/// <summary>
	/// The scenes where buildings are picked and moved: the territory, its edit mode, the castle
	/// extension and the quest map's editor (CQuestTerritoryEdit).
	/// </summary>
	private static bool IsBuildingScene()
	{
		Teldetec.Framework.Stage.Scene.Type eScene = Teldetec.Framework.Stage.Scene.CurScene;
		return eScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY || eScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY_EDIT || eScene == Teldetec.Framework.Stage.Scene.Type.EXTENSION || eScene == Teldetec.Framework.Stage.Scene.Type.SpecialTerritoryEditScene;
	}

	/// <summary>
	/// A finger put down on a picked building starts its drag (SetdragBuildingFixPos; none while
	/// nothing is picked: a building's own CancelSelect leaves it on the manager's list); when the
	/// finger that moved it lifts, the building is released there, or goes back where it was if it
	/// cannot stand there (ReleaseCancelSelectBuilding); a new building from the shop stays picked
	/// for its OK. True while the touch is such a drag's; a finger lifted without moving it is a tap.
	/// </summary>
	private bool UpdateFingerPick( TouchPhase ePhase )
	{
		TSelectBuildingManager kManager = NrTSingleton<TSelectBuildingManager>.Instance;
		RaycastHit kHit;
		if ( ePhase == TouchPhase.Began && m_eDragMode == eDragMode.None && kManager.SelectObj != null && Physics.Raycast( CamMain.ScreenPointToRay( GetInputPoint() ), out kHit, float.MaxValue, -1 ) && kHit.collider != null )
		{
			kManager.SetdragBuildingFixPos( kHit, ref m_eDragMode );
			m_bFingerPick = m_eDragMode == eDragMode.PickBuilding;
		}
		else if ( ePhase == TouchPhase.Ended && m_bFingerPick )
		{
			m_bFingerPick = false;
			m_eDragMode = eDragMode.None;
			if ( kManager.isDrag == false )
			{
				return false;
			}
			if ( kManager.SelectObj != null && kManager.SelectObj.tempObject )
			{
				kManager.ReleaseSelectBuilding();
			}
			else
			{
				kManager.ReleaseCancelSelectBuilding();
			}
			return true;
		}
		return m_bFingerPick;
	}

	public void SetCamArea( float x, float y, float width, float height )
	{
		m_CamArea = new Rect( x, y, width, height );
	}

	/// <summary>
	/// Brings the camera back inside the camera area after the area changed.
	/// </summary>
	public void AdjustCamera()
	{
		Vector3 kTarget = FollowTarget.transform.position;
		SetCameraPos( kTarget.x, kTarget.z );
	}

	public void SetDragMode( eDragMode mode )
	{
		m_eDragMode = mode;
	}

	public void SetBeforeLandingTouch( bool isTouch )
	{
		m_bBeforeLandingTouch = isTouch;
	}

	public static void Show_CameraPASSUI( bool bShow )
	{
		s_bShowCameraPassUI = bShow;
	}

	public Vector3 GetInputPoint()
	{
		return ReadInputPoint();
	}

	private static Vector3 ReadInputPoint()
	{
		if ( Input.touchCount > 0 )
		{
			Vector2 kTouch = Input.GetTouch( 0 ).position;
			return new Vector3( kTouch.x, kTouch.y, 0f );
		}
		return Input.mousePosition;
	}

	public Vector3 Convert_WolrdToScreenPoint_V2( Vector3 worldPos )
	{
		return CamMain.WorldToScreenPoint( worldPos );
	}

	/// <summary>
	/// The terrain point under a screen point; false where no terrain is there.
	/// </summary>
	public static bool PickTerrain( Vector3 screenPos, out Vector3 pos )
	{
		return Pick( screenPos, 1 << LayerMask.NameToLayer( "D00_TERRAIN" ), out pos );
	}

	/// <summary>
	/// The ground point under a screen point where a magic lands: the ground, not only the terrain.
	/// </summary>
	public static bool PickMagicTerrain( Vector3 screenPos, out Vector3 pos )
	{
		return Pick( screenPos, 1 << LayerMask.NameToLayer( "D00_Ground" ), out pos );
	}

	private static bool Pick( Vector3 screenPos, int layerMask, out Vector3 pos )
	{
		pos = Vector3.zero;
		if ( CamMain == null )
		{
			return false;
		}

		RaycastHit kHit;
		if ( Physics.Raycast( CamMain.ScreenPointToRay( screenPos ), out kHit, float.MaxValue, layerMask ) == false )
		{
			return false;
		}
		pos = kHit.point;
		return true;
	}

	public static Vector3 GetTerrainPosFromInput()
	{
		Vector3 kPos;
		PickTerrain( ReadInputPoint(), out kPos );
		return kPos;
	}

	public static Vector3 GetTerrainPosFromScreenCenter()
	{
		Vector3 kPos;
		PickTerrain( new Vector3( Screen.width * 0.5f, Screen.height * 0.5f, 0f ), out kPos );
		return kPos;
	}

	//------------------------------------------------------------------------------------------
	// Selection
	//------------------------------------------------------------------------------------------

	public List<GameObject> Get_SelectGameObjList()
	{
		return m_SelectGameObjList;
	}

	public List<GameObject> Get_Prev_SelectGameObjList()
	{
		return m_PrevSelectGameObjList;
	}

	public int GetCount_SelectGameObjList()
	{
		return m_SelectGameObjList.Count;
	}

	public void Add_SelectGameObj( GameObject go )
	{
		if ( go != null && m_SelectGameObjList.Contains( go ) == false )
		{
			m_SelectGameObjList.Add( go );
		}
	}

	public void Remove_SelectObj( GameObject go )
	{
		m_SelectGameObjList.Remove( go );
		if ( SelectGameObject == go )
		{
			SelectGameObject = null;
		}
	}

	/// <summary>
	/// Makes go the selected object; the one selected before becomes Pre_SelectGameObject. With
	/// bAdd it joins the group too.
	/// </summary>
	public void Select_SelObj( GameObject go, bool bAdd )
	{
		if ( SelectGameObject != go )
		{
			Pre_SelectGameObject = SelectGameObject;
		}
		SelectGameObject = go;
		if ( bAdd )
		{
			Add_SelectGameObj( go );
		}
	}

	public void DeSelect_SelObj()
	{
		if ( SelectGameObject != null )
		{
			m_SelectGameObjList.Remove( SelectGameObject );
		}
		SelectGameObject = null;
	}

	public void DeSelect_PreSelObj()
	{
		Pre_SelectGameObject = null;
	}

	/// <summary>
	/// Drops the whole selection; the group is kept as the previous one.
	/// </summary>
	public void DeSelect_AllObj()
	{
		m_PrevSelectGameObjList.Clear();
		m_PrevSelectGameObjList.AddRange( m_SelectGameObjList );
		m_SelectGameObjList.Clear();
		Pre_SelectGameObject = SelectGameObject;
		SelectGameObject = null;
		m_MultiMoveReserved.Clear();
	}

	/// <summary>
	/// One of the selected objects, the same one for the whole frame.
	/// </summary>
	public GameObject GetRandomObjForFrame()
	{
		if ( m_iRandomObjFrame != m_iFrame )
		{
			m_iRandomObjFrame = m_iFrame;
			m_RandomObj = ( m_SelectGameObjList.Count == 0 ) ? null : m_SelectGameObjList[Random.Range( 0, m_SelectGameObjList.Count )];
		}
		return m_RandomObj;
	}

	/// <summary>
	/// Where one unit of a moving group goes: the group stands in a square around destPos, size
	/// apart, in the order of the selection. A unit alone goes to destPos.
	/// </summary>
	public Vector3 GetUnitGroupMovePos( GameObject go, Vector3 destPos, float size )
	{
		int iIndex = m_SelectGameObjList.IndexOf( go );
		int iCount = m_SelectGameObjList.Count;
		if ( iIndex < 0 || iCount <= 1 )
		{
			return destPos;
		}

		int iCols = (int)Mathf.Ceil( Mathf.Sqrt( iCount ) );
		int iRows = ( iCount + iCols - 1 ) / iCols;
		destPos.x += ( ( iIndex % iCols ) - ( iCols - 1 ) * 0.5f ) * size;
		destPos.z += ( ( iIndex / iCols ) - ( iRows - 1 ) * 0.5f ) * size;
		return destPos;
	}

	public void AddMultiMoveReserved( long id, long targetID, float x, float z )
	{
		MultiMoveReserved kReserved = new MultiMoveReserved();
		kReserved.ID = id;
		kReserved.TargetID = targetID;
		kReserved.X = x;
		kReserved.Z = z;
		m_MultiMoveReserved.Add( kReserved );
	}
}

/*
 * Keeps one persistent component that finds the minimap sprite, converts positions between the 3D
 * battlefield and that sprite, and spawns timed effect markers on it. Instance builds the root
 * object on first access, and UiMiniMap looks the sprite up lazily. Every conversion goes through
 * the fog-of-war system's UI space, scaled by the sprite's local size. ShowMinimapEffect counts
 * spawns per effect name, and names with a registered limit are also tracked so Update can destroy
 * them after their lifetime and free a slot.
 */
using UnityEngine;

using Simulator;
using System.Collections.Generic;


public class PvpMiniMap : MonoBehaviour
{
	static GameObject RootGameObject = null;
	static string RootGameObjectName = "@PVPMiniMap";
	static PvpMiniMap Inst = null;
	/// <summary>
	/// After DestroyInstance, the destroyed component compares equal to null under Unity's
	/// overloaded ==, so the next access builds a new root.
	/// </summary>
	public static PvpMiniMap Instance
	{
		get
		{
			if (Inst == null)
			{
				RootGameObject = new GameObject(RootGameObjectName);
				Inst = RootGameObject.AddComponent<PvpMiniMap>();
				DontDestroyOnLoad(RootGameObject);

			}
			return Inst;
		}
	}


	private UISprite uiMiniMap = null;
	public UISprite UiMiniMap
	{
		get
		{
			// While the field is null, every read retries InitUiMiniMap, so reads outside a
			// supported battle keep returning null.
			if (uiMiniMap == null)
				InitUiMiniMap();
			
			return uiMiniMap;
		}
		set
		{
			uiMiniMap = value;
		}
	}

	public bool InitUiMiniMap()
	{
		// Outside RTS or USEMAP rooms this returns before the sprite lookup and before the
		// smart-ping limit is registered.
		if (SimBattleStage.battleRoom == null || (SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.RTS && SimBattleStage.battleRoom.BattleType != SimBattleRoom.eBattleType.USEMAP)) { return false; }

		GameObject obj = GameObject.Find("Sprite_Minimap");
		if(obj != null)
			this.UiMiniMap = obj.GetComponent<UISprite>();

		// A repeat call keeps the limit that is already registered.
		AddEffectLimitCount("eff_ui_smartping", 3);	// 스마트 핑 3 개로 제한

		if (this.uiMiniMap == null)
		{
			Debug.LogError("Sprite_Minimap 오브젝트가 없습니다.");
			return false;
		}

		return true;
	}

	private Dictionary<string, int>                         m_EffectCountList       = new Dictionary<string, int>();
	private Dictionary<string, int>                         m_EffectLimitCountList  = new Dictionary<string, int>();
	private Dictionary<string, List<tEffectInfo>> m_EffectList            = new Dictionary<string, List<tEffectInfo>>();

	private struct tEffectInfo
	{
		public GameObject   Object;
		public string       ObjectName;
		public float        fDestroyTime;
		public float        fStartTime;	
	}

	void Update()
	{
		float fTime = 0.0f;
		foreach( List<tEffectInfo> EffectInfoList in m_EffectList.Values )
		{
			for( int i = 0; i < EffectInfoList.Count; ++i )
			{
				// Real time ignores Time.timeScale. Example: an effect started at 100.0 with
				// lifetime 4 is destroyed on the first frame at or after 104.0, and its name's
				// count drops so another one may spawn.
				fTime = Time.realtimeSinceStartup - EffectInfoList[i].fStartTime;
				if( fTime >= EffectInfoList[i].fDestroyTime )
				{
					Object.Destroy( EffectInfoList[i].Object );
					DecreaseEffectCount( EffectInfoList[i].ObjectName );
					EffectInfoList.Remove( EffectInfoList[i] );
				}
			}
		}
	}

	public void LoadMinimap(int GroundMapKind)
	{
		// Loads the atlas named by the table entry's image and shows the sprite of the same name,
		// so UiMiniMap has to resolve to a sprite first.
		BaseTable.NrPvpMapInfo minfo = NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Get(GroundMapKind);
		string path = string.Format("ArtResources/UI/Atlas/{0}", minfo.image);
		GameObject atlasObj = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);

		this.UiMiniMap.atlas = atlasObj.GetComponent<UIAtlas>();
		this.UiMiniMap.spriteName = string.Format("{0}", minfo.image);
	}

	// UI 스크린 좌표로부터 FOW상의 월드 좌표를 구할 수 있다.(탭한 곳 유닛 이동 등)
	public Vector3 UIScreenToWorld3D(Vector3 clickPos)
	{
		if (UiMiniMap == null || FOWSystem.instance == null)
			return Vector3.zero;

		// clickPos goes through worldToLocalMatrix, so it is treated as a UI world point. Dividing
		// by the size gives fractions of the sprite: local (50, -20) on a 200 by 200 sprite
		// becomes (0.25, -0.1) for the fog system.
		Vector3 localPos = UiMiniMap.transform.worldToLocalMatrix.MultiplyPoint3x4(clickPos);
		localPos.x /= UiMiniMap.localSize.x;
		localPos.y /= UiMiniMap.localSize.y;

		Vector3 worldPos = FOWSystem.instance.LocalUIToWorldPosition(localPos);
		
		return worldPos;
	}
	// Screen좌표의 3d위치의 스크린 좌표 얻음
	public Vector3 World3DToUIScreen(Vector3 wpos)
	{
		// Goes from world point to minimap UI world point, then to screen pixels through NGUI's
		// current camera.
		return UICamera.currentCamera.WorldToScreenPoint(World3DToWorldUI(wpos));
	}

	// 2D 월드를 넣으면 2d에 대한 미니맵 ui좌표 얻어옴
	public Vector3 World3DToWorldUI(Vector3 wpos)
	{
		if(UiMiniMap == null || FOWSystem.instance == null)
			return Vector3.zero;

		// Reverse of UIScreenToWorld3D: fractions (0.25, -0.1) on a 200 by 200 sprite become local
		// (50, -20), which is then moved into UI world space.
		Vector3 localPos = FOWSystem.instance.WorldToLocalUIPosition(wpos);
		localPos.x *= UiMiniMap.localSize.x;
		localPos.y *= UiMiniMap.localSize.y;

		Vector3 worldPos = UiMiniMap.transform.localToWorldMatrix.MultiplyPoint3x4(localPos);
		
		return worldPos;
	}

	public Vector3 World3DToWorldUI(Vector3 wpos, float zPosition)
	{
		if(UiMiniMap == null || FOWSystem.instance == null)
			return Vector3.zero;
		
		Vector3 localPos = FOWSystem.instance.WorldToLocalUIPosition(wpos);
		localPos.x *= UiMiniMap.localSize.x;
		localPos.y *= UiMiniMap.localSize.y;
		
		Vector3 worldPos = UiMiniMap.transform.localToWorldMatrix.MultiplyPoint3x4(localPos);
		// Only the world z differs from the other overload, so each marker can sit at its own
		// depth.
		worldPos.z = zPosition;
		
		return worldPos;
	}

	// Mesh로 그려지는 방식, 연결된 FOV가 있어야함
	public bool ShowMinimapEffect(Vector3 worldPosition, string effectName, float time)
	{
		// Only PVP, BATTLE_OF_COMRADES and COMPETITION rooms that have not ended spawn anything,
		// and every other path returns false.
		if( SimBattleStage.battleRoom != null )
		{
			if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.PVP ||
			    SimBattleStage.battleRoom.Type == SimBattleRoom.eType.BATTLE_OF_COMRADES ||
			    SimBattleStage.battleRoom.Type == SimBattleRoom.eType.COMPETITION)
			{
				if( !SimBattleStage.battleRoom.IsEndGame )
				{
					if( BattleRoomViewer.Instance.minimapEffectList == null )
					{
						// Minimap은 시작 게임 오브젝트의 컴포넌트가 다 쪼가리 쪼가리 붙어 있어서, 이런 코드가 들어감.
						BattleRoomViewer.Instance.AttachMinimapObject();
					}

					if( BattleRoomViewer.Instance.minimapEffectList != null )
					{
						// A cap applies only when the name has both a limit and a count. With
						// limit 3 and count 3 this returns false, while a name that was never
						// spawned reads -1 and passes.
						if( GetEffectLimitCount( effectName ) != -1 && GetEffectCount( effectName ) != -1 )
						{
							if( GetEffectLimitCount( effectName ) <= GetEffectCount( effectName ) )
							{
								return false;
							}
						}

						AddEffectCount( effectName );

						string resourcePath = effectName;
						Object obj = TsLoaderManager.Instance.Load_Object(resourcePath, TsLoadRequest.LoadType.None);
						GameObject newObj = (GameObject)Object.Instantiate(obj);

						if (newObj.transform.parent != null)
						{
							Debug.LogError(newObj.transform.parent.name);
						}
						FOWRevealer revealer = newObj.AddComponent<FOWRevealer>();
						revealer.SetRange(0,0,0);
						
						// These are captured before reparenting because Unity keeps the world
						// transform when the parent changes, which rewrites local rotation and
						// scale; SetData puts them back.
						Quaternion oldRotation = newObj.transform.localRotation;
						Vector3 oldScale = new Vector3(newObj.transform.localScale.x, newObj.transform.localScale.y, newObj.transform.localScale.z);
						
						newObj.transform.parent = InstantObjectManager.GetRoot().transform;
						newObj.transform.position = worldPosition;
						
						PvpMiniMapUnitPosition mupos = newObj.AddComponent<PvpMiniMapUnitPosition>();
						mupos.SetData(worldPosition, oldRotation, oldScale);

						// Tracked names are destroyed by Update, which lowers their count. Other
						// names are destroyed by Unity after time seconds, and their count only
						// rises, but it is never read because they have no limit.
						if( GetEffectLimitCount( effectName ) != -1 )
						{
							tEffectInfo info;
							info = new tEffectInfo();
							info.Object = newObj;
							info.ObjectName = effectName;
							info.fStartTime = Time.realtimeSinceStartup;
							info.fDestroyTime = time;

							AddEffectList( effectName, info );
						}
						else
						{
							DestroyObject(newObj, time);
						}

						return true;
					}
				}
			}
		}

		return false;
	}

	private void AddEffectList( string strKey, tEffectInfo tInfo )
	{
		if( m_EffectList.ContainsKey( strKey ) )
		{
			m_EffectList[ strKey ].Add( tInfo );
		}
		else
		{
			List<tEffectInfo> EffectInfoList = new List<tEffectInfo>();
			EffectInfoList.Add( tInfo );
			m_EffectList.Add( strKey, EffectInfoList );;
		}
	}

	private void AddEffectCount( string strKey )
	{
		if( m_EffectCountList.ContainsKey( strKey ) )
		{
			m_EffectCountList[ strKey ]++;
		}
		else
		{
			m_EffectCountList.Add( strKey, 1 );
		}
	}

	private void DecreaseEffectCount( string strKey )
	{
		if( m_EffectCountList.ContainsKey( strKey ) )
		{
			m_EffectCountList[ strKey ]--;
		}
	}

	/// <summary>
	/// -1 marks a name that was never spawned.
	/// </summary>
	private int GetEffectCount( string strKey )
	{
		if( m_EffectCountList.ContainsKey( strKey ) )
		{
			return m_EffectCountList[ strKey ];
		}
		return -1;
	}

	/// <summary>
	/// The first limit registered for a name wins.
	/// </summary>
	private void AddEffectLimitCount( string strKey, int iLimitCnt )
	{
		if( !m_EffectLimitCountList.ContainsKey( strKey ) )
		{
			m_EffectLimitCountList.Add( strKey, iLimitCnt );
		}
	}

	private int GetEffectLimitCount( string strKey )
	{
		if( m_EffectLimitCountList.ContainsKey( strKey ) )
		{
			return m_EffectLimitCountList[ strKey ];
		}
		return -1;
	}


	public void DestroyInstance()
	{
		// Destroying the root triggers OnDestroy, which removes tracked effects; untracked ones
		// keep their timed destroy.
		Destroy(PvpMiniMap.RootGameObject);
	}
	
	void OnDestroy()
	{
		foreach( List<tEffectInfo> EffectInfoList in m_EffectList.Values )
		{
			for( int i = 0; i < EffectInfoList.Count; ++i )
			{
				Object.Destroy( EffectInfoList[i].Object );
			}
		}

	}

}

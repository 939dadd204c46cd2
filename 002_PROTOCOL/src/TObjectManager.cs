/*
 * Tracks the building and unit wrappers in the scene and builds the prefab templates they are made
 * from. The Create methods get a prefab path from the base tables and pass it through _AddObject
 * to the wrapper's CreateGameObject. Each wrapper is then kept in one static list, which the
 * Delete, Clear and Prepare methods walk. GetGameObject and the loader callbacks fill two template
 * caches with lowercase keys, parented under persistent caching roots, and the Clear_Caching
 * methods tear these down. TObjectPool keeps a stack of inactive building-part instances for each
 * key, and GetObjectPool never pops the last one.
 */
using System.Collections.Generic;
using UnityEngine;
using Simulator;
using System.IO;
public static class TObjectManager
{
	/// <summary>
	/// Prefix joined with the table's PrefPath or the prop code to form the building prefab paths
	/// handed to the wrappers.
	/// </summary>
	public const string BUILDING_PATH = "Prefabs/building/";

	private static GameObject buildingroot;							// 기본 건물들			
	private static GameObject unitroot;								// 기본 유닛들
	private static GameObject caching_buildingroot;					// 로딩 완료된 건물리소스들		
	private static GameObject caching_unitroot;						// 로딩 완료된 유닛리소스들		

	/// <summary>
	/// Holds every wrapper created through _AddObject; the Delete and Clear methods remove entries
	/// from it, and GetObjCount reports its size.
	/// </summary>
	static List<TBaseObj> list = new List<TBaseObj>();
	/// <summary>
	/// Templates keyed by the lowercase prefab file name, including the colour suffix when
	/// GetGameObject built the name. Values are inactive objects under the unit caching root, and
	/// the first entry stored for a key wins.
	/// </summary>
	private static Dictionary<string, GameObject> object_UnitCache = new Dictionary<string, GameObject>();
	/// <summary>
	/// Building counterpart of object_UnitCache, filled by the same methods when isbuilding is
	/// true.
	/// </summary>
	private static Dictionary<string, GameObject> object_BuildingCache = new Dictionary<string, GameObject>();           // 프리팹이 있을때만 이함수 사용하고 프리팹 null 이라면 이함수 사용하지 마세요.

	#region Resource_Loaing

	/// <summary>
	/// Returns an inactive template tinted for the team, reusing a cached one when there is one.
	/// The path is lowercased and given a team colour suffix, and the cache is checked under the
	/// suffixed file name. On a miss the plain template, from the cache or the loader, is cloned,
	/// dyed, parked below the map and cached under the suffixed name. Returns null only when no
	/// plain template can be found.
	/// </summary>
	public static GameObject GetGameObject( long owner_uid, string prefName, bool isbuilding, string code, int kind, int subKind, bool bAlly, int _battleType, TsLoadRequest.LoadType loadType )
	{
        // Lowercased first so both the suffixed and the plain name match the lowercase cache keys.
        prefName = prefName.ToLower();

		// origPrefName keeps the name before the colour suffix; it is the key of the shared undyed
		// template that dyed copies are cloned from.
		string origPrefName = prefName;
        GameDef.eBattleType battleType = (GameDef.eBattleType)_battleType;


		/** 팀전과 매치하기 위해 색상 바꾸자
		 @brief 1. PPS 게임타입이면 적용한다
				2. 토벌전 게임타입이면 적용한다	
		*/
		if ( battleType == GameDef.eBattleType.BATTLE_TYPE_4_VS_4) { // PPS
			// Kind 17 with subKind 1 or 2 uses a "_left" prefab, added to both names so the plain
			// template and the dyed copy agree. Example: "p" becomes "p_left", and then
			// "p_left_red" for an enemy building.
			if (kind == 17) {
				if (subKind == 1 || subKind == 2) { //방벽 건축물
					prefName = string.Format("{0}_left",prefName);
					origPrefName = prefName;
				}
			}

			
			// Suffix rule here: a unit with subKind 1 is green for allies and purple for enemies;
			// any other object is blue for allies and red for enemies.
			string color = "_blue";
			if (isbuilding == false && subKind == 1) { //병사
				if (bAlly) {
					color = "_green";
				}
				else {
					color = "_purple";
				}
			}
			else {
				if (bAlly == false) {
					color = "_red";
				}
			}
			
			prefName += color;
		}
		else { // 토벌,PVP
			// The player lookup runs for every battle type other than 4v4, but only the two RTS
			// types use it. Other types get no suffix, so the coloured and plain names are equal.
			var player = SimBattleStage.battleRoom.GetPlayer( owner_uid );
			if ( battleType == GameDef.eBattleType.BATTLE_TYPE_RTS ) {
				// userNum is zero-based: 0 to 3 map to blue, green, red and purple, and any other
				// value maps to blue.
				switch ( player.userNum + 1 ) {
					case 1 : prefName += "_blue";	break;
					case 2 : prefName += "_green";	break;
					case 3 : prefName += "_red";	break;
					case 4 : prefName += "_purple";	break;
					default : prefName += "_blue";	break;
				}
			}
			else if ( battleType == GameDef.eBattleType.BATTLE_TYPE_RTS_PVP )
			{
				// PVP appends the player's colour value as it is, so a value of 3 gives "_3".
				prefName += string.Format( "_{0}", player.userColor );
			}
		}

		// Only file names serve as cache keys, so the folders in a path never split entries.
		string str = Path.GetFileName(prefName);
		string origStr = Path.GetFileName(origPrefName);


		// A hit returns the cached object itself, not a copy, so every caller asking for the same
		// colour shares one template.
		GameObject cacheObj = Get_ObjectCache( isbuilding, str.ToLower() );
		if ( cacheObj != null )
			return cacheObj;

		// The plain template is the clone source; it is loaded from origPrefName only when neither
		// cache lookup finds it.
		cacheObj = Get_ObjectCache(isbuilding, origStr.ToLower());
		if ( cacheObj == null )
			cacheObj = TsLoaderManager.Instance.Load_Object( origPrefName, loadType );

		if ( cacheObj == null )
		{
			NDebug.Log( "Can't find obj prefab" + origPrefName );
			return null;
		}


		// The clone is dyed, not the shared plain template, so the plain one stays undyed for the
		// other colours.
		GameObject go = Object.Instantiate( cacheObj ) as GameObject;
		go.transform.parent = GetCachingRoot( isbuilding );
		// Parked out of view under the caching root until a wrapper uses it.
		go.transform.position = new Vector3( 0, -100.0f, 0 );

		// Named after the suffixed file name so the name matches the key it is cached under below.
		go.name = Path.GetFileName( prefName );

		Color dyeColor;
		// Dye colour choice: RTS rooms use the owner's PVP colour or seat number. Outside RTS,
		// soldiers with subKind 1 use the table's ally or enemy unit colour, and everything else
		// is blue for allies and red for enemies.
		if (BattleRoomViewer.IsRTS)
		{
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( owner_uid );
			// In PVP the colour table type is chosen by isbuilding and indexed by userColor
			// directly.
			if (SimBattleStage.battleRoom.Type == SimBattleRoom.eType.PVP)
			{
				BaseTable.TableColorInfo.eColorType type = BaseTable.TableColorInfo.eColorType.CT_CHAR;
				if ( isbuilding )
					type = BaseTable.TableColorInfo.eColorType.CT_BUILDING;

				dyeColor = GlobalFunc.GetColor(type, player.userColor);
			}
			else
			{
				if ( isbuilding )
				{
					// Same seat mapping as the suffix: userNum 0 to 3 give blue, green, red and
					// purple, and any other value gives blue.
					switch (player.userNum+1) {
						case 1: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE); break;
						case 2: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_GREEN); break;
						case 3: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_RED); break;
						case 4: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_PURPLE); break;
						default: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE); break;
					}
				}
				else
				{
					switch (player.userNum+1) {
						case 1: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE); break;
						case 2: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eColorName.CN_GREEN); break;
						case 3: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eColorName.CN_RED); break;
						case 4: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eColorName.CN_PURPLE); break;
						default: dyeColor = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE); break;
					}
				}
			}
		}
		else if ( GameDef.IsSoldier( kind ) && subKind == 1 ) {
			if ( bAlly ) {
				dyeColor = GlobalFunc.GetColor( BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eUnitColor.Ally );
			}
			else {
				dyeColor = GlobalFunc.GetColor( BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eUnitColor.Enemy );
			}
		}
		else {
			if ( bAlly ) {
				if ( isbuilding ) {
					dyeColor = GlobalFunc.GetColor( BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE );
				}
				else {
					dyeColor = GlobalFunc.GetColor( BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE );
				}
			}
			else {
				if ( isbuilding ) {
					dyeColor = GlobalFunc.GetColor( BaseTable.TableColorInfo.eColorType.CT_BUILDING, (int)BaseTable.TableColorInfo.eColorName.CN_RED );
				}
				else {
					dyeColor = GlobalFunc.GetColor( BaseTable.TableColorInfo.eColorType.CT_CHAR, (int)BaseTable.TableColorInfo.eColorName.CN_RED );
				}
			}
		}

		// Runs last so that in a multi-team room the team colour replaces whatever colour was
		// chosen above.
		MultiTeamDyeColorSetting(kind, owner_uid, ref dyeColor, isbuilding);
		MaterialController.ChangeColor( go, "_DyeColor", dyeColor );
		go.SetActive( false );	// 게임 시작전에는 꺼놓고 있자. TParticleObj에서 갯수를 셀 때, 꺼지지 않음.
								// 캐싱이 끝나고 Show할 때, 파티클 정보 검색해서 쌓아준다.
		Object.DontDestroyOnLoad( go );
        // Cached under the suffixed name so the next call with the same colour returns at the
        // early check; Add_ObjectCache also keeps it under the same caching root.
        Add_ObjectCache(isbuilding, str, go);
		return go;
	}

	/// <summary>
	/// Does nothing unless TeamManager reports a multi-team room; otherwise it overwrites color
	/// with the owner's team colour for a building or a character.
	/// </summary>
	private static void MultiTeamDyeColorSetting(int iKind, long owner_uid, ref Color color, bool isBuilding)
	{
		if ( TeamManager.Instance.GetMultiTeam() == false) 
			return;

		Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( owner_uid );

		if (isBuilding == true) {
			color = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.CT_BUILDING, player);
		}
		else {
			color = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.CT_CHAR, player);
		}
	}

    /// <summary>
    /// Lowercases the key again so callers passing mixed case still match; returns null on a miss
    /// instead of throwing.
    /// </summary>
    private static GameObject Get_ObjectCache(bool bBuilding, string prefName)
    {
        prefName = prefName.ToLower();
        if (bBuilding)
        {
            if (object_BuildingCache.ContainsKey(prefName))
                return object_BuildingCache[prefName];
        }
        else
        {
            if (object_UnitCache.ContainsKey(prefName))
                return object_UnitCache[prefName];
        }
        return null;
    }

    /// <summary>
    /// Registers a template under its lowercase key. If the key already exists, the first object
    /// stays and the new one is neither stored nor reparented. Only a newly stored object is moved
    /// under the caching root.
    /// </summary>
    public static void Add_ObjectCache(bool bBuilding, string prefName, GameObject go)
    {
        prefName = prefName.ToLower();

        if (bBuilding)
        {
            if (object_BuildingCache.ContainsKey(prefName)) 
                return; 
            object_BuildingCache.Add(prefName, go);
        }
        else
        {
            if (object_UnitCache.ContainsKey(prefName))
                return;
            object_UnitCache.Add(prefName, go);
        }
        go.transform.parent = GetCachingRoot(bBuilding);
    }
	#endregion

	/// <summary>
	/// Creates the persistent root on demand. After the root is destroyed, Unity's null comparison
	/// is true again, so the next call makes a new one.
	/// </summary>
	public static Transform GetBuildingRoot()
	{
		if ( buildingroot == null ) {
			buildingroot = new GameObject( "@Building Root" );
			Object.DontDestroyOnLoad( buildingroot );
		}
		return buildingroot.transform;
	}

	/// <summary>
	/// Same on-demand creation as GetBuildingRoot, for units.
	/// </summary>
	public static Transform GetUnitRoot()
	{
		if ( unitroot == null ) {
			unitroot = new GameObject( "@Unit Root" );
			Object.DontDestroyOnLoad( unitroot );
		}
		return unitroot.transform;
	}

	/// <summary>
	/// Returns the building or unit caching root, creating it when needed. Clear_UnitCaching and
	/// Clear_BuildingCaching destroy these roots, and the next call recreates them.
	/// </summary>
	public static Transform GetCachingRoot( bool bBuilding )
	{
		if ( bBuilding ) {
			if ( caching_buildingroot == null ) {
				caching_buildingroot = new GameObject( "@BuildingObj Caching" );
				Object.DontDestroyOnLoad( caching_buildingroot );
			}
			return caching_buildingroot.transform;
		}
		else {
			if ( caching_unitroot == null ) {
				caching_unitroot = new GameObject( "@UnitObj Caching" );
				Object.DontDestroyOnLoad( caching_unitroot );
			}
			return caching_unitroot.transform;
		}
	}

	public static int GetObjCount()
	{
		return list.Count;
	}

	/// <summary>
	/// Short form for callers without drag placement: forwards with isDragTempObject false and uses
	/// the 4v4 battle type by default.
	/// </summary>
	public static TBuildingObj CreateBuilding( long owner_uid, short id, long idx, float x, float y, int kind, int subkind, int level, bool bAlly = true, bool bOwner = true, int battleType = (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4 )
	{
		return CreateBuilding(owner_uid, id, idx, x, y, kind, subkind, level, bAlly, bOwner, battleType, false);
	}

	/// <summary>
	/// Builds a building wrapper, adds it to list and blocks its footprint on the territory map.
	/// Returns null when the building table has no entry for the kind and level. The unit table
	/// entry is optional and only redirects props and beacons.
	/// </summary>
	public static TBuildingObj CreateBuilding( long owner_uid, short id, long idx, float x, float y, int kind, int subkind, int level, bool bAlly, bool bOwner, int battleType, bool isDragTempObject )
	{
		// 1. 건물 데이터의 경로를 구한다.
		BaseTable.NrUnitInfoType eUnitInfoType = BaseTable.NrUnitInfoType.SIEGE;
		// Both RTS battle types read the RTS tables and every other type reads the siege tables;
		// the building table type follows the unit one.
		if ( battleType == (int)GameDef.eBattleType.BATTLE_TYPE_RTS )
			eUnitInfoType = BaseTable.NrUnitInfoType.RTS;
		else if ( battleType == (int)GameDef.eBattleType.BATTLE_TYPE_RTS_PVP )
			eUnitInfoType = BaseTable.NrUnitInfoType.RTS;

		BaseTable.NrBuildingInfoType eBuildingInfoType = BaseTable.NrBuildingInfoType.SIEGE;
		if ( eUnitInfoType == BaseTable.NrUnitInfoType.RTS )
			eBuildingInfoType = BaseTable.NrBuildingInfoType.RTS;
		else if ( eUnitInfoType == BaseTable.NrUnitInfoType.RTS )
			eBuildingInfoType = BaseTable.NrBuildingInfoType.RTS;
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( kind, level, eBuildingInfoType );
		if ( buildingInfo == null ) {
			NDebug.Log( "CreateBuilding info is null : {0}, {1}", kind, level );
			return null;
		}
		string prefPath = string.Format( "{0}{1}", BUILDING_PATH, buildingInfo.PrefPath );

		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( kind, eUnitInfoType );
		if ( nrUnitInfo != null )
		{
			// Props and beacons load from the prop folder by code instead of the table path,
			// except for the bunker.
			if ( nrUnitInfo.Type == (int)GameDef.eUnitType.Prop || nrUnitInfo.Type == (int)GameDef.eUnitType.Beacon )
			{
				if ( kind != (int)GameDef.eBUILDING_ID.BUNKER )
					prefPath = string.Format( "{0}prop/{1}", BUILDING_PATH, buildingInfo.Code );
			}
		}

		// PVP 전용 프리팹이 있는 경우 PVP 전용 프리팹을 쓴다.
		if ( battleType == (int)GameDef.eBattleType.BATTLE_TYPE_RTS || battleType == (int)GameDef.eBattleType.BATTLE_TYPE_RTS_PVP )
		{
			// For RTS types, a PvP dye building gets its path from GetPvPPrefPath. That path is
			// written back to buildingInfo.PrefPath and replaces any prop path chosen above.
			if ( GameDef.IsPvPDyeBuilding( kind ) ) {
				buildingInfo.PrefPath = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetPvPPrefPath( buildingInfo.Code, buildingInfo.Level );
				prefPath = string.Format( "{0}{1}", BUILDING_PATH, buildingInfo.PrefPath );
			}
		}
        
        // 2. 건물을 추가한다.
		TBuildingObj obj = new TBuildingObj();
		obj.isDragTempObject = isDragTempObject;
		int sizeX = buildingInfo.SizeX;
		int sizeY = buildingInfo.SizeY;
		// Subkind 1 or 3 swaps width and depth for the map block; a 2x3 building with subkind 1
		// blocks 3x2 cells. The swapped sizes are not passed to _AddObject.
		if (subkind == 1 || subkind == 3) {
			int temp = sizeX;
			sizeX = sizeY;
			sizeY = temp;
		}
		
		_AddObject( owner_uid, id, idx, obj, prefPath, x, y, kind, subkind, level, buildingInfo.Code, bAlly, bOwner, battleType );


		// 3. 지도에 표시한다.
        NrTSingleton<TerritoryMap>.Instance.AddBlock(NrTSingleton<TerritoryMap>.Instance.GetCell(x, y), sizeX, sizeY, kind);
        
		return obj;
	}

	/// <summary>
	/// Works like CreateBuilding with three differences: the table type comes from
	/// BattleRoomViewer.BattleType, the table PrefPath is used with no prop or PvP override, and no
	/// map cells are blocked. The integer coordinates are passed on as floats.
	/// </summary>
	public static TBuildingObj CreateBuildingWithoutMap( long uid, short id, long idx, int x, int y, int kind, int subkind, int level, bool bAlly = true, bool bOwner = true, int battleType = (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4 )
	{
		// 1. 건물 데이터의 경로를 구한다.
		BaseTable.NrBuildingInfoType eBuildingInfoType;

		// USEMAP and any type not listed use the siege table; only RTS uses the RTS table.
		switch ( BattleRoomViewer.BattleType )
		{
			case SimBattleRoom.eBattleType.USEMAP: 
				eBuildingInfoType = BaseTable.NrBuildingInfoType.SIEGE;
				break;
			case SimBattleRoom.eBattleType.RTS:
				eBuildingInfoType = BaseTable.NrBuildingInfoType.RTS;
				break;
			default:
				eBuildingInfoType = BaseTable.NrBuildingInfoType.SIEGE;
				break;
		}
		BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( kind, level, eBuildingInfoType );
		if ( buildingInfo == null ) {
			NDebug.Log( "CreateBuilding info is null : {0}, {1}", kind, level );
			return null;
		}


        // 2. 건물을 추가한다.
		TBuildingObj obj = new TBuildingObj();
		_AddObject( uid, id, idx, obj, BUILDING_PATH + buildingInfo.PrefPath, x, y, kind, subkind, level, buildingInfo.Code, bAlly, bOwner, battleType );
		// 3. 지도에는 표시하지 않는다.

		return obj;
	}

	/// <summary>
	/// Deletes the first wrapper whose IDX matches and returns true, or returns false when none
	/// matches. The minimap marker is destroyed, and a building first hands its parts back through
	/// ReturnBuildingPart.
	/// </summary>
	public static bool DeleteBuilding( long idx )
	{
		foreach ( var obj in list ) {
			if ( obj.IDX != idx )
				continue;

			if ( obj.minimapUnit != null ) {
				GameObject.Destroy( obj.minimapUnit.gameObject );
			}

			if ( obj is TBuildingObj ) {
				TBuildingObj build_obj = obj as TBuildingObj;
				build_obj.ReturnBuildingPart();
				GameObject.Destroy( build_obj.baseGO );
			}
			else {
				GameObject.Destroy( obj.baseGO );
			}

			// Returning right after Remove matters, because continuing the foreach after the list
			// changed would throw InvalidOperationException.
			list.Remove( obj );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Matches by reference and lets the wrapper's OnRemove clean up instead of destroying objects
	/// here; it returns right after removal for the same reason as the IDX overload.
	/// </summary>
	public static bool DeleteBuilding( TBaseObj obj )
	{
		foreach ( var _obj in list ) {
			if ( _obj != obj )
				continue;

			_obj.OnRemove();
			list.Remove( obj );
			return true;
		}
		return false;
	}

	/// <summary>
	/// Removes only the first entry of that kind, whatever its wrapper type, and destroys only its
	/// baseGO; break stops the loop before the changed list is enumerated again.
	/// </summary>
	public static void DeleteUnit( int kind )
	{
		foreach ( var obj in list ) {
			if ( obj.kind != kind ) continue;
			Object.Destroy( obj.baseGO );
			list.Remove( obj );
			break;
		}
	}

	/// <summary>
	/// Builds a unit wrapper from the unit table's UnitPrefName with idx 0 and adds no map block.
	/// Returns null when the kind has no entry for the chosen table type.
	/// </summary>
	public static TBaseObj CreateUnit( long uid, short id, float x, float y, int kind, int subKind = 0, int level = 1, bool bAlly = true, bool bOwner = true, int battleType = (int)GameDef.eBattleType.BATTLE_TYPE_4_VS_4 )
	{
		// 1. 유닛 데이터의 경로를 구한다.
		BaseTable.NrUnitInfoType eUnitInfoType = BaseTable.NrUnitInfoType.SIEGE;
		if ( battleType == (int)GameDef.eBattleType.BATTLE_TYPE_RTS )
			eUnitInfoType = BaseTable.NrUnitInfoType.RTS;
		else if ( battleType == (int)GameDef.eBattleType.BATTLE_TYPE_RTS_PVP )
			eUnitInfoType = BaseTable.NrUnitInfoType.RTS;
		BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get( kind, eUnitInfoType );
		if ( nrUnitInfo == null ) 
			return null;

		// 2. 유닛을 추가한다.
		TBaseObj obj = new TUnitObj();
		_AddObject( uid, id, 0, obj, nrUnitInfo.UnitPrefName, x, y, kind, subKind, level, nrUnitInfo.Code, bAlly, bOwner, battleType );


		return obj;
	}

	/// <summary>
	/// Final step shared by the Create methods: the wrapper builds its GameObject and is then kept
	/// in list. A null wrapper is ignored.
	/// </summary>
	private static void _AddObject( long owner_uid, short id, long idx, TBaseObj obj, string prefPath, float x, float y, int kind, int subkind, int level, string code, bool bAlly, bool bOwner, int battleType )
	{
		if ( obj == null )
			return;

		obj.CreateGameObject( owner_uid, id, idx, prefPath, x, y, kind, subkind, level, code, bAlly, bOwner, battleType );
		list.Add( obj );
	}


	public static void UpdateObjects()
	{
	}

	/// <summary>
	/// Removes every wrapper and destroys the building and unit roots. The building root is found
	/// by name when its field is null, but the unit root is destroyed only when its field is set.
	/// The template caches are left alone.
	/// </summary>
	public static void Clear()
	{
		foreach ( var obj in list ) {
			obj.Remove();
		}
		if ( buildingroot != null ) {
			GameObject.DestroyImmediate( buildingroot );
		}
		else {
			GameObject.DestroyImmediate( GameObject.Find( "@Building Root" ) );
		}

		if ( unitroot != null ) {
			GameObject.DestroyImmediate( unitroot );
		}
		list.Clear();
	}

	public static void Clear_Unit()
	{
		// Walks backwards so that removing entry i does not shift entries still to be visited.
		for ( int i = list.Count - 1; i >= 0; --i ) {
			if ( !( list[ i ] is TUnitObj ) )
				continue;

			list[ i ].Remove();
			list.Remove( list[ i ] );
		}
	}

	public static void Clear_Building()
	{
		// Same backward walk as Clear_Unit, for building wrappers only.
		for ( int i = list.Count - 1; i >= 0; --i ) {
			if ( !( list[ i ] is TBuildingObj ) )
				continue;

			list[ i ].Remove();
			list.Remove( list[ i ] );			
		}
	}

	public static void Clear_AllObject()
	{
		// Calls Remove on every wrapper, then empties list in one step.
		for ( int i = list.Count - 1; i >= 0; --i )
			list[ i ].Remove();

		list.Clear();
	}

	public static void Clear_Caching()
	{
		// Destroys both caching roots along with their templates and empties both dictionaries;
		// templates cached afterwards recreate the roots on demand.
		Clear_UnitCaching();
		Clear_BuildingCaching();
	}

	public static void Clear_UnitCaching()
	{
		// The root is found through the field or, when the field is null, by its name. Its
		// children are destroyed with it, so the dictionary is cleared too; otherwise it would
		// keep returning destroyed objects.
		if ( caching_unitroot != null ) {
			GameObject.DestroyImmediate( caching_unitroot );
		}
		else {
			GameObject.DestroyImmediate( GameObject.Find( "@UnitObj Caching" ) );
		}

        object_UnitCache.Clear();
	}

	public static void Clear_BuildingCaching()
	{
		if ( caching_buildingroot != null ) {
			GameObject.DestroyImmediate( caching_buildingroot );
		}
		else {
			GameObject.DestroyImmediate( GameObject.Find( "@BuildingObj Caching" ) );
		}

        object_BuildingCache.Clear();
	}

	/// <summary>
	/// Switches the territory into defence setup. Units are destroyed and dropped from list. Each
	/// remaining wrapper is treated as a building: its resource icon, worker and prison counts,
	/// camp head-up and build head-up are hidden, and its HP bar is set up for defence.
	/// </summary>
	public static void PrepareBattleDefenseStage()
	{
		List<TBaseObj> removeList = new List<TBaseObj>();
		// Units are collected first and removed in a second loop, because list cannot change
		// during a foreach.
		foreach ( var obj in list ) {
			if ( !( obj is TUnitObj ) )
				continue;

			GameObject.Destroy( obj.baseGO );
			removeList.Add( obj );
		}
		foreach ( var obj in removeList ) {
			list.Remove( obj );
		}

		foreach ( var obj in list ) {
			// The direct cast requires every entry left after the unit removal to be a
			// TBuildingObj.
			TBuildingObj build_obj = (TBuildingObj)obj;
			build_obj.ShowResourceIcon(false, false);

			if (build_obj == null)
				continue;

				if(null == build_obj.baseGO) continue;

				// GetHeadUp is called with false for each head-up, and a null result skips that
				// step.
				GameObject go = NrTSingleton< HeadUpManager >.Instance.GetHeadUp(build_obj.baseGO, "Building/building_worker_palace", false);
				if (go)
				{
				   UILabel temp_label = NrTSingleton< HeadUpManager >.Instance.GetChildControl<UILabel>(go.gameObject, "worker_num"); 
				   if (null != temp_label)
				   {
						temp_label.text = string.Empty;
				   }
				}			
				go = NrTSingleton< HeadUpManager >.Instance.GetHeadUp(build_obj.baseGO, "Building/building_prison", false);
				if (go)
				{
					UILabel temp_label = NrTSingleton< HeadUpManager >.Instance.GetChildControl<UILabel>(go.gameObject, "prison_num"); 
					temp_label.text = string.Empty;
				}

				// 캠프 비활성화
				go = NrTSingleton< HeadUpManager >.Instance.GetHeadUp(build_obj.baseGO, "Building/Capacity_Camp", false);
				if (go)
					go.gameObject.SetActive(false);
				
				build_obj.Show_BuildHeadup(false, 0L, 0L, string.Empty, false);

				build_obj.HP_Bar_Initialize_Defense(true); 


		}
	}

	/***************************************
	 * @biref 전투 방어편성화면에서 원래 공적지 화면으로 돌아가기
	 * 1. 유닛 제거
	 * 2. 건물 보이기
	 * 3. 건물에 불 껐던것 다시 보이기
	 * 4. 전투 인공지능도 제거
	*/
	public static void PrepareTerritoryStageFromBattleDefneStage()
	{
		//1. 유닛 제거
		List<TBaseObj> removeList = new List<TBaseObj>();
		// Same two-pass removal as in PrepareBattleDefenseStage, since list cannot change while it
		// is enumerated.
		foreach ( var obj in list ) {
			if ( !( obj is TUnitObj ) )
				continue;

			GameObject.Destroy( obj.baseGO );
			removeList.Add( obj );
		}
		foreach ( var obj in removeList ) {
			list.Remove( obj );
		}

		//2,3
		foreach ( var obj in list ) {
			if ( !( obj is TBuildingObj ) )
				continue;

			TBuildingObj build_obj = (TBuildingObj)obj;

			build_obj.Show(true);
			build_obj.ShowDestroy(false);
			build_obj.HideFireEffect();

			// 배틀인공지능 제거.
			BattleAIController battleAI = build_obj.baseGO.GetComponent<BattleAIController>();
			// Only the AI component is destroyed; the building object stays for the territory
			// view.
			if(battleAI != null)
			{
				GameObject.Destroy( battleAI );
			}
		}
	}
	
	// check object count - for debug
	public static int GetBuildingCount()
	{
		// Debug counts read the root's direct children, not list, and give 0 before the root
		// exists.
		if ( buildingroot == null )
			return 0;

		return buildingroot.transform.childCount;
	}

	public static int GetUnitCount()
	{
		if ( unitroot == null )
			return 0;

		return unitroot.transform.childCount;
	}

	// resource manager에서 callback 처리하는 부분.
	public static void CharUnitLoadComplete_Unit( string strData, UnityEngine.Object obj )
	{
		// Loader callback for a single unit. Keeps an inactive copy named like the asset, so
		// without "(Clone)". Registers the copy with the loader's caching and with
		// object_UnitCache under strData, then counts the load.
		GameObject go = Object.Instantiate( obj ) as GameObject;
		go.transform.parent = GetCachingRoot( false );
		go.name = obj.name;
		go.SetActive( false );
		TsLoaderManager.Instance.GameObjectCaching.Add_ObjectCaching( strData, go );
        Add_ObjectCache(false, strData, go);
		++TsLoaderManager.Instance.LoadCompleteCnt;
	}

	public static void BuildingUnitLoadComplete_Unit( string strData, UnityEngine.Object obj )
	{
		// Same as the unit callback, but the copy goes under the building caching root. It gets a
		// BoxCollider and a TerritoryObject after caching, so templates from this path carry them.
		GameObject go = Object.Instantiate( obj ) as GameObject;
		go.transform.parent = GetCachingRoot( true );
		go.name = obj.name;
		go.SetActive( false );
		TsLoaderManager.Instance.GameObjectCaching.Add_ObjectCaching( strData, go );
        Add_ObjectCache(true, strData, go);

		go.AddComponent<BoxCollider>();
		go.AddComponent<TerritoryObject>();
		++TsLoaderManager.Instance.LoadCompleteCnt;
	}

	public static void CharPackLoadComplete_Unit( string strData, Object obj )
	{
		// Pack entries are registered as they are, not copied; Add_ObjectCache still moves them
		// under the unit caching root when the key is new. Progress stage 2 is then set from the
		// loaded count against the loader's total.
		TsLoaderManager.Instance.GameObjectCaching.Add_ObjectCaching( strData, obj as GameObject );
        Add_ObjectCache(false, strData, obj as GameObject);
		++TsLoaderManager.Instance.LoadCompleteCnt;
		LoginProgress.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_GAMEDATA, 2, TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt() );
	}

	public static void BuildingPackLoadComplete_Unit( string strData, Object obj )
	{
		// Same as CharPackLoadComplete_Unit but for buildings, with progress stage 3; the collider
		// and TerritoryObject are added to the pack object itself.
		GameObject go = obj as GameObject;
		TsLoaderManager.Instance.GameObjectCaching.Add_ObjectCaching( strData, go );
        Add_ObjectCache(true, strData, go);
		++TsLoaderManager.Instance.LoadCompleteCnt;
		LoginProgress.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_GAMEDATA, 3, TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt() );
		
		go.AddComponent<BoxCollider>();
		go.AddComponent<TerritoryObject>();
	}

	// building part
	public static void Building_Part_PackLoadComplete_Unit( string strData, Object obj )
	{
		// Building parts skip the template caches and seed the object pool instead; progress stage
		// 4.
		TObjectPool.Instance.SetObjectPool( strData, obj as GameObject );
		++TsLoaderManager.Instance.LoadCompleteCnt;
		LoginProgress.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_GAMEDATA, 4, TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt() );
	}

	public static void BuildingPackLoadComplete_Pack( GameObject go )
	{
		// Destroys the pack container passed in and logs completion; the other pack callbacks do
		// the same.
		GameObject.Destroy(go);
		Debug.Log("건물 팩 완료.");
	}

	// building part
	public static void Building_Part_PackLoadComplete_Pack( GameObject go )
	{
		GameObject.Destroy( go );
		Debug.Log( "건물 부품 팩 완료." );
	}

	// character
	public static void CharPackLoadComplete_Pack( GameObject go )
	{
		GameObject.Destroy( go );
		Debug.Log( "케릭 팩 완료." );
	}
}

public class TObjectPool : MonoBehaviour
{
	private static GameObject ObjectPoolRoot;
	static TObjectPool Inst;
	/// <summary>
	/// Each key's stack holds inactive instances under ObjectPoolRoot, and GetObjectPool never pops
	/// the last one.
	/// </summary>
	private Dictionary<string, Stack<GameObject>> ObjectPool= new Dictionary<string, Stack<GameObject>>();

	public static TObjectPool Instance
	{
		get {
			if ( Inst == null ) {
				ObjectPoolRoot = new GameObject( "@ObjectPool" );
				Inst = ObjectPoolRoot.AddComponent<TObjectPool>();
				Object.DontDestroyOnLoad( ObjectPoolRoot );
			}
			return Inst;
		}
	}

	/// <summary>
	/// Pools obj plus copies up to the table capacity, with at least 2 in total for a new key. A
	/// capacity of 5 gives obj and 4 copies; a missing row or a capacity of 0 gives obj and 1 copy.
	/// The copies are made after AddObject deactivates obj, so they start inactive too.
	/// </summary>
	public void SetObjectPool( string strKey, GameObject obj )
	{
		AddObject( strKey, obj );
		int OptSam = 2;
		BaseTable.NrTableObjectPoolCapacityInfo pElement = NrTSingleton<BaseTable.TableObjectPoolCapacity>.Instance.Get(strKey);
		if (pElement != null)
		{
			OptSam = pElement.iCapacity;
		}
		if(OptSam < 2)
			OptSam = 2;
		// Starts at 1 because obj itself is already the first entry.
		for (int i = 1; i < OptSam; ++i) {
			ObjectPool[strKey].Push( CreateObjectInstance( obj ) );
		}
	}

	private void AddObject( string strKey, GameObject obj )
	{
		obj.transform.parent = ObjectPoolRoot.transform;
		obj.SetActive(false);

		if ( ObjectPool.ContainsKey( strKey ) ){
			ObjectPool[strKey].Push( obj );
		}
		else {
			Stack<GameObject> stack = new Stack<GameObject>();
			stack.Push( obj );
			ObjectPool.Add( strKey, stack );
		}
	}

	/// <summary>
	/// Hands out one pooled instance, still inactive and under the pool root. Returns null and logs
	/// an error when the stack is empty or a clone fails.
	/// </summary>
	public GameObject GetObjectPool( string strKey )
	{
		// Missing art: a part that no preloaded pack brought is pooled as the loader's blank
		// placeholder.
		if ( !ObjectPool.ContainsKey( strKey ) )
			SetObjectPool( strKey, TsLoaderManager.Instance.Load_Object( strKey ) );
		if ( ObjectPool.ContainsKey( strKey ) ){
			GameObject resultObj = null;
			int iCount = ObjectPool[strKey].Count;
			// With one instance left, a clone of it is pushed and then popped, so the stack stays
			// at 1 and keeps the original as the clone source.
			if(iCount > 0)
			{
				// 하나만 남을 시, 재사용을 할 수 없으니, 미리 객체 하나 더 생성.
				if(iCount == 1)
				{
					GameObject go = CreateObjectInstance(ObjectPool[strKey].Peek());
					if (go == null)
					{
						Debug.LogError(string.Format("TObjectPool - {0} 오브젝트를 만들 수 없습니다. null 입니다. count:{1}", strKey, ObjectPool[strKey].Count));
						return null;
					}
					else
						ObjectPool[strKey].Push(go);
				}

				resultObj = ObjectPool[strKey].Pop();
				if (resultObj == null)
					Debug.LogError(string.Format("TObjectPool - {0} 오브젝트는 null 입니다. count:{1}", strKey, ObjectPool[strKey].Count));
				return resultObj;
			}
			else
			{
				Debug.LogError(string.Format("TObjectPool - {0} 오브젝트가 존재하지 않습니다.", strKey));
			}
		}
		return null;
	}

	/// <summary>
	/// Files the object back under its GameObject name, so a pooled copy must keep its template's
	/// name. A name with no stack starts a new one.
	/// </summary>
	public void ReturnObject( GameObject obj )
	{
		if(obj == null)
			return;

		AddObject(obj.name, obj);
	}

	/// <summary>
	/// Copies keep the source's name, without "(Clone)", so that ReturnObject finds the right stack
	/// by name.
	/// </summary>
	private GameObject CreateObjectInstance( GameObject obj )
	{
		GameObject newGO = Object.Instantiate( obj ) as GameObject;
		newGO.name = obj.name;
		newGO.transform.parent = ObjectPoolRoot.transform;
		return newGO;
	}

	/// <summary>
	/// Drops all stacks, destroys the root along with every pooled object and this component, and
	/// clears Inst so the next Instance call builds a fresh pool.
	/// </summary>
	public void Release()
	{

		ObjectPool.Clear();
		GameObject.DestroyImmediate( ObjectPoolRoot );
		Inst = null;
	}
	
}

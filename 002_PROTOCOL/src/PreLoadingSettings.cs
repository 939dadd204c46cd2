/*
 * Preloads game assets listed in an NDT data file during login, as a singleton component kept
 * across scene loads that does its work in coroutines. Load starts LoadCorutine, which reads root
 * paths and pack paths from the file's sections. It then loads each pack type in turn through
 * TsLoaderManager, and after that the remaining table rows one by one, either synchronously or
 * asynchronously. Per-type arrays indexed by ePack_Type carry the state between these steps.
 * CompletePostProgress clears most of that state after the completion callback has run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValtaNix;

public class PreLoadingSettings : MonoBehaviour
{
	/// <summary>
	/// Pack types index every per-type array. OBJECT shares the value of PACK_MAX (5), so MAX is 6
	/// and the arrays have slots 0 to 5. OBJECT has no case in the pack loader and is handled only
	/// by the single-row loaders.
	/// </summary>
	public enum ePack_Type
	{
		CHAR = 0,
		BUILDING,
		BUILDING_PART,
		SOUND,
		EFFECT,
		PACK_MAX,
		OBJECT = PACK_MAX,
		MAX
	}

	/// <summary>
	/// Chooses how LoadCorutine loads the table rows left after the packs: LT_SYNC through
	/// UnitLoadSync, LT_ASYNC through UnitLoadASync.
	/// </summary>
	public enum LoadType
	{
		LT_SYNC = 0,
		LT_ASYNC,
		LT_MAX
	}

	private static GameObject	Parent;
	private static PreLoadingSettings	Inst = null;
	/// <summary>
	/// Created on first access on a new GameObject that is kept across scene loads. AddComponent
	/// runs Awake at once, so the per-type path lists exist before Instance returns.
	/// </summary>
	public static PreLoadingSettings Instance
	{
		get {
			if(Inst == null) {
				Parent = new GameObject("@PreLoadingSettings");
				DontDestroyOnLoad(Parent);
				Inst = Parent.AddComponent<PreLoadingSettings>();
			}
			return Inst;
		}
	}

	private NDataReader MainDataReader;
	
	/// <summary>
	/// Per-type root folder from the RootPath section, put in front of the table row paths of that
	/// type.
	/// </summary>
	private string[]				strRootPath = new string[(int)ePack_Type.MAX];
	/// <summary>
	/// Per-type pack paths from the IsPack section. A type with any entry is loaded as packs, and
	/// its table rows are skipped by the unit loaders.
	/// </summary>
	private List<string>[]			strPackPath = new List<string>[(int)ePack_Type.MAX];	
	private bool[]					bPack = new bool[(int)ePack_Type.MAX];
	/// <summary>
	/// Compact list of the pack types that have paths, in enum order. Only the first iPackMaxCnt
	/// slots are meaningful, and PackStep indexes into it.
	/// </summary>
	private int[]					iPackList = new int[(int)ePack_Type.MAX];	
	/// <summary>
	/// Set by ErrorMessageBox. LoadCorutine checks it after the unit loads and stops before the
	/// completion callback when it is set.
	/// </summary>
	private bool					bError = false;
	private string					assetBundleExt;
	
	public delegate	void			LoadCompleteFunc();

	private int						iMaxLoadCnt = 0;
	private int						iCurLoadCnt = 0;
	/// <summary>
	/// Index into iPackList of the next pack type to start; iPackMaxCnt counts the pack types that
	/// have paths.
	/// </summary>
	private int						iPackStep = 0;
	private int						iPackMaxCnt = 0;

	public int PackStep
	{
		get { return iPackStep; }
		set { iPackStep = value; }
	}
	private	bool					bNextPackLoad = false;
	/// <summary>
	/// LoadCorutine only ever sets this to false. A true value, set from outside this class,
	/// signals that the current pack type has finished and lets the next one start.
	/// </summary>
	public bool NextPackLoad
	{
		get { return bNextPackLoad; }
		// The last pack's completion (or no pack to wait for) completes all packs.
		set { bNextPackLoad = value; bAllPackComplete = PackStep >= iPackMaxCnt && (value || iPackMaxCnt == 0); }
	}

	private bool					bInitializeComplete = false;
	/// <summary>
	/// LoadCorutine waits on this before reading anything, so it must be set to true for Load to
	/// make any progress.
	/// </summary>
	public bool InitializeComplete
	{
		get { return bInitializeComplete; }
		set { bInitializeComplete = value; }
	}

	private bool					bAllPackComplete = false;
	public bool AllPackComplete
	{
		get { return bAllPackComplete; }
		set { bAllPackComplete = value; }
	}

	void Awake()
	{
		for(int i=0; i<(int)ePack_Type.MAX; i++) {
			strPackPath[i] = new List<string>();
		}
		// FileCheck appends this suffix to every path it checks.
		assetBundleExt	= "_mobile_and.assetbundle";		
	}
	
	public void CreateHeadUpPool(bool useCoroutine)
	{		
		// Runs HeadUpManager's pool creation as a coroutine on this object, which is kept across
		// scene loads, so the coroutine keeps running through them.
		StartCoroutine(NrTSingleton<HeadUpManager>.Instance.CreateHeadUpPool(useCoroutine));			
	}
	
	/// <summary>
	/// Returns at once and does the work in LoadCorutine. func is called only when every step
	/// succeeds, and never after a read error or a missing file.
	/// </summary>
	public void Load(string strNDTPath, LoadCompleteFunc func, LoadType eLoadType = LoadType.LT_SYNC)
	{
		StartCoroutine(LoadCorutine(strNDTPath, func, eLoadType));
	}
	
	void Update()
	{
	}
	
	IEnumerator LoadCorutine(string strNDTPath, LoadCompleteFunc func, LoadType eLoadType)
	{
		// Yields one frame per check until InitializeComplete is set.
		while(InitializeComplete == false) {
			yield return true;
		}
		
		MainDataReader = new NDataReader();
		MainDataReader.UseMD5 = true;
		// A failed read shows the error box and ends the coroutine without calling func.
		if(MainDataReader.Load(strNDTPath) == false) {
			ErrorMessageBox(strNDTPath);
			Debug.LogError(string.Format ("프리로드 리스트를 읽지 못했어요 : {0}", strNDTPath));
			yield break;
		}
		
		// Root and pack paths must be read before the first pack starts, because the pack loader
		// reads strPackPath and iPackList.
		TsLoaderManager.Instance.ClearMaxCnt();
		RootPathSetting();
		PackPathSetting();
		// With no pack types, strPackPath is empty for every type, so this call loads nothing.
		// PackStep becomes 1, and setting NextPackLoad to false then sets AllPackComplete (1 >= 0,
		// with no pack to wait for).
		UnitLoadASync_Pack(iPackList [PackStep]);		
		PackStep++;
		NextPackLoad = false;
		
		// Example with CHAR and SOUND packs: iPackList is [0, 3] and iPackMaxCnt is 2. CHAR was
		// started above and PackStep is 1. SOUND starts when NextPackLoad turns true, PackStep
		// becomes 2 and this loop ends, but the wait below holds until SOUND's completion sets
		// NextPackLoad again.
		while (PackStep < iPackMaxCnt) {										
			if(NextPackLoad) {
				if(PackStep == iPackMaxCnt) {
					yield break;
				}
				NextPackLoad = false;
				TsLoaderManager.Instance.ClearMaxCnt();
				UnitLoadASync_Pack(iPackList [PackStep]);
				PackStep++;				
			}
			yield return true;
		}

		// AllPackComplete is set when the last pack's completion sets NextPackLoad; unit loading
		// waits for it so that singles do not start while the last pack is still loading.
		while(AllPackComplete == false) {
			yield return true;
		}
		
		// In LT_ASYNC the unit loads are only started here, and the coroutine moves on without
		// waiting for them to finish.
		switch(eLoadType) {
		case LoadType.LT_SYNC:
			UnitLoadSync();
			break;
		case LoadType.LT_ASYNC:
			UnitLoadASync();
			break;
		}

		if(bError) yield break;
		
		// Waits until the user has a positive UID before reporting the final progress step.
		while( (NrTSingleton<CUser>.Instance.UID <= 0))
		{	
			yield return true;
		}
		
		TsLoaderManager.Instance.LoadCompleteCnt += 500;
		LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 8, 
			TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt(), string.Empty);
		
		// func runs only after LoginProgress reports that loading has finished.
		while(!LoginProgress.Instance.GetFinishLoading())
		{
			yield return true;
		}
				
		if(func != null) 
		{
			func();
		}
		
		// Runs after func, so func still sees the paths and pack counts of this run.
		CompletePostProgress();
	}
	
	/// <summary>
	/// Clears counters, root paths, pack flags and pack path lists, so the counting in
	/// PackPathSetting starts from zero on the next Load. iPackList is left as it is, and
	/// PackPathSetting overwrites the slots it uses. Then reports to LoginStageWorker that the
	/// PreLoading step succeeded.
	/// </summary>
	private void CompletePostProgress()
	{
		iPackMaxCnt = 0;
		
		iMaxLoadCnt = 0;
		iCurLoadCnt = 0;
		
		iPackStep = 0;
		iPackMaxCnt = 0;
	
		for(int i=0; i<(int)ePack_Type.MAX; i++) {
			strRootPath[i] = string.Empty;
			bPack[i] = false;
			for(int j=0; j<strPackPath[i].Count; j++) {
				strPackPath[i].Clear();
			}
		}

		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate("PreLoading", LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS);
	}
	
	/// <summary>
	/// Starts async loads of every pack file of one type, each with that type's pack and per-unit
	/// completion callbacks. A missing file returns at once, skipping the rest of this type's
	/// packs; FileCheck has already set bError by then.
	/// </summary>
	private void UnitLoadASync_Pack(int itype)
	{
		for(int i=0; i<strPackPath[itype].Count; i++) {
			if(FileCheck(strPackPath[itype][i]) == false) {
				return;
			}
			TsLoaderManager.Instance.Unload(strPackPath[itype][i]);

			switch(itype)
			{
			case (int)ePack_Type.CHAR:
				TsLoaderManager.Instance.Load_ASync(strPackPath[itype][i], TObjectManager.CharPackLoadComplete_Pack, TObjectManager.CharPackLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_Pack);
				Debug.Log(string.Format("캐릭터 팩 로드 시작: {0}", strPackPath[itype][i]));
				break;
			case (int)ePack_Type.BUILDING:
				TsLoaderManager.Instance.Load_ASync(strPackPath[itype][i], TObjectManager.BuildingPackLoadComplete_Pack, TObjectManager.BuildingPackLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_Pack);
				Debug.Log(string.Format("건물 팩 로드 시작: {0}", strPackPath[itype][i]));
				break;
			case (int)ePack_Type.BUILDING_PART:
				TsLoaderManager.Instance.Load_ASync(strPackPath[itype][i], TObjectManager.Building_Part_PackLoadComplete_Pack, TObjectManager.Building_Part_PackLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_Pack);
				Debug.Log(string.Format("건물 부품 팩 로드 시작: {0}", strPackPath[itype][i]));
				break;
			case (int)ePack_Type.SOUND:
				TsLoaderManager.Instance.Load_ASync(strPackPath[itype][i], AudioManager.Instance.AudioPreLoadComplete_Pack, AudioManager.Instance.AudioPreLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_Pack);
				Debug.Log(string.Format("사운드 팩 로드 시작: {0}", strPackPath[itype][i]));
				break;
			case (int)ePack_Type.EFFECT:
				TsLoaderManager.Instance.Load_ASync(strPackPath[itype][i], InstantObjectManager.EffectPreLoadComplete_Pack, InstantObjectManager.EffectPreLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_Pack);
				Debug.Log(string.Format("이펙트 팩 로드 시작: {0}", strPackPath[itype][i]));
				break;			
			}
		}
		
	}

	/// <summary>
	/// Loads each non-pack row of the Table section immediately and hands the object to its type's
	/// unit callback. Column 0 is the type and column 1 the path. With root "Char/" and row path
	/// "Hero", FileCheck looks for "Char/Hero.prefab" plus the bundle suffix, and the object loads
	/// from "Char/Hero". The first missing file returns, so later rows stay unloaded. BUILDING_PART
	/// rows have no case and are passed over.
	/// </summary>
	private void UnitLoadSync()
	{
		byte		iType = 0;
		string		strPath = string.Empty;

		GameObject	go = null;

		NDataSection section = MainDataReader["Table"];
		foreach (NDataReader.Row r in section) {
			r.GetColumn(0, ref iType);
			r.GetColumn(1, ref strPath);
			// The type must be below ePack_Type.MAX, because the byte is used directly as an array
			// index.
			if (bPack [iType] == true) {
				continue;
			}
			
			switch (iType) {
				case (byte)ePack_Type.CHAR:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					go = TsLoaderManager.Instance.Load_Object(string.Format("{0}{1}", strRootPath[iType], strPath), TsLoadRequest.LoadType.None);
					TObjectManager.CharPackLoadComplete_Unit(string.Format("{0}{1}", strRootPath[iType], strPath), go);
					Debug.Log(string.Format("케릭터 동기 로드 : {0}", strPath));
				break;

				case (byte)ePack_Type.BUILDING:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					go = TsLoaderManager.Instance.Load_Object(string.Format("{0}{1}", strRootPath[iType], strPath), TsLoadRequest.LoadType.None);
					TObjectManager.BuildingPackLoadComplete_Unit(string.Format("{0}{1}", strRootPath[iType], strPath), go);
					Debug.Log(string.Format("건물 동기 로드 : {0}", strPath));			
				break;

				// OBJECT rows use the row path as it is, without a root path. They then raise the
				// ref count of the load object found by the path's file name plus .prefab.
				case (byte)ePack_Type.OBJECT:
					if(FileCheck(string.Format("{0}.prefab", strPath)) == false) {
						return;
					}

					go = TsLoaderManager.Instance.Load_Object(strPath, TsLoadRequest.LoadType.None);
					TsLoadObject tempObj =  TsLoaderManager.Instance.FindLoadObject(string.Format("{0}.prefab", Path.GetFileName(strPath)));
					tempObj.current_refCount++;
					Debug.Log(string.Format("오브젝트 동기 로드 : {0}", strPath));	
				break;
				
				case (byte)ePack_Type.SOUND:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					go = TsLoaderManager.Instance.Load_Object(string.Format("{0}{1}", strRootPath[iType], strPath), TsLoadRequest.LoadType.None);
					AudioManager.Instance.AudioPreLoadComplete_Unit(string.Format("{0}{1}", strRootPath[iType], strPath), go);
					Debug.Log(string.Format("사운드 동기 로드 : {0}", strPath));
				break;

				case (byte)ePack_Type.EFFECT:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					go = TsLoaderManager.Instance.Load_Object(string.Format("{0}{1}", strRootPath[iType], strPath), TsLoadRequest.LoadType.None);
					InstantObjectManager.EffectPreLoadComplete_Unit(string.Format("{0}{1}", strRootPath[iType], strPath), go);
					Debug.Log(string.Format("이펙트 동기 로드 : {0}", strPath));	
				break;
			}
		}
	}
	
	/// <summary>
	/// Makes two passes over Table. The first pass counts the non-pack rows and registers that
	/// count as the ASync_Unit max before any load starts; the second pass starts each load.
	/// Example: 10 rows, 4 of them of pack types, give a max of 6.
	/// </summary>
	private void UnitLoadASync()
	{
		byte		iType = 0;
		string		strPath = string.Empty;
		
		int			iLoadCount=0;
		
		NDataSection section = MainDataReader["Table"];
		foreach (NDataReader.Row r in section) {
			r.GetColumn(0, ref iType);
			r.GetColumn(1, ref strPath);
			if (bPack [iType] == true) {
				continue;
			}
			
			iLoadCount++;
		}
		
		TsLoaderManager.Instance.ClearMaxCnt();
		TsLoaderManager.Instance.AddMaxLoadCnt("ASync_Unit", iLoadCount);
		
		section = MainDataReader["Table"];
		foreach (NDataReader.Row r in section) {
			r.GetColumn(0, ref iType);
			r.GetColumn(1, ref strPath);
			if (bPack [iType] == true) {
				continue;
			}
							
			// Each row type that UnitLoadSync loads is loaded here too, as a single async unit.
			switch (iType) {
				case (byte)ePack_Type.CHAR:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					// The pack callback is null, so each file is a single unit reported only
					// through its type's unit callback.
					TsLoaderManager.Instance.Load_ASync(string.Format("{0}{1}", strRootPath[iType], strPath), null, TObjectManager.CharUnitLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_ASync);
					Debug.Log(string.Format("케릭터 비동기 로드 : {0}", strPath));
				break;

				case (byte)ePack_Type.BUILDING:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					TsLoaderManager.Instance.Load_ASync(string.Format("{0}{1}", strRootPath[iType], strPath), null, TObjectManager.BuildingUnitLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_ASync);
					Debug.Log(string.Format("건물 비동기 로드 : {0}", strPath));	
				break;

				case (byte)ePack_Type.OBJECT:
					if(FileCheck(string.Format("{0}.prefab", strPath)) == false) {
						return;
					}

					// Completion goes to ObjectLoadCompelte_Unit in this class. The ref count is
					// raised right after the request, not when the load completes.
					TsLoaderManager.Instance.Load_ASync(strPath, null, ObjectLoadCompelte_Unit, TsLoadRequest.LoadType.AssetBundleLoad_ASync);
					TsLoadObject tempObj =  TsLoaderManager.Instance.FindLoadObject(string.Format("{0}.prefab", Path.GetFileName(strPath)));
					tempObj.current_refCount++;
					Debug.Log(string.Format("오브젝트 비동기 로드 : {0}", strPath));	
				break;

				case (byte)ePack_Type.SOUND:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					TsLoaderManager.Instance.Load_ASync(string.Format("{0}{1}", strRootPath[iType], strPath), null, AudioManager.Instance.AudioPreLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_ASync);
					Debug.Log(string.Format("사운드 비동기 로드 : {0}", strPath));
				break;

				case (byte)ePack_Type.EFFECT:
					if(FileCheck(string.Format("{0}{1}.prefab", strRootPath[iType], strPath)) == false) {
						return;
					}

					TsLoaderManager.Instance.Load_ASync(string.Format("{0}{1}", strRootPath[iType], strPath), null, InstantObjectManager.EffectPreLoadComplete_Unit, TsLoadRequest.LoadType.AssetBundleLoad_ASync);
					Debug.Log(string.Format("이펙트 비동기 로드 : {0}", strPath));
				break;
			}
		}
	}
	
	/// <summary>
	/// Counts one completed load and reports game-data progress at stage 7 against the loader's
	/// total.
	/// </summary>
	void ObjectLoadCompelte_Unit(string strKey, UnityEngine.Object obj)
	{
		TsLoaderManager.Instance.LoadCompleteCnt++;
		LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 7, 
				TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt(), string.Empty);
		Debug.Log(string.Format("오브젝트 비동기 로드 완료: {0}", strKey));
	}
	
	/// <summary>
	/// Each RootPath row is a type byte followed by the root string, read straight into that type's
	/// slot. A later row for the same type overwrites an earlier one.
	/// </summary>
	private void RootPathSetting()
	{	
		NDataSection section = MainDataReader["RootPath"];
		
		byte		iType = 0;
		int			iPos = 0;
		foreach (NDataReader.Row r in section) {		
			iPos =0;			
			r.GetColumn(iPos++, ref iType);
			r.GetColumn(iPos++, ref strRootPath[iType]);
		}
	}
	
	/// <summary>
	/// Reads IsPack rows (type byte, path), skipping empty paths, then builds bPack and the compact
	/// iPackList in enum order. Example: rows for SOUND then CHAR give iPackList [0, 3] and
	/// iPackMaxCnt 2, so CHAR packs load first whatever the row order. iPackMaxCnt is only
	/// incremented here, so it relies on CompletePostProgress having reset it to 0.
	/// </summary>
	private void PackPathSetting()
	{	
		NDataSection section = MainDataReader["IsPack"];
		
		string		strPath = string.Empty;
		int			iPos = 0;
		byte		iType = 0;
		
		foreach (NDataReader.Row r in section) {		
			iPos =0;			
			r.GetColumn(iPos++, ref iType);
			r.GetColumn(iPos++, ref strPath);
			
			if(!string.IsNullOrEmpty(strPath))
				strPackPath[iType].Add(strPath);				
				
		}
		
		int iTempCnt = 0;
		for(int i=0; i<(int)ePack_Type.MAX; i++) {
			bPack[i] = strPackPath[i].Count == 0 ? false : true;
			if(bPack[i] == true) {
				iPackList[iTempCnt++] = i;
				iPackMaxCnt++;
			}
		}
		// With no sound pack to load, the sounds that wait for it (AudioPreLoadComplete_Pack) wait no
		// more, as the packs' wait ends with no pack.
		if(bPack[(int)ePack_Type.SOUND] == false) {
			AudioManager.Instance.ASyncLoadComplete = true;
		}
		
	}	
		
	/// <summary>
	/// Resolves the path plus the bundle suffix through TsLoader.GetDataFilePath and checks that
	/// the file exists on disk. A missing file shows the error box, which also sets bError, and
	/// returns false.
	/// </summary>
	private bool FileCheck(string Path)
	{
		string filePath = string.Format("{0}{1}", Path, assetBundleExt);
		string checkPath = TsLoader.GetDataFilePath(filePath, false);
		FileInfo fileInfo = new FileInfo(checkPath);
		
		if(fileInfo.Exists == false) 
		{
			ErrorMessageBox(checkPath);
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Shows a message box titled with System text 419, whose body repeats that text followed by
	/// the path. Setting bError here is what makes LoadCorutine stop before its callback.
	/// </summary>
	private void ErrorMessageBox(string Path)
	{
		bError = true;
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null,
			NTextManager.Instance.GetText("System", "419", string.Empty)
			, string.Format("{0}!\r\n{1}", NTextManager.Instance.GetText("System", "419", string.Empty), Path),
			null,
			TsLoadRequest.LoadType.Resources);
	}
}

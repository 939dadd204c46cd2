/*
 * Loads asset bundles asynchronously from local files, plain URLs or versioned patch URLs, and
 * caches the results. Every request is keyed by its lower-cased sub path. A second request for a
 * path that is still queued or downloading only adds its callback to the existing RWWW and shares
 * its AsyncWait. Requests wait in a RequestQueue until Update starts them as coroutines on the
 * RPUMono, at most TOKEN_LIMIT at a time; each download caches its bundle by group, runs its
 * callbacks in turn, signals the AsyncWait and gives back its token. SetDefaultService must run
 * first, since it sets the URLs, the mode, the patch lookup delegate and the coroutine host.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Core.Memory;

namespace RPU
{
	public static class Service
	{
		/// <summary>
		/// Weighted progress counter: each request adds its weight to cntTotal when it is made and
		/// to cntComplete when it finishes. curRatio holds the last partial amount reported by a
		/// running download.
		/// </summary>
		internal class Progress
		{
			internal float cntTotal;       
			internal float cntComplete;   
			internal float curRatio;

			public Progress() { }

			/// <summary>
			/// Returns 1 when nothing was requested. With weights 100 and 300, the first finished
			/// and the second half done, curRatio is 150 and the result is (100 + 150) / 400 =
			/// 0.625.
			/// </summary>
			public float progress
			{
				get 
				{ 
					return cntTotal == 0 ? 1.0f : ( cntComplete + curRatio ) / cntTotal;
				}
			}

			public void AddRequestCount( float ratio )
			{
				cntTotal += ratio;
			}

			/// <summary>
			/// Resetting curRatio stops the finished download's partial amount from being counted a
			/// second time.
			/// </summary>
			public void AddCompleteCount( float ratio )
			{
				cntComplete += ratio;
				curRatio = 0.0f;
			}

			public void SetCurrentRatio( float ratio )
			{
				curRatio = ratio;
			}
		}


		/// <summary>
		/// The most downloads Update lets run at once; tokenCount_ counts the ones running.
		/// </summary>
		const int TOKEN_LIMIT = 3;
		private static Dictionary<string, AssetBundle> dicAssetBundle_ = new Dictionary<string, AssetBundle>(); 			// 실제 캐시 리스트
		/// <summary>
		/// Holds one map per AssetCacheGroup below MAX_COUNT, indexed by the group's value. Each
		/// map holds the same bundles as dicAssetBundle_ for its group, so one group can be
		/// unloaded on its own.
		/// </summary>
		private static Dictionary<string, AssetBundle>[] dicGroupList = CreateGroupList_();	// 그룹별 키 리스트

		private static Progress serviceProgress_ = new Progress();
		/// <summary>
		/// Only requests made while this is true are weighted into serviceProgress_; all others
		/// report to a shared dummy Progress.
		/// </summary>
		private static bool isProgressActive = false;

		private static bool IsVersionControl = false;

		private static RequestQueue reQueue_ = new RequestQueue();
		internal static string remoteURL_ = string.Empty;
		internal static string localRoot_ = string.Empty;
		private static WWWMode mode_;
		private static int tokenCount_ = 0;
		
		private static RPUMono rpuMono_;
		/// <summary>
		/// Patch lookup delegate set by SetDefaultService. When it is null, the versioned and cache
		/// modes log an error and download nothing, and every request's weight is 1.
		/// </summary>
		private static ExtPatchInfo GetPatchInfo;

		private static Dictionary<string, AssetBundle>[] CreateGroupList_()
		{
			Dictionary<string, AssetBundle>[] groupList = new Dictionary<string, AssetBundle>[(int)AssetCacheGroup.MAX_COUNT];
			for( int i = 0; i < groupList.Length; ++i )
				groupList[i] = new Dictionary<string, AssetBundle>();
			return groupList;
		}

		/// <summary>
		/// One pending or running download. Instances come from wwwPool_ and go back through
		/// RequestQueue.Release, so OnAcquire and OnRelease must clear all state left by an earlier
		/// request.
		/// </summary>
		[Pool(128, 16)]
		internal class RWWW : IPoolable
		{
			internal string keySubPath_;
			private WWW www_;
			private WWWMode mode_;
			private bool IsTeldetecCacheSaveCallbackRegistered = false;

			private List<WWWDownloadCallback> callbackList_ = new List<WWWDownloadCallback>();
			internal AsyncWait asyncWait_;
			private Progress wProgress_ = nullProgress;
			private int progSize_;
			private AssetCacheGroup assetCacheGroup_;

			public RWWW() { }

			static Progress nullProgress = new Progress();
			/// <summary>
			/// A request that never gets SetProgress reports to nullProgress, so the download loop
			/// needs no null check.
			/// </summary>
			void IPoolable.OnAcquire()
			{
				asyncWait_ = null;
				wProgress_ = nullProgress;
			}

			/// <summary>
			/// Signalling the AsyncWait here also wakes waiters when a request is released without
			/// finishing, as happens through Reset.
			/// </summary>
			void IPoolable.OnRelease()
			{
				if( www_ != null )
					www_.Dispose();
				www_ = null;
				callbackList_.Clear();
				IsTeldetecCacheSaveCallbackRegistered = false;
				wProgress_ = null;
				progSize_ = 0;
				assetCacheGroup_ = AssetCacheGroup.None;

				if( asyncWait_ != null )
				{
					asyncWait_.isDone = true;
					asyncWait_ = null;
				}
			}

			/// <summary>
			/// The key is lower-cased so that it matches the keys of the request list and the
			/// bundle cache.
			/// </summary>
			internal void Set( WWWMode mode, string keySubPath, AssetCacheGroup acgroup, WWWDownloadCallback cc )
			{
				this.mode_ = mode;
				this.keySubPath_ = keySubPath.ToLower();
				this.assetCacheGroup_ = acgroup;
				callbackList_.Add( cc );
			}

			/// <summary>
			/// The weight is the file size from the patch lookup. It is 1 when the lookup fails or
			/// there is no delegate, and any size below 1 is raised to 1, so each request adds at
			/// least 1 to the total.
			/// </summary>
			internal void SetProgress( Progress prg )
			{
				wProgress_ = prg;

				if( GetPatchInfo != null )
				{
					float version;
					int fileSize;
					string parsedPatchPrefix;
					if( GetPatchInfo( keySubPath_, out version, out fileSize, out parsedPatchPrefix ) == true )
						progSize_ = fileSize;
					else
						progSize_ = 1;
				}

				if( progSize_ < 1 )
					progSize_ = 1;

				wProgress_.AddRequestCount( progSize_ );
			}

			internal AsyncWait GetAsyncWait()
			{
				// The first call takes an AsyncWait from the pool; later callers for the same
				// request share it, so every caller's handle gets signalled.
				return asyncWait_ ?? ( asyncWait_ = AsyncWait.awaitPool.Acquire() );
			}

			internal void AddCallback( WWWDownloadCallback cc )
			{
				callbackList_.Add( cc );
			}

			/// <summary>
			/// When CreateWWW_ returns null, nothing is downloaded and no callback runs. Progress
			/// still completes, the AsyncWait is still signalled and the request is still released,
			/// so its token comes back.
			/// </summary>
			internal IEnumerator WWWDownloadProcess()
			{
				www_ = CreateWWW_();

				if( www_ != null )
				{
					while( !www_.isDone )
					{
						yield return 0;
						// The partial amount uses the same units as the weight, so half of a
						// 300-byte file sets curRatio to 150.
						wProgress_.SetCurrentRatio( www_.progress * progSize_ );
					}

					bool isError = ! string.IsNullOrEmpty( www_.error );

					if (isError == true)
					{
						Debug.LogError("RPU: " + www_.error + " - " + www_.url);
					}
						

					// AssetCacheGroup.MAX_COUNT or above means the bundle is not cached, nor is a
					// failed download's.
					if( assetCacheGroup_ < AssetCacheGroup.MAX_COUNT && ! isError )
						AddToAssetCache( assetCacheGroup_ , keySubPath_, www_.assetBundle);

					// Each callback runs as a nested coroutine and finishes before the next one
					// starts. Count is read again on every pass, so callbacks added by requests
					// for the same path during an earlier callback still run.
					var ite = 0;
					while( ite < callbackList_.Count )
					{
						if( callbackList_[ite] != null )
							yield return rpuMono_.StartCoroutine( callbackList_[ite](www_, isError) );
						++ite;
					}
				}

				wProgress_.AddCompleteCount( progSize_ );

				if( www_ != null )
					www_.Dispose();

				if( asyncWait_ != null )
				{
					asyncWait_.isDone = true;
				}
				// Release removes the path from the request list, returns this object to the pool
				// and frees a download token, so no field of this object may be used after it.
				reQueue_.Release( this );
			}

			/// <summary>
			/// Any mode other than the four named here, such as HTTP, downloads from remoteURL_
			/// plus the sub path.
			/// </summary>
			private WWW CreateWWW_()
			{
				if( mode_ == WWWMode.FILE ) 
				{
					return WWWLocalFile_( keySubPath_ );
				}
				else if( mode_ == WWWMode.UNITY_CACHE )
				{
					return WWWUnityCache_( keySubPath_ );
				}
				else if( mode_ == WWWMode.TELDETEC_CACHE )
				{
					return WWWTeldetecCache_( keySubPath_ );
				}
				else if( mode_ == WWWMode.VHTTP )
				{
					return WWWVersionHTTP_( keySubPath_ );
				}
				else
				{
					return WWWAbsoluteURL_( keySubPath_ );
				}
			}

			private WWW WWWAbsoluteURL_( string keySubPath )
			{
				string newWWWReqStr = GetHTTPFilePath_( keySubPath );
				return new WWW( newWWWReqStr );
			}

			private WWW WWWVersionHTTP_( string keySubPath )
			{
				if( GetPatchInfo == null )
				{
					Debug.LogError( "RPU: "+ "WWWVersionHTTP_() need external patch system delegate." );
					return null;
				}

				string newWWWReqStr;
				int fileSize;
				float version;
				GetHTTPVersionedFilePath_( keySubPath, out newWWWReqStr, out version, out fileSize );
				return new WWW( newWWWReqStr );
			}

			private WWW WWWLocalFile_( string keySubPath )
			{
				string filePath = GetLocalFilePath_( keySubPath );
				filePath = filePath.ToLower();

				return new WWW(filePath);
			}

			private WWW WWWUnityCache_( string keySubPath )
			{
				if( GetPatchInfo == null )
				{
					Debug.LogError( "RPU: "+ "WWWUnityCache_() need external patch system delegate." );
					return null;
				}

				string path;
				int fileSize;
				float version;
				bool isVersionAvailable = GetHTTPVersionedFilePath_( keySubPath, out path, out version, out fileSize );

				if( isVersionAvailable == true )
				{
					int cache_version = (int)(version * 100);
					return WWW.LoadFromCacheOrDownload( path, cache_version );
				}
				else
				{
					// Without patch information the bundle is downloaded without using Unity's
					// cache.
					Debug.LogWarning( "RPU: "+ string.Format( "Requested url is not exist in the patch system. {0}", path ) );
					return new WWW( path );
				}
			}

			private WWW WWWTeldetecCache_( string keySubPath )
			{
				if( GetPatchInfo == null )
				{
					Debug.LogError( "RPU: "+ "WWWTeldetecCache_() need external patch system delegate." );
					return null;
				}

				string path;
				int fileSize;
				float version;
				bool isVersionAvailable = GetHTTPVersionedFilePath_( keySubPath, out path, out version, out fileSize );

				// A version that TeldetecCache already holds is read from the local root instead
				// of the network.
				if( isVersionAvailable == true &&
				    Private.TeldetecCache.IsVersionCached( keySubPath, version ) )
				{
					string filePath = GetLocalFilePath_( keySubPath );
					filePath = filePath.ToLower();
					return new WWW(filePath);
				}
				else
				{
					// The flag stops a second save callback from being added to the same request.
					// When the flag is already set, this method returns null and nothing is
					// downloaded.
					if( IsTeldetecCacheSaveCallbackRegistered == false )
					{
						IsTeldetecCacheSaveCallbackRegistered = true;

						// A negative version from the patch lookup counts as unversioned: the
						// bundle is downloaded but not saved to TeldetecCache.
						if( version >= 0.0f )
							AddCallback( Private.TeldetecCache.GetCacheSaveCallback( keySubPath, version, fileSize ) );
						else
							Debug.Log( "RPU: " + string.Format( "TeldetecCache skip unversioned assetbundle. {0}", path ) );

						return new WWW( path );
					}
				}

				return null;
			}

			private string GetLocalFilePath_( string keySubPath )
			{
				string path = string.Format( "{0}{1}", Service.localRoot_, keySubPath );
				return path;
			}

			private string GetHTTPFilePath_( string keySubPath )
			{
				string path = string.Format( "{0}{1}", Service.remoteURL_, keySubPath );
				return path;
			}

			private bool GetHTTPVersionedFilePath_( string keySubPath, out string fullURL, out float version, out int fileSize )
			{
				string rootPrefixOrder;
				bool bValidFile = GetPatchInfo( keySubPath, out version, out fileSize, out rootPrefixOrder );

				if( Service.IsVersionControl && bValidFile )
				{
					string path_sep = string.Empty;

					if( ! string.IsNullOrEmpty( rootPrefixOrder ) && //root prefix is not empty
					    keySubPath.IndexOf("/") != 0 )
						path_sep = "/";

					fullURL = string.Format(
						"{0}{1}{2}{3}",
						Service.remoteURL_,
						rootPrefixOrder,
						path_sep,
						keySubPath
					);
				}
				else
				{
					if( bValidFile == false )
						Debug.LogWarning( "RPU: " + string.Format( "Not found patch information. {0}", keySubPath ) );

					fullURL = string.Format( "{0}{1}", Service.remoteURL_, keySubPath );
				}

				return bValidFile;
			}
		}

		/// <summary>
		/// Pending requests wait in downloadQueue_. currentDownloadList_ holds each request from
		/// Enqueue until its download finishes and Release runs, so a lookup for a duplicate finds
		/// both queued and running requests.
		/// </summary>
		internal class RequestQueue
		{
			private Queue<RWWW> downloadQueue_ = new Queue<RWWW>();
			private Dictionary<string, RWWW> currentDownloadList_ = new Dictionary<string, RWWW>();

			public RequestQueue()
			{
			}
			
			internal int QueueCount
			{ get { return downloadQueue_.Count; } }
		
			internal RWWW PeekItem()
			{
				return downloadQueue_.Peek();
			}
			
			/// <summary>
			/// Dictionary.Add throws on a path that is already present, so callers check
			/// TryGetValue first.
			/// </summary>
			internal void Enqueue( RWWW rwww )
			{
				downloadQueue_.Enqueue( rwww );
				currentDownloadList_.Add( rwww.keySubPath_, rwww );
			}
			
			/// <summary>
			/// The request stays in currentDownloadList_ after it is dequeued, so new requests for
			/// its path still join it.
			/// </summary>
			internal RWWW Dequeue()
			{
				RWWW dequeuedRWWW = downloadQueue_.Dequeue();
				return dequeuedRWWW;
			}

			/// <summary>
			/// Returns both queued and running requests to the pool; Reset stops the coroutines
			/// before it calls this.
			/// </summary>
			internal void Clear()
			{
				downloadQueue_.Clear();

				foreach( var R in currentDownloadList_.Values )
				{
					wwwPool_.Release( R );
				}

				currentDownloadList_.Clear();
			}
			
			/// <summary>
			/// Called once per finished download, matching the increment in Update; a count below
			/// zero is only logged.
			/// </summary>
			internal void Release( RWWW rwww )
			{
				currentDownloadList_.Remove( rwww.keySubPath_ );
				wwwPool_.Release( rwww );
				tokenCount_--;
				if( tokenCount_ < 0 )
					Debug.LogWarning( string.Format( "Invalid www download token count = {0}.", tokenCount_ ) );
			}

			internal bool TryGetValue( string key, out RWWW rwww )
			{
				rwww = null;
				return currentDownloadList_.TryGetValue( key, out rwww );
			}
		}
		
		private static ObjectPool<RWWW> wwwPool_ = new ObjectPool<RWWW>( 64, 4 );



		public static AssetBundle GetAssetCache( string keySubPath )
		{
			AssetBundle ab;
			if (dicAssetBundle_.TryGetValue (keySubPath.ToLower (), out ab))
			{
				return ab;
			}
			
			return null;
		}

		/// <summary>
		/// Unloads each bundle of the group and also removes it from the main cache, so
		/// GetAssetCache no longer finds it.
		/// </summary>
		public static void ClearGroupAssetCache( AssetCacheGroup group, bool unloadAllLoadedObject )
		{
			Dictionary<string, AssetBundle> groupAssetList = dicGroupList[(int)group];
			foreach( var item in groupAssetList )
			{
				item.Value.Unload( unloadAllLoadedObject );
				dicAssetBundle_.Remove( item.Key );
			}
			
			//clear group member
			groupAssetList.Clear();
			
		}

		/// <summary>
		/// Clears the group maps from DontDestroy up to MAX_COUNT, then unloads every bundle in the
		/// main cache.
		/// </summary>
		public static void ClearAllAssetCache( bool unloadAllLoadedObject )
		{
			// clear group asset key linker
			for( AssetCacheGroup grp = AssetCacheGroup.DontDestroy; grp < AssetCacheGroup.MAX_COUNT; ++grp )
				dicGroupList[(int)grp].Clear();

			// clear all asset
			foreach( var item in dicAssetBundle_.Values )
			{
				item.Unload( unloadAllLoadedObject );
			}

			dicAssetBundle_.Clear();
		}
		
		/// <summary>
		/// A path that is already cached only logs a warning: the existing bundle stays, and the
		/// new one is added to neither map.
		/// </summary>
		internal static void AddToAssetCache( AssetCacheGroup group, string keySubPath, AssetBundle ab ) 
		{
			keySubPath = keySubPath.ToLower ();
			if ( dicAssetBundle_.ContainsKey ( keySubPath ) )
			{
				Debug.LogWarning( string.Format( "RPU: ABCache add duplicated asset - {0}", keySubPath ) );
				return;
			}

			// The bundle goes into the main cache, which GetAssetCache reads, and into its group's map.
			dicAssetBundle_.Add( keySubPath, ab );
			Dictionary<string, AssetBundle> groupAssetList = dicGroupList[(int)group];
			groupAssetList.Add( keySubPath, ab );
		}

		public static float progress
		{
			get { return serviceProgress_.progress; }
		}
		public static float cntTotal
		{
			get { return serviceProgress_.cntTotal; }
		}
		
		/// <summary>
		/// Resets the counters for a new batch of requests, but leaves curRatio as it is. An
		/// unmatched Begin or End only logs a warning.
		/// </summary>
		public static void BeginProgress()
		{
			if( isProgressActive )
				Debug.LogWarning( "RPU: BeginProgress Invalid Begin/End Pair." );
			
			isProgressActive = true;
			serviceProgress_.cntComplete = serviceProgress_.cntTotal = 0.0f;

		}
		public static void EndProgress()
		{
			if( ! isProgressActive )
				Debug.LogWarning( "RPU: EndProgress Invalid Begin/End Pair." );
			
			isProgressActive = false;
		}

		public static void SetVersionControl( bool onOff )
		{
			IsVersionControl = onOff;
		}

		public static bool IsLocalAssetMode
		{
			get { return (mode_ == WWWMode.FILE); }
		}

		public static bool WaitUnityCacheReady
		{
			get { return (mode_ == WWWMode.UNITY_CACHE); }
		}

		public static void SetPatchSystemFileDownloader( RPUMono.DownloadPatchListFile mobile, RPUMono.DownloadPatchListFile final, System.Action userCallback )
		{
			RPUMono.CustomProcessAfterPatchListComplete = userCallback;
			RPUMono.SetPatchSystemFileDownloader( mobile, final );
		}

		public static void SetDefaultService( WWWMode mode, string remoteURL, string localRoot, ExtPatchInfo extPatchInfo )
		{
			// url normalize
			string adjustStr = string.Empty;
			string close_sep = string.Empty;

			remoteURL = remoteURL.ToLower();
			localRoot = localRoot.ToLower();

			if( remoteURL.StartsWith( "http://" ) == false &&
			    remoteURL.StartsWith( "https://" ) == false )
				adjustStr = "http://";
			
			if( remoteURL.EndsWith( "/" ) == false )
				close_sep = "/";
			
			remoteURL = string.Format( "{0}{1}{2}",
				adjustStr,
				remoteURL,
				close_sep
			);
			
			adjustStr = close_sep = string.Empty;
			
			if( localRoot.StartsWith( "file:///" ) == false )
			{
				if( localRoot.StartsWith( "/" ) )
					adjustStr = "file://";
				else
					adjustStr = "file:///";
			}
			
			if( localRoot.EndsWith( "/" ) == false &&
			    localRoot.EndsWith( "\\" ) == false )
				close_sep = "/";
			
			localRoot = string.Format( "{0}{1}{2}",
			                          adjustStr,
			                          localRoot,
			                          close_sep
			                          );
			
			remoteURL_ = remoteURL;
			localRoot_ = localRoot; 

			NDebug.Log( "RPU: Initialize URL={0}, LocalRoot={1}", remoteURL_, localRoot_ );

			GetPatchInfo = extPatchInfo;

			// TeldetecCache is set up only if SetVersionControl(true) was called before this
			// method.
			if( IsVersionControl )
			{
				Private.TeldetecCache.InitiailzeCustumCaching( localRoot_ );
			}

			mode_ = mode;
			// Reuses the RPUMono on ImmortalMono's object if there is one; it hosts every download
			// coroutine that Update starts.
			rpuMono_ = ImmortalMono.gameObject.GetComponent<RPUMono>();
			if( rpuMono_ == null )
				rpuMono_ = ImmortalMono.gameObject.AddComponent<RPUMono>();
			
			ImmortalMono.gameObject.SetActive( true );
			rpuMono_.SetPath( remoteURL_, localRoot_ );
			GameObject.DontDestroyOnLoad( rpuMono_ );
		}

		/// <summary>
		/// Stops every running download, returns all requests to the pool, and unloads all cached
		/// bundles together with their loaded objects.
		/// </summary>
		public static void Reset()
		{
			tokenCount_ = 0;
			rpuMono_.StopAllCoroutines();
			reQueue_.Clear();

			ClearAllAssetCache( true );
		}

		/// <summary>
		/// Counts every AssetBundle object Unity has in memory, not only the bundles in this
		/// service's cache.
		/// </summary>
		public static int CountLoadedAssetBundle
		{
			get
			{
				Object[] obs = Resources.FindObjectsOfTypeAll( typeof( AssetBundle ) );
				
				return obs.Length;
			}
		}

		/// <summary>
		/// The four LoadAsync methods differ only in the mode they give a new request. When the
		/// path is already queued or downloading, the callback joins that request and the request
		/// keeps its own mode.
		/// </summary>
		public static AsyncWait LoadAsyncFromFile( string keySubPath, WWWDownloadCallback callback, AssetCacheGroup acGroup )
		{
			keySubPath = keySubPath.ToLower();
			RWWW newRWWW;
			if( reQueue_.TryGetValue( keySubPath, out newRWWW ) )
			{
				if( newRWWW != null )
					newRWWW.AddCallback( callback );
			}
			else
			{
				newRWWW = wwwPool_.Acquire();
				newRWWW.Set( WWWMode.FILE, keySubPath, acGroup, callback );
				if( isProgressActive )
					newRWWW.SetProgress( serviceProgress_ );
				reQueue_.Enqueue( newRWWW );
			}
			
			return newRWWW.GetAsyncWait();
		}
		
		public static AsyncWait LoadAsyncFromPureWeb( string keySubPath, WWWDownloadCallback callback, AssetCacheGroup acGroup )
		{
			keySubPath = keySubPath.ToLower();
			RWWW newRWWW;
			if( reQueue_.TryGetValue( keySubPath, out newRWWW ) )
			{
				if( newRWWW != null )
					newRWWW.AddCallback( callback );
			}
			else
			{
				newRWWW = wwwPool_.Acquire();
				newRWWW.Set( WWWMode.HTTP, keySubPath, acGroup, callback );
				if( isProgressActive )
					newRWWW.SetProgress( serviceProgress_ );
				reQueue_.Enqueue( newRWWW );
			}
			
			return newRWWW.GetAsyncWait();
		}

		public static AsyncWait LoadAsyncFromVersionWeb( string keySubPath, WWWDownloadCallback callback, AssetCacheGroup acGroup )
		{
			keySubPath = keySubPath.ToLower();
			RWWW newRWWW;
			if( reQueue_.TryGetValue( keySubPath, out newRWWW ) )
			{
				if( newRWWW != null )
					newRWWW.AddCallback( callback );
			}
			else
			{
				newRWWW = wwwPool_.Acquire();
				newRWWW.Set( WWWMode.VHTTP, keySubPath, acGroup, callback );
				if( isProgressActive )
					newRWWW.SetProgress( serviceProgress_ );
				reQueue_.Enqueue( newRWWW );
			}
			
			return newRWWW.GetAsyncWait();
		}

		/// <summary>
		/// Uses the default mode that SetDefaultService set.
		/// </summary>
		public static AsyncWait LoadAsyncManagedMode( string keySubPath, WWWDownloadCallback callback, AssetCacheGroup acGroup )
		{
			keySubPath = keySubPath.ToLower();
			RWWW newRWWW;
			if( reQueue_.TryGetValue( keySubPath, out newRWWW ) )
			{
				if( newRWWW != null )
					newRWWW.AddCallback( callback );
			}
			else
			{
				newRWWW = wwwPool_.Acquire();
				newRWWW.Set( mode_, keySubPath, acGroup, callback );
				if( isProgressActive )
					newRWWW.SetProgress( serviceProgress_ );
				reQueue_.Enqueue( newRWWW );
			}

			return newRWWW.GetAsyncWait();
		}

		/// <summary>
		/// Each call starts queued requests until TOKEN_LIMIT are running, so with 2 running and 5
		/// queued it starts one.
		/// </summary>
		internal static void Update()
		{
			while( tokenCount_ < TOKEN_LIMIT && reQueue_.QueueCount > 0 )
			{
				RWWW nextRWWW = reQueue_.Dequeue();
				rpuMono_.StartCoroutine( nextRWWW.WWWDownloadProcess() );
				tokenCount_++;
			}
		}

		// Teldetec Version Control Caching System
		
		public static void InitiailzeCustumCaching_WithOutReadCachelist(string localRoot)
		{
			Private.TeldetecCache.InitiailzeCustumCaching_WithOutReadCachelist(localRoot_);
		}
		
		public static void AddCacheListIncludeFileSize(string url, int nVersion, long fFilesize )
		{
			Private.TeldetecCache.AddCacheListIncludeFileSize(url, nVersion, fFilesize);
		}
		
		public static void SaveCacheList()
		{
			Private.TeldetecCache.SaveCacheList();
		}
		
		public static void Clear_CacheList()
		{
			Private.TeldetecCache.Clear_CacheList();
		}
	}

	/// <summary>
	/// Completion handle shared by every caller that asked for the same path. isDone turns true
	/// when the download finishes or its request is released, and disposing the handle returns it
	/// to awaitPool.
	/// </summary>
	public class AsyncWait : System.IDisposable, IPoolable
	{
		internal static ObjectPool<AsyncWait> awaitPool = new ObjectPool<AsyncWait>(64, 4);
		public bool isDone
		{
			get;
			internal set;
		}

		void System.IDisposable.Dispose()
		{
			isDone = false;
			awaitPool.Release( this );
		}
		
		void IPoolable.OnAcquire()
		{
			isDone = false;
		}

		void IPoolable.OnRelease()
		{
		}
	}

}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace RPU.Private
{
	/// <summary>
	/// The version-controlled cache of downloaded bundles: each file saved under the local root is
	/// listed with its version and size in the cache list, so a later request for the same version
	/// reads the local copy instead of downloading it again.
	/// </summary>
	internal static class TeldetecCache
	{
		const string CACHE_LIST_NAME = "cachelist.txt";

		class CacheInfo
		{
			internal int version;
			internal long fileSize;
		}

		static string localRoot_ = string.Empty;
		static Dictionary<string, CacheInfo> cacheList_ = new Dictionary<string, CacheInfo>();

		/// <summary>
		/// The local root arrives as a file URL ("file:///..."); file IO needs the plain path.
		/// </summary>
		static string ToFilePath_(string path)
		{
			if (path.StartsWith("file:///"))
				return path.Substring(path.StartsWith("file:////") ? 8 : 7);
			if (path.StartsWith("file://"))
				return path.Substring(7);
			return path;
		}

		static string CacheListPath_()
		{
			return Path.Combine(ToFilePath_(localRoot_), CACHE_LIST_NAME);
		}

		internal static void InitiailzeCustumCaching(string localRoot)
		{
			InitiailzeCustumCaching_WithOutReadCachelist(localRoot);

			string listPath = CacheListPath_();
			if (!File.Exists(listPath))
				return;

			foreach (string line in File.ReadAllLines(listPath))
			{
				string[] cols = line.Split('\t');
				int version;
				long fileSize;
				if (cols.Length < 3 || !int.TryParse(cols[1], out version) || !long.TryParse(cols[2], out fileSize))
					continue;
				AddCacheListIncludeFileSize(cols[0], version, fileSize);
			}
		}

		internal static void InitiailzeCustumCaching_WithOutReadCachelist(string localRoot)
		{
			localRoot_ = localRoot;
			cacheList_.Clear();
		}

		internal static bool IsVersionCached(string keySubPath, float version)
		{
			CacheInfo info;
			if (!cacheList_.TryGetValue(keySubPath, out info) || info.version != (int)version)
				return false;

			return File.Exists(ToFilePath_(localRoot_ + keySubPath).ToLower());
		}

		/// <summary>
		/// The callback saves a downloaded bundle under the local root and lists it; a failed
		/// download is neither saved nor listed.
		/// </summary>
		internal static WWWDownloadCallback GetCacheSaveCallback(string keySubPath, float version, int fileSize)
		{
			return (WWW www, bool error) => SaveDownloaded_(www, error, keySubPath, (int)version, fileSize);
		}

		static IEnumerator SaveDownloaded_(WWW www, bool error, string keySubPath, int version, long fileSize)
		{
			if (error || www == null || www.bytes == null)
				yield break;

			string filePath = ToFilePath_(localRoot_ + keySubPath).ToLower();
			Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			File.WriteAllBytes(filePath, www.bytes);

			AddCacheListIncludeFileSize(keySubPath, version, fileSize);
			SaveCacheList();
		}

		internal static void AddCacheListIncludeFileSize(string url, int nVersion, long fFilesize)
		{
			CacheInfo info = new CacheInfo();
			info.version = nVersion;
			info.fileSize = fFilesize;
			cacheList_[url] = info;
		}

		internal static void SaveCacheList()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, CacheInfo> pair in cacheList_)
				lines.Add(string.Format("{0}\t{1}\t{2}", pair.Key, pair.Value.version, pair.Value.fileSize));

			Directory.CreateDirectory(ToFilePath_(localRoot_));
			File.WriteAllLines(CacheListPath_(), lines.ToArray());
		}

		internal static void Clear_CacheList()
		{
			cacheList_.Clear();
			SaveCacheList();
		}
	}
}

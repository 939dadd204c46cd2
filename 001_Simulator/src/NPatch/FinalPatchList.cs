using System.Collections.Generic;

namespace NPatch
{
	/// <summary>
	/// The files of the last patch list the launcher read, by path: size, version and the platform
	/// each is built for.
	/// </summary>
	public class FinalPatchList
	{
		public class PatchFile
		{
			public string path;
			public long size;
			public string version;
			public Platform.Type ePlatform;
		}

		static FinalPatchList _instance = new FinalPatchList();
		public static FinalPatchList Instance { get { return _instance; } }

		public Dictionary<string, PatchFile> FilesList = new Dictionary<string, PatchFile>();
	}
}

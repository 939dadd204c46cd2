using System.Collections.Generic;

namespace NPatch
{
	/// <summary>
	/// The files of the last patch list the launcher read, by path: size, version, the platform
	/// each is built for and the pack it belongs to.
	/// </summary>
	public class FinalPatchList
	{
		public class PatchFile
		{
			public string path;
			public long size;
			public string version;
			public Platform.Type ePlatform;
			public PACKTYPE packType;
		}

		static FinalPatchList _instance = new FinalPatchList();
		public static FinalPatchList Instance { get { return _instance; } }

		public Dictionary<string, PatchFile> FilesList = new Dictionary<string, PatchFile>();
	}
}

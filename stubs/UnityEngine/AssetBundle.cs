// Stand-in for the Unity engine's UnityEngine.AssetBundle: a bundle of art. Its content is not
// read; every asset asked of it is the same blank placeholder that Resources gives for missing art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal static readonly List<AssetBundle> Loaded = new List<AssetBundle>();

		internal AssetBundle(string name)
		{
			this.name = name;
			Loaded.Add(this);
		}

		public Object mainAsset
		{
			get { return Resources.Placeholder(name, typeof(Object)); }
		}

		public static AssetBundle CreateFromFile(string path)
		{
			return File.Exists(path) ? new AssetBundle(Path.GetFileNameWithoutExtension(path)) : null;
		}

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
		{
			return new AssetBundle(string.Empty);
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest(CreateFromMemoryImmediate(binary));
		}

		public Object Load(string name)
		{
			return Load(name, typeof(Object));
		}

		public Object Load(string name, Type type)
		{
			return Resources.Placeholder(name, type);
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			Loaded.Remove(this);
		}
	}
}

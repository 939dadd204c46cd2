// Stand-in for the Unity engine's UnityEngine.Resources: loads files under EngineLoop.ResourcesPath.
// A text file loads as a TextAsset; a prefab that is not on disk loads as a blank placeholder
// GameObject (a dialog's, under prefabs/ui/, inactive), other missing art as a blank asset of the
// asked type. A NAME.prefab file is blank art with the children its code walks: one child name a
// line, indented by tabs under its parent, followed (tab-separated) by the components it carries,
// each one its code asks for ("UIButtonMessage
// functionName=OnClickBuild target=UIEventBuildSelect": a field's value, an enum's by its name, a GameObject field's by
// the prefab's or else the scene's object of that name, "." the prefab's root; a renderer's sharedMaterial by its
// shader's name); a line "." is the prefab's own root. A path matches its file in any case, as in Unity. A level's
// objects come from its view file scene/NAME.prefab (Application.LoadLevel).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Resources
	{
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path;
			Object asset;
			if (s_Loaded.TryGetValue(key, out asset) && asset)
			{
				return asset;
			}
			asset = LoadFromDisk(path, systemTypeInstance);
			if (asset != null)
			{
				s_Loaded[key] = asset;
			}
			return asset;
		}

		private static Object LoadFromDisk(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = FindFile(path);
			Object asset;
			if (file != null && file.EndsWith(".prefab") && (type == typeof(Object) || type == typeof(GameObject)))
			{
				asset = LoadPrefab(name, File.ReadAllLines(file));
			}
			else if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				return new TextAsset(name, File.ReadAllBytes(file), File.ReadAllText(file));
			}
			else
			{
				asset = Placeholder(name, type);
			}
			// The dialogs' prefabs (UIFormManager's folder prefabs/ui/) are saved closed: a form
			// starts in the closed list and opens with SetActive(true). A dialog's root is its NGUI
			// panel, the one its controls' handlers find above them.
			if (asset is GameObject && path.ToLowerInvariant().EndsWith("prefabs/ui/" + name.ToLowerInvariant()))
			{
				((GameObject)asset).SetActive(false);
				if (((GameObject)asset).GetComponent("UIPanel") == null)
				{
					((GameObject)asset).AddComponent("UIPanel");
				}
			}
			return asset;
		}

		private static GameObject LoadPrefab(string name, string[] lines)
		{
			GameObject root = (GameObject)Placeholder(name, typeof(GameObject));
			root.IsView = true;
			List<Transform> parents = new List<Transform> { root.transform };
			foreach (string line in lines)
			{
				string[] child = line.TrimStart('\t').Split('\t');
				int depth = line.Length - line.TrimStart('\t').Length;
				if (child[0].Length == 0 || depth >= parents.Count)
				{
					continue;
				}
				GameObject go = root;
				if (child[0] != ".")
				{
					go = new GameObject(child[0]);
					go.IsPlaceholder = true;
					go.IsView = true;
					EngineLoop.MakeAsset(go);
					go.transform.SetParent(parents[depth], false);
					parents.RemoveRange(depth + 1, parents.Count - depth - 1);
					parents.Add(go.transform);
				}
				for (int i = 1; i < child.Length; i++)
				{
					AddComponent(root, go, child[i].Split(' '));
				}
			}
			return root;
		}

		private static Transform Find(Transform parent, string name)
		{
			if (name == ".")
			{
				return parent;
			}
			foreach (Transform child in parent.Children)
			{
				Transform found = (child.name == name) ? child : Find(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static void AddComponent(GameObject root, GameObject go, string[] settings)
		{
			Component component = go.AddComponent(settings[0]);
			for (int i = 1; i < settings.Length; i++)
			{
				string[] setting = settings[i].Split('=');
				FieldInfo field = component.GetType().GetField(setting[0]);
				if (field == null)
				{
					// A renderer's material, by its shader's name.
					component.GetType().GetProperty(setting[0]).SetValue(component, new Material(Shader.Find(setting[1])));
					continue;
				}
				field.SetValue(component, field.FieldType == typeof(GameObject) ? (Find(root.transform, setting[1]) != null ? Find(root.transform, setting[1]).gameObject : GameObject.Find(setting[1])) : field.FieldType.IsEnum ? Enum.Parse(field.FieldType, setting[1]) : Convert.ChangeType(setting[1], field.FieldType));
			}
		}

		internal static Object Placeholder(string name, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				go.IsPlaceholder = true;
				EngineLoop.MakeAsset(go);
				return type == typeof(Object) || type == typeof(GameObject) ? (Object)go : go.GetComponent(type);
			}
			if (type == typeof(TextAsset) || type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}

		private static string FindFile(string path)
		{
			// As in Unity, a path matches in any case (the asset loaders ask for it lower-cased); a
			// folder or file of the very case comes first.
			string[] parts = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			string found = parts.Length > 0 ? EngineLoop.ResourcesPath : null;
			for (int i = 0; i < parts.Length && found != null; i++)
			{
				bool last = i == parts.Length - 1;
				Func<string, string> nameOf = last ? (Func<string, string>)Path.GetFileNameWithoutExtension : Path.GetFileName;
				string[] entries = !Directory.Exists(found) ? new string[0] : last ? Directory.GetFiles(found) : Directory.GetDirectories(found);
				string part = parts[i];
				found = Array.Find(entries, e => nameOf(e) == part) ?? Array.Find(entries, e => string.Equals(nameOf(e), part, StringComparison.OrdinalIgnoreCase));
			}
			return found;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Loaded))
			{
				if ((object)pair.Value == assetToUnload)
				{
					s_Loaded.Remove(pair.Key);
				}
			}
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.ComponentList)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			foreach (AssetBundle bundle in AssetBundle.Loaded)
			{
				if (type.IsInstanceOfType(bundle))
				{
					found.Add(bundle);
				}
			}
			foreach (Object asset in s_Loaded.Values)
			{
				if (asset && type.IsInstanceOfType(asset))
				{
					found.Add(asset);
				}
			}
			return Object.Typed(found, type);
		}

		internal static void Clear()
		{
			s_Loaded.Clear();
			AssetBundle.Loaded.Clear();
		}
	}
}

/*
 * Holds one asset entry: its file name, directory and path in lower case, the loaders waiting for
 * it, and the loaded objects. Registered loaders are told by OnLoadCompleted. Increment and
 * Decrement count references, and when the count drops to zero the entry removes itself from
 * TsLoaderManager, logs a deletion line there, and Dispose destroys the object along with any
 * atlas or font textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;

[Serializable]
public class TsLoadObject : IDisposable 
{
	public int current_refCount = 0;
	private int _refCount = 0;

	public List<TsLoader> Loaders = new List<TsLoader>();
	public string fileName = string.Empty;
	public string fileDir = string.Empty;
	public string filePath = string.Empty;

	public List<UnityEngine.Object> ObjList = new List<UnityEngine.Object>();

	/// <summary>
	/// Null or empty arguments leave a field as string.Empty; any other value is stored in lower
	/// case.
	/// </summary>
	public TsLoadObject(string filename, string fileDir, string filePath )
	{
		if (!String.IsNullOrEmpty(filename))
		{
			this.fileName = filename.ToLower();
		}
		if (!String.IsNullOrEmpty(fileDir))
		{
			this.fileDir = fileDir.ToLower();
		}
		if (!String.IsNullOrEmpty(filePath))
		{
			this.filePath = filePath.ToLower();
		}
	}

	/// <summary>
	/// Copies the same three fields from loader.Request and registers that loader as the first
	/// waiter.
	/// </summary>
	public TsLoadObject(TsLoader loader)
	{
		if (!String.IsNullOrEmpty(loader.Request.FileName))
		{
			this.fileName = loader.Request.FileName.ToLower();
		}
		if (!String.IsNullOrEmpty(loader.Request.FileDir))
		{
			this.fileDir = loader.Request.FileDir.ToLower();
		}
		if (!String.IsNullOrEmpty(loader.Request.FilePath))
		{
			this.filePath = loader.Request.FilePath.ToLower();
		}
		RegistLoader(loader);
	}

	/// <summary>
	/// Maps to slot 0 of ObjList; the setter replaces that slot or adds it when the list is empty,
	/// leaving other entries alone.
	/// </summary>
	public UnityEngine.Object Obj
	{
		set 
		{
			if (ObjList.Count == 0)
			{
				ObjList.Add(value);
			}
			else
			{
				ObjList[0] = value;
			}
		}

		get
		{
			if (ObjList.Count == 0)
				return null;
			return ObjList[0];
		}
	}

	public void RegistLoader( TsLoader loader )
	{
		Loaders.Add(loader);
	}

	public void UnRegistLoader( TsLoader loader)
	{
		Loaders.Remove(loader);
	}

	public void OnLoadCompleted()
	{
		foreach (TsLoader loader in Loaders)
		{
			loader.OnLoadCompleted();
		}
	}

	public void Dispose()
	{
		if (Obj == null)
			return;

		if (Obj.GetType() == typeof(GameObject))
		{
			GameObject go = Obj as GameObject;
			
			// For an atlas, both textures of its sprite material are destroyed; with no sprite
			// material, Dispose returns here without destroying Obj.
			if (go.GetComponent<UIAtlas>() != null)
			{
				Material material = go.GetComponent<UIAtlas>().spriteMaterial;
				if (material == null)
					return;

				Texture maskTex = material.GetTexture("_MaskTex");
				Texture mainTex = material.GetTexture("_MainTex");

				if (maskTex != null)
				{
					UnityEngine.Object.DestroyImmediate(maskTex, true);

				}
				else
				{
					UnityEngine.Debug.LogWarning("There is no MaskTextrue to destroy.");
				}

				if (mainTex != null)
				{
					UnityEngine.Object.DestroyImmediate(mainTex, true);
				}
				else
				{
					UnityEngine.Debug.LogWarning("There is no MainTextrue to destroy.");
				}
			}
			else if (go.GetComponent<UIFont>() != null)
			{
				UnityEngine.Object.DestroyImmediate(go.GetComponent<UIFont>().material.mainTexture, true);
			}
			
		}
		// Passing true allows destroying assets; clearing Obj afterwards makes a second Dispose
		// return at the first check.
		UnityEngine.Object.DestroyImmediate(Obj, true);
		Obj = null;


	}

	public void Increment()
	{
		current_refCount++;
	}
	
	/// <summary>
	/// Unloads only when the count reaches exactly zero: two Increments followed by two Decrements
	/// unload on the second Decrement.
	/// </summary>
	public void Decrement()
	{
		current_refCount--;
		if (current_refCount == 0)
		{
			UnloadObject();
		}
	}
	
	public void UnloadObject()
	{
		// The entry leaves the manager's list and a deletion message is logged before the object
		// is destroyed.
		TsLoaderManager.Instance.RemoveObjectList(this);
		TsLoaderManager.Instance.AddLoadObjectList(String.Format("삭제된 파일 : {0}", fileName));
		Dispose();
	}
}

/*
 * Lists every object Unity currently has loaded, together with its runtime memory size, and writes
 * the list to a tab-separated text file. A GUI button calls MakeFile, which makes one pass to
 * record each object and add it to per-type and per-name totals. A second pass then writes one
 * line per object with those totals. The component survives scene loads, so it can capture any
 * level.
 */
using System.Collections.Generic;

using System;
using System.IO;

using UnityEngine;
using Object = UnityEngine.Object;


public class CreateFileOfMemory : MonoBehaviour {

	struct MemNode
	{
		public string ObjType;
		public string ObjName; 
		public int	MemSize;
	}

	struct InfoNode
	{
		public int NumOfType;
		public int TotalSize;
	}

	void Start() {
		DontDestroyOnLoad(this.gameObject);
	}
	
	void Update() {
	
	}

	void OnGUI()
	{
		if (GUI.Button( new Rect(0, 0, 200, 100),"Create Momory Log File")) {
			MakeFile();
		}	
	}

	/// <summary>
	/// Adds a zeroed entry for a missing key, so callers can always index the dictionary
	/// afterwards.
	/// </summary>
	private static InfoNode GetValueByKey(Dictionary<string, InfoNode> dic, string key)
	{
		if(!dic.ContainsKey(key))
		{
			dic[key] = new InfoNode();
		}	
		return dic[key];
	}

	private static void SetInfoNode(Dictionary<string, InfoNode> dic, string key, MemNode newNode)
	{
		var nodeTemp = GetValueByKey(dic,key);
		nodeTemp.NumOfType++;
		nodeTemp.TotalSize += newNode.MemSize;
		// InfoNode is a struct, so nodeTemp is a copy and the updated counts must be stored back
		// into the dictionary.
		dic[key] = nodeTemp;
	}



	public static void MakeFile()
	{
		Object[] findObj = Resources.FindObjectsOfTypeAll(typeof(Object));

		List<MemNode> iList = new List<MemNode>(findObj.Length);

		Dictionary<string, InfoNode> dicSortType = new Dictionary<string, InfoNode>();
		Dictionary<string, InfoNode> dicSortName = new Dictionary<string, InfoNode>();

		for (int i = 0; i < findObj.Length; i++)
		{
			MemNode node = new MemNode();
			node.ObjType = findObj[i].GetType().ToString().ToLower();
			// Gives all editor script objects the same name, so they fall into one name group.
			if (node.ObjType.Equals("unityeditor.monoscript"))
			{
				node.ObjName = "MonoScript";
			}
			else if (node.ObjType.Equals(string.Empty))
			{
				node.ObjName = "NULL";
			}
			else
			{
				node.ObjName = findObj[i].ToString().ToLower();
			}

			// Tabs and line breaks are replaced because they would break the file's columns and
			// rows.
			node.ObjName = node.ObjName.Replace('\t', ' ');
			node.ObjName = node.ObjName.Replace('\r', ' ');
			node.ObjName = node.ObjName.Replace('\n', ' ');

			node.MemSize = (int)UnityEngine.Profiler.GetRuntimeMemorySize(findObj[i]);
			iList.Add(node);

			SetInfoNode(dicSortType, node.ObjType, node);
			SetInfoNode(dicSortName, node.ObjName, node);
		}

		string savePath = Application.temporaryCachePath + "/MemoryLog/";
		// The file is named after the current level, and File.CreateText overwrites it, so a
		// second capture in the same scene replaces the first.
		string fileName = Application.loadedLevelName + ".txt";
		

		if (!Directory.Exists(savePath))
		{
			Directory.CreateDirectory(savePath);
		}

		StreamWriter sw = File.CreateText(savePath + fileName);

		// Runs only after every object has been counted, so the group totals are final; for
		// example, two textures of 100 and 50 bytes each show count 2 and total 150.
		for (int i = 0; i < iList.Count; i++)
		{
			sw.WriteLine(
				iList[i].ObjType + "\t" +
				iList[i].ObjName + "\t" +
				iList[i].MemSize + "\t" +
				dicSortType[iList[i].ObjType].NumOfType + "\t" +
				dicSortType[iList[i].ObjType].TotalSize + "\t" +
				dicSortName[iList[i].ObjName].NumOfType + "\t" +
				dicSortName[iList[i].ObjName].TotalSize 
				);
		}


		var strPath = string.Format("{0}{1}", savePath, fileName);

		Debug.Log(strPath);
		GlobalFunc.SetSystemMessage(strPath, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0); 

		sw.Close();

	}

}

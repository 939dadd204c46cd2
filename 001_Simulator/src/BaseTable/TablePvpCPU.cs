/*
 * Maps a CPU kind, map kind and nation kind to an AI script name, and holds each script's rows as
 * an ordered list. Control rows arrive one at a time through Add, which also loads the named
 * script at once, or in bulk through Load, which reads the control file first and then each named
 * script. CpuAiFileList records the script names already seen, and CpuAiDic keeps only the first
 * load of each script.
 */
using UnityEngine;
using System.Collections.Generic;
using ValtaNix;

namespace BaseTable
{
	public class TablePvpCPU : NrTSingleton<TablePvpCPU> , ITable
	{		
		public static string SvrNdtPath = string.Empty;
		/// <summary>
		/// Must be assigned before Add runs, because AddCpuControl calls it to build each script's
		/// full path.
		/// </summary>
		public DataPathCallBack dataPath;

		// < 유닛종류 . 맵종류 , 국가종류 , CPUAI 종류 >		--- 반드시 100% Key 가 유일해야지만 해당 CPUAI 진입이 가능하다.
		public Dictionary<string,string> CpuControlDic = new Dictionary<string, string>();

		//< CPUAI 종류 , CPUAI액션리스트>
		public Dictionary<string,List<NrTablePvpCPU>> CpuAiDic = new Dictionary<string, List<NrTablePvpCPU>>();
		public List<string> CpuAiFileList = new List<string>();

		private TablePvpCPU()
		{
		}

		public bool Initialize()
		{
			return true;
		}

		public void Add(ISetRow isr)
		{
			NrTablePvpCpuControl info = isr as NrTablePvpCpuControl;

			if (info != null)
			{
				AddCpuControl(info);
			}
			else
			{
				MPLOG.LogError("NrTablePvpCpuControl cast error!");
			}
		}

		private void AddCpuControl(NrTablePvpCpuControl info)
		{
			NDataReader dr = null;
			bool useMD5 = true;

			AddControl(info);		// cpu 컨트롤 테이블에 추가한다.
			// A name already in the list has been loaded or tried, so it is not read again. A file
			// that failed to load stays listed and is not retried.
			if(CpuAiFileList.Contains(info.aiName) == true)
				return;

			CpuAiFileList.Add(info.aiName);		// Load 해야할 cpuAI 파일을 추가한다.
			
			// For aiName 'ai01' the relative path is 'ndt/cpuai/cpuailist/ai01.txt'.
			string path = string.Format("ndt/cpuai/{0}/{1}.txt" , "cpuailist" , info.aiName);
			string fullPath = dataPath(path, useMD5);
			dr = new NDataReader();
			dr.UseMD5 = useMD5;
			if(dr.Load(fullPath) == false)
			{
				MPLOG.LogError("파일이 없습니다 : "+fullPath);
				return;
			}
			LoadCpuAI(dr , info.aiName);
		}
		public void AddControl(NrTablePvpCpuControl info)
		{	//	Key = cpukind maptype nation	The unique combination
			// The key joins the digits with a separator, so different triples stay distinct.
			// Example: 1,11,1 gives "1_11_1" and 11,1,1 gives "11_1_1".
			string infoKey = string.Format("{0}_{1}_{2}",info.cpukind.ToString(),info.mapkind.ToString(),info.nationkind.ToString());
			if(CpuControlDic.ContainsKey(infoKey) == true)
				MPLOG.LogError(string.Format("CPUCONTROL: INDEX:{0} [cpukind:{1}, mapkind:{2}, nationkind:{3}] 항목이 중복입니다. 수정해주세요."
				                             , info.index, info.cpukind, info.mapkind, info.nationkind));

			// The key must be unique: a repeat is logged, and Dictionary.Add then throws
			// ArgumentException.
			CpuControlDic.Add(infoKey , info.aiName);
		}

		public void AddEvent(string CpuAiName, NrTablePvpCPU info)
		{
			if(CpuAiDic.ContainsKey(CpuAiName) == false)
				MPLOG.LogError(string.Format("CPUAI:{0} 은 존재하지 않습니다.",CpuAiName));
			
			// LoadCpuAI creates the list for the name before calling this, so a file's rows are
			// appended in file order.
			CpuAiDic[CpuAiName].Add(info);
		}

		public string GetControlCpuAI(int cpukind , int mapkind , int nationCode)
		{
			string control_Key = string.Format("{0}_{1}_{2}"	
			                                   , cpukind.ToString(),mapkind.ToString(),nationCode.ToString());

			if(CpuControlDic.ContainsKey(control_Key) == false)
			{
				MPLOG.LogError(string.Format("CPUCONTROL Error: unique={0} cpuKind={1}, mapKind={2} nationKind={3}"
				                             , control_Key
				                             , cpukind.ToString()
				                             , mapkind.ToString()
				                             , nationCode.ToString()));
				// An unknown combination is logged and falls back to the name 'pvpcpu'.
				return "pvpcpu";
			}
			return CpuControlDic[control_Key];
		}
		
		public List<NrTablePvpCPU> GetEventList(string CpuAiName)
		{
			// An empty name or 'NONE' returns null without logging, so callers must handle null
			// both here and for unknown names.
			if(CpuAiName == string.Empty || CpuAiName == "NONE")
				return null;
			if(CpuAiDic.ContainsKey(CpuAiName) == false)
			{
				MPLOG.LogError(string.Format("CPUAI:{0} 은 존재하지 않습니다.",CpuAiName));
				return null;
			}
			return CpuAiDic[CpuAiName];
		}

		public void Load(string foldername , DataPathCallBack GetPath , bool useMD5 = false)
		{
			NDataReader dr = null;
			string path = string.Empty;
			string fullPath = string.Empty;
			try
			{		
				path = string.Format("{0}/{1}", foldername , "pvpcpucontrol.txt");
				fullPath = GetPath(path,useMD5);
				dr = new NDataReader();
				dr.UseMD5 = true;
				dr.Load(fullPath);
				// LoadCpuControl fills CpuAiFileList, so it must run before the loop that reads
				// the scripts.
				LoadCpuControl(dr);		//CPUControl 에 해당하는 테이블 읽어오기

				path = string.Format("{0}/{1}", foldername , "cpuailist");
				foreach(string aiName in CpuAiFileList)
				{	//CPU_Control 에서 로드한 CPUAI 에 해당하는 파일들 읽어오기
					string path2 = string.Format("{0}/{1}.txt" , path, aiName);
					fullPath = GetPath(path2 , useMD5);
					dr = new NDataReader();
					dr.UseMD5 = true;
					// A script that fails to load is skipped, and the loop goes on to the next
					// name.
					if(dr.Load(fullPath)==false)
						continue;
					LoadCpuAI(dr , aiName);
				}
			}
			catch (System.Exception e)
			{
				// Any exception, such as one from a repeated control key, is logged here and ends
				// the rest of the loading.
				MPLOG.LogError(e.ToString());
			}
		}
		
		void LoadCpuControl(NDataReader dr)
		{
			if (dr.BeginSection("[Table]") == false)
				return;

			foreach (NDataReader.Row row in dr)
			{
				NrTablePvpCpuControl info = new NrTablePvpCpuControl();
				info.SetData(row);

				AddControl(info);

				// Each name is collected once, so a script shared by several control rows is read
				// only once.
				if(CpuAiFileList.Contains(info.aiName)==false)
					CpuAiFileList.Add(info.aiName);			// *.txt CPUAi 파일을 로드하기위해서 파일이름을 저장한다.
			}
		}

		void LoadCpuAI(NDataReader dr, string fileName)
		{
			if (dr.BeginSection("[Table]") == false)
				return;

			// The first load of a name wins and a later file for that name is ignored. This also
			// keeps Load from adding rows a second time to a script already read through Add.
			if(CpuAiDic.ContainsKey(fileName) == true)
				return;
			CpuAiDic.Add(fileName , new List<NrTablePvpCPU>());

			foreach (NDataReader.Row row in dr)
			{
				NrTablePvpCPU info = new NrTablePvpCPU();
				info.SetData(row);

				AddEvent(fileName , info);
			}		
		}
	}
}

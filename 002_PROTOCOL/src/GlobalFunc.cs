/*
 * Gathers static helpers for the game client: it builds portrait and replay paths, opens and
 * closes named UI forms, turns remaining seconds or resource counts into currency costs, and
 * builds and sends protocol packets through the SendPacket singleton. It also keeps process-wide
 * state in static fields: a cached camera controller and UI root, a cache of prefab templates for
 * spawned effects, flags such as the disconnect-message and targeting-sent markers, and the latest
 * battle-related packets. Most methods are thin wrappers over singletons such as UIFormManager,
 * NrTSingleton instances and BattleRoomViewer, so those must exist before the helpers are called.
 * The camera, UI root and effect templates are created or looked up on first use and reused after
 * that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Teldetec.Framework.Stage;
using BaseTable;
using Simulator;
using PACKETID = PROTOCOL.GAME.ID.ePACKET_ID;
using ICSharpCode.SharpZipLib.Zip;

public static class GlobalFunc
{
	/// <summary>
	/// Created lazily by GetUIRoot and kept across scene loads, so every later call returns the
	/// same object.
	/// </summary>
	static GameObject			UIRoot			= null;

	/// <summary>
	/// Filled on the first successful GetCamera lookup. Because Unity's null check also matches
	/// destroyed objects, a camera destroyed on a scene change is looked up again.
	/// </summary>
	private static MainCameraController mainCam = null;
	public static int init_rid  = 0;
	public static long init_cuid = 0;

	public static bool isMovingServer = false;

	/// <summary>
	/// Maps a Resources path to a hidden template instance made by MakeInstantObject. Later
	/// requests for the same path clone the template instead of loading the prefab again.
	/// </summary>
	static Dictionary<string, GameObject> instantObjectCache = new Dictionary<string, GameObject>();

	/// <summary>
	/// Plain static flag with accessors, so any code that reads or writes it sees the same value
	/// until it is changed again.
	/// </summary>
	static bool IsOpenDisconnectMsg = false;
	public static bool	GetIsOpenDisconnectMsg() { return IsOpenDisconnectMsg;				}
	public static void	SetIsOpenDisconnectMsg(bool value) { IsOpenDisconnectMsg = value;	}

	/// <summary>
	/// The two branches differ only in the folder segment. For example, plunder id 42 in siege mode
	/// gives "{RePlayDownURL}/SIEGE/{date}/replay_42.zip", and other modes use "RTS" in its place.
	/// </summary>
	public static string GetReplayURL(bool isSIEGE, string date, long plunderID)
	{
		if(isSIEGE == true)
        {
			return string.Format("{0}/SIEGE/{1}/replay_{2}.zip", NBuildSettings.Instance.GetApplier<BS_ProjectTT>().RePlayDownURL, date, plunderID);
        }
        else
        {
			return string.Format("{0}/RTS/{1}/replay_{2}.zip", NBuildSettings.Instance.GetApplier<BS_ProjectTT>().RePlayDownURL, date, plunderID);
        }
	}
	//	유저/길드 초상화
	public static string GetUserPortraitURL(long userID)
	{
		// Splits the id into a folder and a file name so that no folder holds more than 10000
		// files. For example, user 1234567 gives "user/{world}/123/4567.jpg". GetUserIDFromURL
		// reverses this.
		return string.Format("user/{0}/{1}/{2}.jpg", NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString()
															, (userID/10000).ToString()
															, (userID%10000).ToString() );
	}
	//유저/길드 초상화
	public static string GetGuildPortraitURL(long guildID)
	{
		// Uses the same 10000 split as the user portrait, under a "guild" root. Guild 50012 gives
		// "guild/{world}/5/12.jpg".
		return string.Format("guild/{0}/{1}/{2}.jpg", NrTSingleton<LoginStageWorker>.Instance.GetRecentConnectWorldID().ToString()
															, (guildID/10000).ToString()
															, (guildID%10000).ToString() );
	}

	public static long GetUserIDFromURL(string url)
	{
		// Strips the configured portrait base so that the rest can be split into segments. Index 2
		// must then hold the quotient folder and index 3 the file name, as in the path from
		// GetUserPortraitURL. Parsing throws if the URL has fewer segments or non-numeric parts.
		string replace_url = url.Replace(NBuildSettings.Instance.GetApplier<BS_ProjectTT>().PortraitURL, string.Empty);

		string[] seperator = replace_url.Split('/');

		long url_userID = long.Parse(seperator[2]);

		replace_url = seperator[3].Replace(".jpg", string.Empty);

		long url_filename = long.Parse(replace_url);

		// Rebuilds the id from its two parts. For example, segments "123" and "4567.jpg" give 123
		// * 10000 + 4567 = 1234567.
		long userID = url_userID * 10000 + url_filename;


		return userID;
	}

	public static long GetGuildIDFromURL(string url)
	{
		// Parses exactly like GetUserIDFromURL, so it expects the same segment layout with the
		// folder at index 2 and the file at index 3.
		string replace_url = url.Replace(NBuildSettings.Instance.GetApplier<BS_ProjectTT>().PortraitURL, string.Empty);

		string[] seperator = replace_url.Split('/');

		long url_userID = long.Parse(seperator[2]);

		replace_url = seperator[3].Replace(".jpg", string.Empty);

		long url_filename = long.Parse(replace_url);

		long userID = url_userID * 10000 + url_filename;


		return userID;
	}

	public static PROTOCOL.GAME.GS_PVP_ELEVATE_NOTIFY_NFY gs_pvp_elevate_notify_nfy = null; // 승급 알림
	/// <summary>
	/// These public static slots hold the most recent response or notify of each kind. They keep it
	/// until another assignment replaces it, so readers get whatever was stored last.
	/// </summary>
	public static PROTOCOL.GAME.GS_PLUNDER_TARGET_SEARCH_ACK	gs_plunder_target_search_ack = null;
	public static PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_TARGET_SEARCH_ACK	gs_siegeguildbattle_target_search_ack = null;

	public static PROTOCOL.GAME.GS_CONQUEST_TARGET_SEARCH_ACK	gs_conquest_target_search_ack = null;
	public static PROTOCOL.GAME.GS_PVP_CPUBATTLE_ACK	gs_pvp_cpubattle_ack = null;

	public static PROTOCOL.GAME.GS_PVP_USERS_BATTLEINFO_NFY gs_pvp_users_battleinfo_nfy = null;
	public static PROTOCOL.GAME.GS_USEMAP_BATTLEINFO_NFY gs_usemap_battleinfo_nfy  = null; 
	public static PROTOCOL.GAME.GS_QUEST_BATTLE_ENTER_ACK gs_quest_battle_enter_ack = null;

	public static string		battle_mode	= string.Empty;
	public static int			battleTest_time = 180;
	public static int[]			battleDbg_pathFindCnt = new int[2];

	public static PROTOCOL.NkDeserializePacket	battle_packet= null;

	public static bool		ViewFPS		= false;
	public static bool		ViewFPSInit = true;

	/// <summary>
	/// Opens the loading form named "LoadingNew" and passes it the PvP flag. If the form manager
	/// returns nothing, it logs and does not call SetData.
	/// </summary>
	public static void OpenLoadingPanel(bool isPvP)
	{
		var dlg = UIFormManager.Instance.OpenUIForm<LoadingDlg>( "LoadingNew" );
		
		if (null == dlg)
        {
			NDebug.Log("null == dlg OpenLoadingPanel");
			return;
        }

		dlg.SetData(isPvP);

		NDebug.Log("OpenLoadingPanel");
	}

	/// <summary>
	/// Looks the form up by name instead of opening it, so the call does nothing when no loading
	/// panel is open. CloseLoadingPanel follows the same pattern but calls Close.
	/// </summary>
	public static void DeleteLoadingPanel()
	{
		LoadingDlg dlg = UIFormManager.Instance.FindUIForm<LoadingDlg>( "LoadingNew" );
		
		if (dlg != null) 
		{
			dlg.Delete();
		}
	}

	public static void CloseLoadingPanel()
	{
		LoadingDlg dlg = UIFormManager.Instance.FindUIForm<LoadingDlg>( "LoadingNew" );
		
		if (dlg != null) 
		{
			dlg.Close();
		}
	}

	public static bool isSendTargeting = false;

	/// <summary>
	/// Both checks compare the full Android activity class name exactly, so any other package name
	/// makes both return false.
	/// </summary>
	public static bool	IsDev()
	{
		return NrGlobalReference.Instance.AndroidJavaClassName == "com.TELDETEC.TTClientDev.MainActivity";
	}
	
	public static bool	IsQA()
	{
		return NrGlobalReference.Instance.AndroidJavaClassName == "com.TELDETEC.TTClient.MainActivity";
	}
	
	/// <summary>
	/// Appends ".MainActivity" before comparing. For example, "a.b" is checked against
	/// "a.b.MainActivity".
	/// </summary>
	public static bool	IsCheckingPackage(string strPackageName)
	{
		strPackageName = string.Format( "{0}.MainActivity", strPackageName );

		return NrGlobalReference.Instance.AndroidJavaClassName == strPackageName;
	}

	public static bool	IsLeagueServerJoin()
	{
		// 둘다 진입하지 못하는 단계 해서 체크 방식을 mastelevel로 체크
		if(NrTSingleton<CUser>.Instance.MasterLevel == 90 || NrTSingleton<CUser>.Instance.MasterLevel == 50)	return true;

		return false;
	}

	/// <summary>
	/// Both overloads read the table entry and copy its R, G, B and A fields straight into a Unity
	/// Color with no scaling.
	/// </summary>
	public static Color GetColor(BaseTable.TableColorInfo.eColorType eColorType, int iColoridx)
	{
		BaseTable.NrColorInfo.tColorInfo color =  NrTSingleton<BaseTable.TableColorInfo>.Instance.GetColor( eColorType, iColoridx );
		return new Color(color.R,color.G,color.B,color.A);
	}

	public static Color GetColor(BaseTable.TableColorInfo.eColorType eColorType, string strColor)
	{
		BaseTable.NrColorInfo.tColorInfo color =  NrTSingleton<BaseTable.TableColorInfo>.Instance.GetColor( eColorType, strColor );
		return new Color(color.R,color.G,color.B,color.A);
	}

	public static void InitFpsUI()
	{
		
	}
	
	/// <summary>
	/// Fps.Update runs on every call, so the FPS reading depends on this being called each frame.
	/// Memory values go from bytes to whole megabytes by integer division, so 157286400 bytes shows
	/// as 150. If the main UI form is not found, the counters still update but nothing is shown.
	/// </summary>
	public static void UpdateFps()
	{
		Fps.Update();
		uint total = Profiler.usedHeapSize 			/ 1024 / 1024;
		uint mono_size = Profiler.GetMonoHeapSize() / 1024 / 1024;
		uint mono_used = Profiler.GetMonoUsedSize() / 1024 / 1024;

		MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>( "yMainUI_New6" );

		if( mainDlg != null )
		{
			mainDlg.SetFPS( Fps.GetFPS() );
			mainDlg.SetMemoryUsage ( total, mono_size, mono_used );
		}
	}

	public static MainCameraController GetCamera()
	{
		if (null == mainCam) 
		{
			GameObject fps = GameObject.Find("Main Camera");

			if( null == fps )
				return null;

			mainCam = fps.GetComponentInChildren<MainCameraController>();		
		}
		return mainCam;
	}

	/// <summary>
	/// Includes inactive children because of the true argument. Reading renderer.materials makes
	/// per-renderer material instances, so the color change affects only this object tree and not
	/// the shared assets.
	/// </summary>
	public static void ChangeColor(GameObject obj, string propertyname, Color color)
	{
		Renderer[] allChildren = obj.GetComponentsInChildren<Renderer>(true);
		foreach (var renderer in allChildren)
		{
			foreach (var material in renderer.materials)
			{
				material.SetColor(propertyname, color);
			}
		}
	}

	public static GameObject MakeInstantObject(string pref, Vector3 pos, float lifetime, GameObject parent, float scale = 1f)
	{
		if (Fps.GetFPS() <= 15.0)
			return null;

		GameObject root = GameObject.Find("@InstantObject");
		if (root == null)
		{
			root = new GameObject("@InstantObject");
			GameObject.DontDestroyOnLoad(root);
		}

		GameObject instant = null;
		if (instantObjectCache.ContainsKey(pref))
		{
			instant = GameObject.Instantiate(instantObjectCache[pref]) as GameObject;
		}
		else
		{
			// On first use of a path, the loaded prefab is cloned once as a template, parked at y
			// = -100 under the root and kept across scenes. Later requests clone this template.
			GameObject prefab = Resources.Load(pref) as GameObject;
			GameObject cached = GameObject.Instantiate(prefab) as GameObject;
			cached.transform.parent = root.transform;
			cached.transform.position = new Vector3(0f, -100f, 0f);
			GameObject.DontDestroyOnLoad(cached);
			instantObjectCache.Add(pref, cached);
			instant = (GameObject)GameObject.Instantiate(cached);
		}

		// Position is set before parenting. Setting transform.parent keeps the world position, so
		// the object stays at pos under the root or under the given parent.
		instant.transform.position = pos;
		instant.transform.parent = root.transform;
		// Multiplies the scale the clone already has, so a scale of 2 on a template of scale 0.5
		// gives 1.
		instant.transform.localScale *= scale;

		// A lifetime of zero or less leaves the object alive until someone else destroys it.
		if (lifetime > 0f)
			GameObject.Destroy(instant, lifetime);

		if (parent != null)
			instant.transform.parent = parent.transform;

		return instant;
	}


	/// <summary>
	/// Under an hour it costs 1 per 200 seconds. From an hour on, it costs 18 plus 1 per 400
	/// seconds past 3600, and both branches give 18 at 3600. For example, 1000 s costs 5, 7600 s
	/// costs 18 + 4000 / 400 = 28, and 100 s costs 0, which is raised to 1.
	/// </summary>
	public static int GetCostZemFromBuild(long LastSec)
	{
		int ret = 0;
		if (3600 <= LastSec)
			ret = (int)(18 + (LastSec - 3600) / 400);
		else
			ret = (int)(LastSec / 200);

		if (ret < 1) ret = 1;

		return ret;
	}

	/// <summary>
	/// One unit per 100 seconds with a minimum of 1. For example, 250 s costs 2 and 50 s costs 1.
	/// </summary>
	public static int GetCostZemFromUnitTraining(long LastSec)
	{
		int ret = (int)(LastSec / 100);
		if (ret < 1) ret = 1;
		return ret;
	}

	/// <summary>
	/// One unit per 60 seconds with a minimum of 1. For example, 125 s costs 2.
	/// </summary>
	public static int GetCostZemFromQuestCoomTime(long LastSec)
	{
		int ret = (int)(LastSec / 60);
		if (ret < 1) ret = 1;
		return ret;
	}

	/// <summary>
	/// Three square-root curves split at 100000 and 200000. For example, 1000 gives sqrt(7600) / 6
	/// - 10, about 4.53, which becomes 4. Near 200000 the last two branches give about 156.3 and
	/// 156.6.
	/// </summary>
	public static int GetCostZemFromResource(int ResourceCnt)
	{
		double ret = 0;

		if (ResourceCnt <= 100000)
			ret = Math.Sqrt(4 * ResourceCnt + 3600) / 6.0 - 10;
		else if (ResourceCnt <= 200000)
			ret = Math.Sqrt(16 * ResourceCnt + 435600) / 8.0 - 82;
		else 
			ret = Math.Sqrt(4 * ResourceCnt + 1276900) / 2.0 - 564;

		// A result at or below zero stays 0, for example 0 resources gives sqrt(3600) / 6 - 10 =
		// 0. A fraction between 0 and 1 is raised to 1, so 10 resources, about 0.055, costs 1.
		// Larger values are truncated by the int cast.
		if (ret <= 0)
			ret = 0;
		else if (ret < 1)
			ret = 1;

		return (int)ret;
	}

	public static int GetCostZemFromHorse(int HorseNum)
	{
		if(HorseNum <= 0) return 0;

		int resultZem =  (int)(HorseNum );

		return resultZem;

	}

	/// <summary>
	/// Cost grows with the square of whole minutes, 5 * minutes * minutes, with a floor of 1000.
	/// For example, 600 s is 10 minutes, 500, raised to 1000, and 1800 s is 30 minutes, 4500.
	/// </summary>
	public static int get_gold_from_generaltreat(long time_treat)
	{
		long minute = time_treat / 60;

		long gold = minute * minute * 5;

		if (gold < 1000)
			gold = 1000;

		return (int)gold;
	}

	/// <summary>
	/// Every entry in the archive is appended to one output stream, so several files come back
	/// joined together. After writing, the returned stream's Position is at its end, so callers
	/// must rewind it before reading. Any exception is logged and gives null.
	/// </summary>
	public static MemoryStream UnZipToStream(byte[] bytes)
	{
		MemoryStream zipStream = new MemoryStream(bytes);
		try
		{
			MemoryStream outStream = new MemoryStream();
			using (ZipInputStream zipInput = new ZipInputStream(zipStream))
			{
				byte[] buffer = new byte[2048];
				while (zipInput.GetNextEntry() != null)
				{
					int size = 0;
					while ((size = zipInput.Read(buffer, 0, 2048)) > 0)
					{
						outStream.Write(buffer, 0, size);
					}
				}
			}
			zipStream.Close();
			NDebug.Log("Unzip Size = {0}", outStream.Length);
			return outStream;
		}
		catch (Exception e)
		{
			NDebug.LogError(string.Format("UnZipFiles failed: {0}", e));
			return null;
		}
	}

	public static void SendLocalPush(int id, long time_ms, string message)
	{
		Debug.Log("_SendLocalPush()->");
		NrTSingleton<NrPushManager>.Instance.getNrPush().SendLocalPush(id, time_ms, message);
	}

	public static void CancelLocalPush(int id)
	{
		Debug.Log("CancelLocalPush()->");
		NrTSingleton<NrPushManager>.Instance.getNrPush().CancelLocalPush(id);
	}

	/// <summary>
	/// Returns true at the first character that is not a Hangul syllable, an ASCII digit or an
	/// ASCII letter. A '\0' ends the scan early. "abc1" and an empty string give false, and "a b"
	/// gives true because of the space.
	/// </summary>
	public static bool IsFilterSpecialCharacters(string strCheckString)
	{
		for (int i = 0; i < strCheckString.Length; i++)
		{
			char ch = strCheckString[i];
			if (ch == '\0')
				break;

			// 한글 음절
			if (ch >= 0xAC00 && ch <= 0xD7A3)
				continue;
			if (ch >= '0' && ch <= '9')
				continue;
			if (ch >= 'A' && ch <= 'Z')
				continue;
			if (ch >= 'a' && ch <= 'z')
				continue;

			return true;
		}
		return false;
	}

	/// <summary>
	/// Encoding.ASCII turns any non-ASCII character into '?', so such input hashes as if it held
	/// question marks. The result is 32 lowercase hex characters, two per hash byte.
	/// </summary>
	public static string MD5Hash(string Data)
	{
		MD5 md5 = new MD5CryptoServiceProvider();
		byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(Data));

		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.AppendFormat("{0:x2}", b);
		}
		return sb.ToString();
	}

	/// <summary>
	/// Showing opens the form by name, while hiding closes it by type with an empty name.
	/// </summary>
	public static void ShowLoadingSpin(bool show, LoadingAniDlg.eMode eMode = LoadingAniDlg.eMode.CENTER, bool isMsg = false)
	{
		if(show)
        {
			var dlg			= UIFormManager.Instance.OpenUIForm<LoadingAniDlg>( "LoadingSpin_New" );
			dlg.SetMode(eMode);
		}
		else
        {
			UIFormManager.Instance.CloseUIForm<LoadingAniDlg>(string.Empty);
		}
	}

	/// <summary>
	/// Does nothing when the spinner is not open, because it uses GetUIForm and does not open the
	/// form. ShowLoadingSpinMsg below follows the same rule.
	/// </summary>
	public static void SetLoadingSpinPercentage(float percentage)
	{
		var dlg		= UIFormManager.Instance.GetUIForm<LoadingAniDlg>("LoadingSpin_New");
		if(null == dlg)
			return;

		dlg.SetPercentage(percentage);
	}

	public static void ShowLoadingSpinMsg()
	{
		var dlg			= UIFormManager.Instance.GetUIForm<LoadingAniDlg>("LoadingSpin_New");
		if(null == dlg)
			return;

		dlg.SetLoadingMsg();
	}

	public static void CloseSystemMessage()
	{
		UIFormManager.Instance.CloseUIForm<SystemMessageDlg>(string.Empty);
	}

	public static void SetSystemMessage(string _msg, string _sub_msg, GameDef.eSYSTEM_MESSAGE_TYPE _type, long _time_viewing, string sfx, string icon, string icon_atlas)
	{
		var dlg		= UIFormManager.Instance.OpenUIForm<SystemMessageDlg>( "SystemMessage_New3" );
		
		if( null != dlg )
		{
			dlg.SetMessage( _msg, _sub_msg, _type, _time_viewing, sfx, icon, icon_atlas );
		}
	}

	/// <summary>
	/// Shorter overloads fall through to the seven-argument form. This one fills the sub message,
	/// icon and atlas with empty strings, and the next one also passes a null sound.
	/// </summary>
	public static void SetSystemMessage(string _msg, GameDef.eSYSTEM_MESSAGE_TYPE _type, long _time_viewing, string sfx)
	{
		SetSystemMessage(_msg, string.Empty, _type, _time_viewing, sfx, string.Empty, string.Empty);
	}

	public static void SetSystemMessage(string _msg, GameDef.eSYSTEM_MESSAGE_TYPE _type = GameDef.eSYSTEM_MESSAGE_TYPE.NOTICE, long _time_viewing = 0)
	{
		SetSystemMessage(_msg, _type, _time_viewing, null);
	}

	/// <summary>
	/// The table lookup runs first, and the message is dropped with an error log when the key is
	/// negative or not in the table. Only the placeholder named "param" is replaced, and the sub
	/// text is fetched only when its index is above zero.
	/// </summary>
	public static void SetSystemMessage(int notifyKey, string paramMain = "", string paramSub = "")
	{
															// 리소스를 못 찾을시 인덱스
		NrNotifySystemInfo cNotifyInfo	= NrTSingleton<TableNotifySystemInfo>.Instance.Get( notifyKey );
		
		if( notifyKey < 0 || null == cNotifyInfo )
        {
			NDebug.LogError("no notify key : {0}", notifyKey);
			return;
        }

		string sMainText				= ValtaNix.NTextManager.Instance.GetText(cNotifyInfo.Main_text_type, cNotifyInfo.Main_text_idx);
		
		string sSubText					= string.Empty;
		if( cNotifyInfo.Sub_text_idx > 0 )
			sSubText					= ValtaNix.NTextManager.Instance.GetText(cNotifyInfo.Sub_text_type, cNotifyInfo.Sub_text_idx);
		
		string sOut		= string.Empty;

		if( false == string.IsNullOrEmpty( paramMain ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sMainText, "param", paramMain);
			sMainText		= sOut;
		}

		if( false == string.IsNullOrEmpty( paramSub ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sSubText, "param", paramSub );
			sSubText		= sOut;
		}

		// The table's color field is passed as the message type argument, along with the table's
		// display time, sound and sprite.
		SetSystemMessage( sMainText, sSubText, cNotifyInfo.color, cNotifyInfo.time_viewing, cNotifyInfo.sfx, cNotifyInfo.sprite_name, cNotifyInfo.atlas_name );
	}

	/// <summary>
	/// For each text, both values are replaced in one call when both are present. Otherwise, only
	/// the one that is present is replaced, and empty values leave their placeholders as they are.
	/// </summary>
	public static void SetSystemMessageParam(int notifyKey, string paramMain1, string paramMain2, string paramSub1, string paramSub2)
	{
		NrNotifySystemInfo cNotifyInfo	= NrTSingleton<TableNotifySystemInfo>.Instance.Get( notifyKey );
		string sMainText				= ValtaNix.NTextManager.Instance.GetText(cNotifyInfo.Main_text_type, cNotifyInfo.Main_text_idx);
		
		string sSubText					= string.Empty;
		if( cNotifyInfo.Sub_text_idx > 0 )
			sSubText					= ValtaNix.NTextManager.Instance.GetText(cNotifyInfo.Sub_text_type, cNotifyInfo.Sub_text_idx);
		
		string sOut		= string.Empty;

		if( false == string.IsNullOrEmpty( paramMain1 ) && false == string.IsNullOrEmpty( paramMain2 ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sMainText, "param1", paramMain1, "param2", paramMain2 );
			sMainText		= sOut;
		}
		else if( false == string.IsNullOrEmpty( paramMain1 ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sMainText, "param1", paramMain1 );
			sMainText		= sOut;
		}
		else if( false == string.IsNullOrEmpty( paramMain2 ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sMainText, "param2", paramMain2 );
			sMainText		= sOut;
		}

		if( false == string.IsNullOrEmpty( paramSub1 ) && false == string.IsNullOrEmpty( paramSub2 ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sSubText, "param1", paramSub1, "param2", paramSub2 );
			sSubText		= sOut;
		}
		else if( false == string.IsNullOrEmpty( paramSub1 ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sSubText, "param1", paramSub1 );
			sSubText		= sOut;
		}
		else if( false == string.IsNullOrEmpty( paramSub2 ) )
		{
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref sOut, sSubText, "param2", paramSub2 );
			sSubText		= sOut;
		}

		SetSystemMessage( sMainText, sSubText, cNotifyInfo.color, cNotifyInfo.time_viewing, cNotifyInfo.sfx, cNotifyInfo.sprite_name, cNotifyInfo.atlas_name );
	}

	public static long GetCUserID()
	{
		return NrTSingleton<CUser>.Instance.UID;
	}

	public static int MapVersionHash { get; set; }

	public static long SharedReplayUser { get; set; }

	public static bool GameHelperLoop { get; set; }

	public static int DbgPlunderValue = -1;
	/// <summary>
	/// Stores the value in the public static DbgPlunderValue. It stays -1 until this is called.
	/// </summary>
	public static void SetPlunderResult( int per )
	{
		DbgPlunderValue = per;
	}

	public static void	SetMaxDropLimit()
	{
		BattleRoomViewer.Instance.readOnly_DropLimit.Change(1000.0f);
	}

	
	/// <summary>
	/// Each debug helper from here on forwards to the matching BattleRoomViewer method. The
	/// immortal, victory and defeat helpers pass the local user's UID from CUser.
	/// </summary>
	public static void	DbgShowFogSight(int teamID)
	{
		BattleRoomViewer.Instance.Dbg_ShowFogSight(teamID);
	}

	public static void	DbgUnitMake( long _uid, int _kind )
	{
		BattleRoomViewer.Instance.Dbg_MakeUnit(_uid, _kind);
	}
	public static void	DbgUnitMakeGrid(long _uid, int _kind, int num)
	{
		BattleRoomViewer.Instance.Dbg_MakeUnitGrid(_uid, _kind, num);
	}

	public static void DbgCpuMode()
	{
		BattleRoomViewer.Instance.Dbg_CpuMode();
	}

	public static void DbgUnitSetting()
	{
		BattleRoomViewer.Instance.Dbg_UnitCreate();
	}
	
	public static void DbgCpuAttack()
	{
		BattleRoomViewer.Instance.Dbg_CpuAttack();
	}
	
	public static void	DbgStopAiMoveTo()
	{
		BattleRoomViewer.Instance.Dbg_StopAiMoveTo();
	}
	
	public static void	DbgStopAiBattleUnit()
	{
		BattleRoomViewer.Instance.Dbg_StopAiBattleUnit();
	}
	
	public static void	DbgStopAiAIBehavior()
	{
		BattleRoomViewer.Instance.Dbg_StopAiAIbehavior();
	}
	
	public static void	DbgStopAiCpuAi()
	{
		BattleRoomViewer.Instance.Dbg_StopAiCpuAi();
	}
	
	public static void	DbgStopShowTerrain()
	{
		BattleRoomViewer.Instance.Dbg_StopShowTerrain();
	}
	
	public static void	DbgStopShowEffect()
	{
		BattleRoomViewer.Instance.Dbg_StopShowEffect();
	}
	
	public static void	DbgStopShowBuilding()
	{
		BattleRoomViewer.Instance.Dbg_StopShowBuilding();
	}
	
	public static void	DbgStopShowUnit()
	{
		BattleRoomViewer.Instance.Dbg_StopShowUnit();
	}

	public static void DbgFastMake()
	{
		BattleRoomViewer.Instance.Dbg_FastMake();
	}
	
	public static void DbgFastMagic()
	{
		BattleRoomViewer.Instance.Dbg_FastMagic();
	}
	
	public static void	DbgClientImmortal()
	{
		BattleRoomViewer.Instance.Dbg_ClinetImmortal(NrTSingleton<CUser>.Instance.UID);
	}
	
	public static void	DbgAllImmortal()
	{
		BattleRoomViewer.Instance.Dbg_AllImmortal();
	}
	
	
	public static void DbgVictory()
    {
		BattleRoomViewer.Instance.Dbg_Victory(NrTSingleton<CUser>.Instance.UID);
    }
	
	public static void DbgDefeat()
    {
		BattleRoomViewer.Instance.Dbg_Defeat(NrTSingleton<CUser>.Instance.UID);
    }
	
	public static void DbgKillUnit(short unitID)
	{
		BattleRoomViewer.Instance.Dbg_KillUnit(unitID);
	}
	
	public static void	DbgKillOtherUnit(long uid)
	{
		BattleRoomViewer.Instance.Dbg_KillOtherUnit(uid);
	}
	
	public static void	DbgKillUserUnit(long uid)
	{
		BattleRoomViewer.Instance.Dbg_KillUserUnit(uid);
	}
	
	public static void	DbgKillOtherBuilding(long uid)
	{
		BattleRoomViewer.Instance.Dbg_KillOtherBuilding(uid);
	}
	
	public static void	DbgCpuNonMagic()
	{
		BattleRoomViewer.Instance.Dbg_CpuNonMagic();
	}

	public static void UpdateReservedUnitCountUI()
	{
		BattleRoomViewer.Instance.UpdateReservedUnitCountUI( false );
	}

	public static bool	IsSimulatorIntegration()
	{
		return true;
	}

	/// <summary>
	/// The GM button opens only for master level 100 or above, while the log button below opens
	/// with no level check.
	/// </summary>
	public static void ShowGMButton(long masterlevel)
	{
		if( masterlevel < 100 )
			return;

		UIFormManager.Instance.OpenUIForm<GMButtonDlg>( "GMButton" );
	}
	
	public static void ShowGMLogButton(long masterlevel)
	{
		UIFormManager.Instance.OpenUIForm<GMButtonLogDlg>( "gmlogbutton" );
	}

	public static GameObject GetUIRoot()
	{
		if (UIRoot == null)
		{
			UIRoot = new GameObject("@UIRoot");
			GameObject.DontDestroyOnLoad(UIRoot);
		}
		
		return UIRoot;
	}

	
	/// <summary>
	/// Returns true only when the tutorial info reports a quest kind of 0.
	/// </summary>
	public static bool IsTutorialFinished()
	{
		return NrTSingleton<QuestManager>.Instance.TutorialInfo.GetTutoQuestKind() == 0;
	}

	static bool bsend_log_usageworkernum = false;

	/// <summary>
	/// Without force_send, the log goes out at most once per process because the static flag is set
	/// before sending. With force_send, it is sent every time and the flag is left unchanged.
	/// </summary>
	public static void send_log_usageworkernum( bool force_send )
	{
		NDebug.Log("send_log_usageworkernum");
		if( force_send == false )
        {
			if (bsend_log_usageworkernum)
				return;

			bsend_log_usageworkernum = true;
		}

		
		PROTOCOL.GAME.GS_WRITE_CLIENT_LOG_NFY cpacket = new PROTOCOL.GAME.GS_WRITE_CLIENT_LOG_NFY();
		// Every slot gets an empty entry first, so unused slots are not null when the packet is
		// serialized. The territory list must not have more entries than cpacket.log holds, or the
		// index runs past the array.
		for (int i = 0; i < cpacket.log.Length; i++)
		{
			cpacket.log[i] = new PROTOCOL.COMMON.CLIENT_LOG_INFO ();
		}


		int index = 0;
		foreach (var pair in NrTSingleton<CTerritory>.Instance.log_usageworkernum )
        {
			TKString.StringChar(pair, ref cpacket.log[index].log);
			index++;
			cpacket.num++;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject( PACKETID.GS_WRITE_CLIENT_LOG_NFY, cpacket );
    }

	public static string GetPVPGradeText( int grade)
	{
		NrPvPMMR pMMR = NrTSingleton<TablePvPMMRInfo>.Instance.Get( grade );
		if( null == pMMR )
			return string.Empty;

		return ValtaNix.NTextManager.Instance.GetText(pMMR.text_type, pMMR.text_key);
	}

	/// <summary>
	/// The saved general kind counts only if it was stored under the current user's UID. Otherwise,
	/// or when nothing is saved, the result is 0. A stored UID that is not numeric makes
	/// Convert.ToInt64 throw.
	/// </summary>
	public static int Get_PVP_SelectGeneralKind()
	{
		if (PlayerPrefs.HasKey("PVP_FreeRoom_UID"))
		{
			string sUID = PlayerPrefs.GetString("PVP_FreeRoom_UID");
			if (Convert.ToInt64(sUID) == NrTSingleton<CUser>.Instance.UID)
			{
				int nGKind = PlayerPrefs.GetInt("PVP_FreeRoom_Select_GeneralKind");
                                
				return nGKind;
			}
		}
		return 0;
	}


	/// <summary>
	/// Checks only that the quest-number key exists for the current user, not what value it holds.
	/// </summary>
	public static bool Is_PVP_Quest_Complete()
	{
		if (PlayerPrefs.HasKey("Complete_Quest_UID"))
		{
			string sUID = PlayerPrefs.GetString("Complete_Quest_UID");
			if (Convert.ToInt64(sUID) == NrTSingleton<CUser>.Instance.UID)
			{
				return PlayerPrefs.HasKey("Complete_Quest_Number");
			}
		}
		return false;
	}


	/// <summary>
	/// Builds each bundle name from the table's pot_image plus ".prefab" and lowercases it before
	/// unloading. Get must return an entry for every NPC general kind, or the name lookup fails.
	/// </summary>
	public static void Unload_GeneralPotBundle()
	{
		var alphabetList = NrTSingleton<TableUnitInfo>.Instance.GeneralKindList( NrUnitInfoType.NPC );
		foreach (int id in alphabetList)
		{
			NrPvPMakeUnitInfo sInfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(id, GameDef.eBattleType.THREE_THREE);
			string fileName = string.Format("{0}.prefab", sInfo.pot_image);

			bool isUnload = TsLoaderManager.Instance.Unload(fileName.ToLower());
		}
	}
	
	/// <summary>
	/// Fetches the text and replaces one named placeholder. The result is whatever ReplaceParam
	/// writes into str.
	/// </summary>
	public static string Get_TextMsg(string textType, int textKey, string textParamType, string textParam)
	{
		string sText = ValtaNix.NTextManager.Instance.GetText(textType, textKey);
		string str = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam( ref str, sText, textParamType, textParam );
		return str;
	}


	/// <summary>
	/// Tells the server the scene position first, using value 1, and only then reserves the move to
	/// TerritoryStage.
	/// </summary>
	public static void	MoveTerritoryStage(string strData)
	{
		PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY cPacket = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
		cPacket.ScenePos = 1;	// main
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, cPacket);

		StageSystem.ReserveMoveStage(new TerritoryStage());
	}
	
	/// <summary>
	/// Reads the local file as text and re-encodes it as UTF-8 before sending, so the uploaded
	/// bytes can differ from the file's bytes. ContentLength has to be set before the request
	/// stream is opened.
	/// </summary>
	public static void FTPUpload(string ftp_address, string id, string pw, string upload_filename)
	{
		System.Net.FtpWebRequest request;
		request = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(ftp_address + upload_filename);
		request.Method = System.Net.WebRequestMethods.Ftp.UploadFile;
		request.Credentials = new System.Net.NetworkCredential(id, pw);
		System.IO.StreamReader sourceStream = new System.IO.StreamReader(upload_filename);
		byte[] fileContents = System.Text.Encoding.UTF8.GetBytes(sourceStream.ReadToEnd());
		sourceStream.Close();
		request.ContentLength = fileContents.Length;
		
		System.IO.Stream requestStream = request.GetRequestStream();
		requestStream.Write(fileContents, 0, fileContents.Length);
		requestStream.Close();
		
		System.Net.FtpWebResponse response = (System.Net.FtpWebResponse)request.GetResponse();
		NDebug.Log("Upload File Complete, status {0}", response.StatusDescription);
		response.Close();
	}

	public static void	send_item_order_sheet(bool isSeceret)
	{
		PROTOCOL.GAME.GS_ITEM_ORDER_SHEET_RESET_REQ packet = new PROTOCOL.GAME.GS_ITEM_ORDER_SHEET_RESET_REQ();
		packet.SecretMarket = isSeceret;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_ORDER_SHEET_RESET_REQ, packet);
	}

	/// <summary>
	/// The deadline is today's date at the given hour and minute, and seconds are dropped by the
	/// formatting. For example, at 13:20 with a deadline of 15:45 the span is 2 h 25 min, so the
	/// hour form is used. Once the deadline has passed, Hours is at most 0 and the minute-only form
	/// is used.
	/// </summary>
	public static string GetRemainTime(int iHour, int iMin)
	{
		DateTime now			= System.DateTime.Now;		// 현재
		DateTime endTime		= new DateTime(now.Year, now.Month, now.Day, iHour, iMin, 0);	// 마감
		TimeSpan ts				= endTime - now;
		string sTimeString		= string.Empty;

		if( 0 < ts.Hours )
		{
			sTimeString		= string.Format("{0}시간 {1}분", ts.Hours, ts.Minutes);
		}
		else
		{
			sTimeString		= string.Format("{0}분", ts.Minutes);
		}		
		return sTimeString;
	}

	/// <summary>
	/// Uses the same calculation without formatting, so the span turns negative after today's
	/// deadline.
	/// </summary>
	public static System.TimeSpan GetRemainTimeSpan(int iHour, int iMin)
	{
		DateTime now			= System.DateTime.Now;		// 현재
		DateTime endTime		= new DateTime(now.Year, now.Month, now.Day, iHour, iMin, 0);	// 마감
		TimeSpan ts				= endTime - now;

		return ts;
	}

	/// <summary>
	/// Clears the stored coordinates first, so a failed lookup leaves them at 0. A position string
	/// is expected as "latitude/longitude" and is parsed with the invariant culture, so it needs a
	/// dot as the decimal mark. Zeros are still sent to the server when there is no position.
	/// </summary>
	public static void CallGPSPosition()
	{
		NrTSingleton<CUser>.Instance.Latitude	= 0.0d;
		NrTSingleton<CUser>.Instance.Longitude	= 0.0d;
		
		string geo_pos = NrTSingleton<NrUtilManager>.Instance.getNrUtil().GetGeoPosition();
		if(geo_pos != null && !geo_pos.Equals("noposition"))
		{
			string[] pos = geo_pos.Split('/');
			double latitude = System.Convert.ToDouble(pos[0], System.Globalization.CultureInfo.InvariantCulture);
			double longitude = System.Convert.ToDouble(pos[1], System.Globalization.CultureInfo.InvariantCulture);
									
			PROTOCOL.GAME.GS_GPS_INFO_NFY cPacket = new PROTOCOL.GAME.GS_GPS_INFO_NFY();
			cPacket.longitude = longitude;
			cPacket.latitude = latitude;
			
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GPS_INFO_NFY, cPacket);
		
			NrTSingleton<CUser>.Instance.Latitude = latitude;
			NrTSingleton<CUser>.Instance.Longitude = longitude;
		}
		else
		{
			NDebug.LogWarning("GPS noposition");
			
			PROTOCOL.GAME.GS_GPS_INFO_NFY cPacket = new PROTOCOL.GAME.GS_GPS_INFO_NFY();
			cPacket.longitude = 0.0d;
			cPacket.latitude = 0.0d;
			
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GPS_INFO_NFY, cPacket);
		}
	}

	/// <summary>
	/// A single selected unit uses the one-unit targeting packet. Several units are sent in batches
	/// of up to 10 per packet.
	/// </summary>
	public static void SendTargetingUnit(Vector3 dest, int selUnitID)
	{
		List<GameObject> units = GlobalFunc.GetCamera().Get_SelectGameObjList();

		dest.x = Simulator.SyncData.Round3(dest.x);
		dest.y = Simulator.SyncData.Round3(dest.z);

		if(units.Count == 1)
		{
			UnitController uc = units[0].GetComponent<UnitController>();
			uc.obj.MoveStandbyEffect(1, dest);

			PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ cPacket = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING_REQ();
			cPacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
            cPacket.i32UnitID = uc.obj.ID;
			cPacket.i32SelUnitID = selUnitID;
            // Each target point is offset by up to 2 units on each axis. In solo play the same
            // offset values go both to the server and into the local simulator queue, scheduled
            // two frames after the current one, so both use the same point.
            cPacket.x = dest.x + UnityEngine.Random.Range(-1.0f, 1.0f) * 2f;
            cPacket.y = dest.z + UnityEngine.Random.Range(-1.0f, 1.0f) * 2f;
			if(SimBattleStage.battleRoom.IsSoloPlay)
				cPacket.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING_REQ, cPacket);

			isSendTargeting = true;
			
			if(SimBattleStage.battleRoom.IsSoloPlay)
				SimBattleStage.simulator.EnqueSyncMessage(new SimMsgUnitTargeting(SimBattleStage.simulator.curSimFrame + 2, uc.obj.ID, selUnitID, cPacket.x, cPacket.y));
		}
		else if(units.Count > 1)
		{
			int index = 0;
			// The inner loop moves index forward, so each pass of the while loop builds one
			// packet. For example, 23 units give packets of 10, 10 and 3.
			while(index < units.Count)
			{
				PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING2_REQ cPacket = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING2_REQ();
				cPacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
				cPacket.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;

				int i = 0;

				for(; i < 10 && index < units.Count; i++, index++)
				{
					cPacket.general_targeting[i] = new PROTOCOL.GAME.GENERAL_TARGET();

					UnitController uc = units[index].GetComponent<UnitController>();
					uc.obj.MoveStandbyEffect(1, dest);

					cPacket.general_targeting[i].i32UnitID = uc.obj.ID; 
					cPacket.general_targeting[i].i32SelUnitID = selUnitID;
                    cPacket.general_targeting[i].x = dest.x + UnityEngine.Random.Range(-1.0f, 1.0f) * 2f;
                    cPacket.general_targeting[i].y = dest.z + UnityEngine.Random.Range(-1.0f, 1.0f) * 2f;
					
					if(SimBattleStage.battleRoom.IsSoloPlay)
						SimBattleStage.simulator.EnqueSyncMessage(new SimMsgUnitTargeting(SimBattleStage.simulator.curSimFrame + 2, uc.obj.ID, selUnitID, cPacket.general_targeting[i].x, cPacket.general_targeting[i].y));
				}

				// Fills the unused slots of the last batch with -1 ids and coordinates, so the
				// fixed 10-entry array is always fully filled. With 3 units, slots 3 to 9 get
				// these values.
				for(;i < 10; i++)
				{
					cPacket.general_targeting[i] = new PROTOCOL.GAME.GENERAL_TARGET();
					cPacket.general_targeting[i].i32UnitID = -1; 
					cPacket.general_targeting[i].i32SelUnitID = -1;
					cPacket.general_targeting[i].x = -1f;
					cPacket.general_targeting[i].y = -1f;
				}

				PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING2_REQ, cPacket);
				isSendTargeting = true;
			}
		}
	}
}

/*
 * Plays movie files through the native video view and calls the caller's delegate when playback
 * ends. The path comes from persistent data or from platform-specific bundled assets. Outside the
 * editor the view plays the file; in the editor OnMovieFinished runs at once. The queue only
 * stores file names for callers to consume.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MoviePlayer : NrTSingleton<MoviePlayer>
{
	private bool isPlaying = false;

	private MovieFinishDelegate dele_movie_finished = null;
	/// <summary>
	/// Set to false by Initialize in the editor, which makes play finish immediately instead of
	/// playing.
	/// </summary>
	private bool bAvailable = true;

	private Queue<string> m_MovieQueue = new Queue<string> ();

	MoviePlayer() {}

	public bool Initialize()
	{
		if(TsPlatform.IsEditor) bAvailable = false;
		return true;
	}
	
	private void play(string path, bool showToast, MovieFinishDelegate _dele_movie_finished)
	{
		dele_movie_finished = _dele_movie_finished;
		isPlaying = true;

		bool bVolume = NrTSingleton<GameSetting>.Instance.get_sfx();
		// The sound effects setting decides the movie volume: on plays at full volume, off plays
		// muted.
		float fVolume = bVolume ? 1f : 0f;
		
		if (bAvailable)
		{
			NrTSingleton<NrVideoViewManager>.Instance.getNrVideoView().PlayMovieURL(path, showToast, fVolume);
		}
		else
		{
			// 초기화 매개변수에서 유니티 에디터에서는 강제로 스킵하게 해둔 상태
			OnMovieFinished();
		}
	}
	
	public void PlayFromAsset(string filename, bool showToast, MovieFinishDelegate _dele_movie_finished)
	{
		// Also opens the black background form, which OnMovieFinished closes.
		string path = Application.persistentDataPath + "/movie/" + filename;
		
		UIFormManager.Instance.OpenUIForm<AllBlackBackGroundDlg>("AllBlackBackGround", TsLoadRequest.LoadType.None, "UI Root (2D)");
		play(path, showToast, _dele_movie_finished);
	}
	
	public void PlayFromResources(string filename, bool showToast, MovieFinishDelegate _dele_movie_finished)
	{
		string url = string.Empty;
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			url = Application.dataPath + "/Raw/";
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			// On Android the bundled file is read from inside the APK through a jar:file URL and
			// written to the temporary cache, either when it is missing there or when its byte
			// length differs from the packed copy.
			url = Application.temporaryCachePath + "/";

			if (File.Exists(url + filename) == false)
			{
				WWW www = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
				// Spins until the load finishes, blocking the calling thread meanwhile.
				while(!www.isDone) {}
				if (string.IsNullOrEmpty(www.error) == false)
				{
					Debug.Log ("Error unpacking 'jar:file://" + Application.dataPath + "!/assets/" + filename + "'");
					url = string.Empty;
				}
				
				File.WriteAllBytes(url + filename, www.bytes);
			}
			else
			{
				WWW www = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
				while(!www.isDone) {}
				if (string.IsNullOrEmpty(www.error) == false)
				{
					Debug.Log ("Error unpacking 'jar:file://" + Application.dataPath + "!/assets/" + filename + "'");
					url = string.Empty;
				}

				if (www.bytes.Length != File.ReadAllBytes(url + filename).Length)
				{
					File.WriteAllBytes(url + filename, www.bytes);
				}
			}
		}
		else
		{
			url = Application.dataPath + "/StreamingAssets/";
		}
		string path = url + filename;

		play(path, showToast, _dele_movie_finished);
	}


	public void AddMovieQueue(string strFileName)
	{
		m_MovieQueue.Enqueue (strFileName);
	}

	public Queue<string> GetMovieQueue()
	{
		return m_MovieQueue;
	}

	public bool IsPlaying()
	{
		return isPlaying;
	}
	
	public void OnMovieFinished()
	{
		// The delegate runs before isPlaying is cleared, so IsPlaying is still true inside it, and
		// the delegate stays stored afterwards.
		if (dele_movie_finished != null) dele_movie_finished();
		
		isPlaying = false;
		
		UIFormManager.Instance.CloseUIForm<AllBlackBackGroundDlg>("AllBlackBackGround");
	}
	
	public void OnExit()
	{
		// With the delegate dropped, a later OnMovieFinished calls nothing.
		dele_movie_finished = null;
		NrTSingleton<AndroidNavigationBarManager>.Instance.DisableNavUI();
	}
}

/*
 * Plays background music, ambient loops and positional or interface sound effects through one
 * persistent manager that is created on first access to Instance. Clips are looked up in a
 * name-keyed cache and otherwise loaded synchronously through TsLoaderManager; while a preload
 * pack is running (ASyncStart set and ASyncLoadComplete not yet), play coroutines wait frame by
 * frame until AudioPreLoadComplete_Unit lists their name or AudioPreLoadComplete_Pack ends the
 * preload. Effects pass visibility, distance, cooldown and repetition gates before they take one
 * of at most 24 pooled PolyControl slots, each freed by a timeout on the emitting object when its
 * clip ends. Music uses two tracks: PlayBGM starts a looping clip directly, while PlayBGMSet and
 * the per-frame BGMLoopControl stream random tracks of a set from local files and cross-fade
 * between them.
 */
using Teldetec.Framework.Stage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// Each value also picks the subfolder under Sound that _GetAudioFullPath loads from.
	/// </summary>
	public enum eType
	{
		BGM,
		SFX,
		AMB
	}

	/// <summary>
	/// How ASync_PlaySFX and ASync_PlayUI treat a clip: NONE waits out the previous NONE clip and
	/// skips a busy source, OVERLAP layers the clip with PlayOneShot, and FORCE stops the source
	/// and restarts it with the new clip.
	/// </summary>
	public enum ePlayType
	{
		NONE,
		OVERLAP,
		FORCE
	}

	/// <summary>
	/// One voice slot counted against the 24-voice limit, holding the priority, source and timeout
	/// of one effect; an idle slot holds priority int.MaxValue so it compares as the least
	/// important.
	/// </summary>
	[Core.Memory.PoolAttribute(AudioManager.MAX_POLY, 2)]
	public class PolyControl : Core.Memory.IPoolable
	{
		internal int priority;

		internal AudioSource asource;

		internal AudioClip clip;

		internal TsTimeOutControl timeout;

		public AudioClip audio_clip
		{
			get
			{
				return this.clip;
			}
			set
			{
				this.clip = value;
			}
		}

		/// <summary>
		/// Construction, acquire and release all return the slot to its idle state: largest
		/// priority, no source and no timeout.
		/// </summary>
		public PolyControl()
		{
			this.SetPolyControl(2147483647, null, null);
		}

		public void OnAcquire()
		{
			this.SetPolyControl(2147483647, null, null);
		}

		public void OnRelease()
		{
			this.SetPolyControl(2147483647, null, null);
		}

		/// <summary>
		/// Stops the old source and fires its timeout now; the caller has already dropped the slot
		/// from playControlList, so the timeout does not release it and it can be reused.
		/// </summary>
		internal void Reset4Reusing()
		{
			if (this.asource != null)
			{
				this.asource.Stop();
			}
			if (this.timeout != null)
			{
				this.timeout.ManualTimeOut();
			}
			this.asource = null;
			this.timeout = null;
		}

		internal void SetPolyControl(int priority, AudioSource asource, TsTimeOutControl toc)
		{
			this.priority = priority;
			this.asource = asource;
			this.timeout = toc;
		}

		/// <summary>
		/// Orders by priority value ascending, so a smaller number sorts first; equal priorities
		/// compare as 0.
		/// </summary>
		public int CompareTo(AudioManager.PolyControl other)
		{
			int result = 0;
			if (this.priority < other.priority)
			{
				result = -1;
			}
			else if (this.priority > other.priority)
			{
				result = 1;
			}
			return result;
		}
	}

	/// <summary>
	/// _IsTooFar compares against the literal 40, so changing this constant alone does not move the
	/// cutoff.
	/// </summary>
	public const float LOD_LIMIT_DIST = 40f;

	/// <summary>
	/// Sizes the PolyControl pool through the attribute; _GetOrCreateAudioSource compares against
	/// the literal 24, so changing this constant alone does not change that limit.
	/// </summary>
	private const int MAX_POLY = 24;

	/// <summary>
	/// One looping source per ambience name, created on demand by _GetAMBSrc and muted together by
	/// SfxMute.
	/// </summary>
	public Dictionary<string, AudioSource> AMBSrc = new Dictionary<string, AudioSource>();

	private const string SoundPackRootName = "sound_root_pack";

	private const string AUDIO_ROOT = "Sound";

	/// <summary>
	/// Assigned only in the Instance getter; _GetAMBSrc, _GetBGMSrc and AudioPreLoadComplete_Pack
	/// parent their objects under it.
	/// </summary>
	private static GameObject amRoot;

	private static AudioManager Inst;

	private bool bASyncStart;

	private bool bASyncLoadComplete;

	/// <summary>
	/// Shared by every name: the time of the last accepted NONE-type play, used to hold back the
	/// next NONE play until that clip's length has passed.
	/// </summary>
	private float lastPlayTime;

	public bool disable;

	private bool playSFX = true;

	private bool playMusic = true;

	/// <summary>
	/// Path of the current music; ASync_PlayBGM skips a request equal to it, StopBGM clears it, and
	/// the cross-fader derives from it the cache key of the clip to unload.
	/// </summary>
	private string pathCurBGM;

	/// <summary>
	/// Keyed by lower-case file name without folder, so clips with the same file name in different
	/// folders share one entry.
	/// </summary>
	private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Per name, the time before which _CheckTimeLimited rejects another play.
	/// </summary>
	private Dictionary<string, float> delayedTimes = new Dictionary<string, float>();

	/// <summary>
	/// Per name, the time of the last play accepted by _CheckRepetition.
	/// </summary>
	private Dictionary<string, float> lastPlayTimes = new Dictionary<string, float>();

	private string AMBName;

	/// <summary>
	/// Track 0 is the main music track and track 1 the assistant track; LoadStreamingSound only
	/// pauses track 0 while track 1 plays so it can be resumed.
	/// </summary>
	private AudioSource[] BGMsrc = new AudioSource[2];

	/// <summary>
	/// Cache keys of music loaded by ASync_PlayBGM, one entry per play, unloaded by ClearBGM_All.
	/// </summary>
	private List<string> BGMList = new List<string>();

	private AudioSource curBGM;

	public List<AudioManager.PolyControl> playControlList = new List<AudioManager.PolyControl>();

	/// <summary>
	/// Set while a cross-fade runs so BGMLoopControl does not start a second one.
	/// </summary>
	private bool IsBGMCrossFading;

	/// <summary>
	/// Track names of the active set; null after PlayBGM, which stops the automatic track changes.
	/// </summary>
	private List<string> BGMSetList;

	private IEnumerator coBGMCrossFader;

	private int BGMSetIdx;

	public List<string> ASyncCompleteList = new List<string>();

	/// <summary>
	/// Returns track 0's clip when it has one, else track 1's, whether or not either source is
	/// actually playing.
	/// </summary>
	public AudioClip PlayingBGM
	{
		get
		{
			AudioSource[] array = this.BGMsrc;
			for (int i = 0; i < array.Length; i++)
			{
				AudioSource audioSource = array[i];
				if (audioSource != null && audioSource.clip != null)
				{
					return audioSource.clip;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Creates the persistent root object and the component on first access, and again if the
	/// component has been destroyed; the root survives scene loads.
	/// </summary>
	public static AudioManager Instance
	{
		get
		{
			if (AudioManager.Inst == null)
			{
				if (AudioManager.amRoot == null)
				{
					AudioManager.amRoot = new GameObject("@AudioManager");
					UnityEngine.Object.DontDestroyOnLoad(AudioManager.amRoot);
				}
				AudioManager.Inst = AudioManager.amRoot.AddComponent<AudioManager>();
			}
			return AudioManager.Inst;
		}
	}

	public bool ASyncStart
	{
		get
		{
			return this.bASyncStart;
		}
		set
		{
			this.bASyncStart = value;
		}
	}

	public bool ASyncLoadComplete
	{
		get
		{
			return this.bASyncLoadComplete;
		}
		set
		{
			this.bASyncLoadComplete = value;
		}
	}

	public string SoundPack_RootName
	{
		get
		{
			return "sound_root_pack";
		}
	}

	public bool muteBattleSound
	{
		get;
		set;
	}

	public bool MUSIC
	{
		get
		{
			return this.playMusic;
		}
		set
		{
			this.playMusic = value;
		}
	}

	private AudioManager()
	{
	}

	/// <summary>
	/// A slot already in the list is logged and not added again, so the list holds each slot at
	/// most once.
	/// </summary>
	private void _AddPC(AudioManager.PolyControl pc)
	{
		if (this.playControlList.Contains(pc))
		{
			NDebug.LogError("Duplicated PC {0}", new object[]
			{
				pc.GetHashCode()
			});
		}
		else
		{
			this.playControlList.Add(pc);
		}
	}

	/// <summary>
	/// Returns whether the slot was in the list; CallbackRemovePoly uses that result to release a
	/// slot only when it removed it.
	/// </summary>
	private bool _DelPC(AudioManager.PolyControl pc)
	{
		for (int i = 0; i < this.playControlList.Count; i++)
		{
			if (this.playControlList[i] == pc)
			{
				this.playControlList.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	private void _DelPC(int idx)
	{
		this.playControlList.RemoveAt(idx);
	}

	/// <summary>
	/// Finds the slot with the largest priority value, the least important one, and returns it only
	/// if that value is greater than the requested priority; ties go to the earliest slot. With
	/// priorities 10, 200, 200 and a request of 128, the slot at index 1 is returned and idx is 1;
	/// a request of 200 or an empty list returns null.
	/// </summary>
	private AudioManager.PolyControl _GetPC(int priority, bool remove, ref int idx)
	{
		AudioManager.PolyControl result = null;
		int num = -1;
		idx = -1;
		for (int i = 0; i < this.playControlList.Count; i++)
		{
			if (num < this.playControlList[i].priority)
			{
				num = this.playControlList[i].priority;
				idx = i;
			}
		}
		if (num >= 0 && num > priority)
		{
			result = this.playControlList[idx];
			if (remove)
			{
				this.playControlList.RemoveAt(idx);
			}
		}
		return result;
	}

	/// <summary>
	/// Plays at a point by creating a temporary object there, destroyed one second after the clip
	/// length, for example after 3 seconds for a 2-second clip, or at once when the clip cannot be
	/// found.
	/// </summary>
	public void PlaySFX(Vector3 targetPos, string name, [Optional, DefaultParameterValue(true)] bool randompitch, [Optional, DefaultParameterValue(AudioManager.ePlayType.OVERLAP)] AudioManager.ePlayType playType)
	{
		if (FOWSystem.instance != null && !FOWSystem.instance.IsVisible(targetPos))
		{
			return;
		}
		if (this.disable || this.muteBattleSound)
		{
			return;
		}
		GameObject gameObject = new GameObject(name);
		// The temporary object is placed beside the instant-object root, under that root's parent.
		gameObject.transform.parent = InstantObjectManager.GetRoot().transform.parent;
		gameObject.transform.position = targetPos;
		this._PlaySFX(gameObject, AudioManager.eType.SFX, name, randompitch, false, playType);
		AudioClip audioClip = this._GetAudioCilp(AudioManager.eType.SFX, name);
		float t = 0f;
		if (audioClip != null)
		{
			t = audioClip.length + 1f;
		}
		UnityEngine.Object.Destroy(gameObject, t);
	}

	/// <summary>
	/// Same gates as the positional overload, except that a null object skips the fog check here
	/// and is then dropped by ASync_PlaySFX.
	/// </summary>
	public void PlaySFX(GameObject obj, string name, [Optional, DefaultParameterValue(true)] bool randompitch, [Optional, DefaultParameterValue(AudioManager.ePlayType.OVERLAP)] AudioManager.ePlayType playType)
	{
		if (obj != null && FOWSystem.instance != null && !FOWSystem.instance.IsVisible(obj.transform.position))
		{
			return;
		}
		if (this.disable || this.muteBattleSound)
		{
			return;
		}
		this._PlaySFX(obj, AudioManager.eType.SFX, name, randompitch, false, playType);
	}

	/// <summary>
	/// Always plays as SFX with play type NONE and no fog check; with isLoop the clip is assigned
	/// to the source and started with Play instead of PlayOneShot.
	/// </summary>
	public void PlaySFXLoop(GameObject obj, AudioManager.eType type, string name, bool randompitch, bool isLoop)
	{
		if (this.disable || this.muteBattleSound)
		{
			return;
		}
		this._PlaySFX(obj, AudioManager.eType.SFX, name, randompitch, isLoop, AudioManager.ePlayType.NONE);
	}

	/// <summary>
	/// Each call draws a random cooldown between 5 and 7 seconds; a call inside the current
	/// cooldown is dropped and does not extend it.
	/// </summary>
	public void PlaySFXInterval(GameObject obj, string name, bool randompitch, [Optional, DefaultParameterValue(AudioManager.ePlayType.OVERLAP)] AudioManager.ePlayType playType)
	{
		if (obj != null && FOWSystem.instance != null && !FOWSystem.instance.IsVisible(obj.transform.position))
		{
			return;
		}
		if (this.disable || this.muteBattleSound)
		{
			return;
		}
		float limitTime = UnityEngine.Random.Range(5f, 7f);
		if (!this._CheckTimeLimited(name, limitTime))
		{
			this._PlaySFX(obj, AudioManager.eType.SFX, name, randompitch, false, playType);
		}
	}

	/// <summary>
	/// Like PlaySFXInterval but with a fixed cooldown of delaytime seconds, no random pitch and no
	/// visibility check.
	/// </summary>
	public void PlaySFXIntervalVoice(GameObject obj, string name, [Optional, DefaultParameterValue(AudioManager.ePlayType.OVERLAP)] AudioManager.ePlayType playType, float delaytime = 3f)
	{
		if (this.disable || this.muteBattleSound)
		{
			return;
		}
		if (!this._CheckTimeLimited(name, delaytime))
		{
			this._PlaySFX(obj, AudioManager.eType.SFX, name, false, false, playType);
		}
	}

	/// <summary>
	/// Interface sounds skip the battle mute, distance and fog checks that effects go through, and
	/// default to play type NONE.
	/// </summary>
	public void PlayUI(GameObject obj, string name, AudioManager.ePlayType playType = AudioManager.ePlayType.NONE)
	{
		if (this.disable)
		{
			return;
		}
		this._PlayUI(obj, AudioManager.eType.SFX, name, false, false, playType);
	}

	/// <summary>
	/// The cooldown is the clip's own length, so the same sound does not start again until its
	/// previous play has ended; if the clip cannot be loaded the cooldown is 0.
	/// </summary>
	public void PlayUIIntervalOverlap(GameObject obj, string name, bool randomPitch)
	{
		if (this.disable)
		{
			return;
		}
		AudioClip audioClip = this._GetAudioCilp(AudioManager.eType.SFX, name);
		float limitTime = 0f;
		if (audioClip != null)
		{
			limitTime = audioClip.length;
		}
		if (!this._CheckTimeLimited(name, limitTime))
		{
			this._PlayUI(obj, AudioManager.eType.SFX, name, randomPitch, false, AudioManager.ePlayType.OVERLAP);
		}
	}

	/// <summary>
	/// Clearing the set stops BGMLoopControl from switching tracks of an earlier PlayBGMSet.
	/// </summary>
	public void PlayBGM(string path, bool mute = false, bool assistantBGM = false, TsLoadRequest.LoadType loadType = TsLoadRequest.LoadType.AssetBundleLoad_Sync)
	{
		this.BGMSetList = null;
		this.BGMSetIdx = 0;
		base.StartCoroutine(this.ASync_PlayBGM(path, mute, assistantBGM, loadType));
	}

	/// <summary>
	/// Streams a local file through WWW into one music track and starts it silent and non-looping;
	/// the cross-fader raises its volume and BGMLoopControl notices when it ends.
	/// </summary>
	private IEnumerator LoadStreamingSound(string path, bool keep0track)
	{
		using (WWW www = new WWW(string.Format("file:///{0}", path)))
		{
			Debug.Log("Loading Sound File");
			yield return www;
			AudioSource target;
			AudioSource sub;
			// keep0track loads into track 1 and only pauses track 0 so it can be resumed later;
			// otherwise track 0 is reused and track 1 is stopped.
			if (keep0track)
			{
				target = this._GetBGMSrc(1);
				sub = this._GetBGMSrc(0);
				sub.Pause();
			}
			else
			{
				target = this._GetBGMSrc(0);
				sub = this._GetBGMSrc(1);
				sub.Stop();
			}
			try
			{
				AudioClip streamClip = www.GetAudioClip(false, true);
				target.enabled = true;
				target.loop = false;
				target.clip = streamClip;
				target.priority = 0;
			}
			catch
			{
				// The other track has already been paused or stopped at this point, and the target
				// is left without the new clip.
				Debug.LogWarning("Not Loaded Streaming BGM: " + path);
				Debug.LogWarning(www.error);
				yield break;
			}
			// Waits frame by frame until the streamed clip can play.
			while (!target.clip.isReadyToPlay)
			{
				yield return null;
			}
			Debug.Log("BGM Loaded");
			target.volume = 0f;
			target.mute = !this.playMusic;
			target.Play();
		}
	}

	public void StopBGM()
	{
		for (int i = 0; i < 2; i++)
		{
			this._GetBGMSrc(i).Stop();
		}
		// Clearing the path lets PlayBGM start the same path again.
		this.pathCurBGM = string.Empty;
	}

	public void StopAMB()
	{
		foreach (AudioSource current in this.AMBSrc.Values)
		{
			current.Stop();
		}
	}

	public void StopAMB(string name)
	{
		if (this.AMBSrc.ContainsKey(name))
		{
			this.AMBSrc[name].Stop();
		}
	}

	/// <summary>
	/// Returns false when the key is not cached, which the cross-fader takes as the sign to destroy
	/// the clip directly instead.
	/// </summary>
	private bool _ClearBGM(string strKey)
	{
		if (!this.clips.ContainsKey(strKey))
		{
			return false;
		}
		AudioClip value = this.clips[strKey];
		this.clips.Remove(strKey);
		Resources.UnloadAsset(value);
		return true;
	}

	/// <summary>
	/// The index stays 0: each pass unloads the first key and removes its first occurrence, so the
	/// loop ends when the list is empty; a duplicate key is removed from the cache on its first
	/// pass and found missing on later ones.
	/// </summary>
	public void ClearBGM_All()
	{
		int num = 0;
		while (num < this.BGMList.Count)
		{
			this._ClearBGM(this.BGMList[num]);
			this.BGMList.Remove(this.BGMList[num]);
		}
	}

	public void FadeOutAMB(string name, float targetVol)
	{
		if (this.AMBSrc.ContainsKey(name))
		{
			this.FadeOutAS(this.AMBSrc[name].gameObject, targetVol);
		}
	}

	/// <summary>
	/// Reuses the object's FadeInOutBG if present, cancelling invokes scheduled on it before
	/// starting the new fade toward targetVol.
	/// </summary>
	public void FadeInAS(GameObject go, float targetVol)
	{
		FadeInOutBG fadeInOutBG = go.GetComponent<FadeInOutBG>();
		if (fadeInOutBG == null)
		{
			fadeInOutBG = go.AddComponent<FadeInOutBG>();
		}
		else
		{
			fadeInOutBG.CancelInvoke();
		}
		fadeInOutBG.StartFade(true, targetVol);
	}

	/// <summary>
	/// Same reuse as FadeInAS, fading out toward targetVol instead.
	/// </summary>
	public void FadeOutAS(GameObject go, float targetVol)
	{
		FadeInOutBG fadeInOutBG = go.GetComponent<FadeInOutBG>();
		if (fadeInOutBG == null)
		{
			fadeInOutBG = go.AddComponent<FadeInOutBG>();
		}
		else
		{
			fadeInOutBG.CancelInvoke();
		}
		fadeInOutBG.StartFade(false, targetVol);
	}

	public void PlayAMB(Teldetec.Framework.Stage.Scene.Type type)
	{
		base.StartCoroutine(this.ASync_PlayAMB(type));
	}

	public void PlayAMB(string name)
	{
		base.StartCoroutine(this.ASync_PlayAMB(name));
	}

	private void _PlaySFX(GameObject obj, AudioManager.eType type, string name, bool randompitch, bool isLoop, [Optional, DefaultParameterValue(AudioManager.ePlayType.OVERLAP)] AudioManager.ePlayType playType)
	{
		base.StartCoroutine(this.ASync_PlaySFX(obj, type, name, randompitch, isLoop, playType));
	}

	private void _PlayUI(GameObject obj, AudioManager.eType type, string name, bool randompitch, bool isLoop, [Optional, DefaultParameterValue(AudioManager.ePlayType.OVERLAP)] AudioManager.ePlayType playType)
	{
		base.StartCoroutine(this.ASync_PlayUI(obj, type, name, randompitch, isLoop, playType));
	}

	/// <summary>
	/// Maps several building codes onto a shared group code, for example bigcaltrop to trap and
	/// horsehouse to barrack; any other code is returned unchanged.
	/// </summary>
	public string ChangeBuildingCode(string code)
	{
		switch (code)
		{
		case "smallcaltrop":
		case "bigcaltrop":
			return "trap";
		case "buddha":
		case "pagoda":
		case "temple":
			return "object";
		case "lifetree":
		case "quicktree":
		case "gianttree":
			return "tree";
		case "horsehouse":
			return "barrack";
		case "cavalrycamp":
			return "camp";
		}
		return code;
	}

	/// <summary>
	/// Stores the flag that ASync_PlaySFX and ASync_PlayUI check, then mutes or unmutes sounds
	/// already playing through SfxMute.
	/// </summary>
	public void SetSfx(bool _value)
	{
		bool mute = !_value;
		this.playSFX = _value;
		this.SfxMute(mute);
	}

	/// <summary>
	/// Stores the flag that ASync_PlayBGM and the ambience coroutines read, then mutes or unmutes
	/// both music tracks.
	/// </summary>
	public void SetMusic(bool _value)
	{
		bool mute = !_value;
		this.playMusic = _value;
		this.MusicMute(mute);
	}

	public void MusicMute(bool mute)
	{
		for (int i = 0; i < 2; i++)
		{
			AudioSource audioSource = this._GetBGMSrc(i);
			if (audioSource)
			{
				audioSource.mute = mute;
			}
		}
	}

	/// <summary>
	/// Drives NGUI's global sound volume and mutes every ambience source, so ambience follows the
	/// effect setting here, while ASync_PlayAMB sets its mute from the music flag when it starts.
	/// </summary>
	public void SfxMute(bool mute)
	{
		if (mute)
		{
			NGUITools.soundVolume = 0f;
		}
		else
		{
			NGUITools.soundVolume = 1f;
		}
		foreach (AudioSource current in this.AMBSrc.Values)
		{
			current.mute = mute;
		}
	}

	/// <summary>
	/// Returns true while name is inside its cooldown. With limitTime 3, a call at 10 stores 13 and
	/// returns false; a call at 12 returns true and leaves 13; a call at 13.5 stores 16.5 and
	/// returns false.
	/// </summary>
	private bool _CheckTimeLimited(string name, float limitTime)
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		if (this.delayedTimes.ContainsKey(name))
		{
			if (realtimeSinceStartup < this.delayedTimes[name])
			{
				return true;
			}
			this.delayedTimes[name] = realtimeSinceStartup + limitTime;
		}
		else
		{
			this.delayedTimes.Add(name, realtimeSinceStartup + limitTime);
		}
		return false;
	}

	/// <summary>
	/// Returns true for a second play of the same name within 0.05 seconds of the last accepted
	/// one; a rejected call leaves the stored time unchanged, so a steady stream is accepted about
	/// once per 0.05 seconds.
	/// </summary>
	private bool _CheckRepetition(string name)
	{
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		if (this.lastPlayTimes.ContainsKey(name))
		{
			if (realtimeSinceStartup < this.lastPlayTimes[name] + 0.05f)
			{
				return true;
			}
			this.lastPlayTimes[name] = realtimeSinceStartup;
		}
		else
		{
			this.lastPlayTimes.Add(name, realtimeSinceStartup);
		}
		return false;
	}

	/// <summary>
	/// Measures from the camera's follow target rather than the camera; more than 40 units counts
	/// as too far.
	/// </summary>
	private static bool _IsTooFar(GameObject obj)
	{
		float num = Vector3.Distance(obj.transform.position, MainCameraController.FollowTarget.transform.position);
		return num > 40f;
	}

	/// <summary>
	/// Resets pitch and volume to 1 and replaces Unity's default distances of 1 and 500 with 3 and
	/// 30; distances already set inside that range are kept.
	/// </summary>
	private static void _DefaultAudioSourceSetting(AudioManager.eType type, bool randompitch, AudioSource src)
	{
		src.pitch = 1f;
		if (1f >= src.minDistance)
		{
			src.minDistance = 3f;
		}
		if (500f <= src.maxDistance)
		{
			src.maxDistance = 30f;
		}
		src.volume = 1f;
	}

	/// <summary>
	/// Applies the table's random volume and pitch ranges when their flags equal 1 and returns the
	/// resulting volume, which callers pass to PlayOneShot as its volume scale.
	/// </summary>
	private static float _CustomAudioSourceSetting(NrAudioSourceSettings settings, AudioSource src)
	{
		if (settings != null)
		{
			if (settings.UseRandomVolume == 1)
			{
				src.volume = UnityEngine.Random.Range(settings.MinVolume, settings.MaxVolume);
			}
			if (settings.UseRandomPitch == 1)
			{
				src.pitch = UnityEngine.Random.Range(settings.MinPitch, settings.MaxPitch);
			}
		}
		return src.volume;
	}

	/// <summary>
	/// The name "ETC/UI/Click" as SFX is cached under "click" and, on a miss, loaded from
	/// "Sound/SFX/ETC/UI/Click"; a failed load is not cached, so it is tried again next time.
	/// </summary>
	private AudioClip _GetAudioCilp(AudioManager.eType type, string name)
	{
		if (this.disable)
		{
			return null;
		}
		string name2 = Path.GetFileName(name).ToLower();
		AudioClip audioClipCaching = this.GetAudioClipCaching(name2);
		if (audioClipCaching == null)
		{
			audioClipCaching = TsLoaderManager.Instance.Load_AudioClip(this._GetAudioFullPath(type, name), TsLoadRequest.LoadType.AssetBundleLoad_Sync);
			if (audioClipCaching != null)
			{
				this.AddAudioClipCaching(name2, audioClipCaching);
			}
		}
		return audioClipCaching;
	}

	private string _GetAudioFullPath(AudioManager.eType type, string name)
	{
		string text = string.Empty;
		switch (type)
		{
		case AudioManager.eType.BGM:
			text = "BGM";
			break;
		case AudioManager.eType.AMB:
			text = "AMB";
			break;
		case AudioManager.eType.SFX:
			text = "SFX";
			break;
		}
		return string.Format("{0}/{1}/{2}", "Sound", text, name);
	}

	/// <summary>
	/// Releases the slot to the pool only if it was still in the list, so a slot already dropped
	/// from the list for reuse is not released.
	/// </summary>
	private void CallbackRemovePoly(object removeObject)
	{
		AudioManager.PolyControl polyControl = removeObject as AudioManager.PolyControl;
		if (polyControl != null)
		{
			bool flag = this._DelPC(polyControl);
			if (flag)
			{
				Core.Memory.ObjectPools.Release(polyControl);
			}
		}
	}

	/// <summary>
	/// Claims a voice slot for this sound and returns the source on obj to play it on, or null when
	/// no slot is available.
	/// </summary>
	private AudioSource _GetOrCreateAudioSource(GameObject obj, AudioClip clip, NrAudioSourceSettings settings, string name)
	{
		float num = clip.length;
		// 256 is the priority of effects with no table entry; a smaller number is more important.
		int num2 = 256;
		if (settings != null)
		{
			num2 = settings.Priority;
		}
		AudioManager.PolyControl polyControl = null;
		// Below the limit a fresh slot comes from the pool; at the limit the least important slot
		// is taken over only if its priority value is larger than this sound's, otherwise no
		// source is returned and the sound is dropped.
		if (this.playControlList.Count < 24)
		{
			polyControl = Core.Memory.ObjectPools.Acquire<AudioManager.PolyControl>();
		}
		else
		{
			int num3 = 0;
			polyControl = this._GetPC(num2, false, ref num3);
			if (polyControl != null && num2 < polyControl.priority)
			{
				this._DelPC(num3);
				polyControl.Reset4Reusing();
			}
		}
		AudioSource audioSource = null;
		if (polyControl != null)
		{
			audioSource = obj.GetComponent<AudioSource>();
			if (audioSource == null)
			{
				audioSource = obj.AddComponent<AudioSource>();
			}
			// A new timeout component is added on every play, set to the clip length plus 0.01
			// seconds, 2.51 for a 2.5-second clip; when it fires it frees the slot through
			// CallbackRemovePoly.
			TsTimeOutControl tsTimeOutControl = obj.AddComponent<TsTimeOutControl>();
			tsTimeOutControl.SetTimeOut(num + 0.01f, new TsTimeOutControl.OnTimeOut(this.CallbackRemovePoly), polyControl);
			polyControl.SetPolyControl(num2, audioSource, tsTimeOutControl);
			this._AddPC(polyControl);
			polyControl.audio_clip = clip;
		}
		return audioSource;
	}

	/// <summary>
	/// Creates the ambience object under amRoot the first time a name is used.
	/// </summary>
	private AudioSource _GetAMBSrc(string name)
	{
		if (!this.AMBSrc.ContainsKey(name))
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "AudioAMB";
			gameObject.transform.parent = AudioManager.amRoot.transform;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			this.AMBSrc.Add(name, gameObject.AddComponent<AudioSource>());
		}
		return this.AMBSrc[name];
	}

	/// <summary>
	/// Creates the track's object under amRoot on first use; kind must be 0 or 1.
	/// </summary>
	private AudioSource _GetBGMSrc(int kind)
	{
		if (this.BGMsrc[kind] == null)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "AudioBGM";
			gameObject.transform.parent = AudioManager.amRoot.transform;
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			this.BGMsrc[kind] = gameObject.AddComponent<AudioSource>();
		}
		return this.BGMsrc[kind];
	}

	/// <summary>
	/// Keeps the first clip for a key; an empty key or an existing live entry is left as it is.
	/// </summary>
	private void AddAudioClipCaching(string strKey, AudioClip clip)
	{
		if (string.IsNullOrEmpty(strKey))
		{
			return;
		}
		if (this.GetAudioClipCaching(strKey) == null)
		{
			this.clips.Add(strKey, clip);
		}
	}

	/// <summary>
	/// An entry whose clip has been destroyed compares equal to null in Unity and is removed so the
	/// next load can replace it.
	/// </summary>
	private AudioClip GetAudioClipCaching(string strKey)
	{
		if (string.IsNullOrEmpty(strKey))
		{
			return null;
		}
		if (this.clips.ContainsKey(strKey))
		{
			if (this.clips[strKey] == null)
			{
				this.clips.Remove(strKey);
				return null;
			}
			return this.clips[strKey];
		}
		return null;
	}

	private IEnumerator ASync_PlayBGM(string path, bool mute, bool assistantBGM, TsLoadRequest.LoadType loadType)
	{
		if (this.disable)
		{
			yield break;
		}
		string strCachingKey = Path.GetFileName(path).ToLower();
		// Only unmuted main-track requests are deduplicated and recorded as current; muted and
		// assistant requests always load and play.
		if (!mute && !assistantBGM)
		{
			if (path == this.pathCurBGM)
			{
				yield break;
			}
			this.pathCurBGM = path;
		}
		this.curBGM = this._GetBGMSrc((!assistantBGM) ? 0 : 1);
		AudioClip clip = this.GetAudioClipCaching(strCachingKey);
		if (clip == null)
		{
			clip = TsLoaderManager.Instance.Load_AudioClip(path, loadType);
			// Waits frame by frame while a preload is running, until this path is reported loaded
			// or the pack completes.
			while (clip == null && this.ASyncStart && !this.ASyncLoadComplete)
			{
				if (this.ASyncCompleteList.Contains(path))
				{
					break;
				}
				yield return true;
			}
			// The load is tried once more after the wait, since the preload may have made the clip
			// available.
			if (clip == null)
			{
				clip = TsLoaderManager.Instance.Load_AudioClip(path, loadType);
			}
		}
		if (clip == null)
		{
			yield break;
		}
		this.AddAudioClipCaching(strCachingKey, clip);
		this.BGMList.Add(strCachingKey);
		// Keeps ASyncStart true until the pack is complete and false once it is, so later plays
		// stop waiting.
		this.ASyncStart = !this.ASyncLoadComplete;
		this.curBGM.loop = true;
		this.curBGM.clip = clip;
		this.curBGM.priority = 0;
		this.curBGM.volume = 0.4f;
		// With music off the track is always muted; otherwise the mute argument decides.
		if (this.playMusic)
		{
			this.curBGM.mute = mute;
		}
		else
		{
			this.curBGM.mute = !this.playMusic;
		}
		this.curBGM.Play();
		yield break;
	}

	/// <summary>
	/// Picks the battle ambience for the world map and the two battle types listed with it, and the
	/// territory ambience for every other scene type.
	/// </summary>
	private IEnumerator ASync_PlayAMB(Teldetec.Framework.Stage.Scene.Type type)
	{
		if (this.disable)
		{
			yield break;
		}
		switch (type)
		{
		case Teldetec.Framework.Stage.Scene.Type.WORLD_MAP:
		case Teldetec.Framework.Stage.Scene.Type.FRIENDSHIP_BATTLE:
		case Teldetec.Framework.Stage.Scene.Type.DEMONIC_INVADE_BATTLE:
			this.AMBName = "AMB_BATTLE";
			break;
		case Teldetec.Framework.Stage.Scene.Type.SCENE:
		case Teldetec.Framework.Stage.Scene.Type.SCENE_KINGDOM:
		case Teldetec.Framework.Stage.Scene.Type.BATTLE:
		case Teldetec.Framework.Stage.Scene.Type.FRIENDSHIP_BATTLE_WATCH:
		case Teldetec.Framework.Stage.Scene.Type.DEMONIC_INVADE_BATTLE_WATCH:
			this.AMBName = "AMB_TERRITORY";
			break;
		default:
			this.AMBName = "AMB_TERRITORY";
			break;
		}
		AudioSource src = this._GetAMBSrc(this.AMBName);
		AudioClip clip = null;
		clip = this._GetAudioCilp(AudioManager.eType.AMB, this.AMBName);
		if (clip == null)
		{
			while (this.ASyncStart && !this.ASyncLoadComplete)
			{
				if (this.ASyncCompleteList.Contains(this.AMBName))
				{
					clip = this._GetAudioCilp(AudioManager.eType.AMB, this.AMBName);
					break;
				}
				yield return true;
			}
			clip = this._GetAudioCilp(AudioManager.eType.AMB, this.AMBName);
		}
		this.ASyncStart = !this.ASyncLoadComplete;
		src.priority = 1;
		src.loop = true;
		src.clip = clip;
		src.mute = !this.playMusic;
		// A nearly silent source fades in to 0.7; a louder one is set to 0.7 at once.
		if (src.volume < 0.1f)
		{
			this.FadeInAS(src.gameObject, 0.7f);
		}
		else
		{
			src.volume = 0.7f;
		}
		src.Play();
		yield break;
	}

	/// <summary>
	/// Same flow as the scene overload, with the ambience name given directly.
	/// </summary>
	private IEnumerator ASync_PlayAMB(string name)
	{
		if (this.disable)
		{
			yield break;
		}
		this.AMBName = name;
		AudioSource src = this._GetAMBSrc(this.AMBName);
		AudioClip clip = null;
		clip = this._GetAudioCilp(AudioManager.eType.AMB, this.AMBName);
		if (clip == null)
		{
			while (this.ASyncStart && !this.ASyncLoadComplete)
			{
				if (this.ASyncCompleteList.Contains(this.AMBName))
				{
					clip = this._GetAudioCilp(AudioManager.eType.AMB, this.AMBName);
					break;
				}
				yield return true;
			}
			clip = this._GetAudioCilp(AudioManager.eType.AMB, this.AMBName);
		}
		this.ASyncStart = !this.ASyncLoadComplete;
		src.priority = 1;
		src.loop = true;
		src.clip = clip;
		src.mute = !this.playMusic;
		if (src.volume < 0.1f)
		{
			this.FadeInAS(src.gameObject, 0.7f);
		}
		else
		{
			src.volume = 0.7f;
		}
		src.Play();
		yield break;
	}

	/// <summary>
	/// Runs the gates in order, active object, effect flag, distance, fog, load, repetition and
	/// play type, before claiming a voice slot and playing.
	/// </summary>
	private IEnumerator ASync_PlaySFX(GameObject obj, AudioManager.eType type, string name, bool randompitch, bool isLoop, AudioManager.ePlayType playType)
	{
		if (obj == null || !obj.activeSelf)
		{
			yield break;
		}
		if (type == AudioManager.eType.SFX && !this.playSFX)
		{
			yield break;
		}
		// Names under ETC/UI bypass the distance limit.
		if (!name.StartsWith("ETC/UI") && AudioManager._IsTooFar(obj))
		{
			yield break;
		}
		// With fog active, objects in unexplored areas stay silent.
		if (FOWSystem.instance != null && FOWSystem.instance.activateFog && !FOWSystem.instance.IsExplored(obj.transform.position))
		{
			yield break;
		}
		AudioClip clip = this._GetAudioCilp(type, name);
		if (clip == null)
		{
			while (this.ASyncStart && !this.ASyncLoadComplete)
			{
				if (this.ASyncCompleteList.Contains(name))
				{
					break;
				}
				yield return true;
			}
			clip = this._GetAudioCilp(type, name);
		}
		this.ASyncStart = !this.ASyncLoadComplete;
		// The repetition check runs before the null-clip check, so even a failed load records its
		// time.
		if (this._CheckRepetition(name))
		{
			yield break;
		}
		if (clip == null)
		{
			yield break;
		}
		// With a 1.2-second clip and the last NONE play at 100.0, a NONE request at 100.8 is
		// dropped and one at 101.3 plays and becomes the new reference.
		if (playType == AudioManager.ePlayType.NONE)
		{
			if (clip.length > Time.realtimeSinceStartup - this.lastPlayTime)
			{
				yield break;
			}
			this.lastPlayTime = Time.realtimeSinceStartup;
		}
		NrAudioSourceSettings settings = NrTSingleton<TableAudioSourceSettings>.Instance.Get(name.ToLower());
		if (clip == null)
		{
			yield break;
		}
		// Null when all 24 slots are held by sounds at least as important.
		AudioSource src = this._GetOrCreateAudioSource(obj, clip, settings, name);
		if (src == null)
		{
			yield break;
		}
		if (playType == AudioManager.ePlayType.NONE && src.isPlaying)
		{
			yield break;
		}
		if (playType == AudioManager.ePlayType.FORCE && src.isPlaying)
		{
			src.Stop();
		}
		AudioManager._DefaultAudioSourceSetting(type, randompitch, src);
		float volume = AudioManager._CustomAudioSourceSetting(settings, src);
		// OVERLAP plays as a one-shot on top of whatever the source is playing; FORCE and looping
		// plays replace the source's clip.
		if (playType != AudioManager.ePlayType.FORCE && !isLoop)
		{
			src.PlayOneShot(clip, volume);
		}
		else
		{
			src.clip = clip;
			src.Play();
		}
		yield break;
	}

	/// <summary>
	/// Same steps as ASync_PlaySFX without the distance and fog gates.
	/// </summary>
	private IEnumerator ASync_PlayUI(GameObject obj, AudioManager.eType type, string name, bool randompitch, bool isLoop, AudioManager.ePlayType playType)
	{
		if (obj == null || !obj.activeSelf)
		{
			yield break;
		}
		if (type == AudioManager.eType.SFX && !this.playSFX)
		{
			yield break;
		}
		AudioClip clip = this._GetAudioCilp(type, name);
		if (clip == null)
		{
			while (this.ASyncStart && !this.ASyncLoadComplete)
			{
				if (this.ASyncCompleteList.Contains(name))
				{
					break;
				}
				yield return true;
			}
			clip = this._GetAudioCilp(type, name);
		}
		this.ASyncStart = !this.ASyncLoadComplete;
		if (this._CheckRepetition(name))
		{
			yield break;
		}
		if (clip == null)
		{
			yield break;
		}
		if (playType == AudioManager.ePlayType.NONE)
		{
			if (clip.length > Time.realtimeSinceStartup - this.lastPlayTime)
			{
				yield break;
			}
			this.lastPlayTime = Time.realtimeSinceStartup;
		}
		NrAudioSourceSettings settings = NrTSingleton<TableAudioSourceSettings>.Instance.Get(name.ToLower());
		if (clip == null)
		{
			yield break;
		}
		AudioSource src = this._GetOrCreateAudioSource(obj, clip, settings, name);
		if (src == null)
		{
			yield break;
		}
		if (playType == AudioManager.ePlayType.NONE && src.isPlaying)
		{
			yield break;
		}
		if (playType == AudioManager.ePlayType.FORCE && src.isPlaying)
		{
			src.Stop();
		}
		AudioManager._DefaultAudioSourceSetting(type, randompitch, src);
		float volume = AudioManager._CustomAudioSourceSetting(settings, src);
		if (playType != AudioManager.ePlayType.FORCE && !isLoop)
		{
			src.PlayOneShot(clip, volume);
		}
		else
		{
			src.clip = clip;
			src.Play();
		}
		yield break;
	}

	/// <summary>
	/// Called per preloaded sound: adding strData to ASyncCompleteList ends the wait of coroutines
	/// waiting for that name, and the clip on the object's AudioSource is cached under strData as
	/// given, so it only serves lookups when it matches the lower-case file-name key _GetAudioCilp
	/// builds.
	/// </summary>
	public void AudioPreLoadComplete_Unit(string strData, UnityEngine.Object obj)
	{
		this.ASyncCompleteList.Add(strData);
		GameObject gameObject = obj as GameObject;
		AudioSource component = gameObject.GetComponent<AudioSource>();
		this.AddAudioClipCaching(strData, component.clip);
		TsLoaderManager.Instance.LoadCompleteCnt++;
		LoginProgress.Instance.SetProgressBar_Percentage(LoginProgress.ProgressBarKind.PK_GAMEDATA, 5, TsLoaderManager.Instance.LoadCompleteCnt, TsLoaderManager.Instance.GetTotalMaxLoadCnt(), string.Empty);
	}

	/// <summary>
	/// Marks the preload finished so no coroutine waits any longer, empties the name list that only
	/// those waits read, and keeps the pack's object under the persistent root.
	/// </summary>
	public void AudioPreLoadComplete_Pack(GameObject PackRoot)
	{
		this.ASyncLoadComplete = true;
		this.ASyncCompleteList.Clear();
		PackRoot.transform.parent = AudioManager.amRoot.transform;
		PackRoot.transform.name = "@Caching";
		NDebug.Log("사운드 팩 완료", new object[0]);
	}

	/// <summary>
	/// Does nothing for names without a table entry; otherwise resets the source to the defaults
	/// and applies the table's random ranges.
	/// </summary>
	public void AudioSourceSetting(AudioSource audioSource, string name)
	{
		NrAudioSourceSettings nrAudioSourceSettings = NrTSingleton<TableAudioSourceSettings>.Instance.Get(name.ToLower());
		if (nrAudioSourceSettings == null)
		{
			return;
		}
		AudioManager._DefaultAudioSourceSetting(AudioManager.eType.SFX, false, audioSource);
		AudioManager._CustomAudioSourceSetting(nrAudioSourceSettings, audioSource);
	}

	/// <summary>
	/// Starts the per-frame watcher that advances music sets.
	/// </summary>
	private void Start()
	{
		base.StartCoroutine(this.BGMLoopControl());
	}

	/// <summary>
	/// Polls every frame; when a non-looping track of a set with more than one entry has ended and
	/// no cross-fade is running, it starts the next track on the same track index the last one
	/// used.
	/// </summary>
	private IEnumerator BGMLoopControl()
	{
		while (AudioManager.Instance != null)
		{
			if (this.curBGM != null && !this.curBGM.loop && !this.curBGM.isPlaying && !this.IsBGMCrossFading && this.BGMSetList != null && this.BGMSetList.Count > 1)
			{
				base.StartCoroutine(this.BGMCrossFadeControl(this.curBGM == this.BGMsrc[1]));
			}
			yield return null;
		}
		yield break;
	}

	private IEnumerator BGMCrossFadeControl(bool keep0track)
	{
		this.IsBGMCrossFading = true;
		AudioSource fosrc = this.curBGM;
		// True when a set leaves track 1: the track-1 music is dropped and the paused track 0
		// resumes instead of a new track being loaded.
		bool returnToBaseTrack = !keep0track && this.curBGM == this.BGMsrc[1];
		if (fosrc != null && fosrc.isPlaying)
		{
			// Fades out by 0.01 per frame, about 40 frames from the usual 0.4.
			while (fosrc.volume > 0f)
			{
				if (fosrc.volume > 0.01f)
				{
					fosrc.volume -= 0.01f;
				}
				else
				{
					fosrc.volume = 0f;
				}
				yield return null;
			}
		}
		this.curBGM = ((!keep0track) ? this.BGMsrc[0] : this.BGMsrc[1]);
		// The old clip is unloaded unless it belongs to track 0 while moving to track 1, where
		// track 0 only pauses and must keep its clip.
		bool removeclip = fosrc != null && fosrc.clip != null && !(fosrc == this.BGMsrc[0] && this.curBGM == this.BGMsrc[1]);
		if (removeclip)
		{
			string strCachingKey = Path.GetFileName(this.pathCurBGM).ToLower();
			// Tries the cache first; a clip not cached under the current path's key, such as a
			// streamed one, is destroyed directly.
			if (!this._ClearBGM(strCachingKey))
			{
				UnityEngine.Object.DestroyImmediate(fosrc.clip, true);
			}
		}
		if (returnToBaseTrack)
		{
			this.BGMsrc[1].Stop();
			UnityEngine.Object.DestroyImmediate(this.BGMsrc[1].clip, true);
			this.curBGM = this.BGMsrc[0];
			this.curBGM.Play();
		}
		else
		{
			if (this.BGMSetList.Count > 1)
			{
				// Draws a random index up to six times until it differs from the current one; if
				// every draw matches, the current track is chosen again.
				int tmp = this.BGMSetIdx;
				int cntSelect = 5;
				while (this.BGMSetIdx == tmp)
				{
					tmp = UnityEngine.Random.Range(0, this.BGMSetList.Count);
					if (tmp == this.BGMSetIdx)
					{
						int cntSelect2;
						cntSelect = (cntSelect2 = cntSelect) - 1;
						if (cntSelect2 != 0)
						{
							continue;
						}
					}
					break;
				}
				this.BGMSetIdx = tmp;
			}
			else
			{
				if (this.BGMSetList.Count == 0)
				{
					yield break;
				}
				this.BGMSetIdx = 0;
			}
			// A name n becomes sound/bgm/n.mp3 under TsLoader.localRoot, and pathCurBGM keeps the
			// relative form for the next clip removal.
			string path = string.Format("sound/bgm/{0}.mp3", this.BGMSetList[this.BGMSetIdx]);
			this.pathCurBGM = path;
			path = Path.Combine(TsLoader.localRoot, path);
			// Backslashes from Path.Combine become forward slashes for the file URL that
			// LoadStreamingSound builds.
			path = path.Replace("\\", "/");
			yield return new WaitForSeconds(0.1f);
			yield return base.StartCoroutine(this.LoadStreamingSound(path, keep0track));
			// A one-track set loops that track instead of reloading it.
			if (this.BGMSetList.Count == 1)
			{
				this.curBGM.loop = true;
			}
		}
		// Fades the new or resumed track up by 0.01 per frame to the 0.4 music volume.
		while (this.curBGM.volume < 0.4f)
		{
			if (this.curBGM.volume < 0.39f)
			{
				this.curBGM.volume += 0.01f;
			}
			else
			{
				this.curBGM.volume = 0.4f;
			}
			yield return null;
		}
		this.IsBGMCrossFading = false;
		this.coBGMCrossFader = null;
		yield break;
	}

	/// <summary>
	/// Asking again for the set already playing, or for a group the table does not contain, is
	/// ignored.
	/// </summary>
	public void PlayBGMSet(string bgmgroup, bool keep0track = false)
	{
		List<string> list = NrTSingleton<TableAudioBgmSet>.Instance.GetList(bgmgroup);
		// Compared by reference, so a different list object with the same names counts as a new
		// set.
		if (list == null || list == this.BGMSetList)
		{
			return;
		}
		// Raised before the coroutine starts so BGMLoopControl cannot begin another fade in the
		// meantime.
		this.IsBGMCrossFading = true;
		this.BGMSetList = list;
		// Stopping the earlier fade lets the new one take over; only fades started here are
		// tracked in coBGMCrossFader.
		if (this.coBGMCrossFader != null)
		{
			base.StopCoroutine(this.coBGMCrossFader);
		}
		this.coBGMCrossFader = this.BGMCrossFadeControl(keep0track);
		base.StartCoroutine(this.coBGMCrossFader);
	}
}

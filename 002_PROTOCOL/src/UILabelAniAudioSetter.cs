using UnityEngine;

public class UILabelAniAudioSetter {
/// <summary>
/// Audio Source에 AudioClip 세팅
/// </summary>
/// <param name="settingSource">세팅할 Source</param>
/// <param name="soundPath">AudioClip의 Resource Path</param>
public static void AudioSetting(AudioSource settingSource, string soundPath )
{
    // Loading and assigning the clip is left entirely to AudioManager.
    AudioManager.Instance.AudioSourceSetting(settingSource, soundPath);
}
}

/*
 * Plays a named legacy Animation clip as a disable pattern and, once that clip is no longer
 * playing, ends the pattern, which deactivates the object.
 */
using System.Collections;
using UnityEngine;

public class DPAnimation : UIDisablePatternBase
{
    [SerializeField]
    Animation		_animation	= null;
    [SerializeField]
    string			_clipName	= string.Empty;


#region Base
	void Awake()
	{
		AnimationSetting();
	}

	public override void PlayDisablePattern()
	{
		base.PlayDisablePattern();

		// ani
		PlayAnimation();
		
		// end
		StartCoroutine(AniEndProcess());
	}
#endregion

#region InitSetting
	void AnimationSetting()
	{
		if(_animation == null)
        {
            _animation = GetComponent<Animation>();
        }
        if ( _animation == null ) return;

        // Keeps the clip from starting by itself on enable, so it runs only when PlayAnimation
        // plays it.
        _animation.playAutomatically = false;
	}
#endregion

#region PlayAnimation
	void PlayAnimation()
	{
		if(_animation == null)
		{
			Debug.LogError(gameObject.name + ", Animation Component Is Null. UI팀에 문의주세요.");
			return;
		}
		
		if(_animation.GetClip(_clipName) == null)
		{
			Debug.LogError(gameObject.name + ", AnimationClip Is Null. clipName : " + _clipName + ", UI팀에 문의주세요.");
			return;
		}
		
		_animation.Play(_clipName);
	}

	IEnumerator AniEndProcess()
	{
		if(_animation == null)yield break;
		// Checked once per frame. If no clip started and nothing else is playing, the check fails
		// at once and the pattern ends inside PlayDisablePattern.
		while(_animation.isPlaying == true) {yield return 0;}
		
		EndDisablePattern();
	}
#endregion
}

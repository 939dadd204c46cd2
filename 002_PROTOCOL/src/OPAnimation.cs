/*
 * Plays one named clip of an assigned Animation component as an ordinary pattern. Awake turns off
 * automatic playback, so the clip starts only through PlayOrdinaryPattern. Stop halts the
 * animation and then calls EndOrdinaryPattern itself.
 */
using UnityEngine;

public class OPAnimation : UIOrdinaryPatternBase
{
    [SerializeField]
    private Animation _animation = null;
    [SerializeField]
    private string _clipName = string.Empty; 

    //--------------------------------------------------------------------------------------------------------------------
    #region Function

    void Awake()
    {
        AnimationSetting();
    }

    public override void PlayOrdinaryPattern()
    {
        base.PlayOrdinaryPattern();

        PlayAnimation();
    }

    public override void Stop()
    {
        base.Stop();

        // Stop still ends the pattern when no Animation is assigned.
        if (_animation != null)
            _animation.Stop();

        // 강제로 이벤트 함수 호출
        EndOrdinaryPattern();
    }

    #endregion

    //--------------------------------------------------------------------------------------------------------------------
    #region Animation

    /// <summary> _animation setting. </summary>
    void AnimationSetting()
    {
        if (_animation == null)
            return;

        _animation.playAutomatically = false;
    }

    /// <summary> _animation.Play </summary>
    void PlayAnimation()
    {
        // A missing component is logged as an error here, while AnimationSetting just returns.
        if (_animation == null)
        {
            Debug.LogError("Animation Component Is Null");
            return ;
        }

        // A clip name that is not found on the component is logged, and nothing plays.
        if (_animation.GetClip(_clipName) == null)
        {
            Debug.LogError("AnimationClip Is Null. clipName : " + _clipName);
            return ;
        }

        _animation.Play(_clipName);
    }


    #endregion
}

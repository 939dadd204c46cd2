/*
 * Slides a UI object off one edge of the screen with a position tween as a disable pattern, then
 * deactivates it. Awake adds a disabled TweenPosition that starts at the object's local position
 * at that moment and ends one screen length away in the chosen direction. PlayDisablePattern saves
 * the current position and restarts the tween. The tween's finish callback ends the pattern, and
 * EndDisablePatternExit puts the object back so it appears in place when enabled again.
 */
using UnityEngine;

public class DPDisappear : UIDisablePatternBase
{
    enum AS_FROM_WAY
    {
        LEFT,
        RIIGHT,
        TOP,
        BOTTOM,
    }


    [SerializeField]
    AS_FROM_WAY _asFromWay	= AS_FROM_WAY.LEFT;
    [SerializeField]
    float		_delay		= 0f;
    [SerializeField]
    UITweener.Method _tweenAni = UITweener.Method.BounceIn;
    [SerializeField]
    float _duration = 1f;

    TweenPosition _tweenPos = null;

    Vector3 _originalPos = Vector3.zero;

    void Awake()
    {
        AddTweenPosition();
    }

    public override void PlayDisablePattern()
    {
        base.PlayDisablePattern();

        // Saved so that EndDisablePatternExit can undo the slide after the object is deactivated.
        _originalPos = transform.localPosition;

        PlayTweenPos();
    }

    public override void EndDisablePatternExit()
    {
        base.EndDisablePatternExit();

        transform.localPosition = _originalPos;
    }


#region AddTweenPosition
	void AddTweenPosition()
	{
		if(_tweenPos != null)return;
		
		_tweenPos = gameObject.AddComponent<TweenPosition>();
		_tweenPos.from = transform.localPosition;
		_tweenPos.to = GetDisappearPoint();
		_tweenPos.method = _tweenAni;
		_tweenPos.delay = _delay;
		_tweenPos.duration = _duration;
		_tweenPos.style = UITweener.Style.Once;
		// Finishing the tween is what ends the pattern and deactivates the object.
		EventDelegate.Set(_tweenPos.onFinished, new EventDelegate.Callback(EndDisablePattern));
		_tweenPos.enabled = false;
	}

	void PlayTweenPos()
	{
		if(_tweenPos == null)return;
		
		_tweenPos.enabled = true;
	    // Rewinds the tween so that each play starts again from the position recorded in Awake.
	    _tweenPos.ResetToBeginning();
	}

	Vector3 GetDisappearPoint()
	{
	    Vector3 screenDisappearPoint = GetScreenDisappearPoint();
        
        Debug.Log(string.Format("screenDisappearPoint : {0}", screenDisappearPoint));
        
        return GetUIDisappearPoint(screenDisappearPoint);
	}
	
	Vector3 GetScreenDisappearPoint()
	{
	    Vector3 point = Vector3.zero;
	    
        float height = UICamera.mainCamera.transform.parent.GetComponent<UIRoot>().manualHeight;
	    // Width comes from the root's manual height and the screen aspect ratio. For example, a
	    // manual height of 720 on a 1280x720 screen gives a width of 1280.
	    float width = (float)height * (float)Screen.width / (float)Screen.height;
    
	    if(_asFromWay == AS_FROM_WAY.BOTTOM)
	    {
            point = new Vector3(0f, -height / 2f, 0f);
	    }
	    else if(_asFromWay == AS_FROM_WAY.TOP)
	    {
            point = new Vector3(0f, height / 2f, 0f);
	    }
	    else if(_asFromWay == AS_FROM_WAY.RIIGHT)
	    {
	        point = new Vector3(width / 2f, 0f, 0f);
	    }
	    else if(_asFromWay == AS_FROM_WAY.LEFT)
	    {
	        point = new Vector3(-width / 2f, 0f, 0f);
	    }
        
        return point;
	}
	
	/// <summary>
	/// Adds another half extent past the screen edge point, so the target lies a full screen length
	/// from the center. With a height of 720, BOTTOM gives y = -360 - 360 = -720, and x and z stay
	/// at the current local position.
	/// </summary>
	Vector3 GetUIDisappearPoint(Vector3 screenDisappearPoint)
	{
	    Vector3 point = Vector3.zero;

	    float height = UICamera.mainCamera.transform.parent.GetComponent<UIRoot>().manualHeight;
	    float width = (float)height * (float)Screen.width / (float)Screen.height;
	    
	    if(_asFromWay == AS_FROM_WAY.BOTTOM)
	    {
            point = new Vector3(transform.localPosition.x, screenDisappearPoint.y - height / 2f, transform.localPosition.z);
	    }
	    else if(_asFromWay == AS_FROM_WAY.TOP)
	    {
            point = new Vector3(transform.localPosition.x, screenDisappearPoint.y + height / 2f, transform.localPosition.z);
	    }
	    else if(_asFromWay == AS_FROM_WAY.RIIGHT)
	    {
	        point = new Vector3(screenDisappearPoint.x + width / 2f, transform.localPosition.y, transform.localPosition.z);
	    }
	    else if(_asFromWay == AS_FROM_WAY.LEFT)
	    {
	        point = new Vector3(screenDisappearPoint.x - width / 2f, transform.localPosition.y, transform.localPosition.z);
	    }
	    
	    return point;
	}
#endregion
}

/*
 * Gesture source used in the editor build: GestureManager.Instance adds it there. Each frame it
 * reads Unity touch input and emits the same "[x]..[/][y]..[/]" strings that the base OnFling and
 * OnDown parse. A fling fires when a single touch lifts. Its speed is the last recorded position
 * minus the first touch position, divided by the time between them.
 */
using UnityEngine;

public class TouchGestureManager : GestureManager {


	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// True while a single-finger gesture is being tracked; a second finger cancels it.
	/// </summary>
	bool OnSingleTouch = false;
	Vector2 lastPosition = Vector2.zero;
	float lastTime = 0.0f;
	float firstTouchTime = 0.0f;
	
	
	/// <summary>
	/// Multiplier on the fling speed; 1 leaves it unchanged.
	/// </summary>
	float speedRate = 1.0f; //for Test
	// Update is called once per frame
	void Update () {
		FlingProcess();
		TouchDownProcess();
	}
	
	bool IsSingleTouch(){
		return Input.touches.Length == 1;
	}

	bool IsNoneTouch(){
		return Input.touches.Length == 0;
	}

	bool IsMultiTouch(){
		return Input.touches.Length > 1;
	}
	
	
	Vector2 firstPosition = Vector2.zero;
	Vector2 deltaSpeed = Vector2.zero;
	/// <summary>
	/// CheckSingTouchOn runs before RecordLastTouchInfo. On the frame the finger lifts,
	/// lastPosition and lastTime therefore still hold the final touched frame.
	/// </summary>
	void FlingProcess(){
		

		if(CheckSingTouchOn())
		{
			Vector2 outVec = Vector2.zero; 
			bool isFling = CheckFling(ref outVec);
			
			if(isFling)
			{
				deltaSpeed = deltaSpeed * speedRate;
				Debug.Log("delta log "+ outVec);
				// 플링 발생
				string info = string.Format("[x]{0}[/][y]{1}[/]", deltaSpeed.x, -deltaSpeed.y);
				OnFling(info);
			}
		}
		
		if(IsSingleTouch()){
			RecordLastTouchInfo( Input.touches[0] );
		}
	}

	/// <summary>
	/// Always returns true, so every lift that CheckSingTouchOn accepts fires a fling.
	/// </summary>
	bool CheckFling(ref Vector2 outDelta){
		Vector2 speed = lastPosition / (lastTime);
		outDelta = speed;
		return true;
	}
	
	// 터치다운한 후, 이동 후, 터치를 땟음을 확인한다
	bool CheckSingTouchOn(){
		// none -> single
		if(!OnSingleTouch && IsSingleTouch())
		{
			OnSingleTouch = true;
			firstPosition = Input.touches[0].position;
			firstTouchTime = Time.time;
		}
		// single -> multi
		else if(OnSingleTouch && IsMultiTouch())
		{
			OnSingleTouch = false;
		}
		// single -> none
		else if(OnSingleTouch && IsNoneTouch())
		{
			OnSingleTouch = false;
			Vector2 dp = lastPosition - firstPosition;
			// Example: a touch at (100,200) at time 1.0 whose last recorded position is (300,200)
			// at 1.5 gives a speed of (400,0). A touch held for a single frame gives dt 0 and no
			// fling.
			float dt = lastTime - firstTouchTime;
			if(dt <= 0.0f)
				return false;
			deltaSpeed = dp / dt;
			return true;
		}
		return false;
	}
	
	void RecordLastTouchInfo(Touch targetTouch)
	{
		lastTime = Time.time;
		lastPosition = targetTouch.position;
	}


	bool OnTouchDown = false;
	/// <summary>
	/// Sends OnDown once per press, using the first touch's position. The next press is reported
	/// only after all fingers lift. The y value is not negated here, so listeners receive -y after
	/// parsing.
	/// </summary>
	void TouchDownProcess()
	{
		// at TouchDown Begin
		if(!OnTouchDown && !IsNoneTouch())
		{
			Vector2 vtTouch = Input.touches[0].position;
			
			string info = string.Format("[x]{0}[/][y]{1}[/]", vtTouch.x, (vtTouch.y));
			OnDown(info);
			OnTouchDown = true;
		}
		// keep down - noneTouch
		else if (OnTouchDown && IsNoneTouch())
		{
			OnTouchDown = false;
		}
	}
}

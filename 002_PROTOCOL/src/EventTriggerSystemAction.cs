/*
 * Trigger actions for battles and tutorials: ending, pausing, resuming and starting a battle,
 * waiting for a building to finish, and pointing an arrow at a building. The arrow stays either
 * for a set real time or until that building is selected. Each action does its work in Init, and
 * Execute returns true while a wait is still under way. GetComment gives a readable description
 * built from the action's fields. The arrow actions instantiate a prefab under a holder object
 * that survives scene loads, and remove it in OnDeActive.
 */
using System;
using UnityEngine;

public class Action_BattleEnd : EventTriggerSystem.Action
{
	public bool isWin = true;

	public override void OnActive()
	{
	}

	/// <summary>
	/// Reports the result as soon as the action starts, passing isWin to the battle room's quest
	/// completion.
	/// </summary>
	public override void Init()
	{
		this.SendResultPacket();
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		// The text differs only by isWin.
		if (this.isWin)
		{
			return string.Format("전투를 승리로 끝낸다", new object[0]);
		}
		return string.Format("전투를 패배로 끝낸다", new object[0]);
	}

	public void SendResultPacket()
	{
		SimBattleStage.battleRoom.QuestBattleComplete(this.isWin);
	}
}
public class Action_BattlePause : EventTriggerSystem.Action
{
	public override void Init()
	{
		// A time scale of 0 freezes scaled game time. Time.realtimeSinceStartup still advances, so
		// the real-time wait in Action_BuildingPointShow keeps counting.
		Time.timeScale = 0f;
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("전투 플레이를 일시 정지 한다.", new object[0]);
	}
}
public class Action_BattleResume : EventTriggerSystem.Action
{
	public override void Init()
	{
		Time.timeScale = 1f;
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("전투 플레이를 다시 한다.", new object[0]);
	}
}
public class Action_BattleStart : EventTriggerSystem.Action
{
	public override void Init()
	{
		// Both paths mark the battle as started. Outside simulator integration the ready wait is
		// reset directly. Inside it, a reset message is queued for two frames after the current
		// simulation frame, so it runs in step with the simulation.
		if (!GlobalFunc.IsSimulatorIntegration())
		{
			NrTSingleton<CQuestTrigger>.Instance.IsBattleStart = true;
			NrTSingleton<BattleRoom>.Instance.ResetReadyWaitTime();
		}
		else
		{
			NrTSingleton<CQuestTrigger>.Instance.IsBattleStart = true;
			Simulator.SimMsgResetReadyWaitTime message = new Simulator.SimMsgResetReadyWaitTime(SimBattleStage.simulator.curSimFrame + 2);
			SimBattleStage.simulator.EnqueSyncMessage(message);
		}
	}

	public override bool Execute()
	{
		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("전투를 시작한다.", new object[0]);
	}
}
public class Action_BuildCompleteWait : EventTriggerSystem.Action
{
	public string Building = string.Empty;

	private Event_BuildComplete _Event;

	private bool _OnEvent;

	public override void OnActive()
	{
		// Clears the flag whenever the action becomes active, so an earlier completion does not
		// carry over.
		this._OnEvent = false;
	}

	public override void Init()
	{
		// Creates a build-complete event for the named building, activates and registers it, and
		// hooks OnEvent so the flag flips when the event fires.
		this._Event = (EventTriggerSystem.EventTriggerEditUtil.CreateItem(typeof(Event_BuildComplete)) as Event_BuildComplete);
		this._Event.Building = this.Building;
		this._Event.OnActive();
		this._Event.RegisterEvent();
		this._Event.RegEventFunc(new System.Action(this.OnEvent));
	}

	public override bool Execute()
	{
		// Returns true until the event has fired. Then it cleans up the event once, drops the
		// reference and returns false.
		if (this.IsNext())
		{
			if (this._Event != null)
			{
				this._Event.CleanEvent();
			}
			this._Event = null;
			return false;
		}
		return true;
	}

	public override bool IsNext()
	{
		return this._OnEvent;
	}

	public override string GetComment()
	{
		return string.Format("{0} 건물이 건설 완료 될때 까지 기다린다.", this.Building);
	}

	private void OnEvent()
	{
		this._OnEvent = true;
	}
}
public class Action_BuildingPointShow : EventTriggerSystem.Action
{
	public int X;

	public int Y;

	public string Building = string.Empty;

	public float ShowTime = 3f;

	private string _ArrowPath = "Interface/tuto_arrow_object";

	private GameObject _Arrow;

	private float _StartTime;

	public override void OnDeActive()
	{
		if (this._Arrow != null)
		{
			InstantObjectManager.Remove(this._ArrowPath, this._Arrow);
			this._Arrow = null;
		}
	}

	public override void Init()
	{
		// The arrow is placed at map X and Y, mapped to world x and z at height 1. It is scaled up
		// tenfold under a holder that is created here if missing.
		Vector3 zero = Vector3.zero;
		zero.x = (float)this.X;
		zero.z = (float)this.Y;
		zero.y = 1f;
		GameObject gameObject = GameObject.Find("@InstantObject");
		if (null == gameObject)
		{
			gameObject = new GameObject("@InstantObject");
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		UnityEngine.Object original = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(this._ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		this._Arrow = (UnityEngine.Object.Instantiate(original) as GameObject);
		if (null != this._Arrow)
		{
			this._Arrow.transform.position = zero;
			this._Arrow.transform.localScale = new Vector3(10f, 10f, 10f);
			this._Arrow.transform.parent = gameObject.transform;
			this._Arrow.SetActive(true);
			// QuestManager also receives the arrow as an effect object.
			NrTSingleton<QuestManager>.Instance.AddEffectObj(this._Arrow);
		}
		// Real time is used, so the countdown runs even while timeScale is 0.
		this._StartTime = Time.realtimeSinceStartup;
	}

	public override bool Execute()
	{
		return !this.IsOverTime();
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("{0} 건물을 {1}초간 가르킨다.", this.Building, this.ShowTime.ToString());
	}

	protected bool IsOverTime()
	{
		// Abs keeps the elapsed time positive. Example: ShowTime 3 and a start at 10.0 end the
		// wait at 13.0 real seconds.
		return Math.Abs(this._StartTime - Time.realtimeSinceStartup) >= this.ShowTime;
	}
}
public class Action_BuildingPointShowClick : EventTriggerSystem.Action
{
	public int X;

	public int Y;

	public string BuildingCode = string.Empty;

	private string _ArrowPath = "Interface/tuto_arrow_object";

	private GameObject _Arrow;

	public override void OnDeActive()
	{
		if (this._Arrow != null)
		{
			InstantObjectManager.Remove(this._ArrowPath, this._Arrow);
			this._Arrow = null;
		}
	}

	public override void Init()
	{
		Vector3 zero = Vector3.zero;
		zero.x = (float)this.X;
		zero.z = (float)this.Y;
		zero.y = 1f;
		GameObject gameObject = GameObject.Find("@InstantObject");
		if (null == gameObject)
		{
			gameObject = new GameObject("@InstantObject");
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		UnityEngine.Object original = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(this._ArrowPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
		this._Arrow = (UnityEngine.Object.Instantiate(original) as GameObject);
		if (null != this._Arrow)
		{
			this._Arrow.transform.position = zero;
			this._Arrow.transform.localScale = new Vector3(10f, 10f, 10f);
			this._Arrow.transform.parent = gameObject.transform;
			this._Arrow.SetActive(true);
			NrTSingleton<QuestManager>.Instance.AddEffectObj(this._Arrow);
		}
	}

	public override bool Execute()
	{
		// Keeps running while no selected building sits at X,Y; IsNext returns the opposite.
		return this.IsClick();
	}

	public override bool IsNext()
	{
		return !this.IsClick();
	}

	public override string GetComment()
	{
		return string.Format("X:{0} Y:{1} {2} 건물에 포인트 UI를 클릭할 때까지 가르킨다.", this.X, this.Y, this.BuildingCode);
	}

	/// <summary>
	/// Returns false once the selected building's truncated position matches X and Y, hiding the
	/// arrow, and true otherwise. For example, a building at x 12.7 matches X 12.
	/// </summary>
	private bool IsClick()
	{
		TBaseObj selectObj = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj;
		if (selectObj != null && (int)selectObj.Pos.x == this.X && (int)selectObj.Pos.z == this.Y)
		{
			if (this._Arrow != null)
			{
				this._Arrow.SetActive(false);
			}
			return false;
		}
		return true;
	}
}

/*
 * Tracks a building's queue of unit training orders and derives timing from it. AddUnit appends an
 * order and grows the total time. Set supplies the last completion time and the start of the cycle
 * that the timing queries measure from. Completion falls on fixed 180-step cycles, and
 * nextTrainingUnitNum walks the queue in order to count the units finished by the next check.
 * check_sendLog reports to the server when a check is overdue.
 */
using System.Collections.Generic;
using UnityEngine;
using BaseTable;
using PROTOCOL.GAME;

public class TerritoryUnitTrainingData
{
	public int unitKind;
	public int unitNum;
	public int trainingTime;

	public TerritoryUnitTrainingData(int _unitKind, int _unitNum, int _trainingTime)
	{
		unitKind = _unitKind;
		unitNum = _unitNum;
		trainingTime = _trainingTime;
	}
}

/**
 * 유닛 훈련 클래스.
 */
public class TerritoryUnitTrainingWorker
{
	//start~end 까지의 작업 개수
	List<TerritoryUnitTrainingData> unitTrainingDatas = new List<TerritoryUnitTrainingData>();

	private long latestTrainingCompleted;
	private long beginTrainingTime;
	private bool isStop;
	private long totalTrainingTime;

	public TerritoryUnitTrainingWorker()
	{
	}

	public void Clear()
	{
		unitTrainingDatas.Clear();
		// Only the queue and the total are reset; the times from Set and the stop flag stay.
		totalTrainingTime = 0;
	}

	public void Set(long _latestTrainingCompleted, long _beginTrainingTime)
	{
		latestTrainingCompleted = _latestTrainingCompleted;
		beginTrainingTime = _beginTrainingTime;
		isStop = false;
	}

	public void AddUnit(int unitKind, int unitNum, int trainingTime)
	{
		unitTrainingDatas.Add(new TerritoryUnitTrainingData(unitKind, unitNum, trainingTime));
		// The total grows by the time per unit times the count, so 3 units at 60 add 180.
		totalTrainingTime += trainingTime * unitNum;
	}

	public List<TerritoryUnitTrainingData> getUnitTrainingDatas()
	{
		return unitTrainingDatas;
	}

	//예약된 유닛 종류의 개수
	public int getTrainingUnitKindNum()
	{
		return unitTrainingDatas.Count;
	}

	//훈련 중지 상태
	public void Stop()
	{
		isStop = true;
	}

	//훈련 재개
	public void Restart()
	{
		isStop = false;
	}

	//훈련이 멈춤 상태 리턴
	public bool isStopped()
	{
		return isStop;
	}

	public long getLatestTrainingCompleted()
	{
		return latestTrainingCompleted;
	}
	public long getBeginTrainingTime()
	{
		return beginTrainingTime;
	}

	//훈련예약된 유닛들의 전체 훈련 시간
	public long GetTotalTrainingTime()
	{
		return totalTrainingTime;
	}

	//훈련 예약된 유닛들이 모두 훈련이 완료되는 시간
	public long finishTrainingTime()
	{
		return latestTrainingCompleted + totalTrainingTime;
	}

		//훈련 남은 시간
	public long remainTrainingTime()
	{
		return System.Math.Max(finishTrainingTime() - PublicMethod.time(), 0);
	}

	//다음 훈련 시작 시간
	public long nextTrainingTime()
	{
		long delta = PublicMethod.time() - beginTrainingTime;
		// Rounds up to the next cycle boundary after now. With begin 1000 and now 1400, 400/180 =
		// 2, so the result is 1000 + 3*180 = 1540, capped at the finish time.
		long next = beginTrainingTime + (delta / 180 + 1) * 180;
		return System.Math.Min(finishTrainingTime(), next);
	}

	//다음 훈련 시작 시간 또는 훈련 완료 시간 중 빠른 시간에 완료된 유닛수 계산
	public int nextTrainingUnitNum()
	{
		// This is the time available for training since the last completion, spent on the orders
		// front to back.
		long delta = nextTrainingTime() - latestTrainingCompleted;

		int actualUnitNum = 0;

		for (int i = 0; i < unitTrainingDatas.Count; ++i)
		{
			// A later order only gets time once the earlier ones are complete. With 250 available,
			// 3 units at 60 use 180 and leave 70; the next order at 100 then gets 0, so 3 is
			// returned.
			int num = (int)(delta / unitTrainingDatas[i].trainingTime);
			int _actualUnitNum = System.Math.Min(num, unitTrainingDatas[i].unitNum);

			if (_actualUnitNum <= 0)
				break;

			actualUnitNum += _actualUnitNum;
			delta -= _actualUnitNum * unitTrainingDatas[i].trainingTime;

			// A partly finished order ends the walk.
			if (_actualUnitNum < unitTrainingDatas[i].unitNum)
				break;
		}

		return actualUnitNum;
	}

	public int GetTrainingUnitCapacity()
	{
		int capacity = 0;
		BaseTable.NrUnitInfoType infoType = BattleRoomViewer.IsRTS ? BaseTable.NrUnitInfoType.RTS : BaseTable.NrUnitInfoType.Normal;

		for (int i = 0; i < unitTrainingDatas.Count; i++)
		{
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitTrainingDatas[i].unitKind, infoType);

			// Capacity is the space per unit times the queued count, read from the table for the
			// current RTS or normal mode.
			capacity += unitInfo.Space * unitTrainingDatas[i].unitNum;
		}

		return capacity;
	}

	public int GetTrainingUnitNum(int unitKind)
	{
		for (int i = 0; i < unitTrainingDatas.Count; i++)
		{
			if (unitTrainingDatas[i].unitKind == unitKind)
				return unitTrainingDatas[i].unitNum;
		}

		return 0;
	}

	public long GetAllTrainingUnitCost(ref int horse)
	{
		long riceCost = 0;
		horse = 0;

		for (int i = 0; i < unitTrainingDatas.Count; ++i) 
		{
			int kind = unitTrainingDatas[i].unitKind;
			int level = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);

			int unitNum = unitTrainingDatas[i].unitNum;

			// Costs come from the SIEGE table at the unit's current territory level, and horse is
			// reset to 0 before summing.
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, level, BaseTable.NrUnitInfoType.SIEGE);

			riceCost += (unitInfo.MakeCostRice * unitNum);
			horse += (unitInfo.useHorse * unitNum);
		}

		return riceCost;
	}

	//예약된 시간에 훈련이 이루어지지 않았을 시 1번만 서버에 알림
	long timecheck;
	public void check_sendLog(CTerritoryBuilding building)
	{
		// The stamp is cleared whenever the queue is empty, the building has a command, or the
		// next check is still ahead.
		if (getTrainingUnitKindNum() <= 0)
		{
			timecheck = 0;
			return;
		}

		if (building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.NONE)
		{
			timecheck = 0;
			return;
		}
		
		if (nextTrainingTime() >= PublicMethod.time())
		{
			timecheck = 0;
			return;
		}

		// The first overdue call stamps the time. A call more than 5 later sends the log and
		// clears the stamp.
		if (timecheck == 0)
			timecheck = PublicMethod.time();
		else if (timecheck + 5 < PublicMethod.time())
		{
			GS_UNIT_TRAINING_CLIENT_LOG_NFY nfy = new GS_UNIT_TRAINING_CLIENT_LOG_NFY();
			nfy.buildID = building.IDX;

			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_CLIENT_LOG_NFY, nfy);
			timecheck = 0;
		}
	}
}

/*
 * While active, each Update sends a cash-completion request for the first building that is
 * currently training. It then waits until that building stops training before sending the next
 * one. It switches itself off when nothing is training or the computed cost is not positive, and
 * Activity turns it back on.
 */
using System.Collections.Generic;

internal class FinishUnitTrainingWorker : NrTSingleton<FinishUnitTrainingWorker>
{
    /// <summary>
    /// Refilled by GetNowTrainingBuildings on every Update; the list is reused instead of being
    /// allocated each frame.
    /// </summary>
    List<CTerritoryBuilding> localNowTrainingBuildings = new List<CTerritoryBuilding>(100);

    CTerritoryBuilding m_working_building;
    bool m_activity;

    FinishUnitTrainingWorker()
    {
        m_working_building = null;
        m_activity = false;
    }

    public bool Initialize()
    {
        return true;
    }
    public void Update()
    {
        if (false == m_activity)
            return;
        NrTSingleton<CTerritory>.Instance.GetNowTrainingBuildings(localNowTrainingBuildings);
        if (localNowTrainingBuildings.Count <= 0)
        {
            m_activity = false;
            return;
        }
        // While the requested building is still training, no further request is sent, which avoids
        // paying twice for it.
        if (true == localNowTrainingBuildings.Contains(m_working_building))
            return;

        m_working_building = null;

        CTerritoryBuilding newBuilding = localNowTrainingBuildings[0];

        //제일 앞의 유닛트레이닝으로 진행
        TerritoryUnitTrainingWorker worker = newBuilding.getUnitTrainingWorker();

        PROTOCOL.GAME.GS_UNIT_TRAINING_CASH_COMPLETE_REQ sendpacket = new PROTOCOL.GAME.GS_UNIT_TRAINING_CASH_COMPLETE_REQ();

        sendpacket.buildID = newBuilding.IDX;
        // Seconds left are clamped at 0 before conversion, so a training that is already over
        // costs nothing and stops the worker.
        long remainTime = System.Math.Max(worker.finishTrainingTime() - PublicMethod.time(), (long)0);
        sendpacket.cash_use = GlobalFunc.GetCostZemFromUnitTraining(remainTime);
        if (sendpacket.cash_use <= 0)
        {
            m_activity = false;
            return;
        }

        PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_UNIT_TRAINING_CASH_COMPLETE_REQ, sendpacket);
        m_working_building = newBuilding;
    }
    /// <summary>
    /// Clears the working building so the next active Update chooses again.
    /// </summary>
    public void Activity(bool activity)
    {
        m_activity = activity;
        m_working_building = null;
    }
}

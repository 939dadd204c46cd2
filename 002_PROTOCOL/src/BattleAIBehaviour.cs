/*
 * Holds a battle unit's AI orders in an ActiveStateSingle container. The Create methods build each
 * kind of order and enqueue it, and Update advances the container. Clear dequeues until the count
 * reaches zero, and currentStatus reads the status string of the current order.
 */
using WelmeVel.Framework.ActiveState;

public class BattleAIBehaviour
{
    ActiveStateSingle aiQue = new ActiveStateSingle();

    public BattleAIBehaviour()
    {
    }

    public int Count
    {
        get
        {
            return aiQue.Count;
        }
    }

    public void Update()
    {
        aiQue.Update();
    }

    public void CreateBasicAI(BattleUnit unit)
    {
        // Only units with attack power, or one of the two listed kinds, get the basic soldier AI.
        // Any other unit gets no order from this call.
        if (unit.AttackPower > 0 || unit.Kind == 1023 || unit.Kind == 1053)
        {
            aiQue.Enqueue(new BattleAINormalSoldierNew(unit));
        }
    }

    public void CreateCampAI(BattleUnit unit)
    {
        // The camp and beacon orders run on a one-second interval.
        aiQue.Enqueue(new BattleAICamp(unit, 1.0f));
    }

    public void CreateLiftAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAILift(unit));
    }

    public void CreateBeaconAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAIBeacon(unit, 1.0f));
    }

    public void CreateHealingAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAIHealing(unit));
    }

    public void CreateTrapAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAITrap(unit));
    }

    public void CreateCaltropAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAICaltrop(unit));
    }

    public void CreateDeceiveAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAIDeceive(unit));
    }

    public void CreateFourDevasAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAIFourDevas(unit));
    }

    public void CreateHeavymanAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAIHeavyman(unit));
    }

    public void CreateCastleGateAI(BattleUnit unit)
    {
        aiQue.Enqueue(new BattleAICastleGate(unit));
    }

    public void CreatAI(BattleAIOrder order)
    {
        aiQue.Enqueue(order);
    }

    public void Add(BattleAIOrder aiOrder)
    {
        aiQue.Enqueue(aiOrder);
    }

    public void Clear()
    {
        while (aiQue.Count > 0)
        {
            aiQue.Dequeue();
        }
    }

    public string currentStatus()
    {
        // Returns an empty string when no order is current. Otherwise the current entry is cast to
        // BattleAIOrder to read its status.
        if (aiQue.Current == null) return string.Empty;
        return ((BattleAIOrder)aiQue.Current).status;
    }
}

/*
 * Holds one ActiveStateQueue of AI orders for territory units. Each Create method builds an order
 * for its unit and enqueues it, Update advances the queue once per call, and DeleteAI clears all
 * queued orders.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class TerritoryAIBehavior
{
    private ActiveStateQueue aiQue = new ActiveStateQueue();

    public TerritoryAIBehavior()
    {
    }

    public void Update()
    {
        aiQue.Update();
    }

    public void CreateBelongCampAI(CTerritoryUnit unit)
    {
        aiQue.Enqueue(new TerritoryAIBelongCamp(unit, 5));
    }

    public void CreatePivotTowerAI(CTerritoryUnit unit)
    {
        NDebug.Log("TerritoryAIPivotTower Make");
    }

    public void CreateHuntUnitAI(CHuntUnit unit)
    {
        // Units whose baseObj kind is 6010 get the flying hunt order, which plays a fly-up
        // animation when it is built. All other hunt units get the ground order.
        if (unit.baseObj.kind == 6010)
        {
            aiQue.Enqueue(new TerritoryAIHuntUnitFly(unit));
        }
        else
        {
            aiQue.Enqueue(new TerritoryAIHuntUnit(unit));
        }
    }

    public void CreateMerchantAI(CMerchant unit)
    {
        aiQue.Enqueue(new TerritoryAIMerchant(unit));
    }

    public void CreatePoongSanAI(TerritoryPoongSanDog unit)
    {
        aiQue.Enqueue(new TerritoryAIPoongSan(unit));
    }

    public void DeleteAI()
    {
        aiQue.Clear();
    }
}

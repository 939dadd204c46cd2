/*
 * Owns one unit's AI queue and is the entry point for the rest of the simulator: the Create
 * methods push the order matching a unit type, Update runs one queue pass, and Stop, Resume and
 * SetUpdateCnt control that pass.
 */
namespace Simulator
{
	using UnityEngine;
	
	public class BattleAIBehaviour
	{
		AiStateQueue aiQue = new AiStateQueue();
		
		public BattleAIBehaviour( int aiUpdateNum )
		{
			// A non-positive count leaves processAiNum at -1, so each Update runs the whole queue.
			if( aiUpdateNum > 0 )
			{
				SetUpdateCnt(aiUpdateNum);
			}
		}
		
		public void Stop() { aiQue.Stop(); }
		
		public void Resume() { aiQue.Resume(); }
		
		public bool GetAiActiveState() { return aiQue.GetActiveState(); }
		
		public int Count { get { return aiQue.Count; } }
		
		public void Update(float dt)
		{
			aiQue.Update();
		}
		
		public void SetUpdateCnt( int num )
		{
			aiQue.processAiNum = num;
		}
		
		/// <summary>
		/// Each creator enqueues a new order bound to the unit; it stays queued until its Execute
		/// returns something other than CountState or NoCountState.
		/// </summary>
		public void CreateBasicAI(BattleUnit unit)		{ aiQue.Enqueue(new BattleAINormal(unit)); }
		public void CreateCampAI(BattleUnit unit)		{ aiQue.Enqueue(new BattleAICamp(unit, 1.0f)); }	
		public void CreateLiftAI(BattleUnit unit)		{ aiQue.Enqueue(new BattleAILift(unit)); }
		public void CreateSiegeTowerAI(BattleUnit unit) { aiQue.Enqueue(new BattleAISiegeTower(unit)); }
		public void CreateDogHouseAI(BattleUnit unit)	{ aiQue.Enqueue(new BattleAIDogHouse(unit)); }
		public void CreatePoongSanAI(BattleUnit unit)	{ aiQue.Enqueue(new BattleAIPoongSan(unit)); }
		public void CreateBeaconAI(BattleUnit unit)		{ aiQue.Enqueue(new BattleAIBeacon(unit, 1.0f)); }
		public void CreateWorkerAI(BattleUnit unit)		{ aiQue.Enqueue(new BattleAIWorker(unit)); }
		/// <summary>
		/// The Healing, Heavyman, None and Natural creators enqueue nothing, so those units add no
		/// order.
		/// </summary>
		public void CreateHealingAI(BattleUnit unit)	{ }
		public void CreateTrapAI(BattleUnit unit)		{ aiQue.Enqueue(new BattleAITrap(unit)); }
		public void CreateCaltropAI(BattleUnit unit)	{ aiQue.Enqueue(new BattleAICaltrop(unit)); }
		public void CreateFourDevasAI(BattleUnit unit)	{ aiQue.Enqueue(new BattleAIFourdevas(unit)); }
		public void CreateFlagManAI(BattleUnit unit)	{ aiQue.Enqueue(new BattleAIFlagMan(unit)); }
		public void CreateHeavymanAI(BattleUnit unit)	{ }
		public void CreateCastleGateAI(BattleUnit unit)	{ aiQue.Enqueue(new BattleAICastleGate(unit)); }
		public void CreateBalloonAI(BattleUnit unit)	{ aiQue.Enqueue(new BattleAIBalloon(unit)); }
		public void CreateScoutAI(BattleUnit unit) 		{ aiQue.Enqueue(new BattleAIScout(unit)); }
		public void CreateGateDestoryerAI(BattleUnit unit) 		{ aiQue.Enqueue(new BattleAIGateDestroyer(unit)); }
		public void CreateFirebatAI(BattleUnit unit) 		{ aiQue.Enqueue(new BattleAIFirebat(unit)); }
		public void CreateNoneAI(BattleUnit unit)		{ }
		public void CreateNaturalAI(BattleUnit unit)	{ }
		
		/// <summary>
		/// CreatAI and Add both enqueue an order the caller has already built.
		/// </summary>
		public void CreatAI( BattleAIOrder order )		{ aiQue.Enqueue(order); }
		
		public void Add( BattleAIOrder aiOrder ) 		{ aiQue.Enqueue(aiOrder); }
		
		/// <summary>
		/// Dequeues until empty: Count may be capped by processAiNum but stays above zero while any
		/// order remains, so the loop drains everything. The running or stopped flag is left as it
		/// is.
		/// </summary>
		public void Clear()
		{ 
			// queue clear - remove all order
			while (aiQue.Count > 0)
			{
				aiQue.Dequeue();
			}
		}
	}
}

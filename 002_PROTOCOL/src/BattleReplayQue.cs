/*
 * Collects battle replay events in a queue and sends them to the server in GS_REPLAY_INFO_NFY
 * packets. AddRePlay stamps each event with the battle's elapsed play time and enqueues it, and
 * the two small worker classes call into the singleton to send. UpdateRePlay drains the whole
 * queue in batches of up to 200 entries. SendRePlay sends one batch of up to 100 entries and
 * leaves the rest queued. All three methods share the one ReplayList queue.
 */
using System;
using System.Threading;
using System.Collections.Generic;

class UpdateRePlayThread
{
	/// <summary>
	/// Flushes every queued replay event first and only then sends the plunder result, so the
	/// result follows the last replay packet.
	/// </summary>
	public void UpdateRePlay()
	{
		NrTSingleton<BattleReplayQue>.Instance.UpdateRePlay();
		
		NrTSingleton<BattleRoom>.Instance.SendPlunderResult();
	}
}

class SendReplayThread
{
	/// <summary>
	/// Sends at most one 100-entry batch per call, so the queue empties only through repeated
	/// calls.
	/// </summary>
	public void SendRePlay()
	{
		NrTSingleton<BattleReplayQue>.Instance.SendRePlay();
	}
}

public class ReplayInfo
{
	// ReplayHead
	public eReplayHead ReplayHead;
	// elapsed
	public float elapsed;
	// position
	public float x;
	public float y;
	public float z;
	
	/// <summary>
	/// Six free integer parameters whose meaning depends on ReplayHead; they are copied one to one
	/// into the packet entry.
	/// </summary>
	public int[] Para = new int[6];
}

public class BattleReplayQue : NrTSingleton<BattleReplayQue>
{
	Queue<ReplayInfo> ReplayList = new Queue<ReplayInfo>();
	
	private BattleReplayQue()
	{
	}
	
	//------------------------------------------------------------
	
	public bool Initialize()
	{
		NDebug.Log("BattleReplay Initialize()");
        // Clears events left over from an earlier battle so they are not sent with the next one.
        ReplayList.Clear();

        return true;
	}
	
	public void AddRePlay(eReplayHead ReplayHead, float x, float y, float z, int Para1 , int Para2, int Para3, int Para4, int Para5, int Para6)
	{
		ReplayInfo replayInfo = new ReplayInfo();
		replayInfo.ReplayHead = ReplayHead;

		// Events recorded before the battle start time, or while no start time is set (0), get
		// elapsed -1 instead of a play time.
		if (PublicMethod.GetTick() < NrTSingleton<BattleRoom>.Instance.GetStartTime() ||
		NrTSingleton<BattleRoom>.Instance.GetStartTime() == 0)
		{
			
			replayInfo.elapsed = -1;
		}
		else
		{
			replayInfo.elapsed = NrTSingleton<BattleRoom>.Instance.GetLastSecPlayTime();
		}

		replayInfo.x = x;
		replayInfo.y = y;
		replayInfo.z = z;
		
		replayInfo.Para[0] = Para1;
		replayInfo.Para[1] = Para2;
		replayInfo.Para[2] = Para3;
		replayInfo.Para[3] = Para4;
		replayInfo.Para[4] = Para5;
		replayInfo.Para[5] = Para6;
		
		ReplayList.Enqueue(replayInfo);
	}
	
	public void UpdateRePlay()
	{
		NDebug.Log("ReplayList.Count = " + ReplayList.Count);
		int ReplayCount = 0;

		// Example: 450 queued events go out as packets of 200, 200 and 50, and ReplayCount ends at
		// 450.
		while (ReplayList.Count > 0)
		{
			// Pauses 10 ms before building each packet, so a long queue is sent over several
			// waits.
			System.Threading.Thread.Sleep(10);
		
			// 네트웍
			PROTOCOL.GAME.GS_REPLAY_INFO_NFY sendPacket = new PROTOCOL.GAME.GS_REPLAY_INFO_NFY();
			sendPacket.Init();

			sendPacket.Cnt = (byte)ReplayList.Count;
			
			byte i=0;
			while ( ReplayList.Count > 0 && i < 200 )
			{
				ReplayInfo replayInfo = ReplayList.Dequeue();
				
				sendPacket.RePlayInfo[i].RePlayHead = (short)replayInfo.ReplayHead;
				sendPacket.RePlayInfo[i].elapsed = replayInfo.elapsed;
				sendPacket.RePlayInfo[i].x = replayInfo.x;
				sendPacket.RePlayInfo[i].y = replayInfo.y;
				sendPacket.RePlayInfo[i].z = replayInfo.z;
				
				sendPacket.RePlayInfo[i].Para[0] = replayInfo.Para[0];
				sendPacket.RePlayInfo[i].Para[1] = replayInfo.Para[1];
				sendPacket.RePlayInfo[i].Para[2] = replayInfo.Para[2];
				sendPacket.RePlayInfo[i].Para[3] = replayInfo.Para[3];
				sendPacket.RePlayInfo[i].Para[4] = replayInfo.Para[4];
				sendPacket.RePlayInfo[i].Para[5] = replayInfo.Para[5];
				++i;
				++ReplayCount;
				
				
				
			}
			if (i != 0)
			{
				// Cnt is overwritten with the number of entries actually filled, because the value
				// set earlier is the whole queue length.
				sendPacket.Cnt = i;
				PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_REPLAY_INFO_NFY, sendPacket );
			}
		}
		NDebug.Log("LogLocunt = " + ReplayCount);
	}
	
	public void SendRePlay()
	{
		if ( ReplayList.Count > 0 )
		{
			// 네트웍
			PROTOCOL.GAME.GS_REPLAY_INFO_NFY sendPacket = new PROTOCOL.GAME.GS_REPLAY_INFO_NFY();
			sendPacket.Init();
			
			sendPacket.Cnt = (byte)ReplayList.Count;
			
			byte i=0;
			// Example: with 450 events queued, one call sends 100 and leaves 350 for later calls.
			while ( ReplayList.Count > 0 && i < 100 )
			{
				ReplayInfo replayInfo = ReplayList.Dequeue();
				
				sendPacket.RePlayInfo[i].RePlayHead = (short)replayInfo.ReplayHead;
				sendPacket.RePlayInfo[i].elapsed = replayInfo.elapsed;
				sendPacket.RePlayInfo[i].x = replayInfo.x;
				sendPacket.RePlayInfo[i].y = replayInfo.y;
				sendPacket.RePlayInfo[i].z = replayInfo.z;
				
				sendPacket.RePlayInfo[i].Para[0] = replayInfo.Para[0];
				sendPacket.RePlayInfo[i].Para[1] = replayInfo.Para[1];
				sendPacket.RePlayInfo[i].Para[2] = replayInfo.Para[2];
				sendPacket.RePlayInfo[i].Para[3] = replayInfo.Para[3];
				sendPacket.RePlayInfo[i].Para[4] = replayInfo.Para[4];
				sendPacket.RePlayInfo[i].Para[5] = replayInfo.Para[5];
				++i;
				
				
			}
			if (i != 0)
			{
				sendPacket.Cnt = i;
				PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_REPLAY_INFO_NFY, sendPacket );
			}
		}
	}
}

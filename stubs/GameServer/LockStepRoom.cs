// Stand-in for the game server's lock-step of a networked PvP battle (outside the project): a
// battle's room, by its id, with the sessions that play in it, their players' UIDs, its key frame
// and the events queued for the next one. A session joins the room when it is sent the battle's
// players (GS_PVP_USERS_BATTLEINFO_NFY, its i32RoomId) and is ready when it sends
// GS_PVP_STANDBY_REQ; once every session that joined is ready, the room sends each of them
// GS_CLIENT_PVP_FRAME_SYNC_NFY every battle_frame_ms of GS_INIT_SETTING_NFY, its key frame going up
// by its persyncframe from 0 (the client's simulator starts at key frame 0 and runs one key frame's
// window past the last one it was sent). An answer that carries a server frame (i32SrvFrame,
// SrvFrame or serverframe) is the lock-step's: to a session of a running room it is stamped with the frame every
// client applies it at (one window past the next key frame), and a battle command's notice that a
// frame sync carries (`carried`) is queued for the next frame sync, to every session of the room,
// another (GS_BATTLE_ENDSIM_NFY) sent at once; outside a running room (a solo battle applies its own
// commands and ends itself) it is dropped, but for the battle's end (GS_BATTLE_ENDSIM_NFY), answered
// at the frame the client named. A session leaves with its result
// (GS_PVP_PLUNDER_RESULT_SET_REQ) or when its link drops; the room ends with its last session.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

class LockStepRoom
{
	// The notices the client's frame sync handler reads among its events.
	private static readonly HashSet<ePACKET_ID> carried = new HashSet<ePACKET_ID>
	{
		ePACKET_ID.GS_PVP_BUILD_NFY, ePACKET_ID.GS_PVP_BUILD_CANCEL_NFY, ePACKET_ID.GS_PVP_BUILD_REMOVE_NFY,
		ePACKET_ID.GS_PVP_UNIT_CREATE_NFY, ePACKET_ID.GS_PVP_UNIT_UPGRADE_NFY, ePACKET_ID.GS_PVP_GENERAL_TARGETING_NFY,
		ePACKET_ID.GS_PVP_GENERAL_TARGETING2_NFY, ePACKET_ID.GS_PVP_CAMP_ATTACK_ORDER_NFY, ePACKET_ID.GS_ATTACK_ANGLE_NFY,
		ePACKET_ID.GS_PVP_ATTACK_TARGET_SELECT_ACK, ePACKET_ID.GS_PVP_CAMPUNITPLAN_NFY, ePACKET_ID.GS_UNIT_CALL_NFY,
		ePACKET_ID.GS_USE_MAGIC_NFY, ePACKET_ID.GS_PVP_HASHKEY_FAILED_NFY,
	};

	private static Dictionary<int, LockStepRoom> rooms = new Dictionary<int, LockStepRoom>();

	private int id;
	private List<Stream> sessions = new List<Stream>();
	private List<Stream> ready = new List<Stream>();
	private List<long> uids = new List<long>();
	private int frame;
	private int step;
	private short eventCount;
	private MemoryStream events = new MemoryStream();
	private Timer timer;

	/// <summary>
	/// Whether an answer's packet is the lock-step's (queued for the frame sync, or dropped): the
	/// battle's players join their session to the room; an answer's server frame is stamped.
	/// </summary>
	public static bool Takes(Stream session, ePACKET_ID packetId, object packet)
	{
		lock (rooms)
		{
			if (packetId == ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY)
			{
				Join(session, (GS_PVP_USERS_BATTLEINFO_NFY)packet);
				return false;
			}
			FieldInfo frameField = packet.GetType().GetField("i32SrvFrame") ?? packet.GetType().GetField("SrvFrame") ?? packet.GetType().GetField("serverframe");
			if (frameField == null)
			{
				return false;
			}
			LockStepRoom room = Of(session);
			if (room == null || room.timer == null)
			{
				return packetId != ePACKET_ID.GS_BATTLE_ENDSIM_NFY;
			}
			frameField.SetValue(packet, room.frame + room.step);
			if (!carried.Contains(packetId))
			{
				return false;
			}
			Program.Write(room.events, new SYNC_HEADER_INFO { i32HeaderID = (int)packetId });
			Program.Write(room.events, packet);
			room.eventCount++;
			return true;
		}
	}

	/// <summary> A session's request that readies it for its room's key frames, or leaves the room. </summary>
	public static void Heard(Stream session, string name)
	{
		lock (rooms)
		{
			LockStepRoom room = Of(session);
			if (room == null)
			{
				return;
			}
			if (name == ePACKET_ID.GS_PVP_STANDBY_REQ.ToString() && !room.ready.Contains(session))
			{
				room.ready.Add(session);
				if (room.ready.Count == room.sessions.Count && room.timer == null)
				{
					room.Start();
				}
			}
			else if (name == ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ.ToString())
			{
				room.Leave(session);
			}
		}
	}

	private static LockStepRoom Of(Stream session)
	{
		foreach (LockStepRoom room in rooms.Values)
		{
			if (room.sessions.Contains(session))
			{
				return room;
			}
		}
		return null;
	}

	private static void Join(Stream session, GS_PVP_USERS_BATTLEINFO_NFY battle)
	{
		LockStepRoom old = Of(session);
		if (old != null)
		{
			old.Leave(session);
		}
		LockStepRoom room;
		if (!rooms.TryGetValue(battle.i32RoomId, out room))
		{
			room = new LockStepRoom { id = battle.i32RoomId };
			foreach (PVP_USER_INFO user in battle.UserInfos)
			{
				if (user.UID > 0)
				{
					room.uids.Add(user.UID);
				}
			}
			rooms[room.id] = room;
		}
		room.sessions.Add(session);
	}

	private void Start()
	{
		step = int.Parse(Program.Setting("GS_INIT_SETTING_NFY", "persyncframe"));
		int interval = int.Parse(Program.Setting("GS_INIT_SETTING_NFY", "battle_frame_ms"));
		timer = new Timer(state => Tick(), null, 0, interval);
	}

	private void Leave(Stream session)
	{
		sessions.Remove(session);
		ready.Remove(session);
		if (sessions.Count == 0)
		{
			if (timer != null)
			{
				timer.Dispose();
			}
			rooms.Remove(id);
		}
	}

	/// <summary>
	/// The key frame with the events queued since the last one, to every session of the room (a
	/// closed one leaves); one tick at a time, sent outside the rooms' lock, which an answer takes
	/// inside its session's.
	/// </summary>
	private void Tick()
	{
		lock (this)
		{
			MemoryStream body = new MemoryStream();
			List<Stream> to;
			lock (rooms)
			{
				if (!rooms.ContainsKey(id) || rooms[id] != this)
				{
					return;
				}
				GS_CLIENT_PVP_FRAME_SYNC_NFY sync = new GS_CLIENT_PVP_FRAME_SYNC_NFY();
				sync.i32Ping = new int[10];
				sync.i64UIDs = new long[10];
				uids.CopyTo(0, sync.i64UIDs, 0, Math.Min(uids.Count, 10));
				sync.i16EventCount = eventCount;
				sync.i32SrvFrame = frame;
				Program.Write(body, sync);
				events.WriteTo(body);
				events = new MemoryStream();
				eventCount = 0;
				frame += step;
				to = new List<Stream>(sessions);
			}
			foreach (Stream session in to)
			{
				try
				{
					lock (session)
					{
						Program.Send(session, ePACKET_ID.GS_CLIENT_PVP_FRAME_SYNC_NFY, body);
					}
				}
				catch (Exception closed) when (closed is IOException || closed is ObjectDisposedException)
				{
					lock (rooms)
					{
						Leave(session);
					}
				}
			}
		}
	}
}

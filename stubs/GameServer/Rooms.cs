// Stand-in for the game server (outside the project), its part that sessions share: the free PvP
// rooms that players meet in (their slots' changes), the comparison of their simulators' hashes in a
// battle.
using System;
using System.Collections.Generic;
using System.IO;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ValtaNix.Net.Serialization;

static partial class Program
{
	/// <summary> A room that sessions share: its slots, its members' links (with their slots), and its battle. </summary>
	private class Room
	{
		public int Id;
		public byte BattleType;
		public int GroundMapKind;
		public int PvpMapKind;
		public int MaxRoomUser;
		public PVP_USER_INFO[] Slots = new PVP_USER_INFO[5];
		public Dictionary<Stream, int> Members = new Dictionary<Stream, int>();
		// The members whose battle start is complete (GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY).
		public HashSet<Stream> Moved = new HashSet<Stream>();
		// Each frame's hashes by member (HashOf), and the frames compared: found unequal, equal.
		public Dictionary<int, Dictionary<Stream, long>> Hashes = new Dictionary<int, Dictionary<Stream, long>>();
		public int[] Compared = new int[2];
	}

	// The rooms by id, and each session's player (its login answer).
	private static Dictionary<int, Room> rooms = new Dictionary<int, Room>();
	private static Dictionary<Stream, GS_LOGIN_ACK> players = new Dictionary<Stream, GS_LOGIN_ACK>();

	/// <summary> The frames of the room whose hashes every member gave, found equal or not (0 for no room). </summary>
	public static int HashFrames(int roomId, bool equal)
	{
		lock (rooms)
		{
			return rooms.ContainsKey(roomId) ? rooms[roomId].Compared[equal ? 1 : 0] : 0;
		}
	}

	/// <summary>
	/// What the answer's object tells the shared part: the session's player (the login), its new
	/// room (the room making's answer, the player its chief in slot 0), to a room list the rooms
	/// that other sessions made, after the data's (a room has four open slots, two a team, as the client makes it),
	/// and to the CPU battle of a room (the request's) the room's battle type, map and slots.
	/// </summary>
	private static void Share(Stream stream, object request, object answer)
	{
		lock (rooms)
		{
			if (answer is GS_LOGIN_ACK)
			{
				players[stream] = (GS_LOGIN_ACK)answer;
			}
			else if (answer is GS_PVP_CREATEROOM_ACK && players.ContainsKey(stream))
			{
				GS_PVP_CREATEROOM_ACK made = (GS_PVP_CREATEROOM_ACK)answer;
				Leave(stream);
				Room room = new Room { Id = made.i32RoomID, BattleType = made.byBattleType, GroundMapKind = made.i32GroundMapKind, PvpMapKind = made.i32PvpMapKind, MaxRoomUser = made.i32MaxRoomUser };
				for (int i = 0; i < room.Slots.Length; i++)
				{
					room.Slots[i] = new PVP_USER_INFO { bySlotIndex = (byte)i, Team = (byte)((i < 2) ? 1 : 2), IsSlotInPlayer = i < 4 };
				}
				Seat(room, stream, 0, made.i32SelectGeneral, made.bySelectGeneral_Nation);
				room.Slots[0].byIsChief = 1;
				rooms[room.Id] = room;
			}
			else if (answer is GS_PVP_ROOMLIST_ACK)
			{
				GS_PVP_ROOMLIST_ACK list = (GS_PVP_ROOMLIST_ACK)answer;
				List<PVP_ROOM_INFO> listed = new List<PVP_ROOM_INFO>(list.sRoomInfos ?? new PVP_ROOM_INFO[0]);
				foreach (Room room in rooms.Values)
				{
					if (!room.Members.ContainsKey(stream))
					{
						listed.Add(new PVP_ROOM_INFO { RoomID = room.Id, ChiefUID = ChiefSlot(room).UID, PvpMapKind = room.PvpMapKind, GroundMapKind = room.GroundMapKind, BattleType = room.BattleType, i32MaxRoomUser = room.MaxRoomUser, PVPUserInfos = room.Slots });
					}
				}
				list.sRoomInfos = listed.ToArray();
			}
			else if (answer is GS_PVP_CPUBATTLE_ACK && rooms.ContainsKey(((GS_PVP_CPUBATTLE_REQ)request).i32RoomID))
			{
				GS_PVP_CPUBATTLE_ACK battle = (GS_PVP_CPUBATTLE_ACK)answer;
				Room room = rooms[((GS_PVP_CPUBATTLE_REQ)request).i32RoomID];
				battle.byBattleType = room.BattleType;
				battle.GroundMapKind = room.GroundMapKind;
				battle.PvpMapKind = (short)room.PvpMapKind;
				battle.MapHash = MapHash(room.GroundMapKind);
				battle.UserInfos = BattleInfo(room).UserInfos;
			}
		}
	}

	/// <summary> The session's player (its level) in the room's slot, ready, with the general it chose and the general's nation. </summary>
	private static void Seat(Room room, Stream stream, int slot, int general, byte nation)
	{
		PVP_USER_INFO user = room.Slots[slot];
		user.UID = players[stream].UserID;
		user.NickName = (char[])players[stream].NickName.Clone();
		user.Kind = general;
		user.Nation = nation;
		user.byUserType = 1;
		user.Level = players[stream].Level;
		user.IsReady = 1;
		room.Members[stream] = slot;
	}

	/// <summary> The session leaves its rooms (a room its chief leaves goes). </summary>
	private static void Leave(Stream stream)
	{
		lock (rooms)
		{
			foreach (Room room in new List<Room>(rooms.Values))
			{
				if (room.Members.ContainsKey(stream) && room.Slots[room.Members[stream]].byIsChief == 1)
				{
					rooms.Remove(room.Id);
				}
				room.Members.Remove(stream);
			}
		}
	}

	/// <summary>
	/// The packet to each member of the room, as an answer is sent (its lock-step first; a closed
	/// link is skipped), once the rooms' lock is left: an answer takes it inside its link's lock.
	/// </summary>
	private static void ToRoom(List<Action> sends, Room room, ePACKET_ID id, object packet)
	{
		List<Stream> members = new List<Stream>(room.Members.Keys);
		MemoryStream body = new MemoryStream();
		Write(body, packet);
		sends.Add(() =>
		{
			foreach (Stream member in members)
			{
				try
				{
					if (!LockStepRoom.Takes(member, id, packet))
					{
						lock (member)
						{
							Send(member, id, body);
						}
					}
				}
				catch (Exception closed) when (closed is IOException || closed is ObjectDisposedException)
				{
				}
			}
		});
	}

	/// <summary>
	/// A request that a room shared with another session answers, to all its members: entering it
	/// (a free slot of the team with fewer players), the ready, the chief's countdown and start,
	/// and, once every member's battle start is complete, the battle's players; a frame sync's hash
	/// is compared (HashOf). The chief's slot changes (a slot closed, opened, given a CPU, its
	/// player moved to another role's slot) are answered to the members of any room. False for a
	/// request the data answers (one player's room).
	/// </summary>
	private static bool Together(Stream stream, ePACKET_ID id, byte[] body)
	{
		if (id != ePACKET_ID.GS_PVP_ENTERROOM_REQ && id != ePACKET_ID.GS_PVP_TYPE_CHANGE_REQ && id != ePACKET_ID.GS_PVP_FREEROOM_SLOT_CHANGE_REQ && id != ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_REQ
			&& id != ePACKET_ID.GS_PVP_BOSS_GAMESTART_REQ && id != ePACKET_ID.GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY && id != ePACKET_ID.CLIENT_GS_FRAME_SYNC_NFY
			&& id != ePACKET_ID.GS_PVP_LEAVEROOM_REQ)
		{
			return false;
		}
		object request = Activator.CreateInstance(FindClass(id.ToString()));
		new RawSerializer(request.GetType(), false).Deserialize(request, new MemoryStream(body));
		List<Action> sends = new List<Action>();
		bool answered;
		lock (rooms)
		{
			answered = Answered(stream, request, sends);
		}
		sends.ForEach(send => send());
		return answered;
	}

	/// <summary> Answered to the shared room (its notices among the sends), or not (false). </summary>
	private static bool Answered(Stream stream, object request, List<Action> sends)
	{
		Room room = null;
		foreach (Room shared in rooms.Values)
		{
			room = shared.Members.ContainsKey(stream) ? shared : room;
		}
		if (request is GS_PVP_ENTERROOM_REQ && rooms.ContainsKey(((GS_PVP_ENTERROOM_REQ)request).i32RoomID) && players.ContainsKey(stream))
		{
			room = rooms[((GS_PVP_ENTERROOM_REQ)request).i32RoomID];
			int slot = FreeSlot(room);
			Seat(room, stream, slot, ((GS_PVP_ENTERROOM_REQ)request).i32SelectGeneral, ((GS_PVP_ENTERROOM_REQ)request).bySelectGeneral_Nation);
			room.Slots[slot].IsReady = 0;
			ToRoom(sends, room, ePACKET_ID.GS_PVP_ENTERROOM_NFY, new GS_PVP_ENTERROOM_NFY { i64EnterUserUID = players[stream].UserID, SlotInfo = room.Slots, byBattleType = room.BattleType, i32GroundMapKind = room.GroundMapKind, i32MaxRoomUser = room.MaxRoomUser, i32RoomID = room.Id });
			return true;
		}
		GS_PVP_TYPE_CHANGE_REQ change = request as GS_PVP_TYPE_CHANGE_REQ;
		if (room != null && change != null && change.i32RoomChangeType >= 3 && change.i32RoomChangeType <= 6)
		{
			Changed(room, change);
			ToRoom(sends, room, ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = change.bySlotPos, userslot = room.Slots[change.bySlotPos], i32RoomChangeType = change.i32RoomChangeType, i32SelectIndex = change.i32SelectIndex });
			return true;
		}
		if (room != null && request is GS_PVP_FREEROOM_SLOT_CHANGE_REQ)
		{
			Moved(room, (GS_PVP_FREEROOM_SLOT_CHANGE_REQ)request);
			ToRoom(sends, room, ePACKET_ID.GS_PVP_FREEROOM_SLOT_CHANGE_NFY, new GS_PVP_FREEROOM_SLOT_CHANGE_NFY { SlotInfo = room.Slots });
			return true;
		}
		if (room == null || room.Members.Count < 2)
		{
			if (request is GS_PVP_LEAVEROOM_REQ)
			{
				Leave(stream);
			}
			return false;
		}
		if (change != null && change.i32RoomChangeType == 7)
		{
			PVP_USER_INFO user = room.Slots[room.Members[stream]];
			user.IsReady = (byte)(1 - user.IsReady);
			ToRoom(sends, room, ePACKET_ID.GS_PVP_TYPE_CHANGE_NFY, new GS_PVP_TYPE_CHANGE_NFY { bySlotPos = user.bySlotIndex, userslot = user, i32RoomChangeType = 7, i32SelectIndex = user.bySlotIndex });
		}
		else if (request is GS_PVP_GAMESTART_COUNTDOWN_REQ)
		{
			ToRoom(sends, room, ePACKET_ID.GS_PVP_GAMESTART_COUNTDOWN_NFY, new GS_PVP_GAMESTART_COUNTDOWN_NFY());
		}
		else if (request is GS_PVP_BOSS_GAMESTART_REQ)
		{
			ToRoom(sends, room, ePACKET_ID.GS_PVP_BATTLESTART_NFY, new GS_PVP_BATTLESTART_NFY { i64ChiedUID = ChiefSlot(room).UID, i32RoomID = room.Id, byBattleType = room.BattleType });
		}
		else if (request is GS_PVP_GAMESERVER_MOVE_COMPLETE_NFY && room.Moved.Add(stream) && room.Moved.Count == room.Members.Count)
		{
			ToRoom(sends, room, ePACKET_ID.GS_PVP_USERS_BATTLEINFO_NFY, BattleInfo(room));
		}
		else if (request is CLIENT_GS_FRAME_SYNC_NFY)
		{
			HashOf(room, stream, (CLIENT_GS_FRAME_SYNC_NFY)request);
		}
		else if (request is GS_PVP_LEAVEROOM_REQ)
		{
			ToRoom(sends, room, ePACKET_ID.GS_PVP_LEAVEROOM_NFY, new GS_PVP_LEAVEROOM_NFY { LeaveUID = players[stream].UserID });
			Leave(stream);
		}
		return change == null || change.i32RoomChangeType == 7;
	}

	/// <summary>
	/// The chief's change of a slot: closed (3), open to a player (4, 6), or a CPU's (5: the data's
	/// CPU, "[GS_PVP_TYPE_CHANGE_REQ i32RoomChangeType=5]", its uid the data's less the slot, each
	/// CPU its own), of the slot's team.
	/// </summary>
	private static void Changed(Room room, GS_PVP_TYPE_CHANGE_REQ change)
	{
		PVP_USER_INFO slot = new PVP_USER_INFO { bySlotIndex = change.bySlotPos, Team = room.Slots[change.bySlotPos].Team, IsSlotInPlayer = change.i32RoomChangeType != 3 };
		if (change.i32RoomChangeType == 5)
		{
			foreach (string[] row in answers["GS_PVP_TYPE_CHANGE_REQ i32RoomChangeType=5"][1].Rows)
			{
				SetField(slot, row[0], row[1]);
			}
			slot.UID -= change.bySlotPos;
		}
		room.Slots[change.bySlotPos] = slot;
	}

	/// <summary> A player moved to another role's slot: the two slots change places, each keeping its index and team, as do their members. </summary>
	private static void Moved(Room room, GS_PVP_FREEROOM_SLOT_CHANGE_REQ move)
	{
		PVP_USER_INFO from = room.Slots[move.bySlotPos];
		PVP_USER_INFO to = room.Slots[move.byTargetSlotPos];
		room.Slots[move.bySlotPos] = to;
		room.Slots[move.byTargetSlotPos] = from;
		byte team = from.Team;
		from.Team = to.Team;
		to.Team = team;
		from.bySlotIndex = move.byTargetSlotPos;
		to.bySlotIndex = move.bySlotPos;
		foreach (Stream member in new List<Stream>(room.Members.Keys))
		{
			int slot = room.Members[member];
			room.Members[member] = (slot == move.bySlotPos) ? move.byTargetSlotPos : (slot == move.byTargetSlotPos) ? move.bySlotPos : slot;
		}
	}

	/// <summary> The chief's slot (its player may have moved from slot 0). </summary>
	private static PVP_USER_INFO ChiefSlot(Room room)
	{
		return Array.Find(room.Slots, slot => slot.byIsChief == 1);
	}

	/// <summary> The first open free slot of the team with fewer players in the room. </summary>
	private static int FreeSlot(Room room)
	{
		int[] count = new int[3];
		foreach (int taken in room.Members.Values)
		{
			count[room.Slots[taken].Team]++;
		}
		int team = (count[1] > count[2]) ? 2 : 1;
		for (int i = 0; i < 4; i++)
		{
			if (room.Slots[i].UID == 0 && room.Slots[i].IsSlotInPlayer && room.Slots[i].Team == team)
			{
				return i;
			}
		}
		return Array.FindIndex(room.Slots, slot => slot.UID == 0 && slot.IsSlotInPlayer);
	}

	/// <summary> The battle's players and CPUs in their slots on the room's map, each on its own map place, with the data's starting gold (the CPU battle's). </summary>
	private static GS_PVP_USERS_BATTLEINFO_NFY BattleInfo(Room room)
	{
		GS_PVP_USERS_BATTLEINFO_NFY info = new GS_PVP_USERS_BATTLEINFO_NFY { GroundMapKind = room.GroundMapKind, PvpMapKind = (short)room.PvpMapKind, i32RandSeed = 7, i32RoomId = room.Id, UserInfos = new PVP_USER_INFO[5] };
		int place = 0;
		for (int i = 0; i < info.UserInfos.Length; i++)
		{
			info.UserInfos[i] = new PVP_USER_INFO();
			if (room.Slots[i].UID != 0)
			{
				room.Slots[i].MapPosIndex = (byte)place++;
				room.Slots[i].Gold = long.Parse(Setting(".UserInfos", "Gold"));
				info.UserInfos[i] = room.Slots[i];
			}
		}
		return info;
	}

	/// <summary>
	/// A member's frame sync: its hash is of the frame the server asked for, or of the client's own
	/// frame while it is short of that (the latest it made). A frame is compared once every member
	/// has given its hash: equal, it counts; a member's that differs from the chief's is named to the
	/// room (each client's own failure is its uid), GS_PVP_HASHKEY_FAILED_NFY among its lock-step's
	/// next events, at the frame the clients apply it.
	/// </summary>
	private static void HashOf(Room room, Stream stream, CLIENT_GS_FRAME_SYNC_NFY sync)
	{
		int frame = Math.Min(sync.i32SrvFrame, sync.i32ClientFrame);
		Dictionary<Stream, long> hashes;
		if (!room.Hashes.TryGetValue(frame, out hashes))
		{
			hashes = room.Hashes[frame] = new Dictionary<Stream, long>();
		}
		hashes[stream] = sync.i64HashValue;
		if (hashes.Count < room.Members.Count)
		{
			return;
		}
		room.Hashes.Remove(frame);
		long chief = hashes[Chief(room)];
		bool equal = true;
		foreach (KeyValuePair<Stream, long> hash in hashes)
		{
			if (hash.Value != chief)
			{
				equal = false;
				LockStepRoom.Takes(stream, ePACKET_ID.GS_PVP_HASHKEY_FAILED_NFY, new GS_PVP_HASHKEY_FAILED_NFY { failed_uid = room.Slots[room.Members[hash.Key]].UID });
			}
		}
		room.Compared[equal ? 1 : 0]++;
	}

	private static Stream Chief(Room room)
	{
		foreach (KeyValuePair<Stream, int> member in room.Members)
		{
			if (room.Slots[member.Value].byIsChief == 1)
			{
				return member.Key;
			}
		}
		return null;
	}
}

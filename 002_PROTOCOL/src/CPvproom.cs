/*
 * Holds the client-side state of one PvP room as a single shared instance: five user slots,
 * per-slot reward values and room settings such as chief, battle type and map. CreatePvpRoom fills
 * the slots. Battle type 4 uses a layout driven by the usemap tables, and any other type uses a
 * fixed team layout. Lookups by UID or slot index, ready resets and slot clearing then all work on
 * the same array. An empty slot is marked by UID 0 and the nickname "...". When the chief leaves,
 * ExitUser moves the first remaining occupant into slot 0 and makes them chief.
 */
using PROTOCOL.GAME;
using System;
using System.Runtime.InteropServices;

internal class CPvproom : NrTSingleton<CPvproom>
{
	/// <summary>
	/// Five slots, each filled with an object by the constructor. Empty slots have UID 0, so the
	/// lookup loops compare UIDs and do not test slots for null.
	/// </summary>
	private PROTOCOL.COMMON.PVP_USER_INFO[] roomusers = new PROTOCOL.COMMON.PVP_USER_INFO[5];

	private PROTOCOL.COMMON.PVP_TEAM_INFO[] teaminfo = new PROTOCOL.COMMON.PVP_TEAM_INFO[5];

	/// <summary>
	/// Per-slot reward values, read and written by slot position 0 to 4. The setters and getters do
	/// no range check, so a position outside that range throws IndexOutOfRangeException.
	/// </summary>
	private int[] rewardrice = new int[5];

	private int[] rewardexploit = new int[5];

	private int[] rewardbuffexploit = new int[5];

	private int[] rewardguildLP = new int[5];

	/// <summary>
	/// Per-slot flag set by SetCompleteRecommand. It starts false, and CreatePvpRoom resets slots 0
	/// to 3.
	/// </summary>
	private bool[] CompleteRecommand = new bool[5];

	private int roomid;

	/// <summary>
	/// UID of the room chief. GetOtherUserInfo and Init_Ready skip the slot holding it, and
	/// ExitUser reassigns it when the chief leaves.
	/// </summary>
	private long chiefuid;

	private byte battletype;

	private byte playercounttype;

	private byte roomtype;

	private byte teamtype;

	private int pvpmapkind;

	private int groundkind;

	private int get_rice;

	private string password = string.Empty;

	private int winnerteamid;

	private int maxroomuser;

	private bool isDelayNetwork;

	private bool is_now_movingserver;

	public string PassWord
	{
		get
		{
			return this.password;
		}
		set
		{
			this.password = value;
		}
	}

	public bool IsNowMovingServer
	{
		get
		{
			return this.is_now_movingserver;
		}
		set
		{
			this.is_now_movingserver = value;
		}
	}

	public bool IsDelayNetwork
	{
		get
		{
			return this.isDelayNetwork;
		}
		set
		{
			this.isDelayNetwork = value;
		}
	}

	public int WinnerTeamID
	{
		get
		{
			return this.winnerteamid;
		}
		set
		{
			this.winnerteamid = value;
		}
	}

	public byte TeamType
	{
		get
		{
			return this.teamtype;
		}
		set
		{
			this.teamtype = value;
		}
	}

	public byte RoomType
	{
		get
		{
			return this.roomtype;
		}
		set
		{
			this.roomtype = value;
		}
	}

	public byte PlayerCountType
	{
		get
		{
			return this.playercounttype;
		}
		set
		{
			this.playercounttype = value;
		}
	}

	public byte BattleType
	{
		get
		{
			return this.battletype;
		}
		set
		{
			this.battletype = value;
		}
	}

	public int RoomID
	{
		get
		{
			return this.roomid;
		}
		set
		{
			this.roomid = value;
		}
	}

	public int MaxRoomUser
	{
		get
		{
			return this.maxroomuser;
		}
		set
		{
			this.maxroomuser = value;
		}
	}

	public long ChiefUid
	{
		get
		{
			return this.chiefuid;
		}
		set
		{
			this.chiefuid = value;
		}
	}

	public int PvpMapKind
	{
		get
		{
			return this.pvpmapkind;
		}
		set
		{
			// Every assignment logs the new map kind as a warning before storing it.
			NDebug.LogWarning(value.ToString());
			this.pvpmapkind = value;
		}
	}

	public int GroundKind
	{
		get
		{
			return this.groundkind;
		}
		set
		{
			this.groundkind = value;
		}
	}

	public int Get_Rice
	{
		get
		{
			return this.get_rice;
		}
		set
		{
			this.get_rice = value;
		}
	}

	/// <summary>
	/// Fills every slot with a fresh user object and zeroes three reward arrays, so slot lookups
	/// work before any room is created. The guild and recommendation arrays keep the language
	/// defaults of 0 and false.
	/// </summary>
	private CPvproom()
	{
		for (int i = 0; i < 5; i++)
		{
			this.teaminfo[i] = new PROTOCOL.COMMON.PVP_TEAM_INFO();
		}
		for (int j = 0; j < 5; j++)
		{
			this.roomusers[j] = new PROTOCOL.COMMON.PVP_USER_INFO();
		}
		for (int k = 0; k < 5; k++)
		{
			this.rewardrice[k] = 0;
			this.rewardexploit[k] = 0;
			this.rewardbuffexploit[k] = 0;
		}
	}

	public bool Initialize()
	{
		return true;
	}

	/// <summary>
	/// Returns the first slot whose UID matches, or logs and returns null. Passing 0 matches the
	/// first empty slot.
	/// </summary>
	public PROTOCOL.COMMON.PVP_USER_INFO GetUserInfo(long UID)
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.roomusers[i].UID == UID)
			{
				return this.roomusers[i];
			}
		}
		UnityEngine.Debug.Log(" NULL GetUserInfo");
		return null;
	}

	/// <summary>
	/// Converts the stored nickname through TKString.NEWString. An unknown UID gives an empty
	/// string rather than null.
	/// </summary>
	public string GetUserNickName(long UID)
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.roomusers[i].UID == UID)
			{
				return TKString.NEWString(this.roomusers[i].NickName);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// True when some slot is both empty (UID 0) and open to a player. A slot set up with
	/// IsSlotInPlayer false never counts, even when empty.
	/// </summary>
	public bool GetEmptyUserSlot()
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.roomusers[i].UID == 0L && this.roomusers[i].IsSlotInPlayer)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The byte index goes straight into the array with no range check, unlike the int overload,
	/// which returns null for 5 and above.
	/// </summary>
	public PROTOCOL.COMMON.PVP_USER_INFO GetUserInfo(byte index)
	{
		return this.roomusers[(int)index];
	}

	public void SetRewardGold(int slotpos, int rewardrice)
	{
		this.rewardrice[slotpos] = rewardrice;
	}

	public void SetRewardExploit(int slotpos, int exploit)
	{
		this.rewardexploit[slotpos] = exploit;
	}

	public void SetRewardBuffExploit(int slotpos, int exploit)
	{
		this.rewardbuffexploit[slotpos] = exploit;
	}

	public void SetRewardGuildLP(int slotpos, int GuildLP)
	{
		this.rewardguildLP[slotpos] = GuildLP;
	}

	public void SetCompleteRecommand(int slotpos, bool IsComplete)
	{
		this.CompleteRecommand[slotpos] = IsComplete;
	}

	public bool GetCompleteRecommand(int slotpos)
	{
		return this.CompleteRecommand[slotpos];
	}

	public int GetRewardGuildLP(int slotpos)
	{
		return this.rewardguildLP[slotpos];
	}

	public int GetRewardGold(int slotpos)
	{
		return this.rewardrice[slotpos];
	}

	public int GetRewardExploit(int slotpos)
	{
		return this.rewardexploit[slotpos];
	}

	public int GetRewardBuffExploit(int slotpos)
	{
		return this.rewardbuffexploit[slotpos];
	}

	/// <summary>
	/// Slot position of the first match, or -1 when no slot holds the UID.
	/// </summary>
	public int GetUserSlotIndex(long UID)
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.roomusers[i].UID == UID)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Indices of 5 or more give null; only the upper bound is checked.
	/// </summary>
	public PROTOCOL.COMMON.PVP_USER_INFO GetUserInfo(int Index)
	{
		if (Index >= 5)
		{
			return null;
		}
		return this.roomusers[Index];
	}

	/// <summary>
	/// Stores the given object itself in the slot, so later edits through the caller's reference
	/// change room state. Positions of 5 or more are ignored.
	/// </summary>
	public void SetUserInfo(PROTOCOL.COMMON.PVP_USER_INFO info, int slotpos)
	{
		if (slotpos >= 5)
		{
			return;
		}
		this.roomusers[slotpos] = info;
	}

	/// <summary>
	/// Finds the order-th slot, counting from 1, among slots whose UID is not the chief's; empty
	/// slots count too. Example: with the chief in slot 0, order 2 returns slot 2. Order 0 never
	/// matches and gives null.
	/// </summary>
	public PROTOCOL.COMMON.PVP_USER_INFO GetOtherUserInfo(byte order)
	{
		int num = 1;
		for (int i = 0; i < 5; i++)
		{
			if (this.roomusers[i].UID != this.chiefuid)
			{
				if (num == (int)order)
				{
					return this.roomusers[i];
				}
				num++;
			}
		}
		return null;
	}

	/// <summary>
	/// Counts occupied slots, meaning those with a nonzero UID.
	/// </summary>
	public int GetUserCnt()
	{
		int result = 0;
		for (int i = 0; i < 5; i++)
		{
			if (this.roomusers[i].UID != 0L)
			{
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Team byte of the first slot with this UID, or 0 when none matches.
	/// </summary>
	public byte GetTeamID(long UID)
	{
		PROTOCOL.COMMON.PVP_USER_INFO[] array = this.roomusers;
		for (int i = 0; i < array.Length; i++)
		{
			PROTOCOL.COMMON.PVP_USER_INFO pVP_USER_INFO = array[i];
			if (pVP_USER_INFO.UID == UID)
			{
				return pVP_USER_INFO.Team;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns 0 when only one slot is occupied. Otherwise it derives a value from the score gap
	/// between team 1 and the other slots.
	/// </summary>
	public int GetTeamWinScore(byte TeamID)
	{
		if (this.GetUserCnt() == 1)
		{
			return 0;
		}
		int num = 0;
		int num2 = 0;
		PROTOCOL.COMMON.PVP_USER_INFO[] array = this.roomusers;
		// Each pass overwrites rather than adds. So num ends as Score plus BalanceScore of the
		// last team 1 slot, and num2 as that of the last slot in any other team, empty slots
		// included.
		for (int i = 0; i < array.Length; i++)
		{
			PROTOCOL.COMMON.PVP_USER_INFO pVP_USER_INFO = array[i];
			if (pVP_USER_INFO.Team == 1)
			{
				num = pVP_USER_INFO.Score + pVP_USER_INFO.BalanceScore;
			}
			else
			{
				num2 = pVP_USER_INFO.Score + pVP_USER_INFO.BalanceScore;
			}
		}
		// The gap is the other side minus team 1, mirrored for the other side, and each is clamped
		// to -300..300. Example: team 1 at 500 and the other side at 650 give num 150 and num2
		// -150. Team 1 then gets 31 + 15 = 46 and the other side 31 - 15 = 16, so results stay
		// within 1 to 61.
		num = num2 - num;
		num2 = -num;
		if (num < -300)
		{
			num = -300;
		}
		else if (num > 300)
		{
			num = 300;
		}
		if (num2 < -300)
		{
			num2 = -300;
		}
		else if (num2 > 300)
		{
			num2 = 300;
		}
		if (TeamID == 1)
		{
			return 31 + num / 10;
		}
		return 31 + num2 / 10;
	}

	public int GetTeamLoseScore(byte TeamID)
	{
		return 0;
	}

	/// <summary>
	/// Clears the leaving user's slot. If that user was chief, the first occupied slot is promoted
	/// and placed in slot 0, marked ready. Example: the chief in slot 0 leaves while slots 1 and 3
	/// hold players. Slot 1's UID becomes chiefuid, its data is copied into slot 0, and slot 1
	/// becomes an open placeholder on team 2. If no slot is occupied afterwards, chiefuid keeps the
	/// departed UID.
	/// </summary>
	public void ExitUser(long uid)
	{
		NDebug.LogError("ExitUser : {0}", new object[]
		{
			uid
		});
		bool flag = false;
		if (uid == this.chiefuid)
		{
			flag = true;
		}
		this.ClearUserSlot(uid);
		if (flag)
		{
			for (int i = 0; i < 5; i++)
			{
				if (this.roomusers[i].UID > 0L)
				{
					this.chiefuid = this.roomusers[i].UID;
					// The new chief is already in slot 0, so only the ready flag is set.
					if (i == 0)
					{
						this.roomusers[0].IsReady = 1;
						return;
					}
					// Copies field by field into the slot 0 object instead of swapping array
					// entries. Slot 0's old bySlotIndex is handed to slot i, so both index values
					// stay in use.
					byte bySlotIndex = this.roomusers[0].bySlotIndex;
					this.roomusers[0].bySlotIndex = this.roomusers[i].bySlotIndex;
					this.roomusers[0].UID = this.roomusers[i].UID;
					this.roomusers[0].NickName = this.roomusers[i].NickName;
					this.roomusers[0].Level = this.roomusers[i].Level;
					this.roomusers[0].Score = this.roomusers[i].Score;
					this.roomusers[0].BalanceScore = this.roomusers[i].BalanceScore;
					this.roomusers[0].Team = this.roomusers[i].Team;
					this.roomusers[0].Nation = this.roomusers[i].Nation;
					this.roomusers[0].IsReady = 1;
					this.roomusers[0].Gold = this.roomusers[i].Gold;
					this.roomusers[0].IsSlotInPlayer = this.roomusers[i].IsSlotInPlayer;
					this.roomusers[0].Kind = this.roomusers[i].Kind;
					// Slot i becomes an open empty slot, and its team is set to i + 1; for
					// example, slot 2 gets team 3.
					this.roomusers[i].bySlotIndex = bySlotIndex;
					this.roomusers[i].UID = 0L;
					this.roomusers[i].NickName = TKString.StringChar("...");
					this.roomusers[i].Level = 0;
					this.roomusers[i].Score = 0;
					this.roomusers[i].BalanceScore = 0;
					this.roomusers[i].Team = (byte)(i + 1);
					this.roomusers[i].Nation = 1;
					this.roomusers[i].IsReady = 0;
					this.roomusers[i].Gold = 0L;
					this.roomusers[i].Kind = 0;
					this.roomusers[i].IsSlotInPlayer = true;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Resets UID, ready flag, nickname and kind of every slot with this UID; team, score and slot
	/// flags remain. Passing 0 re-clears all empty slots.
	/// </summary>
	public void ClearUserSlot(long UID)
	{
		for (int i = 0; i < 5; i++)
		{
			if (this.roomusers[i].UID == UID)
			{
				this.roomusers[i].UID = 0L;
				this.roomusers[i].IsReady = 0;
				this.roomusers[i].NickName = TKString.StringChar("...");
				this.roomusers[i].Kind = 0;
			}
		}
	}

	/// <summary>
	/// Same reset for one slot chosen by position, with no range check.
	/// </summary>
	public void ClearUserSlot(byte index)
	{
		this.roomusers[(int)index].UID = 0L;
		this.roomusers[(int)index].IsReady = 0;
		this.roomusers[(int)index].NickName = TKString.StringChar("...");
		this.roomusers[(int)index].Kind = 0;
	}

	/// <summary>
	/// Zeroes only the UIDs and the rice and exploit rewards. Nicknames, ready flags and other
	/// fields keep their values.
	/// </summary>
	public void AllClearUserSlot()
	{
		for (int i = 0; i < 5; i++)
		{
			this.roomusers[i].UID = 0L;
			this.rewardrice[i] = 0;
			this.rewardexploit[i] = 0;
		}
	}

	public void AddUser(PROTOCOL.COMMON.PVP_USER_INFO info)
	{
	}

	/// <summary>
	/// Shorthand for a normal user (usertype 0) with a limit of 5 users, general 0 and nation 1.
	/// </summary>
	public void CreatePvpRoom(int roomid, long chiefuid, string chiefname, byte battletype, byte playercounttype, byte roomtype, byte teamtype, int pvpmapkind, int groundkind)
	{
		this.CreatePvpRoom(roomid, chiefuid, chiefname, 0, battletype, playercounttype, roomtype, teamtype, pvpmapkind, groundkind, 5, 0, 1);
	}

	/// <summary>
	/// Same shorthand with a caller-chosen user limit.
	/// </summary>
	public void CreatePvpRoom(int roomid, long chiefuid, string chiefname, byte battletype, byte playercounttype, byte roomtype, byte teamtype, int pvpmapkind, int groundkind, int maxroomuser)
	{
		this.CreatePvpRoom(roomid, chiefuid, chiefname, 0, battletype, playercounttype, roomtype, teamtype, pvpmapkind, groundkind, maxroomuser, 0, 1);
	}

	/// <summary>
	/// Sets room properties through the setters, so PvpMapKind logs. Then it builds the slot
	/// layout: battle type 4 reads it from the usemap tables selected by groundkind, and any other
	/// type uses the fixed layout, where usertype decides the chief's slot.
	/// </summary>
	public void CreatePvpRoom(int roomid, long chiefuid, string chiefname, byte usertype, byte battletype, byte playercounttype, byte roomtype, byte teamtype, int pvpmapkind, int groundkind, int maxroomuser, int selectgeneral, byte selectgeneral_nation)
	{
		this.ChiefUid = chiefuid;
		this.BattleType = battletype;
		this.PlayerCountType = playercounttype;
		this.RoomType = roomtype;
		this.TeamType = teamtype;
		this.PvpMapKind = pvpmapkind;
		this.GroundKind = groundkind;
		this.RoomID = roomid;
		this.MaxRoomUser = maxroomuser;
		// A newly created room starts with the server-move flag off.
		this.is_now_movingserver = false;
		if (battletype == 4)
		{
			this._CreateRoom_UserSetting_Usemap(chiefuid, groundkind, chiefname, usertype, maxroomuser, selectgeneral, selectgeneral_nation);
		}
		else
		{
			this._CreateRoom_UserSetting_Normal(chiefuid, chiefname, usertype, maxroomuser, selectgeneral, selectgeneral_nation);
		}
		// Resets rewards and recommendation flags for slots 0 to 3. The slot 4 entries and the
		// buff and guild arrays are left as they are.
		for (int i = 0; i < 4; i++)
		{
			this.rewardrice[i] = 0;
			this.rewardexploit[i] = 0;
			this.CompleteRecommand[i] = false;
		}
	}

	private void _CreateRoom_UserSetting_Usemap(long chiefuid, int groundkind, string chiefname, byte usertype, int maxroomuser, int selectgeneral, byte selectgeneral_nation)
	{
		// Only the low six digits pick the usemap row; for example, groundkind 2000015 gives key
		// 15. An unknown key logs and returns with the slots untouched.
		int key = groundkind % 1000000;
		BaseTable.NrTableUsemapControl nrTableUsemapControl = NrTSingleton<BaseTable.TableUsemapControl>.Instance.Get(key);
		if (nrTableUsemapControl == null)
		{
			NDebug.LogError("ndt is null", new object[0]);
			return;
		}
		// Reloads this map's player-setting table first, so the Get(i) calls below read this map's
		// rows rather than a previous map's.
		this.Load_Usemap_playerSetting(nrTableUsemapControl.fileName);
		// Builds slots 0 to 3 only; slot 4 keeps its existing object.
		for (int i = 0; i < 4; i++)
		{
			PROTOCOL.COMMON.PVP_USER_INFO pVP_USER_INFO = new PROTOCOL.COMMON.PVP_USER_INFO();
			if (i == 0)
			{
				pVP_USER_INFO.UID = chiefuid;
				pVP_USER_INFO.IsReady = 1;
				pVP_USER_INFO.Score = 0;
				pVP_USER_INFO.BalanceScore = 0;
				pVP_USER_INFO.byIsChief = 1;
				// A selected general of 0 falls back to kind 1021.
				pVP_USER_INFO.Kind = ((selectgeneral == 0) ? 1021 : selectgeneral);
				pVP_USER_INFO.Nation = selectgeneral_nation;
				TKString.StringChar(chiefname, ref pVP_USER_INFO.NickName);
			}
			else
			{
				pVP_USER_INFO.UID = 0L;
				pVP_USER_INFO.IsReady = 0;
				pVP_USER_INFO.Score = 0;
				pVP_USER_INFO.BalanceScore = 0;
				pVP_USER_INFO.byIsChief = 0;
				pVP_USER_INFO.Kind = 0;
				pVP_USER_INFO.Nation = 1;
				TKString.StringChar("...", ref pVP_USER_INFO.NickName);
			}
			// Slots at or beyond the map's player count are closed to players; for example, a
			// two-player map opens slots 0 and 1.
			pVP_USER_INFO.IsSlotInPlayer = ((i < nrTableUsemapControl.playerNum) ? true : false);
			pVP_USER_INFO.bySlotIndex = (byte)i;
			BaseTable.NrTableUsemapPlayerSetting nrTableUsemapPlayerSetting = NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Get(i);
			// The team comes from this slot's group in the map table. When the row is missing,
			// slots 0 and 1 go to team 1 and slots 2 and 3 to team 2.
			if (nrTableUsemapPlayerSetting != null)
			{
				pVP_USER_INFO.Team = (byte)nrTableUsemapPlayerSetting.groupID;
			}
			else
			{
				pVP_USER_INFO.Team = ((i < 2) ? (byte)1 : (byte)2);
			}
			this.roomusers[i] = pVP_USER_INFO;
		}
	}

	/// <summary>
	/// The chief record is built apart from the placeholders and placed afterwards, because the
	/// placeholder loop overwrites slots 0 to 3.
	/// </summary>
	private void _CreateRoom_UserSetting_Normal(long chiefuid, string chiefname, byte usertype, int maxroomuser, int selectgeneral, byte selectgeneral_nation)
	{
		byte b = 0;
		PROTOCOL.COMMON.PVP_USER_INFO pVP_USER_INFO = new PROTOCOL.COMMON.PVP_USER_INFO();
		TKString.StringChar(chiefname, ref pVP_USER_INFO.NickName);
		pVP_USER_INFO.bySlotIndex = b;
		pVP_USER_INFO.UID = chiefuid;
		pVP_USER_INFO.IsReady = 1;
		pVP_USER_INFO.Score = 0;
		pVP_USER_INFO.BalanceScore = 0;
		pVP_USER_INFO.Team = 1;
		// The chief takes a player slot only when usertype is 1.
		pVP_USER_INFO.IsSlotInPlayer = ((usertype == 1) ? true : false);
		pVP_USER_INFO.byUserType = usertype;
		pVP_USER_INFO.byIsChief = 1;
		pVP_USER_INFO.Kind = ((selectgeneral == 0) ? 1021 : selectgeneral);
		pVP_USER_INFO.Nation = selectgeneral_nation;
		for (int i = 0; i < 4; i++)
		{
			PROTOCOL.COMMON.PVP_USER_INFO pVP_USER_INFO2 = new PROTOCOL.COMMON.PVP_USER_INFO();
			TKString.StringChar("...", ref pVP_USER_INFO2.NickName);
			// Post-increment gives the placeholders bySlotIndex 0, 1, 2, 3.
			pVP_USER_INFO2.bySlotIndex = b++;
			pVP_USER_INFO2.UID = 0L;
			pVP_USER_INFO2.IsReady = 0;
			pVP_USER_INFO2.Score = 0;
			pVP_USER_INFO2.BalanceScore = 0;
			// In two-user rooms, slot 0 is on team 1, slots 1 to 3 are on team 2, and only slots 0
			// and 1 are open. Otherwise slots 0 and 1 are on team 1, slots 2 and 3 are on team 2,
			// and all four are open.
			if (maxroomuser == 2)
			{
				pVP_USER_INFO2.Team = ((i == 0) ? (byte)1 : (byte)2);
				pVP_USER_INFO2.IsSlotInPlayer = ((i < 2) ? true : false);
			}
			else
			{
				pVP_USER_INFO2.Team = ((i < 2) ? (byte)1 : (byte)2);
				pVP_USER_INFO2.IsSlotInPlayer = true;
			}
			pVP_USER_INFO2.Nation = 1;
			this.roomusers[i] = pVP_USER_INFO2;
		}
		// A normal chief replaces the slot 0 placeholder. An observer chief goes to slot 4,
		// leaving slot 0 as an open empty slot. Any other user type leaves the chief record
		// unplaced.
		switch ((E_UserType)usertype)
		{
		case E_UserType.UT_NORMAL:
			this.roomusers[0] = pVP_USER_INFO;
			break;
		case E_UserType.UT_OBSERVE:
			this.roomusers[4] = pVP_USER_INFO;
			break;
		}
	}

	/// <summary>
	/// Closing the local user's own slot clears the whole room. It then closes the room dialog and
	/// empties its chat, shows a system message and opens the room list. Any other slot is only
	/// cleared.
	/// </summary>
	public void CloseUserSlot(byte a_bySlotPos)
	{
		PROTOCOL.COMMON.PVP_USER_INFO userInfo = this.GetUserInfo(a_bySlotPos);
		if (userInfo.UID == NrTSingleton<CUser>.Instance.UID)
		{
			this.AllClearUserSlot();
			PVP_FreeRoomDlg pVP_FreeRoomDlg = UIFormManager.Instance.CloseUIForm<PVP_FreeRoomDlg>(string.Empty);
			if (pVP_FreeRoomDlg != null)
			{
				pVP_FreeRoomDlg.Clear_ChatList();
			}
			string textFromNotify = ValtaNix.NTextManager.Instance.GetText("System", "313", string.Empty);
			GlobalFunc.SetSystemMessage(textFromNotify, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			PVP_FreeRoomListDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2", "UI Root (2D)", TsLoadRequest.LoadType.None);
			if (uIForm != null)
			{
				uIForm.Open();
			}
		}
		else
		{
			this.ClearUserSlot(a_bySlotPos);
		}
	}

	/// <summary>
	/// Drops the ready state of every occupied slot except the chief's, so the chief stays ready.
	/// </summary>
	public void Init_Ready()
	{
		PROTOCOL.COMMON.PVP_USER_INFO[] array = this.roomusers;
		for (int i = 0; i < array.Length; i++)
		{
			PROTOCOL.COMMON.PVP_USER_INFO pVP_USER_INFO = array[i];
			if (pVP_USER_INFO.UID != this.ChiefUid && pVP_USER_INFO.UID > 0L)
			{
				pVP_USER_INFO.IsReady = 0;
			}
		}
	}

	/// <summary>
	/// Empties the player-setting table, then loads it from the asset bundle. For map name M the
	/// path is ndt/usemap/M/M_playersetting.txt.
	/// </summary>
	private void Load_Usemap_playerSetting(string usemapName)
	{
		NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance.Release();
		bool b_assetbundle = true;
		string directoryName = string.Format("ndt/usemap/{0}/{0}_", usemapName);
		string str = string.Empty;
		str = TsLoader.GetDataFilePath(directoryName + "playersetting.txt", b_assetbundle);
		ValtaNix.NDataGenericLoader.Load(str, NrTSingleton<BaseTable.TableUsemapPlayerSetting>.Instance, () => new BaseTable.NrTableUsemapPlayerSetting(), b_assetbundle);
	}
}

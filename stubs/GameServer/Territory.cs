// Part of the game server stand-in (outside the project): the player's territory that a session
// holds, from the territory its own patch end answer sends (GS_TERRITORYINFO_NFY's map, the
// GS_ALL_OBJLIST_NFY's buildings and works), changed by the requests that change it and written
// into the answers that carry it: a build takes the first free building index and each build, extend or
// removal the next work index (GS_COMMAND_ACK's TARGETIDX and WORKIDX; an extend or removal names
// its building by its cell); a move, the edit mode's and the castle extension's save and a turn
// (GS_BUILDING_ROTATE_SET_REQ, which the protocol answers with no packet) keep the cells, the
// turn and the map, which the edit mode's and the extension's exit answer (as last saved); a
// building finished for cash, or a build or extend whose time runs out, sends its work's
// completion (GS_WORK_COMPLETE_NFY) (a reduced one when the rest its reduction answers runs out). A build or
// extend costs the rice and wood (one whose shortfall is paid with jade, IsLackResource: the jade it
// names and the rice and wood held, down to 0) and takes the time of its kind's level in buildinginfo.txt (a
// removal its destroy time), kept as the moment its work completes, which a mail's time
// reduction brings forward; a work's cancel (GS_COMMAND_CANCEL_REQ) drops it (a build's building
// with it) and gives back the rice and wood it took; a barracks' training queue costs its units' rice
// (unitinfo.txt's MakeCostRice), taken for what the new queue adds and given back for what it
// drops, and takes their MakeTime, to a moment a mail's time reduction brings forward; its units
// come (GS_UNIT_TRAINING_COMPLETED_NFY, with the queue left and the counts of the kinds done, from
// the player's units in the patch end answer) on the client's 180 second grid from the queue's last
// completion, or at its end. A completion whose time has run out already at a request follows that
// request's answer. The player's unit counts follow a mail's units and a quick make's counts.
using System.Collections.Generic;
using System.IO;
using PROTOCOL.GAME;
using ValtaNix;
using static GameDef;

static partial class Program
{
	private class Building
	{
		public int Kind;
		public short X;
		public short Y;
		public int SubKind;
		public long Work;
		public eCOMMAND_TYPE WorkType;
		// The rice and wood its work took (which the work's cancel gives back).
		public long Rice;
		public long Tree;
		// The moment its work completes.
		public System.DateTime End;
	}

	private class Territory
	{
		public short Map;
		public SortedDictionary<long, Building> Buildings = new SortedDictionary<long, Building>();
		public long LastWork;
		// A training building's index -> the rice its queue cost.
		public Dictionary<long, long> Training = new Dictionary<long, long>();
		// A training building's index -> its queue's time (unitinfo.txt's MakeTime), the moment it ends and its units (kinds and counts).
		public Dictionary<long, (long time, System.DateTime end, int[] kinds, int[] nums)> Queues = new Dictionary<long, (long time, System.DateTime end, int[] kinds, int[] nums)>();
		// A unit kind -> the player's count.
		public Dictionary<int, int> Units = new Dictionary<int, int>();
		// Sends a notice to the session, out of an answer.
		public System.Action<List<Section>> Send;
	}

	private class Rows<T> : List<T>, ITable where T : ISetRow, new()
	{
		public Rows(string file)
		{
			NDataGenericLoader.Load(Path.Combine(System.AppContext.BaseDirectory, file), this, () => new T(), false);
		}

		public void Add(ISetRow data)
		{
			base.Add((T)data);
		}
	}

	private static Rows<BaseTable.NrUnitInfo> units;
	private static Rows<BaseTable.NrBuildingInfo> buildings;

	private static string Row(Section section, string field)
	{
		foreach (string[] row in section.Rows)
		{
			if (row[0] == field)
			{
				return row[1];
			}
		}
		return "0";
	}

	/// <summary> The territory that the session's patch end answer sends. </summary>
	private static Territory StartTerritory(List<Section> answer, Dictionary<string, long> held)
	{
		Territory land = new Territory();
		foreach (Section section in answer)
		{
			if (section.Name == "GS_TERRITORYINFO_NFY")
			{
				land.Map = short.Parse(Row(section, "MapUniq"));
			}
			else if (section.Name == "BUILD_INFO")
			{
				Building building = new Building { Kind = int.Parse(Row(section, "i32BuildKind")), X = short.Parse(Row(section, "i16Cell_X")), Y = short.Parse(Row(section, "i16Cell_Y")), SubKind = int.Parse(Row(section, "i32SubKind")) };
				land.Buildings[long.Parse(Row(section, "i64IDX"))] = building;
			}
			else if (section.Name == "WORK_INFO")
			{
				long work = long.Parse(Row(section, "i64IDX"));
				Building building = land.Buildings[long.Parse(Row(section, "i64Target_IDX"))];
				building.Work = work;
				building.WorkType = (eCOMMAND_TYPE)System.Enum.Parse(typeof(eCOMMAND_TYPE), Row(section, "uiCommandType"));
				string left = Row(section, "i64CompleteTime");
				building.End = System.DateTime.Now.AddSeconds(held.ContainsKey(left) ? held[left] : long.Parse(left));
				land.LastWork = System.Math.Max(land.LastWork, work);
				// A build took its level's cost, an extend the next level's.
				int level = int.Parse(Row(answer.Find(built => built.Name == "BUILD_INFO" && Row(built, "i64IDX") == Row(section, "i64Target_IDX")), "i32Level"));
				BaseTable.NrBuildingInfo cost = (building.WorkType == eCOMMAND_TYPE.REMOVE) ? null : Tables().buildings.Find(row => row.Kind == building.Kind && row.Level == level + ((building.WorkType == eCOMMAND_TYPE.EXTEND) ? 1 : 0));
				building.Rice = (cost == null) ? 0 : cost.CostRice;
				building.Tree = (cost == null) ? 0 : cost.CostTree;
			}
			else if (section.Name == "UNIT_INFO")
			{
				land.Units[int.Parse(Row(section, "i32UnitKind"))] = int.Parse(Row(section, "i32Cnt"));
			}
		}
		return land;
	}

	/// <summary> The answer with the rows that the session's territory gives it, the territory changed by the request. </summary>
	private static List<Section> Territorial(object request, List<Section> answer, Territory land, Dictionary<string, long> held)
	{
		if (answer == null)
		{
			return null;
		}
		List<Section> given = new List<Section>(answer);
		GS_COMMAND_REQ command = request as GS_COMMAND_REQ;
		if (command != null && (command.CommandType == eCOMMAND_TYPE.BUILD || command.CommandType == eCOMMAND_TYPE.EXTEND || command.CommandType == eCOMMAND_TYPE.REMOVE))
		{
			long target = 0;
			if (command.CommandType == eCOMMAND_TYPE.BUILD)
			{
				while (land.Buildings.ContainsKey(++target))
				{
				}
				land.Buildings[target] = new Building { Kind = command.Kind, X = command.Cell_X, Y = command.Cell_Y, SubKind = command.SkillKind };
			}
			foreach (KeyValuePair<long, Building> building in land.Buildings)
			{
				if (target == 0 && building.Value.X == command.Cell_X && building.Value.Y == command.Cell_Y)
				{
					target = building.Key;
				}
			}
			BaseTable.NrBuildingInfo level = Tables().buildings.Find(row => row.Kind == command.Kind && row.Level == command.Level);
			string time = (level == null) ? "0" : ((command.CommandType == eCOMMAND_TYPE.REMOVE) ? level.i32DestroyTime : level.BuildTime).ToString();
			Building targeted;
			if (land.Buildings.TryGetValue(target, out targeted))
			{
				targeted.Work = ++land.LastWork;
				targeted.WorkType = command.CommandType;
				targeted.End = System.DateTime.Now.AddSeconds(int.Parse(time));
				Give(given, "GS_COMMAND_ACK", "TARGETIDX", target.ToString(), "WORKIDX", land.LastWork.ToString(), "CompleteTime", time);
			}
			if (command.CommandType != eCOMMAND_TYPE.REMOVE && level != null)
			{
				// A shortfall paid with jade (IsLackResource): the jade it names, and the rice and wood held down to 0.
				bool lack = command.IsLackResource != 0;
				long rice = lack ? System.Math.Min(level.CostRice, held["Rice"]) : level.CostRice, tree = lack ? System.Math.Min(level.CostTree, held["Tree"]) : level.CostTree;
				Give(given, "GS_COMMAND_ACK", "-Rice", rice.ToString(), "-Tree", tree.ToString(), "-Cash", lack ? command.CostCash.ToString() : "0");
				Due(land, given, target, land.LastWork, level.BuildTime);
			}
		}
		// What a work took: its answer's rice and wood.
		Section took = (command != null) ? given.Find(section => section.Name == "GS_COMMAND_ACK") : null;
		Building working;
		if (took != null && land.Buildings.TryGetValue(long.Parse(Row(took, "TARGETIDX")), out working))
		{
			working.Rice = long.Parse(Row(took, "-Rice"));
			working.Tree = long.Parse(Row(took, "-Tree"));
		}
		// A work's cancel: the work dropped (a build's building with it) and what it took given back,
		// under the cancel of the work's type.
		GS_COMMAND_CANCEL_REQ cancel = request as GS_COMMAND_CANCEL_REQ;
		Building undone;
		if (cancel != null && land.Buildings.TryGetValue(cancel.BIDX, out undone) && undone.Work != 0)
		{
			eCOMMAND_TYPE type = (undone.WorkType == eCOMMAND_TYPE.REMOVE) ? eCOMMAND_TYPE.REMOVE_CANCEL : undone.WorkType + (byte)eCOMMAND_TYPE.CANCEL_TYPE_MIN;
			Give(given, "GS_COMMAND_CANCEL_ACK", "CommandType", ((int)type).ToString(), "+Rice", undone.Rice.ToString(), "+Tree", undone.Tree.ToString());
			undone.Work = 0;
			if (undone.WorkType == eCOMMAND_TYPE.BUILD)
			{
				land.Buildings.Remove(cancel.BIDX);
			}
		}
		GS_BUILD_MOVE_REQ move = request as GS_BUILD_MOVE_REQ;
		if (move != null && land.Buildings.ContainsKey(move.BIDX))
		{
			land.Buildings[move.BIDX].X = move.Target_Cell_X;
			land.Buildings[move.BIDX].Y = move.Target_Cell_Y;
		}
		GS_BUILD_POS_EDIT_OK_REQ saved = request as GS_BUILD_POS_EDIT_OK_REQ;
		if (saved != null)
		{
			Save(land, saved.BIDX, saved.CellX, saved.CellY, saved.Subkind);
		}
		GS_CASTLE_EXTEND_OK_REQ extended = request as GS_CASTLE_EXTEND_OK_REQ;
		if (extended != null)
		{
			land.Map = extended.CastleIDX;
			Save(land, extended.BIDX, extended.CellX, extended.CellY, extended.Subkind);
		}
		if (request is GS_BUILD_POS_EDIT_CANCEL_REQ || request is GS_CASTLE_EXTEND_CANCEL_REQ)
		{
			List<string> idx = new List<string>(), x = new List<string>(), y = new List<string>(), turn = new List<string>();
			foreach (KeyValuePair<long, Building> building in land.Buildings)
			{
				idx.Add(building.Key.ToString());
				x.Add(building.Value.X.ToString());
				y.Add(building.Value.Y.ToString());
				turn.Add(building.Value.SubKind.ToString());
			}
			Give(given, answer[0].Name, "BIDX", string.Join(",", idx), "CellX", string.Join(",", x), "CellY", string.Join(",", y));
			Give(given, "GS_BUILD_POS_EDIT_CANCEL_ACK", "SubKind", string.Join(",", turn));
			Give(given, "GS_CASTLE_EXTEND_CANCEL_ACK", "CastleIDX", land.Map.ToString());
		}
		GS_BUILDING_ROTATE_SET_REQ turned = request as GS_BUILDING_ROTATE_SET_REQ;
		if (turned != null && land.Buildings.ContainsKey(turned.BIDX))
		{
			land.Buildings[turned.BIDX].SubKind = (int)turned.Angle;
		}
		GS_CASH_USE_SET_REQ finished = request as GS_CASH_USE_SET_REQ;
		if (finished != null && finished.Type == (byte)eCASHCOMMAND_TYPE.CASH_USE_BUILD_END && land.Buildings.ContainsKey(finished.BIDX))
		{
			Complete(given, finished.BIDX, land.Buildings[finished.BIDX]);
		}
		GS_UNIT_TRAINING_START_REQ training = request as GS_UNIT_TRAINING_START_REQ;
		if (training != null)
		{
			long cost = 0, time = 0;
			for (int i = 0; i < training.unitkind.Length && training.unitkind[i] != 0; i++)
			{
				BaseTable.NrUnitInfo unit = Tables().units.Find(row => row.Kind == training.unitkind[i] && row.Level == 1);
				cost += (unit == null) ? 0 : training.unitnum[i] * unit.MakeCostRice;
				time += (unit == null) ? 0 : training.unitnum[i] * unit.MakeTime;
			}
			long paid;
			land.Training.TryGetValue(training.buildID, out paid);
			land.Training[training.buildID] = cost;
			land.Queues[training.buildID] = (time, System.DateTime.Now.AddSeconds(time), (int[])training.unitkind.Clone(), (int[])training.unitnum.Clone());
			Give(given, "GS_UNIT_TRAINING_START_ACK", "-Rice", (cost - paid).ToString());
			Trained(land, given, training.buildID);
		}
		GS_TIMESUBTRACT_BUILD_REQ reduced = request as GS_TIMESUBTRACT_BUILD_REQ;
		Building worked;
		if (reduced != null && land.Buildings.TryGetValue(reduced.buildID, out worked) && worked.Work == reduced.workID)
		{
			// The work's completion brought forward; the answer gives the rest from now, and the work completes when it runs out.
			worked.End = worked.End.AddSeconds(-reduced.timeSubtract);
			int rest = Rest(worked.End);
			Give(given, "GS_TIMESUBTRACT_BUILD_ACK", "new_completeTime", rest.ToString());
			Due(land, given, reduced.buildID, reduced.workID, rest);
		}
		GS_TIMESUBTRACT_UNITTRAINING_REQ subtract = request as GS_TIMESUBTRACT_UNITTRAINING_REQ;
		if (subtract != null && land.Queues.ContainsKey(subtract.buildID))
		{
			// The queue's end brought forward; the client ends the queue its whole time after the last unit's completion.
			(long time, System.DateTime end, int[] kinds, int[] nums) queue = land.Queues[subtract.buildID];
			queue.end = queue.end.AddSeconds(-subtract.timeSubtract);
			land.Queues[subtract.buildID] = queue;
			Give(given, "GS_TIMESUBTRACT_UNITTRAINING_ACK", "latestTrainingCompleted_new", (Rest(queue.end) - queue.time).ToString(), "beginTrainingTime_new", (Rest(queue.end) - queue.time).ToString());
			Trained(land, given, subtract.buildID);
		}
		// A mail's units come on top of the player's (its answer carries their total); a quick make's counts are the player's.
		Section mailed = (request is GS_MAILBOX_APPENDING_GET_REQ) ? given.Find(section => section.Name == "GS_MAILBOX_APPENDING_GET_ACK") : null;
		if (mailed != null && Row(mailed, "UnitKind") != "0")
		{
			int kind = int.Parse(Row(mailed, "UnitKind")), had;
			land.Units.TryGetValue(kind, out had);
			land.Units[kind] = had + int.Parse(Row(mailed, "UnitNum"));
			Give(given, mailed.Name, "UnitNum", land.Units[kind].ToString());
		}
		foreach (Section made in given.FindAll(section => request is GS_QUICKMAKE_REQ && section.Name == "UNIT_INFO"))
		{
			land.Units[int.Parse(Row(made, "i32UnitKind"))] = int.Parse(Row(made, "i32Cnt"));
		}
		return given;
	}

	/// <summary> The seconds from now to the moment (none once it is past). </summary>
	private static int Rest(System.DateTime moment)
	{
		return (int)System.Math.Max((moment - System.DateTime.Now).TotalSeconds, 0);
	}

	/// <summary> The building's work completed in the answer (GS_WORK_COMPLETE_NFY): the building is idle. </summary>
	private static void Complete(List<Section> answer, long target, Building building)
	{
		Give(answer, "GS_WORK_COMPLETE_NFY", "CommandType", ((int)building.WorkType).ToString(), "Target_IDX", target.ToString(), "Kind", building.Kind.ToString(), "IDX", building.Work.ToString());
		building.Work = 0;
	}

	/// <summary>
	/// When the work's time runs out, its completion sent to the session, if the work still stands (not
	/// finished for cash); with no time left, after the request's answer.
	/// </summary>
	private static async void Due(Territory land, List<Section> answer, long target, long work, int seconds)
	{
		if (seconds > 0)
		{
			await System.Threading.Tasks.Task.Delay(seconds * 1000);
			answer = null;
		}
		Building building;
		if (land.Buildings.TryGetValue(target, out building) && building.Work == work)
		{
			List<Section> done = answers["GS_CASH_USE_SET_REQ Type=3"].FindAll(section => section.Name == "GS_WORK_COMPLETE_NFY");
			Complete(done, target, building);
			Notice(land, answer, done);
		}
	}

	/// <summary> The notice sent to the session, or, in a request's answer, after its packets. </summary>
	private static void Notice(Territory land, List<Section> answer, List<Section> notice)
	{
		if (answer == null)
		{
			land.Send(notice);
		}
		else
		{
			answer.AddRange(notice);
		}
	}

	/// <summary>
	/// At the training queue's next moment (the client's 180 second grid from its last completion, or
	/// its end), the units done by then completed (GS_UNIT_TRAINING_COMPLETED_NFY: the queue left and
	/// the player's counts of the kinds done), if the queue still ends when it did; then its next moment.
	/// </summary>
	private static async void Trained(Territory land, List<Section> answer, long barracks)
	{
		(long time, System.DateTime end, int[] kinds, int[] nums) queue = land.Queues[barracks];
		System.DateTime end = queue.end;
		int seconds = (int)System.Math.Min(Rest(end), 180 - (queue.time - Rest(end)) % 180);
		if (seconds > 0)
		{
			await System.Threading.Tasks.Task.Delay(seconds * 1000);
			answer = null;
			queue = land.Queues[barracks];
		}
		if (queue.end != end)
		{
			return;
		}
		long done = queue.time - Rest(end);
		int[] kinds = new int[queue.kinds.Length], nums = new int[queue.nums.Length];
		List<Section> notice = new List<Section> { new Section { Name = "GS_UNIT_TRAINING_COMPLETED_NFY" } };
		for (int i = 0, left = 0; i < queue.kinds.Length && queue.kinds[i] != 0; i++)
		{
			BaseTable.NrUnitInfo unit = Tables().units.Find(row => row.Kind == queue.kinds[i] && row.Level == 1);
			int finished = (unit == null) ? queue.nums[i] : (int)System.Math.Min(queue.nums[i], done / unit.MakeTime);
			done = (finished < queue.nums[i]) ? 0 : done - finished * ((unit == null) ? 0 : unit.MakeTime);
			if (finished < queue.nums[i])
			{
				kinds[left] = queue.kinds[i];
				nums[left++] = queue.nums[i] - finished;
			}
			if (finished > 0 && unit != null)
			{
				queue.time -= finished * unit.MakeTime;
				land.Training[barracks] -= finished * unit.MakeCostRice;
				int had;
				land.Units.TryGetValue(unit.Kind, out had);
				land.Units[unit.Kind] = had + finished;
				Section record = new Section { Name = "UNIT_INFO" };
				record.Rows.Add(new string[] { "i32UnitKind", unit.Kind.ToString() });
				record.Rows.Add(new string[] { "i32Cnt", land.Units[unit.Kind].ToString() });
				record.Rows.Add(new string[] { "i32UnitLevel", "1" });
				notice.Add(record);
			}
		}
		if (notice.Count > 1)
		{
			land.Queues[barracks] = (queue.time, end, kinds, nums);
			Give(notice, notice[0].Name, "buildID", barracks.ToString(), "latestTrainingCompleted", (Rest(end) - queue.time).ToString(), "beginTrainingTime", (Rest(end) - queue.time).ToString(), "unitKind_training", string.Join(",", kinds), "unitNum_training", string.Join(",", nums), "unitNum", "#UNIT_INFO");
			Notice(land, answer, notice);
		}
		if (kinds[0] != 0)
		{
			Trained(land, null, barracks);
		}
	}

	private static void Save(Territory land, long[] idx, short[] x, short[] y, int[] turn)
	{
		for (int i = 0; i < idx.Length; i++)
		{
			Building building;
			if (land.Buildings.TryGetValue(idx[i], out building))
			{
				building.X = x[i];
				building.Y = y[i];
				building.SubKind = turn[i];
			}
		}
	}

	/// <summary> The answer's section of that name, in the answer a copy with the rows (field, value, field, value...) added. </summary>
	private static void Give(List<Section> answer, string name, params string[] rows)
	{
		int index = answer.FindIndex(section => section.Name == name);
		if (index < 0)
		{
			return;
		}
		Section given = new Section { Name = name };
		given.Rows.AddRange(answer[index].Rows);
		for (int i = 0; i < rows.Length; i += 2)
		{
			given.Rows.Add(new string[] { rows[i], rows[i + 1] });
		}
		answer[index] = given;
	}

	/// <summary> The unit and building tables beside the stand-in, read once. </summary>
	private static (Rows<BaseTable.NrUnitInfo> units, Rows<BaseTable.NrBuildingInfo> buildings) Tables()
	{
		lock (answers)
		{
			if (units == null)
			{
				units = new Rows<BaseTable.NrUnitInfo>("unitinfo.txt");
				buildings = new Rows<BaseTable.NrBuildingInfo>("buildinginfo.txt");
			}
		}
		return (units, buildings);
	}
}

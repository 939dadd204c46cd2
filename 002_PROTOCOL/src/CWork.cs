/*
 * Holds one command record: its index, owner, target, kind, skill kind, command type, completion
 * time and prisoner flag. Set fills every field in one call, getters read them, and Clear resets
 * each to zero, false or eCOMMAND_TYPE.NONE.
 */
using static GameDef;

public class CWork
{
	private long					idx;
	public long						uid;
	public  long					targetidx;
	public  int						kind;
	public	int						SkillKind;
	public  eCOMMAND_TYPE 			commandtype;
	public  long					completetime;
	public	bool					prisoner_used;

	public CWork()
	{ }

	/// <summary>
	/// Set is the only place where idx is assigned a nonzero value; Clear resets it to 0.
	/// </summary>
	public void Set(long _idx, long _uid, long _targetidx, int _kind, int _SkillKind, eCOMMAND_TYPE _commandtype, long _completetime, bool _prisoner_used )
	{
		idx = _idx;
		uid = _uid;
		targetidx = _targetidx;
		kind = _kind;
		SkillKind = _SkillKind;
		commandtype = _commandtype;
		completetime = _completetime;
		prisoner_used = _prisoner_used;
	}

	public long GetCompleteTime()
	{
		return completetime;
	}

	public void SetCompleteTime(long _completeTime)
	{
		completetime = _completeTime;
	}

	public long GetIdx()
	{
		return idx;
	}

	public eCOMMAND_TYPE GetCommandType()
	{
		return commandtype;
	}

	public int GetKind()
	{
		return kind;
	}

	public int GetSkillKind()
	{
		return SkillKind;
	}

	public bool Prisoner_used()
	{
		return prisoner_used;
	}

	public void Clear()
	{
		this.idx = 0;
		this.uid = 0;
		this.targetidx = 0;
		this.kind = 0;
		this.SkillKind = 0;
		this.commandtype = eCOMMAND_TYPE.NONE;
		this.completetime = 0;
		this.prisoner_used = false;
	}
}

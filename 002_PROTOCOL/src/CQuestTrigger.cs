/// <summary>
/// Shared flags for quest battles: whether the battle has started and whether user input is on.
/// Init resets them to false and true.
/// </summary>
internal class CQuestTrigger : NrTSingleton<CQuestTrigger>
{
	private bool _isBattleStart;

	private bool _isUserInput = true;

	public bool IsBattleStart
	{
		get
		{
			return this._isBattleStart;
		}
		set
		{
			this._isBattleStart = value;
		}
	}

	public bool IsUserInput
	{
		get
		{
			return this._isUserInput;
		}
		set
		{
			this._isUserInput = value;
		}
	}

	private CQuestTrigger()
	{
	}

	public void Init()
	{
		this.IsBattleStart = false;
		this.IsUserInput = true;
	}
}

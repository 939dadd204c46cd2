/// <summary>
/// Marks a rectangle of territory cells as restricted for unit deployment by setting bit value 32
/// in each cell's ATB. Init first checks that the rectangle fits the map and has positive size.
/// </summary>
public class Action_UnitDropLimitArea : EventTriggerSystem.Action
{
	public int X;
	public int Y;
	/// <summary>
	/// Width and Height default to the whole map side, read from TerritoryMap when the action is
	/// constructed.
	/// </summary>
	public int Width = NrTSingleton<TerritoryMap>.Instance.CELL_Num;
	public int Height = NrTSingleton<TerritoryMap>.Instance.CELL_Num;
	bool CheckInputRange;
	public override void Init()
	{
		//입력 값 체크
		if ((X + Width) > NrTSingleton<TerritoryMap>.Instance.CELL_Num ||
			(Y + Height) > NrTSingleton<TerritoryMap>.Instance.CELL_Num ||
			Width <= 0 || Height <= 0)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "282"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE);
			CheckInputRange = false;
		}
		else
		{
			CheckInputRange = true;
		}
	}

	public override bool Execute()
	{
		//제한 범위만큼 비트연산
		if (CheckInputRange == true)
		{
			for (int i = X; i < X + Width; i++)
			{
				for (int j = Y; j < Y + Height; j++)
				{
					// Covers columns X to X+Width-1 and rows Y to Y+Height-1; for example, X=2 and
					// Width=3 mark columns 2, 3 and 4.
					NrTSingleton<TerritoryMap>.Instance.GetCell(i, j).ATB |= 32;
				}
			}
		}

		return false;
	}

	public override bool IsNext()
	{
		return true;
	}

	public override string GetComment()
	{
		return string.Format("({0},{1})좌표부터 가로{2},세로{3} 범위 지역의 유닛 출진 제한한다.", X, Y, Width, Height);
	}
}

/// <summary>
/// Removes bit value 32 from the ATB of every cell in a rectangle, undoing Action_UnitDropLimitArea
/// over the same area. Init checks only that the rectangle ends inside the map.
/// </summary>
public class Action_UnitDropLimitAreaClear : EventTriggerSystem.Action
{
	public int X;
	public int Y;
	public int Width = NrTSingleton<TerritoryMap>.Instance.CELL_Num;
	public int Height = NrTSingleton<TerritoryMap>.Instance.CELL_Num;
	bool CheckInputRange;
	/// <summary>
	/// A non-positive Width or Height passes this check, and the loops in Execute then visit no
	/// cells.
	/// </summary>
	public override void Init()
	{
		//입력 값 체크
		if ((X + Width) > NrTSingleton<TerritoryMap>.Instance.CELL_Num ||
			(Y + Height) > NrTSingleton<TerritoryMap>.Instance.CELL_Num)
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
		if (CheckInputRange == true)
		{
			for (int i = X; i < X + Width; i++)
			{
				for (int j = Y; j < Y + Height; j++)
				{
					ushort tb = NrTSingleton<TerritoryMap>.Instance.GetCell(i, j).ATB;
					tb &= 32;
					if (tb == 32)
					{
						// 65503 has all 16 bits set except 32, so the AND clears only that bit and
						// keeps the rest of ATB.
						NrTSingleton<TerritoryMap>.Instance.GetCell(i, j).ATB &= 65503;  //AND연산
					}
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
		return string.Format("({0},{1})좌표부터 가로{2},세로{3} 범위 지역의 유닛 출진 제한을 해제한다.", X, Y, Width, Height);
    }
}

/*
 * Exercises the tab-separated table format: NDataGenericLoader filling a game table from a file's
 * [Table] section, NDataReader's sections and their row cursors, typed column reads, and
 * NParamString turning a text-key message into the text manager's text.
 */
using System.IO;
using BaseTable;
using ValtaNix;
using Xunit;

public class FrameworkTests
{
	[Fact]
	public void GenericLoaderFillsGameTableFromItsTableSection()
	{
		string path = Path.Combine(Path.GetTempPath(), "day_attendance_test.txt");
		// The file has \r\n endings, and the 9,9 row sits under [Info], outside [Table], so it
		// must not become an entry.
		File.WriteAllText(path, "[Info]\r\n9\t9\r\n\r\n[Table]\r\n1\t10\t3\tskip\t5000000000\t20\t7\t2\t1\t30\r\n");
		TableAttendance table = NrTSingleton<TableAttendance>.Instance;

		Assert.True(NDataGenericLoader.Load(path, table, () => new NrAttendanceInfo(), true));
		NrAttendanceInfo info = table.Get(1, 3);
		// 5000000000 exceeds int, so the gold column has to be read as a long.
		Assert.Equal(5000000000L, info.reward_gold);
		Assert.Equal(30, info.reward_exploit);
		Assert.Null(table.Get(9, 9));

		// A missing file and a file with no [Table] section both make Load return false.
		Assert.False(NDataGenericLoader.Load(path + ".missing", table, () => new NrAttendanceInfo(), true));
		File.WriteAllText(path, "[Info]\n1\n");
		Assert.False(NDataGenericLoader.Load(path, table, () => new NrAttendanceInfo(), true));
	}

	[Fact]
	public void ColumnReadFailsPastTheEndAndOnAnEmptyNumber()
	{
		NDataReader dr = new NDataReader();
		dr.LoadFrom("[Table]\n100\tBarracks\t2\tHP_UP\t1\t10\t2\t20\n100\tBarracks\t3\tHP_UP\t1\t10\t\t30\n");
		Assert.True(dr.BeginSection("[Table]"));

		NrBattleBuffInfo full = new NrBattleBuffInfo();
		full.SetData(dr.GetCurrentRow());
		Assert.Equal("Barracks", full.BUILDINGNAME);
		Assert.Equal(NrBattleBuffInfo.eParamType.HP_UP, full.PARAMTYPE);
		// The first row's trailing pairs 1,10 and 2,20 give two targets, and the second one has
		// value 20.
		Assert.Equal(2, full.TargetInfo.Count);
		Assert.Equal(20, full.TargetInfo[1].VALUE);

		NrBattleBuffInfo cut = new NrBattleBuffInfo();
		// Moves the section's cursor to row index 1, whose column 6 is empty, so reading its
		// targets stops after the first pair.
		dr["Table"].FirstLine(1);
		cut.SetData(dr.GetCurrentRow());
		Assert.Single(cut.TargetInfo);
	}

	[Fact]
	public void RefFormKeepsTheValueThatDoesNotParse()
	{
		NDataReader dr = new NDataReader();
		dr.LoadFrom("[Table]\n7\t300\tx\t1.5\n");
		dr.BeginSection("Table");
		NDataReader.Row row = dr.GetCurrentRow();

		byte small = 0;
		short middle = 0;
		short kept = 5;
		float rate = 0f;
		Assert.True(row.GetColumn(0, ref small));
		Assert.True(row.GetColumn(1, ref middle));
		// "x" does not parse as a short, so the read fails and kept stays 5. Column 4 is past the
		// row's end and fails the same way.
		Assert.False(row.GetColumn(2, ref kept));
		Assert.True(row.GetColumn(3, ref rate));
		Assert.False(row.GetColumn(4, ref kept));
		Assert.Equal((byte)7, small);
		Assert.Equal((short)300, middle);
		Assert.Equal((short)5, kept);
		Assert.Equal(1.5f, rate);
	}

	[Fact]
	public void SectionRowsRunOutUntilFirstLineRewinds()
	{
		NDataReader dr = new NDataReader();
		dr.LoadFrom("[Server]\n1\t127.0.0.1\n2\t127.0.0.1\n[Type]\nA\n");
		NDataSection section = dr["Server"];

		int first = 0;
		foreach (NDataReader.Row row in section)
			first++;
		int second = 0;
		// The first loop used up the section's cursor, so this loop sees no rows until FirstLine
		// rewinds it.
		foreach (NDataReader.Row row in section)
			second++;
		section.FirstLine();
		int third = 0;
		foreach (NDataReader.Row row in section)
			third++;

		Assert.Equal(2, first);
		Assert.Equal(0, second);
		Assert.Equal(2, third);
		Assert.Equal("Server", dr.GetFirstSection().SectionName);
		// Sections come back in file order, and GetNextSection gives null after the last one.
		Assert.Equal("Type", dr.GetNextSection().SectionName);
		Assert.Null(dr.GetNextSection());
	}

	[Fact]
	public void TextKeyMessageShowsTheReadersTextWithItsValues()
	{
		NTextManager.Instance.AddText("PvP", "689", "@username@ left the guild battle");
		NParamString message = new NParamString();
		// The text was added under "PvP" and is asked for as "pvp", so the group lookup here
		// ignores case.
		message.SetFormat("pvp", "689");
		message.AddParam("@username@", "Kim");

		NParamString reader = new NParamString();
		// A separate NParamString parses the first one's ToString form, finds the key's text and
		// substitutes @username@. Text without that form comes back unchanged.
		Assert.Equal("Kim left the guild battle", reader.ParseParamString(message.ToString(), NTextManager.Instance));
		Assert.Equal("plain chat", reader.ParseParamString("plain chat", NTextManager.Instance));
	}
}

namespace ValtaNix
{
	/// <summary>
	/// Loads one data file into a table: each row of its [Table] section becomes a record made by
	/// the ctor, filled by SetData and handed to the table's Add. A table with its own layout passes
	/// a parser, which then reads the file in place of the [Table] loop.
	/// </summary>
	public class NDataGenericLoader
	{
		public delegate ISetRow DataCtor();
		public delegate bool Parser(NDataReader dr, ITable table, DataCtor ctor);

		public static bool Load(string path, ITable table, DataCtor ctor, bool useMD5)
		{
			return Load(path, table, ctor, ParseTable, useMD5);
		}

		public static bool Load(string path, ITable table, DataCtor ctor, Parser parse, bool useMD5)
		{
			NDataReader dr = new NDataReader();
			dr.UseMD5 = useMD5;
			if (dr.Load(path) == false)
				return false;
			return parse(dr, table, ctor);
		}

		private static bool ParseTable(NDataReader dr, ITable table, DataCtor ctor)
		{
			if (dr.BeginSection("[Table]") == false)
				return false;

			foreach (NDataReader.Row row in dr)
			{
				ISetRow data = ctor();
				data.SetData(row);
				table.Add(data);
			}
			return true;
		}
	}
}

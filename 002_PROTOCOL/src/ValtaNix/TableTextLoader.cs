using UnityEngine;

namespace ValtaNix
{
	/// <summary>
	/// Fills NTextManager from text tables: each row of a [Table] section is a key and its text.
	/// The texts the game needs before the patch come from Resources; the rest from the data
	/// folder, where ndt/text/textlist.txt names each group and its file.
	/// </summary>
	public class TableTextLoader
	{
		public const string TEXT_FOLDER = "ndt/text/";

		/// <summary>
		/// Reads Resources/{folder}{fileName} into group, e.g. ("Systemlogin", "text_systemlogin",
		/// "ndt/text/").
		/// </summary>
		public static bool LoadFromResource(string group, string fileName, string folder)
		{
			TextAsset asset = Resources.Load<TextAsset>(folder + fileName);
			NDataReader dr = new NDataReader();
			if (asset == null || dr.LoadFrom(asset.text) == false)
			{
				NDebug.LogError("text table not found : {0}{1}", folder, fileName);
				return false;
			}
			return AddTexts(group, dr);
		}

		/// <summary>
		/// The texts of the first loading screen, before any download.
		/// </summary>
		public static bool Load_LoadingFirstText()
		{
			return LoadFromResource("FirstLoading", "text_firstloading", TEXT_FOLDER);
		}

		/// <summary>
		/// Reads every text table that the list in the data folder names: one row per group, the
		/// group name and the file name without ".txt".
		/// </summary>
		public static bool LoadTextList()
		{
			NDataReader list = new NDataReader();
			list.UseMD5 = true;
			if (list.Load(TsLoader.GetDataFilePath(TEXT_FOLDER + "textlist.txt", list.UseMD5)) == false || list.BeginSection("[Table]") == false)
			{
				NDebug.LogError("text list not found : {0}", list.FileName);
				return false;
			}

			bool result = true;
			foreach (NDataReader.Row row in list)
			{
				string group;
				string fileName;
				row.GetColumn(0, out group);
				row.GetColumn(1, out fileName);

				NDataReader dr = new NDataReader();
				dr.UseMD5 = true;
				if (dr.Load(TsLoader.GetDataFilePath(TEXT_FOLDER + fileName + ".txt", dr.UseMD5)) == false)
				{
					NDebug.LogError("text table not found : {0}", dr.FileName);
					result = false;
					continue;
				}
				result &= AddTexts(group, dr);
			}
			return result;
		}

		private static bool AddTexts(string group, NDataReader dr)
		{
			if (dr.BeginSection("[Table]") == false)
				return false;
			foreach (NDataReader.Row row in dr)
			{
				string key;
				string text;
				row.GetColumn(0, out key);
				row.GetColumn(1, out text);
				NTextManager.Instance.AddText(group, key, text);
			}
			return true;
		}
	}
}

// Part of the game-server stand-in: the client's tables (data/tables), read as rows of text cells.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameServer
{
	/// <summary>One table row: column name to text.</summary>
	public class Row
	{
		public readonly Dictionary<string, string> Cells = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public string S(string col) { string v; return Cells.TryGetValue(col, out v) && v != null ? v : string.Empty; }
		public int I(string col) { double d; return double.TryParse(S(col), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0; }
		public double D(string col) { double d; return double.TryParse(S(col), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
		/// <summary>"1,2,3" or "[1,2,3]" as ints.</summary>
		public List<int> Ints(string col)
		{
			return S(col).Trim('[', ']', ' ').Split(',').Where(s => s.Trim().Length > 0).Select(s => (int)double.Parse(s, CultureInfo.InvariantCulture)).ToList();
		}
	}

	/// <summary>
	/// The client's tables, read from the files under data/ (one JSON file per table, named after the
	/// table: Dungeon.json...), holding a list of row objects (or an object of them).
	/// </summary>
	public class Tables
	{
		readonly string m_Dir;
		readonly Dictionary<string, List<Row>> m_Cache = new Dictionary<string, List<Row>>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> m_Files;

		public Tables(string dir) { m_Dir = dir; }

		/// <summary>The data/ folder beside Game.sln above the program or the working folder.</summary>
		public static string FindDataDir()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.sln")) && Directory.Exists(Path.Combine(d.FullName, "data")))
						return Path.Combine(d.FullName, "data");
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "data");
		}

		public List<Row> this[string name]
		{
			get
			{
				List<Row> rows;
				if (!m_Cache.TryGetValue(name, out rows))
					m_Cache[name] = rows = Load(name);
				return rows;
			}
		}

		/// <summary>The row whose first column equals key.</summary>
		public Row Find(string table, object key)
		{
			string k = Convert.ToString(key, CultureInfo.InvariantCulture);
			return this[table].FirstOrDefault(r => r.Cells.Values.FirstOrDefault() == k);
		}

		Dictionary<string, string> m_Settings;
		/// <summary>A GameSettingData value by id.</summary>
		public string Setting(string id)
		{
			if (m_Settings == null)
			{
				m_Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var r in this["GameSettingData"])
					m_Settings[r.S("id")] = r.S("value");
			}
			string v;
			return m_Settings.TryGetValue(id, out v) ? v : string.Empty;
		}
		public int SettingInt(string id, int def = 0) { double d; return double.TryParse(Setting(id), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : def; }

		List<Row> Load(string name)
		{
			if (m_Files == null)
			{
				m_Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				if (Directory.Exists(m_Dir))
					foreach (string f in Directory.GetFiles(m_Dir, "*", SearchOption.AllDirectories))
					{
						string stem = Path.GetFileNameWithoutExtension(f);
						if (!m_Files.ContainsKey(stem)) m_Files[stem] = f;
					}
			}
			string file;
			if (!m_Files.TryGetValue(name, out file))
				return new List<Row>();
			string text = File.ReadAllText(file);
			var rows = new List<Row>();
			object o = Json.Read(text);
			IEnumerable items = o as IList;
			var dict = o as IDictionary<string, object>;
			if (items == null && dict != null)
				items = dict.Count == 1 && dict.Values.First() is IList ? (IList)dict.Values.First() : (IEnumerable)dict.Values;
			foreach (object item in items ?? new List<object>())
			{
				var row = new Row();
				var rd = item as IDictionary<string, object>;
				if (rd != null)
					foreach (var kv in rd) row.Cells[kv.Key] = Text(kv.Value);
				rows.Add(row);
			}
			return rows;
		}

		static string Text(object v)
		{
			if (v == null) return string.Empty;
			if (v is string) return (string)v;
			if (v is bool) return (bool)v ? "1" : "0";
			if (v is double) return ((double)v).ToString(CultureInfo.InvariantCulture);
			if (v is IList || v is IDictionary) return Json.Write(v);
			return Convert.ToString(v, CultureInfo.InvariantCulture);
		}
	}
}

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
		public long L(string col) { double d; return double.TryParse(S(col), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)d : 0; }
		public double D(string col) { double d; return double.TryParse(S(col), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; }
		public bool Has(string col) { return Cells.ContainsKey(col); }
		/// <summary>"1,2,3" or "[1,2,3]" as ints.</summary>
		public List<int> Ints(string col)
		{
			return S(col).Trim('[', ']', ' ').Split(',').Where(s => s.Trim().Length > 0).Select(s => (int)double.Parse(s, CultureInfo.InvariantCulture)).ToList();
		}
	}

	/// <summary>
	/// The client's tables, read from the files under data/ (one file per table, named after the
	/// table: Dungeon.json or dtDungeon.tsv...). A JSON file holds a list of row objects (or an
	/// object of them); a text file holds a header line of column names and tab-separated rows.
	/// </summary>
	public class Tables
	{
		readonly string m_Dir;
		readonly Dictionary<string, List<Row>> m_Cache = new Dictionary<string, List<Row>>(StringComparer.OrdinalIgnoreCase);
		Dictionary<string, string> m_Files;

		public Tables(string dir) { m_Dir = dir; }

		/// <summary>GAME_DATA, else the data/ folder beside Game.sln above the program or the working folder.</summary>
		public static string FindDataDir()
		{
			string env = Environment.GetEnvironmentVariable("GAME_DATA");
			if (!string.IsNullOrEmpty(env)) return env;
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

		/// <summary>The row whose first column (or the given key column) equals key.</summary>
		public Row Find(string table, object key, string keyCol = null)
		{
			string k = Convert.ToString(key, CultureInfo.InvariantCulture);
			return this[table].FirstOrDefault(r => (keyCol == null ? r.Cells.Values.FirstOrDefault() : r.S(keyCol)) == k);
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
			if (!m_Files.TryGetValue(name, out file) && !m_Files.TryGetValue("dt" + name, out file))
				return new List<Row>();
			string text = File.ReadAllText(file);
			var rows = new List<Row>();
			if (text.TrimStart().StartsWith("[") || text.TrimStart().StartsWith("{"))
			{
				object o = Json.Read(text);
				IEnumerable items = o as IList;
				var dict = o as IDictionary<string, object>;
				if (items == null && dict != null)
					items = dict.Count == 1 && dict.Values.First() is IList ? (IList)dict.Values.First() : (IEnumerable)dict.Values;
				foreach (object item in items ?? new List<object>())
				{
					var row = new Row();
					var rd = item as IDictionary<string, object>;
					var rl = item as IList;
					if (rd != null)
						foreach (var kv in rd) row.Cells[kv.Key] = Text(kv.Value);
					rows.Add(row);
				}
			}
			else
			{
				var lines = text.Replace("\r", "").Split('\n').Where(l => l.Trim().Length > 0).ToList();
				if (lines.Count == 0) return rows;
				string[] head = lines[0].Split('\t');
				foreach (string line in lines.Skip(1))
				{
					string[] cells = line.Split('\t');
					var row = new Row();
					for (int i = 0; i < head.Length && i < cells.Length; i++) row.Cells[head[i].Trim()] = cells[i];
					rows.Add(row);
				}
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

// The SQL side of the SQL Server stand-in: runs each T-SQL batch on SQLite (one database file),
// after a few rewrites of what SQLite lacks, and returns rows as the columns' declared types.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

enum Kind { Int, Short, Long, Double, String, Binary, DateTime }

sealed class ResultSet {
	public string[] Names;
	public Kind[] Kinds;
	public List<object[]> Rows = new List<object[]>();
}

sealed class Result {
	public List<ResultSet> Sets = new List<ResultSet>();
	public int CurCmd;               // TDS command code of the batch's first statement
	public long RecordsAffected = -1;
	public string Error;
}

sealed class Database {
	const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
	static readonly Regex ColLength = new Regex(@"\bCOL_LENGTH\s*\(\s*'([^']*)'\s*,\s*'([^']*)'\s*\)", I);
	static readonly Regex TableDefinition = new Regex(@"^\s*(create|alter)\s+table\b", I);
	static readonly Regex InformationSchema = new Regex(@"\bINFORMATION_SCHEMA\s*\.\s*(TABLES|COLUMNS)\b", I);
	static readonly Regex Convert = new Regex(@"\bconvert\s*\(\s*(\w+)\s*(?:\(\s*\w+\s*\))?\s*,", I);
	static readonly Regex Max = new Regex(@"\(\s*max\s*\)", I);
	static readonly Regex NumberThenKeyword = new Regex(@"\b(\d+)(order|and|or)\b", I);
	// a text column in create/alter table: compared without regard to case, as SQL Server's default collation does
	static readonly Regex TextColumn = new Regex(@"((?:\w+|\[[^\]]*\])\s+(?:n?varchar|n?char|n?text)\b(?:\s*\(\s*-?\d+\s*\))?)", I);
	// indexes: SQL Server names an index within its table (often after the table itself) and knows CLUSTERED;
	// SQLite names indexes beside tables, so an index is named "table.index" here, as DROP INDEX table.index names it
	static readonly Regex CreateIndex = new Regex(@"^\s*create\s+(unique\s+)?(?:(?:non)?clustered\s+)?index\s+(\w+)\s+on\s+(\w+)", I);
	static readonly Regex DropIndex = new Regex(@"^\s*drop\s+index\s+(\w+)\s*\.\s*(\w+)", I);

	readonly SqliteConnection connection;
	readonly object gate = new object();

	public Database(string path) {
		connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
		connection.Open();
		connection.CreateFunction("charindex", (object[] a) => CharIndex(a));
		connection.CreateFunction("datalength", (object v) => DataLength(v));
		connection.CreateFunction("getdate", () => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
		connection.CreateFunction("serf_convert", (string type, object v) => ConvertTo(type, v));
		connection.CreateFunction("serf_typelen", (string type) => TypeLength(type));
		Run("PRAGMA synchronous=OFF;" + // a stand-in: no waiting on the disk
			"CREATE TEMP VIEW INFORMATION_SCHEMA_TABLES AS SELECT 'Serf' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA," +
			" name COLLATE NOCASE AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM main.sqlite_master" +
			" WHERE type = 'table' AND name NOT LIKE 'sqlite%';" +
			"CREATE TEMP VIEW INFORMATION_SCHEMA_COLUMNS AS SELECT 'Serf' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA," +
			" m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION," +
			" CASE WHEN p.\"notnull\" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE," +
			" lower(trim(substr(p.type, 1, instr(p.type || '(', '(') - 1))) AS DATA_TYPE," +
			" CASE WHEN lower(p.type) LIKE '%char%' THEN serf_typelen(p.type) END AS CHARACTER_MAXIMUM_LENGTH" +
			" FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type = 'table' AND m.name NOT LIKE 'sqlite%';");
	}

	void Run(string sql) {
		using var command = connection.CreateCommand();
		command.CommandText = sql;
		command.ExecuteNonQuery();
	}

	/// <summary>Runs one batch (or sp_executesql statement with its parameters).</summary>
	public Result Execute(string tsql, List<KeyValuePair<string, object>> parameters) {
		lock (gate) {
			string sql = tsql;
			try {
				sql = Rewrite(tsql);
				var result = new Result { CurCmd = CommandCode(sql) };
				using var command = connection.CreateCommand();
				command.CommandText = sql;
				if (parameters != null)
					foreach (var p in parameters)
						command.Parameters.AddWithValue(p.Key.StartsWith("@") ? p.Key : "@" + p.Key, ToSqlite(p.Value));
				using (var reader = command.ExecuteReader()) {
					do {
						if (reader.FieldCount > 0) result.Sets.Add(ReadSet(reader));
					} while (reader.NextResult());
					result.RecordsAffected = reader.RecordsAffected;
				}
				return result;
			} catch (Exception e) {
				Console.Error.WriteLine("SQL error: " + e.Message + "\n  in: " + sql);
				return new Result { Error = e.Message };
			}
		}
	}

	/// <summary>T-SQL to SQLite: only what Serf's SQL uses.</summary>
	static string Rewrite(string sql) {
		sql = ColLength.Replace(sql, m => "(SELECT serf_typelen(type) FROM pragma_table_info('" + m.Groups[1].Value +
			"') WHERE name = '" + m.Groups[2].Value + "' COLLATE NOCASE)");
		sql = CreateIndex.Replace(sql, "CREATE $1INDEX \"$3.$2\" ON $3");
		sql = DropIndex.Replace(sql, "DROP INDEX \"$1.$2\"");
		bool definition = TableDefinition.IsMatch(sql);
		var output = new StringBuilder();
		int i = 0;
		while (i < sql.Length) {
			// the code up to the next string literal is rewritten; the literal is copied as it is
			int quote = sql.IndexOf('\'', i);
			string code = quote < 0 ? sql.Substring(i) : sql.Substring(i, quote - i);
			code = InformationSchema.Replace(code, "INFORMATION_SCHEMA_$1");
			code = Convert.Replace(code, "serf_convert('$1',");
			code = Max.Replace(code, "(-1)");
			code = NumberThenKeyword.Replace(code, "$1 $2");
			if (definition) code = TextColumn.Replace(code, "$1 COLLATE NOCASE");
			output.Append(code);
			if (quote < 0) break;
			int end = quote + 1;
			while (true) {
				end = sql.IndexOf('\'', end);
				if (end < 0) { end = sql.Length; break; }
				if (end + 1 < sql.Length && sql[end + 1] == '\'') { end += 2; continue; }
				end++;
				break;
			}
			output.Append(sql, quote, end - quote);
			i = end;
		}
		return output.ToString();
	}

	static int CommandCode(string sql) {
		string first = Regex.Match(sql, @"^\s*(\w+)").Groups[1].Value.ToLowerInvariant();
		return first switch { "select" => 0xC1, "insert" => 0xC3, "delete" => 0xC4, "update" => 0xC5, _ => 0 };
	}

	static object ToSqlite(object v) {
		switch (v) {
		case null: return DBNull.Value;
		case DateTime t: return t.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
		default: return v;
		}
	}

	/// <summary>Reads all rows of the current result set, each column as its declared type.</summary>
	static ResultSet ReadSet(SqliteDataReader reader) {
		int n = reader.FieldCount;
		var set = new ResultSet { Names = new string[n], Kinds = new Kind[n] };
		var declared = new Kind?[n];
		for (int i = 0; i < n; i++) {
			set.Names[i] = reader.GetName(i);
			string type = null;
			try { type = reader.GetDataTypeName(i); } catch (InvalidOperationException) { }
			declared[i] = KindOf(type);
		}
		while (reader.Read()) {
			var row = new object[n];
			for (int i = 0; i < n; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
			set.Rows.Add(row);
		}
		for (int i = 0; i < n; i++) {
			set.Kinds[i] = declared[i] ?? Infer(set.Rows, i);
			foreach (object[] row in set.Rows) row[i] = As(set.Kinds[i], row[i]);
		}
		return set;
	}

	/// <summary>The kind of a declared column type; null for an expression (the reader then names
	/// the storage class of its value in capitals).</summary>
	static Kind? KindOf(string type) {
		if (string.IsNullOrEmpty(type) || type == "INTEGER" || type == "REAL" || type == "TEXT" || type == "BLOB") return null;
		string t = type.ToLowerInvariant();
		if (t.Contains("smallint") || t.Contains("tinyint")) return Kind.Short;
		if (t.Contains("bigint")) return Kind.Long;
		if (t.Contains("int") || t == "bit") return Kind.Int;
		if (t.Contains("char") || t.Contains("text") || t.Contains("clob")) return Kind.String;
		if (t.Contains("date") || t.Contains("time")) return Kind.DateTime;
		if (t == "image" || t.Contains("binary") || t.Contains("blob")) return Kind.Binary;
		if (t == "real" || t == "float" || t.Contains("double") || t == "decimal" || t == "numeric" || t.Contains("money")) return Kind.Double;
		return null;
	}

	/// <summary>The kind of an expression column, from its values: integers as int when they fit
	/// (COUNT, MAX of an int column), text for a column with no value.</summary>
	static Kind Infer(List<object[]> rows, int i) {
		Kind? kind = null;
		foreach (object[] row in rows) {
			switch (row[i]) {
			case null: continue;
			case long l: if (kind == null || kind == Kind.Int) kind = l >= int.MinValue && l <= int.MaxValue ? Kind.Int : Kind.Long; break;
			case double: return Kind.Double;
			case byte[]: return Kind.Binary;
			default: return Kind.String;
			}
		}
		return kind ?? Kind.String;
	}

	/// <summary>A stored value as the CLR value of the column's kind (null where it has none).</summary>
	static object As(Kind kind, object v) {
		if (v == null) return null;
		var c = CultureInfo.InvariantCulture;
		switch (kind) {
		case Kind.Int: case Kind.Short: case Kind.Long: {
			long l;
			if (v is long x) l = x;
			else if (v is double d) l = (long)d;
			else if (!long.TryParse(System.Convert.ToString(v, c), NumberStyles.Integer, c, out l)) return null;
			return kind == Kind.Int ? (object)(int)l : kind == Kind.Short ? (object)(short)l : l;
		}
		case Kind.Double:
			return double.TryParse(System.Convert.ToString(v, c), NumberStyles.Float, c, out double f) ? f : null;
		case Kind.DateTime:
			return DateTime.TryParse(System.Convert.ToString(v, c), c, DateTimeStyles.AllowWhiteSpaces, out DateTime t) ? t : null;
		case Kind.Binary:
			return v as byte[] ?? Encoding.UTF8.GetBytes(System.Convert.ToString(v, c));
		default:
			return v is byte[] b ? Encoding.UTF8.GetString(b) : System.Convert.ToString(v, c);
		}
	}

	static object CharIndex(object[] a) {
		if (a.Length < 2 || a[0] is null or DBNull || a[1] is null or DBNull) return DBNull.Value;
		string needle = System.Convert.ToString(a[0], CultureInfo.InvariantCulture);
		string text = System.Convert.ToString(a[1], CultureInfo.InvariantCulture);
		int start = a.Length > 2 && a[2] is long s && s > 1 ? (int)s - 1 : 0;
		if (needle.Length == 0 || start > text.Length) return 0L;
		return (long)(text.IndexOf(needle, start, StringComparison.OrdinalIgnoreCase) + 1);
	}

	static object DataLength(object v) {
		switch (v) {
		case null: case DBNull: return DBNull.Value;
		case string s: return (long)s.Length;
		case byte[] b: return (long)b.Length;
		case long l: return l >= int.MinValue && l <= int.MaxValue ? 4L : 8L;
		default: return 8L;
		}
	}

	/// <summary>CONVERT(type, value).</summary>
	static object ConvertTo(string type, object v) {
		if (v is null or DBNull) return DBNull.Value;
		string t = type.ToLowerInvariant();
		var c = CultureInfo.InvariantCulture;
		if (t.Contains("int")) {
			if (v is long) return v;
			if (v is double d) return (long)Math.Truncate(d);
			string s = System.Convert.ToString(v, c).Trim();
			if (long.TryParse(s, NumberStyles.Integer, c, out long l)) return l;
			throw new InvalidOperationException("Conversion failed when converting the varchar value '" + s + "' to data type " + t + ".");
		}
		if (t.Contains("char") || t.Contains("text")) return System.Convert.ToString(v, c);
		if (t is "float" or "real" or "decimal" or "numeric") return System.Convert.ToDouble(v, c);
		return v;
	}

	/// <summary>COL_LENGTH of a declared type, in bytes: varchar(n) n, nvarchar(n) 2n, (max) -1.</summary>
	static object TypeLength(string type) {
		if (type == null) return DBNull.Value;
		string t = type.ToLowerInvariant();
		var m = Regex.Match(t, @"\(\s*(-?\d+)");
		if (m.Success) {
			long n = long.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
			return n > 0 && t.StartsWith("n") ? 2 * n : n;
		}
		if (t.Contains("smallint")) return 2L;
		if (t.Contains("bigint") || t.Contains("date") || t == "float") return 8L;
		if (t.Contains("int") || t == "real") return 4L;
		if (t.Contains("text") || t == "image") return 16L;
		return DBNull.Value;
	}
}

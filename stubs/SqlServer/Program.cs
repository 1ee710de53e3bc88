// Stand-in for SQL Server, which can't be had here: Serf reaches its data through
// System.Data.SqlClient, and this program answers it on 127.0.0.1 in the part of TDS 7.4 that
// the client uses (PRELOGIN without encryption, LOGIN7, SQL batches, RPC sp_executesql; results
// as COLMETADATA, ROW and DONE; errors as ERROR tokens). Every statement runs on SQLite, in one
// database file (Database.cs). One thread per connection; statements run one at a time.
//
// Usage: dotnet SqlServerStandIn.dll [port] [database file]      (defaults: 14330 and serf.db)
// Connect with: Server=127.0.0.1,14330;Database=Serf;User Id=sa;Password=x;Encrypt=false
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>
/// Listens on the loopback address only and gives each connection its own background thread, all
/// sharing one Database, so unlike SQL Server every session reads and writes the same SQLite file.
/// </summary>
static class Program {
	static void Main(string[] args) {
		int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
		string dbPath = args.Length > 1 ? args[1] : "serf.db";
		var db = new Database(dbPath);
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", database " + Path.GetFullPath(dbPath));
		while (true) {
			TcpClient client = listener.AcceptTcpClient();
			new Thread(() => new TdsSession(client, db).Run()) { IsBackground = true }.Start();
		}
	}
}

/// <summary>One client connection: reads TDS messages, answers each.</summary>
sealed class TdsSession {
	const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
	const int DONE_MORE = 0x01, DONE_ERROR = 0x02, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
	const int CMD_SELECT = 0xC1;
	// SQL_Latin1_General_CP1_CI_AS
	static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

	readonly TcpClient client;
	readonly NetworkStream stream;
	readonly Database db;
	int packetSize = 4096;

	public TdsSession(TcpClient client, Database db) {
		this.client = client;
		this.stream = client.GetStream();
		this.db = db;
	}

	public void Run() {
		try {
			using (client) {
				while (true) {
					byte[] payload = ReadMessage(out byte type);
					if (payload == null) return;
					switch (type) {
					case 0x12: Send(PreloginResponse()); break;
					case 0x10: Login(payload); break;
					case 0x01: Send(Response(db.Execute(BatchText(payload), null), false)); break;
					case 0x03: Rpc(payload); break;
					// An attention message is acknowledged at once: the request it would cancel
					// has already run to its end, since each session handles one message at a
					// time.
					case 0x06: Send(Done(DONE, DONE_ATTN, 0, 0)); break;
					default: Send(Response(new Result { Error = "The stand-in does not support TDS message type " + type + "." }, false)); break;
					}
				}
			}
		} catch (IOException) {
		} catch (Exception e) {
			Console.Error.WriteLine(e);
		}
	}

	/// <summary>Reads packets up to the one marked end-of-message; null at end of stream.</summary>
	byte[] ReadMessage(out byte type) {
		var message = new MemoryStream();
		var header = new byte[8];
		type = 0;
		while (true) {
			if (stream.ReadAtLeast(header, 8, false) < 8) return null;
			type = header[0];
			var body = new byte[((header[2] << 8) | header[3]) - 8];
			if (stream.ReadAtLeast(body, body.Length, false) < body.Length) return null;
			message.Write(body);
			if ((header[1] & 0x01) != 0) return message.ToArray();
		}
	}

	/// <summary>Sends one tabular-result message, split into packets of the agreed size.</summary>
	void Send(byte[] data) {
		int room = packetSize - 8, offset = 0;
		byte packetId = 1;
		do {
			int n = Math.Min(room, data.Length - offset);
			var packet = new byte[n + 8];
			packet[0] = 0x04;
			packet[1] = (byte)(offset + n == data.Length ? 0x01 : 0x00);
			packet[2] = (byte)((n + 8) >> 8);
			packet[3] = (byte)(n + 8);
			packet[5] = 0x34; // SPID
			packet[6] = packetId++;
			Buffer.BlockCopy(data, offset, packet, 8, n);
			stream.Write(packet);
			offset += n;
		} while (offset < data.Length);
	}

	/// <summary>
	/// Encryption is answered as not supported, so unlike SQL Server, which can negotiate TLS, this
	/// stub accepts no client that requires encryption.
	/// </summary>
	static byte[] PreloginResponse() {
		// options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT (OK), THREADID (empty), MARS (off)
		byte[][] data = { new byte[] { 11, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
		var w = new BinaryWriter(new MemoryStream());
		int offset = data.Length * 5 + 1;
		for (int i = 0; i < data.Length; i++) {
			w.Write((byte)i);
			w.Write((byte)(offset >> 8)); w.Write((byte)offset);
			w.Write((byte)(data[i].Length >> 8)); w.Write((byte)data[i].Length);
			offset += data[i].Length;
		}
		w.Write((byte)0xFF);
		foreach (byte[] d in data) w.Write(d);
		return ((MemoryStream)w.BaseStream).ToArray();
	}

	/// <summary>
	/// Unlike SQL Server, the login's user name and password are never checked. The database it
	/// names is only echoed back in the ENVCHANGE token, so every name reaches the same SQLite
	/// file.
	/// </summary>
	void Login(byte[] p) {
		int requested = BitConverter.ToInt32(p, 8);
		int dbOffset = BitConverter.ToUInt16(p, 68), dbLength = BitConverter.ToUInt16(p, 70);
		string database = dbLength > 0 ? Encoding.Unicode.GetString(p, dbOffset, dbLength * 2) : "master";
		int agreed = requested >= 512 && requested <= 32767 ? requested : 4096;
		var w = new BinaryWriter(new MemoryStream());
		EnvChange(w, 1, database, "master");
		Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });
		Token(w, 0xAD, b => {
			b.Write((byte)1);                              // T-SQL
			b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
			BVarChar(b, "SQL Server stand-in");
			b.Write(new byte[] { 11, 0, 0, 0 });
		});
		EnvChange(w, 4, agreed.ToString(), packetSize.ToString());
		w.Write(Done(DONE, 0, 0, 0));
		Send(((MemoryStream)w.BaseStream).ToArray());
		packetSize = agreed;
	}

	static string BatchText(byte[] p) {
		int headers = AllHeadersLength(p);
		return Encoding.Unicode.GetString(p, headers, p.Length - headers);
	}

	static int AllHeadersLength(byte[] p) {
		int n = p.Length >= 4 ? BitConverter.ToInt32(p, 0) : 0;
		return n >= 4 && n <= p.Length ? n : 0;
	}

	/// <summary>An RPC request: sp_executesql (by name or procedure id 10) with its parameters.</summary>
	void Rpc(byte[] b) {
		Result result;
		try {
			int p = AllHeadersLength(b);
			int nameLength = BitConverter.ToUInt16(b, p); p += 2;
			string proc;
			if (nameLength == 0xFFFF) {
				int id = BitConverter.ToUInt16(b, p); p += 2;
				proc = id == 10 ? "sp_executesql" : "procedure id " + id;
			} else {
				proc = Encoding.Unicode.GetString(b, p, nameLength * 2); p += nameLength * 2;
			}
			p += 2; // option flags
			var parameters = new List<KeyValuePair<string, object>>();
			while (p < b.Length && b[p] != 0x80 && b[p] != 0xFF) {
				int n = b[p++];
				string name = Encoding.Unicode.GetString(b, p, n * 2); p += n * 2;
				p++; // status flags
				parameters.Add(new KeyValuePair<string, object>(name, ReadValue(b, ref p)));
			}
			// Only sp_executesql is run; any other procedure gives the not-found error, where SQL
			// Server would run it. The second parameter, which lists the parameter declarations,
			// is skipped, so names and types are not checked against it as SQL Server does.
			if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && !proc.EndsWith(".sp_executesql", StringComparison.OrdinalIgnoreCase))
				result = new Result { Error = "Could not find stored procedure '" + proc + "'." };
			else if (parameters.Count == 0 || !(parameters[0].Value is string))
				result = new Result { Error = "Procedure expects parameter '@statement' of type 'ntext/nchar/nvarchar'." };
			else
				result = db.Execute((string)parameters[0].Value, parameters.Skip(2).ToList());
		} catch (Exception e) {
			result = new Result { Error = "Could not read the RPC request: " + e.Message };
		}
		Send(Response(result, true));
	}

	/// <summary>Reads one RPC parameter's TYPE_INFO and value.</summary>
	static object ReadValue(byte[] b, ref int p) {
		byte type = b[p++];
		int length;
		switch (type) {
		case 0x1F: return null;                                                    // NULL
		case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F:                    // INT1, BIT, INT2, INT4, INT8
		case 0x3B: case 0x3E: case 0x3C: case 0x7A: case 0x3D: case 0x3A:         // FLT4, FLT8, MONEY, MONEY4, DATETIME, DATETIM4
			length = type switch { 0x30 or 0x32 => 1, 0x34 => 2, 0x7F or 0x3E or 0x3C or 0x3D => 8, _ => 4 };
			p += length;
			return Fixed(type, b, p - length, length);
		case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:         // INTN, BITN, FLTN, MONEYN, DATETIMN, GUID
			p++;
			length = b[p++];
			p += length;
			return length == 0 ? null : Fixed(type, b, p - length, length);
		case 0x6A: case 0x6C: {                                                    // DECIMALN, NUMERICN
			p += 2;
			int scale = b[p++];
			length = b[p++];
			p += length;
			if (length == 0) return null;
			var magnitude = new BigInteger(new ReadOnlySpan<byte>(b, p - length + 1, length - 1), true);
			double value = (double)magnitude / Math.Pow(10, scale);
			return b[p - length] == 1 ? value : -value;
		}
		case 0x28: case 0x2A: {                                                    // DATEN, DATETIME2N
			int scale = type == 0x2A ? b[p++] : 0;
			length = b[p++];
			p += length;
			if (length == 0) return null;
			int start = p - length, timeLength = length - 3;
			int days = b[start + timeLength] | (b[start + timeLength + 1] << 8) | (b[start + timeLength + 2] << 16);
			long time = 0;
			for (int i = timeLength - 1; i >= 0; i--) time = (time << 8) | b[start + i];
			return new DateTime(1, 1, 1).AddDays(days).AddTicks(time * (long)Math.Pow(10, 7 - scale));
		}
		case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF: {       // (VAR)BINARY, (VAR)CHAR, N(VAR)CHAR
			int max = BitConverter.ToUInt16(b, p); p += 2;
			if (type != 0xA5 && type != 0xAD) p += 5; // collation
			byte[] data;
			if (max == 0xFFFF) {
				data = ReadPlp(b, ref p);
			} else {
				length = BitConverter.ToUInt16(b, p); p += 2;
				data = length == 0xFFFF ? null : b[p..(p + length)];
				if (data != null) p += length;
			}
			return Decode(type, data);
		}
		case 0x22: case 0x23: case 0x63: {                                         // IMAGE, TEXT, NTEXT
			p += 4;
			if (type != 0x22) p += 5;
			length = BitConverter.ToInt32(b, p); p += 4;
			if (length < 0) return null;
			p += length;
			return Decode(type, b[(p - length)..p]);
		}
		default:
			throw new NotSupportedException("parameter type 0x" + type.ToString("X2") + " is not supported");
		}
	}

	static byte[] ReadPlp(byte[] b, ref int p) {
		ulong total = BitConverter.ToUInt64(b, p); p += 8;
		if (total == ulong.MaxValue) return null;
		var data = new MemoryStream();
		while (true) {
			int chunk = BitConverter.ToInt32(b, p); p += 4;
			if (chunk == 0) return data.ToArray();
			data.Write(b, p, chunk); p += chunk;
		}
	}

	static object Decode(byte type, byte[] data) {
		if (data == null) return null;
		switch (type) {
		case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(data);
		case 0xA7: case 0xAF: case 0x23: return Encoding.Latin1.GetString(data);
		default: return data;
		}
	}

	static object Fixed(byte type, byte[] b, int p, int length) {
		switch (type) {
		case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x26: case 0x68:
			return length switch { 1 => (long)b[p], 2 => (long)BitConverter.ToInt16(b, p), 4 => (long)BitConverter.ToInt32(b, p), _ => BitConverter.ToInt64(b, p) };
		case 0x3B: case 0x3E: case 0x6D:
			return length == 4 ? (double)BitConverter.ToSingle(b, p) : BitConverter.ToDouble(b, p);
		case 0x3C: case 0x7A: case 0x6E:
			return length == 4 ? BitConverter.ToInt32(b, p) / 10000.0 : (((long)BitConverter.ToInt32(b, p) << 32) | BitConverter.ToUInt32(b, p + 4)) / 10000.0;
		case 0x3D: case 0x3A: case 0x6F:
			if (length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, p)).AddMinutes(BitConverter.ToUInt16(b, p + 2));
			return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, p)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, p + 4) * 10 / 3.0));
		default:
			return new Guid(b[p..(p + length)]).ToString();
		}
	}

	/// <summary>The tokens for one executed batch or sp_executesql call.</summary>
	static byte[] Response(Result r, bool rpc) {
		var w = new BinaryWriter(new MemoryStream());
		byte inner = rpc ? DONEINPROC : DONE, last = rpc ? DONEPROC : DONE;
		if (r.Error != null) {
			Token(w, 0xAA, b => {
				b.Write(50000);       // number
				b.Write((byte)1);     // state
				b.Write((byte)16);    // class: the statement failed
				b.Write((ushort)r.Error.Length); b.Write(Encoding.Unicode.GetBytes(r.Error));
				BVarChar(b, "SQLSTANDIN");
				BVarChar(b, "");
				b.Write(1);           // line
			});
			w.Write(Done(last, DONE_ERROR, 0, 0));
			return ((MemoryStream)w.BaseStream).ToArray();
		}
		foreach (ResultSet set in r.Sets) {
			WriteResultSet(w, set);
			w.Write(Done(inner, DONE_MORE | DONE_COUNT, CMD_SELECT, set.Rows.Count));
		}
		bool counted = r.CurCmd != 0 && r.CurCmd != CMD_SELECT && r.RecordsAffected >= 0;
		if (rpc) {
			if (counted) w.Write(Done(DONEINPROC, DONE_MORE | DONE_COUNT, r.CurCmd, r.RecordsAffected));
			w.Write((byte)0x79); w.Write(0); // RETURNSTATUS 0
			w.Write(Done(DONEPROC, 0, 0xE0, 0));
		} else {
			w.Write(Done(DONE, counted ? DONE_COUNT : 0, counted ? r.CurCmd : 0, counted ? r.RecordsAffected : 0));
		}
		return ((MemoryStream)w.BaseStream).ToArray();
	}

	static void WriteResultSet(BinaryWriter w, ResultSet set) {
		w.Write((byte)0x81);
		w.Write((ushort)set.Names.Length);
		for (int i = 0; i < set.Names.Length; i++) {
			w.Write(0);              // user type
			w.Write((ushort)0x0009); // nullable, updateable
			// Each text column goes out as nvarchar(max) and each binary column as varbinary(max),
			// whatever length was declared, whereas SQL Server describes the column's declared
			// type and length.
			switch (set.Kinds[i]) {
			case Kind.Int: w.Write((byte)0x26); w.Write((byte)4); break;
			case Kind.Short: w.Write((byte)0x26); w.Write((byte)2); break;
			case Kind.Long: w.Write((byte)0x26); w.Write((byte)8); break;
			case Kind.Double: w.Write((byte)0x6D); w.Write((byte)8); break;
			case Kind.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
			case Kind.String: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break; // nvarchar(max)
			case Kind.Binary: w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;                     // varbinary(max)
			}
			string name = set.Names[i];
			BVarChar(w, name.Length > 128 ? name.Substring(0, 128) : name);
		}
		foreach (object[] row in set.Rows) {
			w.Write((byte)0xD1);
			for (int i = 0; i < row.Length; i++) {
				object v = row[i];
				switch (set.Kinds[i]) {
				case Kind.Int: if (v == null) w.Write((byte)0); else { w.Write((byte)4); w.Write((int)v); } break;
				case Kind.Short: if (v == null) w.Write((byte)0); else { w.Write((byte)2); w.Write((short)v); } break;
				case Kind.Long: if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((long)v); } break;
				case Kind.Double: if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((double)v); } break;
				case Kind.DateTime:
					if (v == null) { w.Write((byte)0); break; }
					var t = (DateTime)v;
					w.Write((byte)8);
					w.Write((int)(t.Date - new DateTime(1900, 1, 1)).TotalDays);
					w.Write((uint)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3));
					break;
				case Kind.String: Plp(w, v == null ? null : Encoding.Unicode.GetBytes((string)v)); break;
				case Kind.Binary: Plp(w, (byte[])v); break;
				}
			}
		}
	}

	static void Plp(BinaryWriter w, byte[] data) {
		if (data == null) { w.Write(ulong.MaxValue); return; }
		w.Write((ulong)data.Length);
		if (data.Length > 0) { w.Write(data.Length); w.Write(data); }
		w.Write(0);
	}

	static byte[] Done(byte token, int status, int curCmd, long count) {
		var d = new byte[13];
		d[0] = token;
		BitConverter.TryWriteBytes(d.AsSpan(1), (ushort)status);
		BitConverter.TryWriteBytes(d.AsSpan(3), (ushort)curCmd);
		BitConverter.TryWriteBytes(d.AsSpan(5), count);
		return d;
	}

	static void EnvChange(BinaryWriter w, byte type, string newValue, string oldValue) {
		Token(w, 0xE3, b => { b.Write(type); BVarChar(b, newValue); BVarChar(b, oldValue); });
	}

	/// <summary>Writes a token whose body is preceded by its 2-byte length.</summary>
	static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body) {
		var ms = new MemoryStream();
		body(new BinaryWriter(ms));
		w.Write(token);
		w.Write((ushort)ms.Length);
		w.Write(ms.ToArray());
	}

	static void BVarChar(BinaryWriter w, string s) {
		w.Write((byte)s.Length);
		w.Write(Encoding.Unicode.GetBytes(s));
	}
}

// Stand-in for Microsoft SQL Server, which can't be had here: a TDS server on 127.0.0.1 that speaks
// the part of the protocol that System.Data.SqlClient (Mono's) uses for R.DB.MsSql and
// Ixmevia.MsSql1 (login, SQL batches, stored-procedure calls) and hands every request on to MariaDB
// through MySqlConnector. Nothing is canned: every row, count, output value and error comes from
// MariaDB, so the SQL that callers send is MariaDB's dialect.
// eg: dotnet SqlServer.dll [port=14330] [mariadbHost=127.0.0.1] [mariadbPort=3306]
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

record Col(byte Type, int Length, byte Precision = 0, byte Scale = 0);

class Session
{
    const byte INTN = 0x26, BITN = 0x68, FLTN = 0x6D, DATETIMN = 0x6F, DECIMALN = 0x6A, NUMERICN = 0x6C,
        NVARCHAR = 0xE7, BIGVARCHAR = 0xA7, BIGVARBINARY = 0xA5;
    const int MAX = 0xFFFF;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Day0 = new DateTime(1900, 1, 1);
    static string mariadbHost = "127.0.0.1", mariadbPort = "3306";

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
        if (args.Length > 1) mariadbHost = args[1];
        if (args.Length > 2) mariadbPort = args[2];
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, MariaDB at {mariadbHost}:{mariadbPort}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            Task.Run(() => new Session(client.GetStream()).Run());
        }
    }

    readonly NetworkStream stream;
    MySqlConnection db;

    Session(NetworkStream stream) { this.stream = stream; }

    void Run()
    {
        try
        {
            for (var message = Read(); message != null; message = Read())
            {
                byte[] data = message.Value.data;
                switch (message.Value.type)
                {
                    case 0x12: // PRELOGIN: no encryption
                        // This reply is sent unchanged whatever the client's PRELOGIN asks,
                        // whereas SQL Server builds its reply from the request's options and its
                        // own version.
                        Send(Convert.FromHexString("00001A0006" + "0100200001" + "0200210001" + "0300220000" + "0400220001" + "FF" + "100010000000" + "020000"));
                        break;
                    case 0x10: Login(data); break;
                    case 0x01: Batch(data); break;
                    case 0x03: Rpc(data); break;
                    // SQL Server answers an attention by stopping the running request before this
                    // DONE; here each request has already been answered in full when the next
                    // message is read, so nothing is stopped.
                    default: Send(Tokens(w => Done(w, 0xFD, 0x20, 0, 0))); break; // attention and the rest
                }
            }
        }
        catch (Exception e) { Console.WriteLine("session ended: " + e.Message); }
        finally { db?.Dispose(); stream.Dispose(); }
    }

    (byte type, byte[] data)? Read()
    {
        var body = new MemoryStream();
        while (true)
        {
            byte[] header = new byte[8];
            try { stream.ReadExactly(header); } catch (EndOfStreamException) { return null; }
            byte[] part = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(part);
            body.Write(part);
            if ((header[1] & 1) != 0) return (header[0], body.ToArray());
        }
    }

    // A reply, split into packets of the client's 4096 bytes
    void Send(byte[] tokens)
    {
        const int room = 4096 - 8;
        byte id = 1;
        for (int at = 0; ; at += room)
        {
            int n = Math.Min(room, tokens.Length - at);
            bool last = at + n == tokens.Length;
            stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 });
            stream.Write(tokens, at, n);
            if (last) return;
        }
    }

    static byte[] Tokens(Action<BinaryWriter> write)
    {
        var buffer = new MemoryStream();
        write(new BinaryWriter(buffer));
        return buffer.ToArray();
    }

    void Login(byte[] d)
    {
        string Text(int at) => Encoding.Unicode.GetString(d, BitConverter.ToUInt16(d, at), BitConverter.ToUInt16(d, at + 2) * 2);
        string user = Text(40), database = Text(68);
        byte[] password = d.AsSpan(BitConverter.ToUInt16(d, 44), BitConverter.ToUInt16(d, 46) * 2).ToArray();
        for (int i = 0; i < password.Length; i++)
        {
            int b = password[i] ^ 0xA5;
            password[i] = (byte)((b << 4 | b >> 4) & 0xFF);
        }
        var mariadb = new MySqlConnectionStringBuilder
        {
            Server = mariadbHost, Port = uint.Parse(mariadbPort), UserID = user, Password = Encoding.Unicode.GetString(password),
            Database = database, SslMode = MySqlSslMode.None
        };
        try
        {
            db = new MySqlConnection(mariadb.ConnectionString);
            db.Open();
        }
        catch (Exception e)
        {
            db = null;
            // Any failure to open MariaDB, a network error as much as a bad password, gets
            // login-failed number 18456 here; SQL Server checks credentials itself and sends other
            // numbers for other faults.
            Send(Tokens(w => { Error(w, 18456, $"Login failed for user '{user}'. {e.Message}"); Done(w, 0xFD, 2, 0, 0); }));
            return;
        }
        // LOGINACK follows only a collation ENVCHANGE; SQL Server also sends database, language
        // and packet-size changes, so the client keeps the 4096-byte packets that Send assumes.
        Send(Tokens(w =>
        {
            w.Write(Convert.FromHexString("E30800070509" + "04D0003400")); // ENVCHANGE collation
            var name = Encoding.Unicode.GetBytes("SqlServer stand-in");
            w.Write((byte)0xAD);
            w.Write((ushort)(10 + name.Length));
            w.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)(name.Length / 2) });
            w.Write(name);
            w.Write(new byte[] { 1, 0, 0, 0 });
            Done(w, 0xFD, 0, 0, 0);
        }));
    }

    void Batch(byte[] d)
    {
        int headers = BitConverter.ToInt32(d, 0);
        string sql = Encoding.Unicode.GetString(d, headers, d.Length - headers);
        Send(Tokens(w =>
        {
            try
            {
                using var command = new MySqlCommand(sql, db);
                using var reader = command.ExecuteReader();
                ResultSets(w, reader, 0xFD);
                reader.Close();
                Done(w, 0xFD, reader.RecordsAffected >= 0 ? 0x10 : 0, 0xC5, Math.Max(reader.RecordsAffected, 0));
            }
            catch (Exception e) { Error(w, e, 0xFD); }
        }));
    }

    void Rpc(byte[] d)
    {
        var r = new BinaryReader(new MemoryStream(d));
        r.ReadBytes(r.ReadInt32() - 4); // ALL_HEADERS
        // Only a procedure given by name is read, whereas SQL Server also accepts a 0xFFFF length
        // followed by a numeric procedure id; the option flags below are read and ignored, where
        // SQL Server acts on them.
        string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadUInt16() * 2));
        r.ReadUInt16(); // option flags
        var parameters = new List<(string name, bool output, Col type, MySqlParameter value)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string parameter = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            bool output = (r.ReadByte() & 1) != 0;
            Col type = ReadType(r);
            var value = new MySqlParameter(parameter.TrimStart('@'), ReadValue(r, type) ?? DBNull.Value)
            {
                Direction = output ? ParameterDirection.InputOutput : ParameterDirection.Input
            };
            parameters.Add((parameter, output, type, value));
        }
        Send(Tokens(w =>
        {
            try
            {
                using var command = new MySqlCommand(name, db) { CommandType = CommandType.StoredProcedure };
                foreach (var p in parameters) command.Parameters.Add(p.value);
                int affected;
                using (var reader = command.ExecuteReader())
                {
                    ResultSets(w, reader, 0xFF);
                    reader.Close();
                    affected = reader.RecordsAffected;
                }
                // The return status is always 0, whereas SQL Server sends the value of the
                // procedure's RETURN.
                w.Write((byte)0x79); // RETURNSTATUS
                w.Write(0);
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (!parameters[i].output) continue;
                    w.Write((byte)0xAC); // RETURNVALUE
                    w.Write((ushort)i);
                    BVarChar(w, parameters[i].name);
                    w.Write((byte)1);
                    w.Write(0);
                    w.Write((ushort)1);
                    WriteType(w, parameters[i].type);
                    WriteValue(w, parameters[i].type, parameters[i].value.Value);
                }
                Done(w, 0xFE, affected >= 0 ? 0x10 : 0, 0xE0, Math.Max(affected, 0));
            }
            catch (Exception e) { Error(w, e, 0xFE); }
        }));
    }

    // Each result set as COLMETADATA, ROWs and a DONE (DONEINPROC inside a procedure) that says more follows
    static void ResultSets(BinaryWriter w, MySqlDataReader reader, byte done)
    {
        do
        {
            if (reader.FieldCount == 0) continue;
            var schema = reader.GetColumnSchema();
            var columns = schema.Select(c => ColumnOf(c.DataType, c.NumericScale ?? 0)).ToArray();
            w.Write((byte)0x81);
            w.Write((ushort)columns.Length);
            for (int i = 0; i < columns.Length; i++)
            {
                w.Write(0);
                // Every column is marked nullable and gets one of ColumnOf's nullable type codes,
                // whereas SQL Server reports each column's own nullability and type.
                w.Write((ushort)1); // nullable
                WriteType(w, columns[i]);
                BVarChar(w, schema[i].ColumnName);
            }
            long rows = 0;
            for (; reader.Read(); rows++)
            {
                w.Write((byte)0xD1);
                for (int i = 0; i < columns.Length; i++) WriteValue(w, columns[i], reader.GetValue(i));
            }
            Done(w, done, 0x11, 0xC1, rows);
        } while (reader.NextResult());
    }

    static Col ColumnOf(Type t, int scale)
    {
        if (t == typeof(int) || t == typeof(ushort)) return new Col(INTN, 4);
        if (t == typeof(long) || t == typeof(uint) || t == typeof(ulong)) return new Col(INTN, 8);
        if (t == typeof(short) || t == typeof(sbyte)) return new Col(INTN, 2);
        if (t == typeof(byte)) return new Col(INTN, 1);
        if (t == typeof(bool)) return new Col(BITN, 1);
        if (t == typeof(float)) return new Col(FLTN, 4);
        if (t == typeof(double)) return new Col(FLTN, 8);
        if (t == typeof(decimal)) return new Col(DECIMALN, 17, 38, (byte)scale);
        if (t == typeof(DateTime)) return new Col(DATETIMN, 8);
        if (t == typeof(byte[])) return new Col(BIGVARBINARY, MAX);
        return new Col(NVARCHAR, MAX);
    }

    static Col ReadType(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case INTN: case BITN: case FLTN: case DATETIMN: return new Col(type, r.ReadByte());
            case DECIMALN: case NUMERICN: return new Col(DECIMALN, r.ReadByte(), r.ReadByte(), r.ReadByte());
            case NVARCHAR: case BIGVARCHAR:
                var col = new Col(type, r.ReadUInt16());
                // The collation is skipped, so a varchar value is read as Latin-1 whatever code
                // page it names, whereas SQL Server follows the collation.
                r.ReadBytes(5); // collation
                return col;
            case BIGVARBINARY: return new Col(type, r.ReadUInt16());
            default: throw new NotSupportedException($"TDS type 0x{type:X2}");
        }
    }

    static void WriteType(BinaryWriter w, Col c)
    {
        w.Write(c.Type);
        if (c.Type == DECIMALN) w.Write(new byte[] { 17, c.Precision, c.Scale });
        else if (c.Type == BIGVARBINARY) w.Write((ushort)c.Length);
        else if (c.Type == NVARCHAR || c.Type == BIGVARCHAR) { w.Write((ushort)c.Length); w.Write(Collation); }
        else w.Write((byte)c.Length);
    }

    static object ReadValue(BinaryReader r, Col c)
    {
        if (c.Type == NVARCHAR || c.Type == BIGVARCHAR || c.Type == BIGVARBINARY)
        {
            byte[] bytes = c.Length == MAX ? ReadPlp(r) : r.ReadUInt16() is var n && n == MAX ? null : r.ReadBytes(n);
            if (bytes == null || c.Type == BIGVARBINARY) return bytes;
            return (c.Type == NVARCHAR ? Encoding.Unicode : Encoding.Latin1).GetString(bytes);
        }
        int length = r.ReadByte();
        if (length == 0) return null;
        switch (c.Type)
        {
            case INTN: return length == 1 ? r.ReadByte() : length == 2 ? r.ReadInt16() : length == 4 ? r.ReadInt32() : r.ReadInt64();
            case BITN: return r.ReadByte() != 0;
            case FLTN: return length == 4 ? r.ReadSingle() : r.ReadDouble();
            case DATETIMN:
                if (length == 4) return Day0.AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16());
                return Day0.AddDays(r.ReadInt32()).AddTicks((long)Math.Round(r.ReadUInt32() * (TimeSpan.TicksPerSecond / 300.0)));
            default:
                bool positive = r.ReadByte() == 1;
                byte[] magnitude = new byte[16];
                r.Read(magnitude, 0, length - 1);
                int[] data = Enumerable.Range(0, 4).Select(i => BitConverter.ToInt32(magnitude, i * 4)).ToArray();
                return new SqlDecimal(c.Precision, c.Scale, positive, data).Value;
        }
    }

    static void WriteValue(BinaryWriter w, Col c, object v)
    {
        if (v is DBNull) v = null;
        if (c.Type == NVARCHAR || c.Type == BIGVARCHAR || c.Type == BIGVARBINARY)
        {
            byte[] bytes = v == null ? null : v as byte[] ?? (c.Type == BIGVARCHAR ? Encoding.Latin1 : Encoding.Unicode)
                .GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
            if (c.Length == MAX) { WritePlp(w, bytes); return; }
            if (bytes == null) { w.Write((ushort)MAX); return; }
            int n = Math.Min(bytes.Length, c.Length);
            w.Write((ushort)n);
            w.Write(bytes, 0, n);
            return;
        }
        if (v == null) { w.Write((byte)0); return; }
        w.Write((byte)(c.Type == DECIMALN ? 17 : c.Length));
        switch (c.Type)
        {
            case INTN:
                long number = Convert.ToInt64(v);
                if (c.Length == 1) w.Write((byte)number);
                else if (c.Length == 2) w.Write((short)number);
                else if (c.Length == 4) w.Write((int)number);
                else w.Write(number);
                break;
            case BITN: w.Write(Convert.ToBoolean(v)); break;
            case FLTN:
                if (c.Length == 4) w.Write(Convert.ToSingle(v));
                else w.Write(Convert.ToDouble(v));
                break;
            case DATETIMN:
                DateTime time = Convert.ToDateTime(v);
                w.Write((int)(time.Date - Day0).TotalDays);
                w.Write((uint)Math.Round((time - time.Date).Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                break;
            default:
                var value = SqlDecimal.ConvertToPrecScale(new SqlDecimal(Convert.ToDecimal(v)), 38, c.Scale);
                w.Write(value.IsPositive);
                foreach (int part in value.Data) w.Write(part);
                break;
        }
    }

    static byte[] ReadPlp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue) return null;
        var bytes = new MemoryStream();
        for (int n; (n = r.ReadInt32()) > 0; ) bytes.Write(r.ReadBytes(n));
        return bytes.ToArray();
    }

    static void WritePlp(BinaryWriter w, byte[] bytes)
    {
        if (bytes == null) { w.Write(ulong.MaxValue); return; }
        w.Write((ulong)bytes.Length);
        if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
        w.Write(0);
    }

    static void Done(BinaryWriter w, byte token, int status, int command, long count)
    {
        w.Write(token);
        w.Write((ushort)status);
        w.Write((ushort)command);
        w.Write(count);
    }

    static void BVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }

    // A failed request: the ERROR token with MariaDB's message, then a DONE marked as an error
    static void Error(BinaryWriter w, Exception e, byte done)
    {
        Error(w, e is MySqlException m ? m.Number : 50000, e.Message);
        Done(w, done, 2, 0, 0);
    }

    static void Error(BinaryWriter w, int number, string message)
    {
        byte[] body = Tokens(e =>
        {
            e.Write(number);
            e.Write(new byte[] { 1, 16 });
            e.Write((ushort)message.Length);
            e.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(e, "SqlServer stand-in");
            BVarChar(e, "");
            e.Write(0);
        });
        w.Write((byte)0xAA);
        w.Write((ushort)body.Length);
        w.Write(body);
    }
}

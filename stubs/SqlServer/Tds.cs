// Stand-in for SQL Server used to run this project's database jobs on Linux/Mono; it is not a SQL Server.
// This file: the TDS side (MS-TDS): packets, PRELOGIN, LOGIN7, SQLBatch, RPC, ATTENTION and the reply tokens.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

// One client connection. Requests are answered in order, so an ATTENTION (cancel) is acknowledged
// (DONE with DONE_ATTN) after the reply of the request it cancels.
public class TdsSession
{
    /// <summary>
    /// Only these request types are handled. After login, others that SQL Server serves, such as
    /// bulk load or transaction manager requests, get error 40000.
    /// </summary>
    const byte Prelogin = 0x12, Login7 = 0x10, SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS

    readonly TcpClient client;
    readonly Catalog catalog;
    readonly Dictionary<string, string> logins;
    readonly string serverName;
    readonly int spid;
    NetworkStream stream;
    int packetSize = 4096;
    byte packetId;
    uint tdsVersion;
    Engine engine;

    public TdsSession(TcpClient client, Catalog catalog, Dictionary<string, string> logins, string instance, int spid) =>
        (this.client, this.catalog, this.logins, this.spid, serverName) = (client, catalog, logins, spid, Environment.MachineName + "\\" + instance);

    public void Run()
    {
        try
        {
            stream = client.GetStream();
            byte type, status;
            for (byte[] m; (m = ReadMessage(out type, out status)) != null;)
            {
                var reply = new Reply(serverName, type == Rpc);
                // The client's PRELOGIN options are not read, so the answer is the same whatever
                // the client asks; SQL Server weighs the client's encryption request.
                if (type == Prelogin) SendPrelogin();
                else if (type == Login7) { if (!Login(m)) break; }
                else if (type == Attention) Send(reply.Attention());
                else if (engine == null) break;
                else
                {
                    if ((status & 0x18) != 0) engine.Reset(reply);
                    if (type == SqlBatch) engine.Execute(Encoding.Unicode.GetString(m, Headers(m), m.Length - Headers(m)), new Dictionary<string, object>(), reply);
                    else if (type == Rpc) DoRpc(m, reply);
                    else reply.Error(new SqlError(40000, "Request type 0x" + type.ToString("X2") + " is not supported by this SQL Server stand-in."));
                    Send(reply.Finish());
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        finally
        {
            if (engine != null) engine.Dispose();
            client.Close();
        }
    }

    // A message: the packets up to the one with the EOM status bit; type and status come from the first.
    byte[] ReadMessage(out byte type, out byte status)
    {
        var data = new MemoryStream();
        byte[] header = new byte[8];
        type = status = 0;
        for (bool first = true; ; first = false)
        {
            if (!ReadExact(header)) return null;
            if (first) { type = header[0]; status = header[1]; }
            byte[] body = new byte[Math.Max(0, ((header[2] << 8) | header[3]) - 8)];
            if (!ReadExact(body)) return null;
            data.Write(body, 0, body.Length);
            if ((header[1] & 0x01) != 0) return data.ToArray();
        }
    }

    bool ReadExact(byte[] buffer)
    {
        for (int done = 0, n; done < buffer.Length; done += n)
            if ((n = stream.Read(buffer, done, buffer.Length - done)) <= 0) return false;
        return true;
    }

    // Sends a reply as packets of type 0x04 (tabular result) of the negotiated size.
    void Send(byte[] data)
    {
        for (int offset = 0, n; offset == 0 || offset < data.Length; offset += n)
        {
            n = Math.Min(packetSize - 8, data.Length - offset);
            byte[] header = { 0x04, (byte)(offset + n >= data.Length ? 0x01 : 0x00), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(spid >> 8), (byte)spid, ++packetId, 0 };
            byte[] packet = header.Concat(new ArraySegment<byte>(data, offset, n)).ToArray();
            stream.Write(packet, 0, packet.Length);
        }
    }

    // PRELOGIN answer: VERSION 15.0.2000, ENCRYPTION NOT_SUP (no TLS at all), INSTOPT ok, THREADID, MARS off.
    void SendPrelogin()
    {
        byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0x00 }, new byte[0], new byte[] { 0x00 } };
        var w = new TokenWriter();
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; offset += options[i++].Length) w.Bytes(new byte[] { (byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length });
        w.Byte(0xFF);
        foreach (byte[] o in options) w.Bytes(o);
        Send(w.ToArray());
    }

    // LOGIN7: SQL login checked against --login; the database asked for (else master) becomes current.
    bool Login(byte[] m)
    {
        var reply = new Reply(serverName, false);
        tdsVersion = Math.Min(BitConverter.ToUInt32(m, 4), 0x74000004u);
        string user = LoginString(m, 40), password = LoginString(m, 44, true), database = LoginString(m, 68), known;
        string db = catalog.Find(database.Length == 0 ? "master" : database);
        // Integrated (SSPI) logins are refused here whenever this flag is set; SQL Server accepts
        // Windows logins.
        if ((m[25] & 0x80) != 0)
            reply.Error(new SqlError(18452, "Login failed. The login is from an untrusted domain and cannot be used with Integrated authentication.", 14));
        else if (!logins.TryGetValue(user, out known) || known != password)
            reply.Error(new SqlError(18456, "Login failed for user '" + user + "'.", 14));
        else if (db == null)
        {
            reply.Error(new SqlError(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 11));
            reply.Error(new SqlError(18456, "Login failed for user '" + user + "'.", 14));
        }
        else
        {
            int size = BitConverter.ToInt32(m, 8);
            size = size < 512 ? 4096 : Math.Min(size, 32767);
            engine = new Engine(catalog, db);
            reply.EnvChange(1, db, "master");
            reply.Info(5701, "Changed database context to '" + db + "'.");
            reply.EnvChange(7, Collation);
            reply.EnvChange(2, "us_english", "");
            reply.LoginAck(tdsVersion);
            reply.EnvChange(4, size.ToString(), "4096");
            Send(reply.Finish());
            packetSize = size;
            return true;
        }
        Send(reply.Finish());
        return false;
    }

    static string LoginString(byte[] m, int at, bool password = false)
    {
        byte[] b = new byte[BitConverter.ToUInt16(m, at + 2) * 2];
        Buffer.BlockCopy(m, BitConverter.ToUInt16(m, at), b, 0, b.Length);
        for (int i = 0; password && i < b.Length; i++)
        {
            int x = b[i] ^ 0xA5;
            b[i] = (byte)(((x & 0x0F) << 4) | (x >> 4));
        }
        return Encoding.Unicode.GetString(b);
    }

    // RPC: sp_executesql (by id 10 or by name) and procedures called by name, with their parameters.
    void DoRpc(byte[] m, Reply reply)
    {
        var r = new TdsReader(m) { Pos = Headers(m) };
        while (r.Pos < m.Length)
        {
            int nameLength = r.UShort();
            // Of the well-known procedure ids, only 10 gets a name here; the others, such as
            // sp_prepare or sp_execute, which SQL Server serves, become "?".
            string proc = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "?") : r.Chars(nameLength);
            r.UShort();
            var args = new List<KeyValuePair<string, object>>();
            try
            {
                while (r.Pos < m.Length && m[r.Pos] < 0x80)
                {
                    string name = r.Chars(r.Byte()).ToLowerInvariant();
                    // The status flags are skipped here, and the reply writes no RETURNVALUE
                    // token, so output parameters come back unchanged. SQL Server returns them
                    // with RETURNVALUE tokens.
                    r.Byte();
                    args.Add(new KeyValuePair<string, object>(name, r.TypedValue()));
                }
            }
            catch (NotSupportedException e)
            {
                reply.Error(new SqlError(8016, e.Message));
                return;
            }
            if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && args.Count > 0)
            {
                var parameters = new Dictionary<string, object>();
                foreach (var a in args.Skip(2)) parameters[a.Key] = a.Value;
                engine.Execute(Convert.ToString(args[0].Value), parameters, reply);
            }
            else engine.CallProcedure(proc, args, reply);
            if (r.Pos < m.Length) r.Byte();
        }
    }

    // Where the request data starts: after ALL_HEADERS (TDS 7.2 and later).
    int Headers(byte[] m) => tdsVersion >= 0x72000000 && m.Length >= 4 ? BitConverter.ToInt32(m, 0) : 0;
}

// Reads TDS values from a request.
public class TdsReader
{
    readonly byte[] data;
    public int Pos;

    public TdsReader(byte[] data) => this.data = data;

    public byte Byte() => data[Pos++];
    public int UShort() => BitConverter.ToUInt16(Take(2), 0);
    public string Chars(int n) => Encoding.Unicode.GetString(Take(n * 2));
    byte[] Take(int n)
    {
        var b = new byte[n];
        Buffer.BlockCopy(data, (Pos += n) - n, b, 0, n);
        return b;
    }

    // A parameter's TYPE_INFO and value, as a .NET value (DBNull for NULL).
    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: // INTN, BITN, FLTN, DATETIMN, GUIDN
                Byte();
                int n = Byte();
                if (n == 0) return DBNull.Value;
                byte[] b = Take(n);
                if (type == 0x68) return b[0] != 0;
                if (type == 0x24) return new Guid(b);
                if (type == 0x6D) return n == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                if (type == 0x6F && n == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                if (type == 0x6F) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b, 0) : n == 4 ? BitConverter.ToInt32(b, 0) : (object)BitConverter.ToInt64(b, 0);
            case 0x6A: case 0x6C: // DECIMALN, NUMERICN: length, precision, scale; value: length, sign, magnitude
                Pos += 2;
                byte scale = Byte(), length = Byte();
                if (length == 0) return DBNull.Value;
                bool positive = Byte() == 1;
                byte[] mag = new byte[16];
                Buffer.BlockCopy(Take(length - 1), 0, mag, 0, length - 1);
                return new decimal(BitConverter.ToInt32(mag, 0), BitConverter.ToInt32(mag, 4), BitConverter.ToInt32(mag, 8), !positive, scale);
            case 0xE7: case 0xEF: // NVARCHAR, NCHAR: max length, collation; value: USHORT length or PLP for (max)
                int max = UShort();
                Pos += 5;
                byte[] bytes = max == 0xFFFF ? Plp() : (n = UShort()) == 0xFFFF ? null : Take(n);
                return bytes == null ? DBNull.Value : (object)Encoding.Unicode.GetString(bytes);
        }
        // Types outside these cases, such as VARCHAR, VARBINARY, DATE or DATETIME2, which SQL
        // Server takes, end in this exception; DoRpc turns it into error 8016 for the request.
        throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by this SQL Server stand-in.");
    }

    // A (max) value: total length, then chunks each with its length, ended by a zero length.
    byte[] Plp()
    {
        ulong total = BitConverter.ToUInt64(data, Pos);
        Pos += 8;
        if (total == ulong.MaxValue) return null;
        var all = new MemoryStream();
        for (int n; (n = BitConverter.ToInt32(Take(4), 0)) != 0;) all.Write(Take(n), 0, n);
        return all.ToArray();
    }
}

// Writes little-endian values, TDS strings and length-prefixed tokens.
public class TokenWriter
{
    readonly MemoryStream s = new MemoryStream();

    public void Byte(int b) => s.WriteByte((byte)b);
    public void Bytes(byte[] b) => s.Write(b, 0, b.Length);
    public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
    public void Int(int v) => Bytes(BitConverter.GetBytes(v));
    public void Long(long v) => Bytes(BitConverter.GetBytes(v));
    public void BVarChar(string v) => Bytes(new[] { (byte)Math.Min(v.Length, 255) }.Concat(Encoding.Unicode.GetBytes(v.Substring(0, Math.Min(v.Length, 255)))).ToArray());
    public byte[] ToArray() => s.ToArray();

    // A token with a USHORT length: the token byte, the length, then what body writes.
    public void Token(int token, Action body)
    {
        Byte(token);
        long start = s.Length + 2;
        UShort(0);
        body();
        s.Position = start - 2;
        UShort((int)(s.Length - start));
        s.Position = s.Length;
    }
}

// A result column: TDS type and length, and the declared SQLite type it came from.
public class Column
{
    public const byte IntN = 0x26, BitN = 0x68, FltN = 0x6D, DateTimeN = 0x6F, GuidN = 0x24, NVarChar = 0xE7;
    public string Name, Declared;
    public byte Type;
    public int Size;

    public void Set(byte type, int size) => (Type, Size) = (type, size);
}

// The token stream of one reply. Each DONE is held back one step so that all but the last carry DONE_MORE;
// inside an RPC they are DONEINPROC and the reply ends with RETURNSTATUS and DONEPROC.
public class Reply
{
    readonly TokenWriter w = new TokenWriter();
    readonly string server;
    readonly bool proc;
    bool pending, anyError;
    int pendingStatus, pendingCmd;
    long pendingCount;

    public Reply(string server, bool proc) => (this.server, this.proc) = (server, proc);

    void Flush()
    {
        if (pending) Done(proc ? 0xFF : 0xFD, pendingStatus | 0x01, pendingCmd, pendingCount);
        pending = false;
    }

    void Done(int token, int status, int cmd, long count)
    {
        w.Byte(token);
        w.UShort(status);
        w.UShort(cmd);
        w.Long(count);
    }

    // A statement finished; its row count goes out with DONE_COUNT when counted.
    public void StatementDone(int cmd, long count, bool counted)
    {
        Flush();
        pending = true;
        pendingStatus = counted ? 0x10 : 0;
        pendingCmd = cmd;
        pendingCount = counted ? Math.Max(0, count) : 0;
    }

    public void Error(SqlError e)
    {
        Message(0xAA, e.Number, e.State, e.Class, e.Message);
        anyError = pending = true;
        pendingStatus = 0x02;
        pendingCmd = 0;
        pendingCount = 0;
    }

    public void Info(int number, string text) => Message(0xAB, number, 1, 0, text);

    void Message(int token, int number, byte state, byte cls, string text)
    {
        Flush();
        w.Token(token, () =>
        {
            w.Int(number);
            w.Byte(state);
            w.Byte(cls);
            w.UShort(text.Length);
            w.Bytes(Encoding.Unicode.GetBytes(text));
            w.BVarChar(server);
            w.BVarChar("");
            w.Int(1);
        });
    }

    public void EnvChange(int type, string newValue, string oldValue) => EnvChange(type, () => { w.BVarChar(newValue); w.BVarChar(oldValue); });

    public void EnvChange(int type, byte[] newValue) => EnvChange(type, () => { w.Byte(newValue.Length); w.Bytes(newValue); w.Byte(0); });

    void EnvChange(int type, Action values)
    {
        Flush();
        w.Token(0xE3, () =>
        {
            w.Byte(type);
            values();
        });
    }

    public void LoginAck(uint tdsVersion)
    {
        w.Token(0xAD, () =>
        {
            w.Byte(1);
            for (int shift = 24; shift >= 0; shift -= 8) w.Byte((int)(tdsVersion >> shift));
            w.BVarChar("SQL Server stand-in (SQLite)");
            w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        });
    }

    public byte[] Attention()
    {
        Done(0xFD, 0x20, 0, 0);
        return w.ToArray();
    }

    // COLMETADATA and a ROW token for each row; the values already have their column's .NET type.
    public void Result(List<Column> columns, List<object[]> rows)
    {
        Flush();
        w.Byte(0x81);
        w.UShort(columns.Count);
        foreach (Column c in columns)
        {
            // Every column is sent with user type 0 and only the nullable flag, whatever its table
            // declares. SQL Server sends each column's real nullability, identity and updatable
            // flags.
            w.Int(0);
            w.UShort(0x0001);
            w.Byte(c.Type);
            if (c.Type != Column.NVarChar) w.Byte(c.Size);
            else
            {
                w.UShort(c.Size);
                w.Bytes(TdsSession.Collation);
            }
            w.BVarChar(c.Name);
        }
        foreach (object[] row in rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < columns.Count; i++) Value(columns[i], row[i]);
        }
    }

    void Value(Column c, object v)
    {
        if (c.Type == Column.NVarChar)
        {
            // NVARCHAR(n): USHORT length; NVARCHAR(max): PLP (total length, one chunk, zero terminator)
            byte[] b = v is DBNull ? null : Encoding.Unicode.GetBytes((string)v);
            if (c.Size != 0xFFFF) w.UShort(b == null ? 0xFFFF : b.Length);
            else w.Long(b == null ? -1 : b.Length);
            if (b == null) return;
            if (c.Size == 0xFFFF && b.Length > 0) w.Int(b.Length);
            w.Bytes(b);
            if (c.Size == 0xFFFF) w.Int(0);
            return;
        }
        if (v is DBNull) { w.Byte(0); return; }
        w.Byte(c.Size);
        if (c.Type == Column.IntN)
        {
            byte[] n = BitConverter.GetBytes((long)v);
            w.Bytes(c.Size == 8 ? n : new ArraySegment<byte>(n, 0, c.Size).ToArray());
        }
        else if (c.Type == Column.BitN) w.Byte((bool)v ? 1 : 0);
        else if (c.Type == Column.FltN) w.Bytes(BitConverter.GetBytes((double)v));
        else if (c.Type == Column.GuidN) w.Bytes(((Guid)v).ToByteArray());
        else if (c.Type == Column.DateTimeN)
        {
            // DATETIME: days since 1900-01-01 and the time of day in 1/300 seconds
            DateTime t = (DateTime)v;
            long ticks = (long)Math.Round(t.TimeOfDay.TotalMilliseconds * 0.3);
            w.Int((t.Date - new DateTime(1900, 1, 1)).Days + (ticks >= 300L * 86400 ? 1 : 0));
            w.Int(ticks >= 300L * 86400 ? 0 : (int)ticks);
        }
    }

    public byte[] Finish()
    {
        if (proc)
        {
            Flush();
            w.Byte(0x79);
            // The return status is 1 after any error and 0 otherwise; SQL Server sends the value
            // of the procedure's RETURN.
            w.Int(anyError ? 1 : 0);
            Done(0xFE, anyError ? 0x02 : 0, 0, 0);
        }
        else if (pending) Done(0xFD, pendingStatus, pendingCmd, pendingCount);
        else Done(0xFD, 0, 0, 0);
        return w.ToArray();
    }
}

// Stand-in for Microsoft SQL Server, used only here (see README): a small TDS server that hands every
// statement to PostgreSQL through Npgsql and returns the rows, so that System.Data.SqlClient under Mono
// talks to it as to SQL Server. Usage: dotnet TdsServer.dll <port> <npgsql-connection-string>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Npgsql;

/// <summary>
/// Accepts connections on the loopback address only and gives each one a background thread running
/// a Session, which reads TDS messages, answers prelogin and login, and runs batches and
/// sp_executesql calls on its own PostgreSQL connection, turning the result sets into TDS tokens.
/// Unlike SQL Server, it hands T-SQL to PostgreSQL unchanged apart from rewriting SELECT TOP n into
/// LIMIT n, so any other T-SQL syntax fails with whatever error PostgreSQL gives.
/// </summary>
static class TdsServer
{
    static string connString;

    static void Main(string[] args)
    {
        connString = args[1];
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("TDS stand-in listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Session(client, connString).Run()) { IsBackground = true }.Start();
        }
    }
}

class Session
{
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1_General_CI_AS
    readonly TcpClient client;
    readonly NetworkStream net;
    readonly string connString;
    NpgsqlConnection pg;

    public Session(TcpClient client, string connString)
    {
        this.client = client;
        this.connString = connString;
        net = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte type;
                byte[] msg = ReadMessage(out type);
                if (msg == null) break;
                switch (type)
                {
                    // The prelogin reply always says encryption is not supported, where SQL Server
                    // can negotiate TLS.
                    case 0x12: Send(0x04, PreloginReply()); break;
                    case 0x10: Send(0x04, LoginReply(msg)); break;
                    case 0x01: Send(0x04, Batch(Encoding.Unicode.GetString(msg, SkipHeaders(msg), msg.Length - SkipHeaders(msg)), null)); break;
                    case 0x03: Send(0x04, Rpc(msg)); break;
                    // An attention only gets a DONE with the attention bit set. Unlike SQL Server,
                    // nothing is cancelled, since each request is answered in full before the next
                    // message is read.
                    case 0x06: Send(0x04, Done(0x20, 0, 0)); break; // attention: acknowledge
                    // Any other message type gets an empty DONE, where SQL Server would reject it.
                    default: Send(0x04, Done(0, 0, 0)); break;
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally
        {
            if (pg != null) pg.Dispose();
            client.Close();
        }
    }

    // ---- packets ----

    byte[] ReadMessage(out byte type)
    {
        type = 0;
        var body = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            if (!ReadFull(header, 8)) return null;
            type = header[0];
            int len = (header[2] << 8 | header[3]) - 8;
            var data = new byte[len];
            if (!ReadFull(data, len)) return null;
            body.Write(data, 0, len);
            if ((header[1] & 0x01) != 0) return body.ToArray();
        }
    }

    bool ReadFull(byte[] buf, int count)
    {
        for (int got = 0, n; got < count; got += n)
            if ((n = net.Read(buf, got, count - got)) <= 0) return false;
        return true;
    }

    void Send(byte type, byte[] payload)
    {
        int max = PacketSize - 8, pos = 0;
        byte id = 1;
        do
        {
            int n = Math.Min(max, payload.Length - pos);
            var p = new byte[n + 8];
            p[0] = type;
            p[1] = (byte)(pos + n == payload.Length ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
            p[6] = id++;
            Buffer.BlockCopy(payload, pos, p, 8, n);
            net.Write(p, 0, p.Length);
            pos += n;
        } while (pos < payload.Length);
    }

    // ---- PRELOGIN and LOGIN7 ----

    static byte[] PreloginReply()
    {
        // options: VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID (empty), MARS (off)
        var o = new BinaryWriter(new MemoryStream());
        byte[][] data = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int offset = data.Length * 5 + 1;
        for (int i = 0; i < data.Length; i++)
        {
            o.Write((byte)i); o.Write(BE16(offset)); o.Write(BE16(data[i].Length));
            offset += data[i].Length;
        }
        o.Write((byte)0xFF);
        foreach (var d in data) o.Write(d);
        return ((MemoryStream)o.BaseStream).ToArray();
    }

    static byte[] BE16(int v) { return new[] { (byte)(v >> 8), (byte)v }; }

    byte[] LoginReply(byte[] login)
    {
        uint tdsVersion = BitConverter.ToUInt32(login, 4);
        try
        {
            // Unlike SQL Server, the user name, password and database sent in LOGIN7 are ignored.
            // The session signs in with the PostgreSQL connection string from the command line and
            // reports that connection's database as the current one.
            if (pg == null) { pg = new NpgsqlConnection(connString); pg.Open(); }
        }
        catch (Exception e) { pg = null; return Error("Login failed: " + e.Message); }
        var w = Writer();
        EnvChange(w, 1, BVarChar(pg.Database), BVarChar("master"));
        var coll = new byte[6]; coll[0] = 5; Buffer.BlockCopy(Collation, 0, coll, 1, 5);
        EnvChange(w, 7, coll, new byte[] { 0 });
        EnvChange(w, 4, BVarChar(PacketSize.ToString()), BVarChar(PacketSize.ToString()));
        var ack = new MemoryStream();
        ack.WriteByte(1);
        ack.Write(new[] { (byte)(tdsVersion >> 24), (byte)(tdsVersion >> 16), (byte)(tdsVersion >> 8), (byte)tdsVersion }, 0, 4);
        var name = BVarChar("Microsoft SQL Server");
        ack.Write(name, 0, name.Length);
        ack.Write(new byte[] { 16, 0, 0x0F, 0xA0 }, 0, 4);
        w.Write((byte)0xAD); w.Write((ushort)ack.Length); w.Write(ack.ToArray());
        w.Write(Done(0, 0, 0));
        return Bytes(w);
    }

    static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3); w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type); w.Write(newValue); w.Write(oldValue);
    }

    static byte[] BVarChar(string s)
    {
        var b = Encoding.Unicode.GetBytes(s);
        var r = new byte[b.Length + 1];
        r[0] = (byte)s.Length;
        Buffer.BlockCopy(b, 0, r, 1, b.Length);
        return r;
    }

    // ---- requests ----

    static int SkipHeaders(byte[] msg) { return (int)BitConverter.ToUInt32(msg, 0); } // ALL_HEADERS total length

    byte[] Rpc(byte[] msg)
    {
        try { return RpcRun(msg); }
        catch (Exception e) { return Error(e.Message); }
    }

    byte[] RpcRun(byte[] msg)
    {
        var r = new BinaryReader(new MemoryStream(msg));
        r.BaseStream.Position = SkipHeaders(msg);
        int nameLen = r.ReadUInt16();
        string proc = nameLen == 0xFFFF ? "#" + r.ReadUInt16() : Encoding.Unicode.GetString(r.ReadBytes(nameLen * 2));
        r.ReadUInt16(); // option flags
        // sp_reset_connection only gets a DONE, and no session state is reset, unlike SQL Server.
        if (proc.EndsWith("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) return Done(0, 0, 0);
        // Any other procedure is refused, where SQL Server would run it. #10 is the numeric
        // procedure id of sp_executesql.
        if (proc != "#10" && !proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
            return Error("The SQL Server stand-in only runs sp_executesql, not " + proc);
        string sql = null;
        var ps = new List<NpgsqlParameter>();
        for (int i = 0; r.BaseStream.Position < msg.Length; i++)
        {
            if (msg[r.BaseStream.Position] == 0x80 || msg[r.BaseStream.Position] == 0xFF) break; // next batched RPC: ignored
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte(); // status flags
            object value = ReadValue(r);
            if (i == 0) sql = (string)value;
            else if (i > 1) ps.Add(new NpgsqlParameter(name.TrimStart('@'), value ?? DBNull.Value));
        }
        return Batch(sql, ps);
    }

    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: // INTN
            {
                r.ReadByte(); int len = r.ReadByte();
                switch (len)
                {
                    case 0: return null;
                    case 1: return (short)r.ReadByte();
                    case 2: return r.ReadInt16();
                    case 4: return r.ReadInt32();
                    default: return r.ReadInt64();
                }
            }
            case 0x68: // BITN
                r.ReadByte(); return r.ReadByte() == 0 ? null : (object)(r.ReadByte() != 0);
            case 0x6D: // FLTN
            {
                r.ReadByte(); int len = r.ReadByte();
                return len == 0 ? null : len == 4 ? (object)(double)r.ReadSingle() : r.ReadDouble();
            }
            case 0x6A: case 0x6C: // DECIMALN, NUMERICN
            {
                r.ReadByte(); r.ReadByte(); int scale = r.ReadByte(); int len = r.ReadByte();
                if (len == 0) return null;
                bool positive = r.ReadByte() == 1;
                var mag = new BigInteger(r.ReadBytes(len - 1), isUnsigned: true);
                decimal d = (decimal)mag / (decimal)BigInteger.Pow(10, scale);
                return positive ? d : -d;
            }
            case 0x6F: // DATETIMEN
            {
                r.ReadByte(); int len = r.ReadByte();
                if (len == 0) return null;
                int days = len == 4 ? r.ReadUInt16() : r.ReadInt32();
                long ticks = len == 4 ? r.ReadUInt16() * 60L * 300 : r.ReadUInt32();
                return new DateTime(1900, 1, 1).AddDays(days).AddTicks(ticks * TimeSpan.TicksPerSecond / 300);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: // NVARCHAR, NCHAR, BIGVARCHR, BIGCHAR
            {
                bool wide = type == 0xE7 || type == 0xEF;
                int max = r.ReadUInt16(); r.ReadBytes(5);
                byte[] data;
                if (max == 0xFFFF) // PLP
                {
                    if (r.ReadUInt64() == ulong.MaxValue) return null;
                    var ms = new MemoryStream();
                    for (int n; (n = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(n), 0, n);
                    data = ms.ToArray();
                }
                else
                {
                    int len = r.ReadUInt16();
                    if (len == 0xFFFF) return null;
                    data = r.ReadBytes(len);
                }
                return wide ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
            }
            case 0x63: case 0x23: // NTEXT, TEXT
            {
                r.ReadInt32(); r.ReadBytes(5);
                int len = r.ReadInt32();
                if (len == -1) return null;
                var data = r.ReadBytes(len);
                return type == 0x63 ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
            }
            default:
                throw new NotSupportedException("The SQL Server stand-in cannot read parameters of TDS type 0x" + type.ToString("X2"));
        }
    }

    // ---- execution and results ----

    byte[] Batch(string sql, List<NpgsqlParameter> ps)
    {
        var w = Writer();
        long lastDone = -1;
        try
        {
            using (var cmd = new NpgsqlCommand(FixTop(sql), pg))
            {
                if (ps != null) foreach (var p in ps) cmd.Parameters.Add(p);
                using (var rd = cmd.ExecuteReader())
                {
                    do
                    {
                        if (rd.FieldCount == 0) continue;
                        var rows = new List<object[]>();
                        while (rd.Read())
                        {
                            var row = new object[rd.FieldCount];
                            rd.GetValues(row);
                            rows.Add(row);
                        }
                        WriteResult(w, rd, rows);
                        lastDone = w.BaseStream.Position;
                        w.Write(Done(0x11, 0xC1, rows.Count)); // DONE_MORE | DONE_COUNT, SELECT
                    } while (rd.NextResult());
                    rd.Close();
                    if (rd.RecordsAffected >= 0) w.Write(Done(0x10, 0xC3, rd.RecordsAffected));
                    else if (lastDone >= 0) { w.Flush(); ((MemoryStream)w.BaseStream).GetBuffer()[lastDone + 1] = 0x10; }
                    else w.Write(Done(0, 0, 0));
                }
            }
        }
        catch (Exception e)
        {
            // A SET statement that PostgreSQL rejects is reported as done, with no error, so the
            // option it sets has no effect here.
            if (sql.TrimStart().StartsWith("SET ", StringComparison.OrdinalIgnoreCase)) return Done(0, 0, 0);
            w.Write(Error(e is PostgresException pe ? pe.MessageText : e.Message));
        }
        return Bytes(w);
    }

    static byte[] Error(string message)
    {
        var w = Writer();
        var body = new BinaryWriter(new MemoryStream());
        // Every error is sent with number 50000, state 1 and severity 16, whatever PostgreSQL
        // reported, instead of SQL Server's own error numbers.
        body.Write(50000); body.Write((byte)1); body.Write((byte)16);
        body.Write((ushort)message.Length); body.Write(Encoding.Unicode.GetBytes(message));
        body.Write(BVarChar("TdsServer")); body.Write((byte)0); body.Write(1);
        var b = Bytes(body);
        w.Write((byte)0xAA); w.Write((ushort)b.Length); w.Write(b);
        w.Write(Done(0x02, 0, 0));
        return Bytes(w);
    }

    static byte[] Done(ushort status, ushort curCmd, long count)
    {
        var w = Writer();
        w.Write((byte)0xFD); w.Write(status); w.Write(curCmd); w.Write(count);
        return Bytes(w);
    }

    enum Kind { Int4, Int8, Decimal, Text, DateTime, Bit, Float }

    static void WriteResult(BinaryWriter w, NpgsqlDataReader rd, List<object[]> rows)
    {
        int n = rd.FieldCount;
        var kinds = new Kind[n];
        var scale = new int[n];
        var plp = new bool[n];
        for (int i = 0; i < n; i++)
        {
            Type t = rd.GetFieldType(i);
            kinds[i] = t == typeof(short) || t == typeof(int) ? Kind.Int4 : t == typeof(long) ? Kind.Int8
                : t == typeof(decimal) ? Kind.Decimal : t == typeof(DateTime) || t == typeof(DateOnly) ? Kind.DateTime : t == typeof(bool) ? Kind.Bit
                : t == typeof(float) || t == typeof(double) ? Kind.Float : Kind.Text;
            foreach (var row in rows)
            {
                if (row[i] is DBNull) continue;
                if (kinds[i] == Kind.Decimal) scale[i] = Math.Max(scale[i], (decimal.GetBits((decimal)row[i])[3] >> 16) & 0xFF);
                if (kinds[i] == Kind.Text && (row[i] = Str(row[i])).ToString().Length > 4000) plp[i] = true;
            }
        }
        w.Write((byte)0x81); w.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            w.Write(0); w.Write((ushort)0x0001); // user type, flags: nullable
            switch (kinds[i])
            {
                case Kind.Int4: w.Write((byte)0x26); w.Write((byte)4); break;
                case Kind.Int8: w.Write((byte)0x26); w.Write((byte)8); break;
                // Decimal columns always report precision 38 and the largest scale found in the
                // returned rows, not the declared type of the column.
                case Kind.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write((byte)scale[i]); break;
                case Kind.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                case Kind.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case Kind.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                default: w.Write((byte)0xE7); w.Write((ushort)(plp[i] ? 0xFFFF : 8000)); w.Write(Collation); break;
            }
            w.Write(BVarChar(rd.GetName(i)));
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < n; i++)
            {
                object v = row[i];
                bool isNull = v is DBNull;
                switch (kinds[i])
                {
                    case Kind.Int4: w.Write((byte)(isNull ? 0 : 4)); if (!isNull) w.Write(Convert.ToInt32(v)); break;
                    case Kind.Int8: w.Write((byte)(isNull ? 0 : 8)); if (!isNull) w.Write((long)v); break;
                    case Kind.Bit: w.Write((byte)(isNull ? 0 : 1)); if (!isNull) w.Write((bool)v); break;
                    case Kind.Float: w.Write((byte)(isNull ? 0 : 8)); if (!isNull) w.Write(Convert.ToDouble(v)); break;
                    case Kind.Decimal:
                        w.Write((byte)(isNull ? 0 : 17));
                        if (isNull) break;
                        decimal d = (decimal)v;
                        int[] bits = decimal.GetBits(d);
                        var mag = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                        mag *= BigInteger.Pow(10, scale[i] - ((bits[3] >> 16) & 0xFF));
                        w.Write((byte)(d < 0 ? 0 : 1));
                        var mb = new byte[16];
                        mag.TryWriteBytes(mb, out _, isUnsigned: true);
                        w.Write(mb);
                        break;
                    case Kind.DateTime:
                        w.Write((byte)(isNull ? 0 : 8));
                        if (isNull) break;
                        DateTime dt = v is DateOnly od ? od.ToDateTime(TimeOnly.MinValue) : (DateTime)v;
                        long t300 = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                        int days = (int)(dt.Date - new DateTime(1900, 1, 1)).TotalDays;
                        if (t300 >= 300L * 86400) { days++; t300 = 0; }
                        w.Write(days); w.Write((uint)t300);
                        break;
                    default:
                        byte[] s = isNull ? null : Encoding.Unicode.GetBytes((string)v);
                        if (plp[i])
                        {
                            if (isNull) { w.Write(ulong.MaxValue); break; }
                            w.Write((ulong)s.Length);
                            if (s.Length > 0) { w.Write(s.Length); w.Write(s); }
                            w.Write(0);
                        }
                        else { w.Write((ushort)(isNull ? 0xFFFF : s.Length)); if (!isNull) w.Write(s); }
                        break;
                }
            }
        }
    }

    static string Str(object v)
    {
        return v is string s ? s : Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    // T-SQL's "SELECT TOP n ..." becomes "SELECT ... LIMIT n" at the end of that (sub)query.
    static readonly Regex Top = new Regex(@"\bSELECT(\s+)TOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);

    static string FixTop(string sql)
    {
        for (Match m = Top.Match(sql); m.Success; m = Top.Match(sql))
        {
            int start = m.Index + m.Length, i = start, depth = 0;
            for (; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'') { i = sql.IndexOf('\'', i + 1); if (i < 0) { i = sql.Length; break; } }
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) break;
                else if (c == ';' && depth == 0) break;
            }
            sql = sql.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + sql.Substring(start, i - start)
                + "\nLIMIT " + m.Groups[2].Value + sql.Substring(i);
        }
        return sql;
    }

    static BinaryWriter Writer() { return new BinaryWriter(new MemoryStream(), Encoding.Unicode); }

    static byte[] Bytes(BinaryWriter w) { w.Flush(); return ((MemoryStream)w.BaseStream).ToArray(); }
}

// Stand-in for SQL Server used to run this project's database jobs on Linux/Mono; it is not a SQL Server.
// A small TDS server on 127.0.0.1 that keeps each database in a SQLite file and hands the SQL to SQLite.
// This file: command line, the database catalog (DIR/databases.txt) and the SQL Browser answer on UDP 1434.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn;

// An error sent to the client as an ERROR token.
public class SqlError : Exception
{
    public readonly int Number;
    public readonly byte Class, State;

    public SqlError(int number, string message, byte cls = 16, byte state = 1) : base(message) => (Number, Class, State) = (number, cls, state);
}

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null, instance = "SQLEXPRESS";
        int port = 1433;
        var logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            if (args[i] == "--data") data = value;
            else if (args[i] == "--port") port = int.Parse(value);
            else if (args[i] == "--instance") instance = value;
            else if (args[i] == "--login" && value.IndexOf(':') > 0) logins[value.Substring(0, value.IndexOf(':'))] = value.Substring(value.IndexOf(':') + 1);
        }
        if (data == null || logins.Count == 0)
        {
            Console.Error.WriteLine("usage: SqlServer.exe --data DIR [--port 1433] [--instance SQLEXPRESS] --login USER:PASSWORD [--login ...]");
            return 2;
        }
        var catalog = new Catalog(data);
        Engine.RegisterFunctions();
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(() => Browser(instance, port)) { IsBackground = true }.Start();
        Console.WriteLine("listening on " + port);
        Console.Out.Flush();
        for (int spid = 51; ; spid++)
            new Thread(new TdsSession(listener.AcceptTcpClient(), catalog, logins, instance, spid).Run) { IsBackground = true }.Start();
    }

    // SQL Browser (MC-SQLR) on 127.0.0.1:1434: 0x02/0x03 ask for every instance, 0x04 + name + 0x00 for one;
    // the answer is 0x05, its length, and "ServerName;..;InstanceName;..;tcp;PORT;;".
    static void Browser(string instance, int port)
    {
        UdpClient udp;
        try { udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434)); }
        catch (SocketException e)
        {
            Console.Error.WriteLine("SQL Browser port 1434 not available: " + e.Message);
            return;
        }
        // The version in this answer is fixed; the SQL Browser service reports the instance's real
        // version.
        byte[] text = Encoding.ASCII.GetBytes("ServerName;" + Environment.MachineName + ";InstanceName;" + instance + ";IsClustered;No;Version;15.0.2000.5;tcp;" + port + ";;");
        byte[] answer = new byte[] { 0x05, (byte)text.Length, (byte)(text.Length >> 8) }.Concat(text).ToArray();
        while (true)
        {
            var from = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                byte[] q = udp.Receive(ref from);
                if (q.Length > 0 && (q[0] is 0x02 or 0x03 || q[0] == 0x04 && Encoding.ASCII.GetString(q, 1, q.Length - 1).TrimEnd('\0').Equals(instance, StringComparison.OrdinalIgnoreCase)))
                    udp.Send(answer, answer.Length, from);
            }
            catch (SocketException) { }
        }
    }
}

// The databases: master, tempdb, model and msdb are DIR/NAME.sysdb; user databases are SQLite files
// registered in DIR/databases.txt (name=path lines). CREATE DATABASE [x] makes DIR/x.mdf.
public class Catalog
{
    static readonly string[] SystemNames = { "master", "tempdb", "model", "msdb" };
    readonly string dir, registry;
    readonly List<KeyValuePair<string, string>> dbs;

    public Catalog(string dir)
    {
        this.dir = Path.GetFullPath(dir);
        Directory.CreateDirectory(this.dir);
        registry = Path.Combine(this.dir, "databases.txt");
        File.Delete(Path.Combine(this.dir, "tempdb.sysdb"));
        dbs = SystemNames.Select(n => Entry(n, Path.Combine(this.dir, n + ".sysdb"))).ToList();
        if (File.Exists(registry))
            dbs.AddRange(File.ReadAllLines(registry).Where(l => l.IndexOf('=') > 0).Select(l => Entry(l.Substring(0, l.IndexOf('=')), l.Substring(l.IndexOf('=') + 1))));
    }

    static KeyValuePair<string, string> Entry(string name, string path) => new(name.Trim(), path.Trim());

    public static bool IsSystem(string name) => SystemNames.Contains(name.ToLowerInvariant());

    // The name as registered, or null when there is no such database.
    public string Find(string name) => Get(name)?.Key;

    // The SQLite file of a database, or null when there is no such database.
    public string PathOf(string name) => Get(name)?.Value;

    public List<string> Names()
    {
        lock (dbs) return dbs.Select(d => d.Key).ToList();
    }

    KeyValuePair<string, string>? Get(string name)
    {
        lock (dbs)
        {
            int i = dbs.FindIndex(d => d.Key.Equals(name, StringComparison.OrdinalIgnoreCase));
            return i < 0 ? null : dbs[i];
        }
    }

    public void Create(string name)
    {
        string file = Path.Combine(dir, name + ".mdf");
        if (name.Length == 0 || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) throw new SqlError(102, "Incorrect syntax near '" + name + "'.");
        if (File.Exists(file) && Find(name) == null)
            throw new SqlError(5170, "Cannot create file '" + file + "' because it already exists. Change the file path or the file name, and retry the operation.");
        Add(name, file, () =>
        {
            // The .mdf made here is a SQLite file, and no log file is made; SQL Server's CREATE
            // DATABASE writes its own data file format plus an .ldf log.
            using (var c = new Mono.Data.Sqlite.SqliteConnection("Data Source=" + file + ";Version=3"))
            using (var cmd = c.CreateCommand())
            {
                c.Open();
                cmd.CommandText = "PRAGMA user_version = 1";
                cmd.ExecuteNonQuery();
            }
        });
    }

    public void Attach(string name, string file)
    {
        if (!File.Exists(file))
            throw new SqlError(5120, "Unable to open the physical file \"" + file + "\". Operating system error 2: \"2(The system cannot find the file specified.)\".");
        byte[] head = new byte[16];
        using (FileStream f = File.OpenRead(file)) head = head.Take(f.Read(head, 0, 16)).ToArray();
        // An empty file passes this check, and any SQLite file is accepted; SQL Server attaches
        // only its own data files.
        if (head.Length > 0 && Encoding.ASCII.GetString(head) != "SQLite format 3\0")
            throw new SqlError(5172, "The header for file '" + file + "' is not a valid database file header.");
        Add(name, Path.GetFullPath(file), () => { });
    }

    void Add(string name, string file, Action make)
    {
        lock (dbs)
        {
            if (Find(name) != null) throw new SqlError(1801, "Database '" + name + "' already exists. Choose a different database name.");
            make();
            dbs.Add(Entry(name, file));
            Save();
        }
    }

    public void Detach(string name)
    {
        if (IsSystem(name)) throw new SqlError(7940, "System databases master, model, msdb, and tempdb cannot be detached.");
        lock (dbs)
        {
            if (dbs.RemoveAll(d => d.Key.Equals(name, StringComparison.OrdinalIgnoreCase)) == 0)
                throw new SqlError(15010, "The database '" + name + "' does not exist. Supply a valid database name. To see available databases, use sys.databases.");
            Save();
        }
    }

    void Save() => File.WriteAllLines(registry, dbs.Skip(SystemNames.Length).Select(d => d.Key + "=" + d.Value));
}

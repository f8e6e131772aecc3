// Stand-in for SQL Server used to run this project's database jobs on Linux/Mono; it is not a SQL Server.
// This file: running T-SQL statements: USE, SET, IF, CREATE DATABASE, sp_attach_db/sp_detach_db,
// SQL Server DDL made fit for SQLite (IDENTITY, ON [PRIMARY], DEFAULT .. FOR); the rest goes to SQLite as it is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn;

// The T-SQL state of one session: current database and its open SQLite connections.
public class Engine : IDisposable
{
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Regex DateText = new Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$");

    readonly Catalog catalog;
    readonly string loginDatabase;
    readonly Dictionary<string, SqliteConnection> connections = new Dictionary<string, SqliteConnection>();
    string database;
    bool noCount;

    public Engine(Catalog catalog, string database) => (this.catalog, loginDatabase, this.database) = (catalog, database, database);

    public static void RegisterFunctions()
    {
        SqliteFunction.RegisterFunction(typeof(GetDateFunction));
        SqliteFunction.RegisterFunction(typeof(NewIdFunction));
    }

    // The reset-connection flag of a pooled connection: back to the login's database.
    public void Reset(Reply reply)
    {
        noCount = false;
        database = loginDatabase;
        // Only NOCOUNT and the current database are reset. SQL Server's connection reset also
        // drops the session's temporary tables and restores its other SET options.
        reply.EnvChange(18, new byte[0]);
    }

    public void Execute(string sql, Dictionary<string, object> parameters, Reply reply)
    {
        List<Stmt> statements;
        try
        {
            List<Tok> tokens = Lexer.Lex(sql);
            Lexer.RefuseGo(tokens);
            statements = Parser.Parse(tokens);
        }
        catch (SqlError e)
        {
            reply.Error(e);
            return;
        }
        foreach (Stmt s in statements) Run(s, parameters, reply);
    }

    void Run(Stmt s, Dictionary<string, object> p, Reply reply)
    {
        try
        {
            if (s.Block != null)
                foreach (Stmt b in s.Block) Run(b, p, reply);
            else if (s.Condition == null) Simple(s.Tokens, p, reply);
            else if (Condition(s.Condition, p)) Run(s.Then, p, reply);
            else if (s.Else != null) Run(s.Else, p, reply);
        }
        catch (SqlError e) { reply.Error(e); }
        catch (SqliteException e) { reply.Error(FromSqlite(e)); }
    }

    void Simple(List<Tok> t, Dictionary<string, object> p, Reply reply)
    {
        // CREATE DATABASE reads only the name and ignores file specifications and any other
        // options after it, which SQL Server would apply.
        string head = t[0].Text.ToUpperInvariant();
        if (head == "USE")
        {
            string db = catalog.Find(Name(t, 1));
            if (db == null) throw new SqlError(911, "Database '" + Name(t, 1) + "' does not exist. Make sure that the name is entered correctly.");
            reply.EnvChange(1, db, database);
            reply.Info(5701, "Changed database context to '" + db + "'.");
            database = db;
        }
        else if (head == "SET")
        {
            // Only SET NOCOUNT has an effect. Any other SET statement is accepted and ignored,
            // where SQL Server would apply the option.
            if (t.Count > 2 && t[1].Is("NOCOUNT")) noCount = t[2].Is("ON");
        }
        else if (head == "EXEC" || head == "EXECUTE") Exec(t, p, reply);
        else if (head == "CREATE" && t.Count > 1 && t[1].Is("DATABASE")) catalog.Create(Name(t, 2));
        else if (head == "ALTER" && t.Count > 4 && t[1].Is("TABLE") && t.Any(x => x.Is("DEFAULT")) && t.Any(x => x.Is("FOR")))
            AddDefault(Normalize(t));
        else
        {
            List<Tok> n = Normalize(t);
            Query(head == "CREATE" || head == "ALTER" ? Ddl(n) : n, p, reply, head);
            return;
        }
        reply.StatementDone(0, 0, false);
    }

    void Query(List<Tok> tokens, Dictionary<string, object> p, Reply reply, string head)
    {
        var names = new List<string>();
        string sql = Join(tokens, names);
        SqliteConnection c = Connection();
        if (tokens.Any(x => x.IsName && x.Name.Equals("sys", StringComparison.OrdinalIgnoreCase))) RefreshSys(c);
        using (SqliteCommand cmd = Command(c, sql, names, p))
        using (SqliteDataReader r = cmd.ExecuteReader())
        {
            if (r.FieldCount > 0)
            {
                List<Column> columns;
                List<object[]> rows = Read(r, out columns);
                reply.Result(columns, rows);
                reply.StatementDone(0xC1, rows.Count, !noCount);
                return;
            }
            int cmdId = head == "INSERT" ? 0xC3 : head == "DELETE" ? 0xC4 : head == "UPDATE" ? 0xC5 : 0;
            reply.StatementDone(cmdId, r.RecordsAffected, cmdId != 0 && !noCount);
        }
    }

    bool Condition(List<Tok> condition, Dictionary<string, object> p)
    {
        var names = new List<string>();
        string sql = "SELECT CASE WHEN " + Join(Normalize(condition), names) + " THEN 1 ELSE 0 END";
        using (SqliteCommand cmd = Command(Connection(), sql, names, p))
            return Convert.ToInt64(cmd.ExecuteScalar()) == 1;
    }

    // EXEC [master.dbo.]proc args, each argument "@name = value" or a value.
    void Exec(List<Tok> t, Dictionary<string, object> p, Reply reply)
    {
        int i = 1;
        string proc = Name(t, i++);
        while (i < t.Count && t[i].IsPunct("."))
        {
            if (i + 1 < t.Count && t[i + 1].IsPunct(".")) i++;
            proc = Name(t, ++i);
            i++;
        }
        var args = new List<KeyValuePair<string, object>>();
        while (i < t.Count)
        {
            string name = "";
            if (t[i].Kind == TokKind.Param && i + 2 < t.Count && t[i + 1].IsPunct("="))
            {
                name = t[i].Text.ToLowerInvariant();
                i += 2;
            }
            Tok k = t[i++];
            object v = k.Kind == TokKind.Param ? Parameter(p, k.Text.ToLowerInvariant())
                : k.Kind == TokKind.Str ? Regex.Replace(k.Text, "^N?'|'$", "").Replace("''", "'")
                : k.Is("NULL") ? DBNull.Value : (object)k.Name;
            args.Add(new KeyValuePair<string, object>(name, v));
            if (i < t.Count && t[i].IsPunct(",")) i++;
        }
        CallProcedure(proc, args, reply, false);
    }

    // sp_attach_db and sp_detach_db, from EXEC in a batch or called by name over RPC.
    public void CallProcedure(string proc, List<KeyValuePair<string, object>> args, Reply reply, bool rpc = true)
    {
        Func<string, int, string> arg = (name, position) =>
        {
            int i = args.FindIndex(a => a.Key == name);
            if (i < 0 && position < args.Count && args[position].Key == "") i = position;
            if (i < 0 || args[i].Value is DBNull)
                throw new SqlError(201, "Procedure or function '" + proc + "' expects parameter '" + name + "', which was not supplied.");
            return Convert.ToString(args[i].Value, Inv);
        };
        try
        {
            // Only sp_attach_db and sp_detach_db exist. Any other name fails with error 2812, so
            // stored procedures that SQL Server would run are not available.
            string name = proc.ToLowerInvariant();
            // Only @filename1 is used. SQL Server also attaches the further files named by
            // @filename2 onward, which are ignored here.
            if (name == "sp_attach_db") catalog.Attach(arg("@dbname", 0), arg("@filename1", 1));
            else if (name != "sp_detach_db") throw new SqlError(2812, "Could not find stored procedure '" + proc + "'.");
            else
            {
                string db = arg("@dbname", 0), path = catalog.PathOf(db);
                if (db.Equals(database, StringComparison.OrdinalIgnoreCase))
                    throw new SqlError(3703, "Cannot detach the database '" + db + "' because it is currently in use.");
                catalog.Detach(db);
                SqliteConnection c;
                if (path != null && connections.TryGetValue(path, out c))
                {
                    c.Dispose();
                    connections.Remove(path);
                }
            }
            reply.StatementDone(0, 0, false);
        }
        catch (SqlError e)
        {
            if (!rpc) throw;
            reply.Error(e);
        }
    }

    // ALTER TABLE t ADD [CONSTRAINT c] DEFAULT (expr) FOR col: adds the default to the column in sqlite_master.
    void AddDefault(List<Tok> t)
    {
        string table = Name(t, 2);
        int def = t.FindIndex(x => x.Is("DEFAULT")), at = t.FindLastIndex(x => x.Is("FOR"));
        if (at < def || at + 1 >= t.Count) throw Lexer.Syntax(t[def]);
        string column = t[at + 1].Name, expr = "(" + Join(t.GetRange(def + 1, at - def - 1), null) + ")";
        SqliteConnection c = Connection();
        var p = new Dictionary<string, object> { { "@n", table } };
        string schema;
        using (SqliteCommand cmd = Command(c, "SELECT sql FROM sqlite_master WHERE type = 'table' AND name = @n COLLATE NOCASE", p.Keys.ToList(), p))
            schema = cmd.ExecuteScalar() as string;
        if (schema == null) throw new SqlError(4902, "Cannot find the object \"" + table + "\" because it does not exist or you do not have permissions.");
        List<Tok> s = Lexer.Lex(schema);
        int open = s.FindIndex(x => x.IsPunct("(")), close = Matching(s, open);
        List<List<Tok>> parts = Split(s, open + 1, close);
        List<Tok> col = parts.Find(x => x.Count > 0 && x[0].Name.Equals(column, StringComparison.OrdinalIgnoreCase));
        if (col == null) throw new SqlError(1752, "Column '" + column + "' in table '" + table + "' is invalid for creating a default constraint.");
        if (col.Any(x => x.Is("DEFAULT"))) throw new SqlError(1781, "Column already has a DEFAULT bound to it.");
        col.Add(Tok.Word("DEFAULT " + expr));
        p["@s"] = Rebuild(s, open, close, parts);
        string sql = "PRAGMA writable_schema = ON; UPDATE sqlite_master SET sql = @s WHERE type = 'table' AND name = @n COLLATE NOCASE; PRAGMA writable_schema = OFF;";
        using (SqliteCommand cmd = Command(c, sql, p.Keys.ToList(), p)) cmd.ExecuteNonQuery();
        using (SqliteCommand cmd = Command(c, "PRAGMA schema_version", new List<string>(), p))
            Run(c, "PRAGMA schema_version = " + (Convert.ToInt64(cmd.ExecuteScalar()) + 1));
    }

    // SQL Server DDL for SQLite: no CLUSTERED, WITH (...), ON [PRIMARY]; an IDENTITY column becomes the AUTOINCREMENT key.
    static List<Tok> Ddl(List<Tok> t)
    {
        var o = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            Tok k = t[i];
            if (k.Is("CLUSTERED") || k.Is("NONCLUSTERED")) continue;
            if (k.Is("TEXTIMAGE_ON") || k.Is("ON") && i + 1 < t.Count && t[i + 1].Name.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase)
                && !(i + 2 < t.Count && t[i + 2].Is("KEY"))) { i++; continue; }
            if (k.Is("WITH") && i + 1 < t.Count && t[i + 1].IsPunct("(")) { i = Matching(t, i + 1); continue; }
            if (k.Kind == TokKind.Bracket && o.Count > 0 && o[o.Count - 1].IsName && Lexer.TypeNames.Contains(k.Name)) k = Tok.Word(k.Name);
            o.Add(k);
        }
        int open = o.FindIndex(x => x.IsPunct("("));
        if (o.Count < 2 || !o[1].Is("TABLE") || open < 0) return o;
        int close = Matching(o, open);
        List<List<Tok>> parts = Split(o, open + 1, close);
        int id = parts.FindIndex(x => x.Any(y => y.Is("IDENTITY")));
        if (id < 0) return o;
        List<Tok> part = parts[id];
        int after = part.FindIndex(x => x.Is("IDENTITY")) + 1;
        if (after < part.Count && part[after].IsPunct("(")) after = Matching(part, after) + 1;
        // IDENTITY(seed, increment) becomes an AUTOINCREMENT key numbered from 1 in steps of 1,
        // whatever seed and increment SQL Server would use. The column is also made the primary
        // key even if SQL Server's key was on another column.
        parts[id] = new List<Tok> { part[0], Tok.Word("INTEGER PRIMARY KEY AUTOINCREMENT") };
        parts[id].AddRange(part.Skip(after).Where(x => !x.Is("PRIMARY") && !x.Is("KEY")));
        // A table-level PRIMARY KEY clause is dropped even when it names columns other than the
        // IDENTITY one.
        parts.RemoveAll(x => x.Count > 2 && (x[0].Is("PRIMARY") || x[0].Is("CONSTRAINT") && x[2].Is("PRIMARY")));
        return Lexer.Lex(Rebuild(o, open, close, parts));
    }

    // T-SQL spellings for SQLite: no dbo. prefix, N'..' as '..', (max) dropped, @names in lower case.
    static List<Tok> Normalize(List<Tok> t)
    {
        var o = new List<Tok>();
        for (int i = 0; i < t.Count; i++)
        {
            Tok k = t[i];
            if (k.Name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].IsPunct(".")) i++;
            else if (k.IsPunct("(") && i + 2 < t.Count && t[i + 1].Is("MAX") && t[i + 2].IsPunct(")")) i += 2;
            else if (k.Kind == TokKind.Str && k.Text[0] != '\'') o.Add(new Tok(TokKind.Str, k.Text.Substring(1)));
            else o.Add(k.Kind == TokKind.Param ? new Tok(TokKind.Param, k.Text.ToLowerInvariant()) : k);
        }
        return o;
    }

    SqliteConnection Connection()
    {
        string path = catalog.PathOf(database);
        if (path == null) throw new SqlError(911, "Database '" + database + "' does not exist. Make sure that the name is entered correctly.");
        SqliteConnection c;
        if (connections.TryGetValue(path, out c)) return c;
        c = new SqliteConnection("Data Source=" + path + ";Version=3" + (Catalog.IsSystem(database) ? "" : ";FailIfMissing=True"));
        c.Open();
        // sys.databases has only the name and database_id columns, where SQL Server's view has
        // many more.
        Run(c, "PRAGMA busy_timeout = 10000; ATTACH DATABASE ':memory:' AS sys; CREATE TABLE sys.databases (name nvarchar(128), database_id int)");
        return connections[path] = c;
    }

    // sys.databases is a table of an in-memory "sys" database, filled from the catalog when a statement names sys.
    void RefreshSys(SqliteConnection c)
    {
        List<string> names = catalog.Names();
        // database_id is the position in the catalog's name list and is renumbered at each
        // refresh, unlike SQL Server's fixed ids.
        Run(c, "DELETE FROM sys.databases;" + string.Concat(names.Select((n, i) =>
            "INSERT INTO sys.databases VALUES ('" + n.Replace("'", "''") + "', " + (i + 1) + ");")));
    }

    static void Run(SqliteConnection c, string sql)
    {
        using (SqliteCommand cmd = c.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }
    }

    // Binds @parameters: bit as 0/1, datetime as 'yyyy-MM-dd HH:mm:ss.fff', uniqueidentifier as upper-case text.
    static SqliteCommand Command(SqliteConnection c, string sql, List<string> names, Dictionary<string, object> p)
    {
        SqliteCommand cmd = c.CreateCommand();
        cmd.CommandText = sql;
        foreach (string name in names.Distinct())
        {
            object v = Parameter(p, name);
            if (v is bool) v = (bool)v ? 1L : 0L;
            else if (v is DateTime) v = ((DateTime)v).ToString(DateFormat, Inv);
            else if (v is Guid) v = v.ToString().ToUpperInvariant();
            else if (v is decimal || v is float) v = Convert.ToDouble(v);
            else if (v is byte || v is short || v is int) v = Convert.ToInt64(v);
            cmd.Parameters.Add(new SqliteParameter(name, v));
        }
        return cmd;
    }

    static object Parameter(Dictionary<string, object> p, string name)
    {
        object v;
        if (!p.TryGetValue(name, out v)) throw new SqlError(137, "Must declare the scalar variable \"" + name + "\".");
        return v;
    }

    // Reads every row; a column's type comes from its declared type, else (expressions) from its values.
    static List<object[]> Read(SqliteDataReader r, out List<Column> columns)
    {
        int count = r.FieldCount;
        columns = Enumerable.Range(0, count).Select(i => new Column { Name = r.GetName(i), Declared = r.GetDataTypeName(i) }).ToList();
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[count];
            for (int i = 0; i < count; i++)
            {
                try { row[i] = r.GetValue(i); }
                catch (Exception e) when (!(e is SqliteException))
                {
                    throw new SqlError(241, "Conversion failed when converting column '" + columns[i].Name + "' to " + columns[i].Declared + ".");
                }
            }
            rows.Add(row);
        }
        for (int i = 0; i < count; i++)
        {
            Column c = columns[i];
            if (!SetDeclared(c)) Infer(c, rows.Select(x => x[i]).Where(x => !(x is DBNull)).ToList());
            foreach (object[] row in rows)
            {
                try { row[i] = Coerce(row[i], c); }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    throw new SqlError(245, "Conversion failed when converting the value '" + row[i] + "' of column '" + c.Name + "'.");
                }
                if (c.Type == Column.IntN && c.Size == 4 && row[i] is long && (long)row[i] != (int)(long)row[i]) c.Size = 8;
                if (row[i] is string && ((string)row[i]).Length > 4000) c.Size = 0xFFFF;
            }
        }
        return rows;
    }

    static bool SetDeclared(Column c)
    {
        if (string.IsNullOrEmpty(c.Declared)) return false;
        switch (Regex.Match(c.Declared.ToLowerInvariant(), @"\w+").Value)
        {
            case "tinyint": c.Set(Column.IntN, 1); break;
            case "smallint": c.Set(Column.IntN, 2); break;
            case "int": case "integer": c.Set(Column.IntN, 4); break;
            case "bigint": c.Set(Column.IntN, 8); break;
            case "bit": c.Set(Column.BitN, 1); break;
            case "datetime": case "datetime2": case "smalldatetime": case "date": c.Set(Column.DateTimeN, 8); break;
            case "uniqueidentifier": c.Set(Column.GuidN, 16); break;
            case "float": case "real": case "double": case "decimal": case "numeric": case "money": c.Set(Column.FltN, 8); break;
            default: c.Set(Column.NVarChar, 8000); break;
        }
        return true;
    }

    // An expression column: int (bigint past int's range; so count(...) is int), float, datetime text, else nvarchar.
    static void Infer(Column c, List<object> values)
    {
        if (values.Count > 0 && values.All(v => v is long)) c.Set(Column.IntN, 4);
        else if (values.Count > 0 && values.All(v => v is long || v is double)) c.Set(Column.FltN, 8);
        else if (values.Count > 0 && values.All(v => v is string && DateText.IsMatch((string)v))) c.Set(Column.DateTimeN, 8);
        else c.Set(Column.NVarChar, 8000);
    }

    static object Coerce(object v, Column c)
    {
        if (v == null || v is DBNull) return DBNull.Value;
        switch (c.Type)
        {
            case Column.IntN: return Convert.ToInt64(v, Inv);
            case Column.BitN: return v is string ? (string)v == "1" || ((string)v).Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToDouble(v, Inv) != 0;
            case Column.FltN: return Convert.ToDouble(v, Inv);
            case Column.DateTimeN: return v is DateTime ? v : DateTime.Parse(Convert.ToString(v, Inv), Inv);
            case Column.GuidN: return v is Guid ? v : v is byte[] ? new Guid((byte[])v) : Guid.Parse(Convert.ToString(v, Inv));
        }
        if (v is DateTime) return ((DateTime)v).ToString(DateFormat, Inv);
        if (v is double) return ((double)v).ToString("R", Inv);
        return v is byte[] ? "0x" + BitConverter.ToString((byte[])v).Replace("-", "") : Convert.ToString(v, Inv);
    }

    // SQLite's message with the SQL Server number of the same kind of error.
    static SqlError FromSqlite(SqliteException e)
    {
        string m = e.Message.Trim();
        m = m.Substring(m.LastIndexOf('\n') + 1).Trim();
        // The message stays SQLite's own text and only the number follows SQL Server. Any error
        // not matched here gets 50000.
        int number = m.StartsWith("no such table") ? 208 : m.StartsWith("no such column") ? 207 : m.Contains("already exists") ? 2714
            : m.Contains("syntax error") ? 102 : m.Contains("UNIQUE constraint") ? 2627 : m.Contains("NOT NULL constraint") ? 515
            : m.StartsWith("no such function") ? 195 : 50000;
        return new SqlError(number, m);
    }

    static string Name(List<Tok> t, int i)
    {
        if (i >= t.Count) throw Lexer.Syntax(t[t.Count - 1]);
        return t[i].Name;
    }

    static int Matching(List<Tok> t, int open)
    {
        for (int i = open, depth = 0; i < t.Count; i++)
            if (t[i].IsPunct("(")) depth++;
            else if (t[i].IsPunct(")") && --depth == 0) return i;
        throw new SqlError(102, "Incorrect syntax near '('.");
    }

    // The comma-separated parts between from and to (exclusive), at parenthesis depth 0.
    static List<List<Tok>> Split(List<Tok> t, int from, int to)
    {
        var parts = new List<List<Tok>> { new List<Tok>() };
        for (int i = from, depth = 0; i < to; i++)
        {
            depth += t[i].IsPunct("(") ? 1 : t[i].IsPunct(")") ? -1 : 0;
            if (depth == 0 && t[i].IsPunct(",")) parts.Add(new List<Tok>());
            else parts[parts.Count - 1].Add(t[i]);
        }
        return parts;
    }

    static string Rebuild(List<Tok> t, int open, int close, List<List<Tok>> parts)
    {
        return Join(t.GetRange(0, open), null) + " (" + string.Join(", ", parts.Select(x => Join(x, null))) + ") " +
               Join(t.GetRange(close + 1, t.Count - close - 1), null);
    }

    // Tokens back to SQL text; the names of @parameters go to names.
    static string Join(List<Tok> t, List<string> names)
    {
        var sb = new StringBuilder();
        Tok prev = null;
        foreach (Tok k in t)
        {
            if (prev != null && !(prev.IsPunct("(") || prev.IsPunct(".") || k.IsPunct(")") || k.IsPunct(",") || k.IsPunct(".")
                                  || k.IsPunct("(") && prev.IsName)) sb.Append(' ');
            sb.Append(k.Text);
            if (k.Kind == TokKind.Param && names != null) names.Add(k.Text);
            prev = k;
        }
        return sb.ToString();
    }

    public void Dispose()
    {
        foreach (SqliteConnection c in connections.Values) c.Dispose();
    }
}

[SqliteFunction(Name = "getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
public class GetDateFunction : SqliteFunction
{
    /// <summary>
    /// GETDATE gives text in DateFormat rather than a datetime value. A result column of it is
    /// still sent as datetime when all its values have that form.
    /// </summary>
    public override object Invoke(object[] args) { return DateTime.Now.ToString(Engine.DateFormat, CultureInfo.InvariantCulture); }
}

[SqliteFunction(Name = "newid", Arguments = 0, FuncType = FunctionType.Scalar)]
public class NewIdFunction : SqliteFunction
{
    /// <summary>
    /// NEWID gives upper-case text rather than a uniqueidentifier, so an expression column of it is
    /// sent as nvarchar.
    /// </summary>
    public override object Invoke(object[] args) { return Guid.NewGuid().ToString().ToUpperInvariant(); }
}

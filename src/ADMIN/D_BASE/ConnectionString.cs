/*
 * Keeps the SQL Server connection parameters in static fields and turns them into a connection
 * string. READ_CONNECTIONS_STRINGS fills the fields from this machine's config section and uses
 * the current values as fallbacks. SetConnString updates the fields and writes them back to
 * config. ConnString goes through GetConnectionStringElements and then GenerateConnString, so it
 * reflects whatever was loaded or set last. Until one of the first two methods runs, callers get
 * the field initialisers below.
 */
namespace ADMIN
{
    /// <summary>
    /// Parametry połączenia z SQL Server, zapisane w sekcji "DB_CONFIG_Default" tego komputera
    /// (hasło przez zaszyfrowane wartości Config).
    /// </summary>
    public static class ConnectionString
    {
        /// <summary>
        /// Substituted whenever the stored database name is null or empty, both when reading config
        /// and when handing out the elements.
        /// </summary>
        public static string defaultDBName = "BAZA_DANYCH";
        const string Section = "DB_CONFIG_Default";

        /// <summary>
        /// These initial values also serve as fallbacks for the Config reads, so a missing key
        /// keeps the value already held.
        /// </summary>
        static string server = ".\\SQLEXPRESS";
        static bool winAuth = true;
        static string database = "";
        static string user = "";
        static string password = "";
        /// <summary>
        /// The Windows-auth suffix carries Integrated Security itself, because GenerateConnString
        /// adds no credentials in that mode.
        /// </summary>
        static string addWin = "Integrated Security=true;TrustServerCertificate=True;Connect Timeout=10;";
        static string addSql = "Connect Timeout=10;";

        public static void READ_CONNECTIONS_STRINGS()
        {
            string s = Config.machine(Section);
            server = Config.ReadValue(s, "Server", server);
            winAuth = Config.ReadBoolValue(s, "WindowsAuthentication", winAuth);
            // An empty field falls back to defaultDBName, so a missing Database key yields
            // "BAZA_DANYCH" rather than "".
            database = Config.ReadValue(s, "Database", string.IsNullOrEmpty(database) ? defaultDBName : database);
            user = Config.ReadValue(s, "User", user);
            // The password is read only through the encrypted-value call, matching how
            // SetConnString writes it.
            password = Config.ReadEncryptedValue(s, "Password", password);
            addWin = Config.ReadValue(s, "AddWin", addWin);
            addSql = Config.ReadValue(s, "AddSql", addSql);
        }

        public static void GetConnectionStringElements(out string _server, out bool _winAuth, out string _database, out string _user, out string _password, out string _addWin, out string _addSql)
        {
            _server = server;
            _winAuth = winAuth;
            // The same substitution as on read, so this never hands out an empty database name;
            // for example database "" gives "BAZA_DANYCH".
            _database = string.IsNullOrEmpty(database) ? defaultDBName : database;
            _user = user;
            _password = password;
            _addWin = addWin;
            _addSql = addSql;
        }

        public static void SetConnString(string _server, bool _winAuth, string _database, string _user, string _password, string _addWin, string _addSql)
        {
            server = _server;
            winAuth = _winAuth;
            // The name is stored as given, even when empty; later reads and
            // GetConnectionStringElements replace an empty name with the default.
            database = _database;
            user = _user;
            password = _password;
            addWin = _addWin;
            addSql = _addSql;

            string s = Config.machine(Section);
            Config.WriteValue(s, "Server", server);
            Config.WriteValue(s, "WindowsAuthentication", winAuth);
            Config.WriteValue(s, "Database", database);
            Config.WriteValue(s, "User", user);
            // A null password is written as "".
            Config.WriteEncryptedValue(s, "Password", password ?? "");
            Config.WriteValue(s, "AddWin", addWin);
            Config.WriteValue(s, "AddSql", addSql);
        }

        /// <summary>
        /// Pusta baza daje połączenie z samym serwerem. Logowanie Windows dokleja addWin (który
        /// sam zawiera "Integrated Security=true"), logowanie SQL: User ID i Password oraz addSql.
        /// </summary>
        public static string GenerateConnString(string _server, bool _winAuth, string _database, string _user, string _password, string _addWin, string _addSql)
        {
            // Example: server ".\SQLEXPRESS", winAuth true, database "X" gives "Data
            // Source=.\SQLEXPRESS;Initial Catalog=X;Integrated
            // Security=true;TrustServerCertificate=True;Connect Timeout=10;".
            string cs = "Data Source=" + _server + ";";
            if (!string.IsNullOrEmpty(_database)) cs += "Initial Catalog=" + _database + ";";
            if (_winAuth) cs += _addWin;
            else cs += "User ID=" + _user + ";Password=" + _password + ";" + _addSql;
            return cs;
        }

        public static string ConnString()
        {
            string _server, _database, _user, _password, _addWin, _addSql;
            bool _winAuth;
            GetConnectionStringElements(out _server, out _winAuth, out _database, out _user, out _password, out _addWin, out _addSql);
            return GenerateConnString(_server, _winAuth, _database, _user, _password, _addWin, _addSql);
        }
    }
}

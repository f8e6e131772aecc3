namespace ADMIN
{
    /// <summary>
    /// Sprawdza według zapisanych parametrów, czy serwer odpowiada i czy baza na nim istnieje.
    /// </summary>
    public static class CHECK_DB
    {
        public static bool IS_SERVER_EXISTS()
        {
            return answers(serverConnString());
        }

        /// <summary>
        /// Połączenie z samym serwerem (bez bazy) według zapisanych parametrów.
        /// </summary>
        internal static string serverConnString()
        {
            string server, database, user, password, addWin, addSql;
            bool winAuth;
            ConnectionString.GetConnectionStringElements(out server, out winAuth, out database, out user, out password, out addWin, out addSql);
            return ConnectionString.GenerateConnString(server, winAuth, "", user, password, addWin, addSql);
        }

        public static bool IS_DATABASE_EXISTS()
        {
            return answers(ConnectionString.ConnString());
        }

        private static bool answers(string cs)
        {
            using (DB_PROCKI db = new DB_PROCKI("Select GetDate()", cs))
                return db.DB_READ() && db.lastError == "";
        }
    }
}

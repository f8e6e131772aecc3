/*
 * Runs automatically once the window is shown (autoStart true): it creates the database, then the
 * users table, then the administrator, and stops at the first step that fails.
 */
namespace ADMIN.D_BASE
{
    /// <summary>
    /// Tworzy na serwerze skonfigurowaną bazę danych, w niej tabelę użytkowników i w pustej
    /// tabeli administratora; każdy krok trafia do logu okna.
    /// </summary>
    public class DB_InstallScript : DB_LogForm
    {
        public DB_InstallScript() : base("Tworzenie bazy danych", true) { }

        protected override bool RunSteps()
        {
            successText = "Utworzono bazę danych";
            string server, database, user, password, addWin, addSql;
            bool winAuth;
            ConnectionString.GetConnectionStringElements(out server, out winAuth, out database, out user, out password, out addWin, out addSql);

            // Brackets delimit the name and each "]" is doubled so it stays a single identifier;
            // for example a]b becomes [a]]b]. A server-only connection is used because the
            // database does not exist yet.
            if (!execute("Tworzenie bazy danych " + database, "CREATE DATABASE [" + database.Replace("]", "]]") + "]", CHECK_DB.serverConnString()))
                return false;

            addLog("Tworzenie tabeli użytkowników " + UserController.USERS_TABLE + " ...");
            // Each step runs only after the previous one succeeded; returning false makes runAll
            // print the failure summary.
            if (!UserController.Create_USERS_Table()) { addLog("Błąd. Nie utworzono tabeli użytkowników"); return false; }
            addLog("Tworzenie tabeli użytkowników - Ok.");

            addLog("Dodawanie administratora ...");
            if (!UserController.AddAdminToEmptyTable()) { addLog("Błąd. Nie dodano administratora"); return false; }
            addLog("Dodawanie administratora - Ok.");
            return true;
        }
    }
}

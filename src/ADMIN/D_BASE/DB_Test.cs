/*
 * Connection test that starts automatically when the window is shown. It first checks the required
 * parameters. It then runs Select GetDate() against the server alone and then against the
 * database, stopping at the first failure. The parameters come either from the stored config or
 * from the constructor arguments.
 */
using System;

namespace ADMIN.D_BASE
{
    /// <summary>
    /// Test połączenia krok po kroku: najpierw serwer, potem baza danych. Bez parametrów używa
    /// zapisanych ustawień, inaczej tych z okna edycji połączenia.
    /// </summary>
    public class DB_Test : DB_LogForm
    {
        private string serwer, dbase, username, pass, win, sql;
        private bool winAuth;

        public DB_Test() : base("Test połączenia z bazą danych", true)
        {
            // Stored settings; an empty database name is already replaced by the default name
            // here.
            ConnectionString.GetConnectionStringElements(out serwer, out winAuth, out dbase, out username, out pass, out win, out sql);
        }

        /// <summary>
        /// Values from the caller are used as they are, so an empty database name is not replaced
        /// and fails validation.
        /// </summary>
        public DB_Test(String serv, Boolean winauth, string dataB, string user, string psw, string _win, string _sql) : base("Test połączenia z bazą danych", true)
        {
            serwer = serv;
            winAuth = winauth;
            dbase = dataB;
            username = user;
            pass = psw;
            win = _win;
            sql = _sql;
        }

        protected override bool RunSteps()
        {
            successText = "Test zakończony powodzeniem";
            // Every check runs before returning, so all missing values are logged together.
            bool isFalse = false;
            if (String.IsNullOrEmpty(serwer)) { isFalse = true; addLog("Brak nazwy serwera - Należy podać nazwę serwera"); }
            if (String.IsNullOrEmpty(dbase)) { isFalse = true; addLog("Brak nazwy bazy danych - Należy podać bazę danych"); }
            // User name and password are required only for SQL authentication.
            if (!winAuth)
            {
                if (String.IsNullOrEmpty(username)) { isFalse = true; addLog("Brak nazwy użytkownika - Należy podać nazwę użytkownika"); }
                if (String.IsNullOrEmpty(pass)) { isFalse = true; addLog("Brak hasła - Należy podać hasło"); }
            }
            if (isFalse) return false;

            // && short-circuits, so the database step runs only if the server step succeeded. The
            // empty database name makes step 1 connect without Initial Catalog.
            return TestStep("Krok 1. Połączenie z serwerem: " + serwer, "")
                && TestStep("Krok 2. Połączenie z bazą danych: " + dbase, dbase);
        }

        private bool TestStep(string what, string database)
        {
            addLog(what);
            string cs = ConnectionString.GenerateConnString(serwer, winAuth, database, username, pass, win, sql);
            // Every occurrence of the password text is masked. An empty password is skipped
            // because String.Replace throws on an empty old value.
            addLog("ConnectionString-> " + (String.IsNullOrEmpty(pass) ? cs : cs.Replace(pass, "*****")));
            using (DB_PROCKI df = new DB_PROCKI("Select GetDate()", cs))
            {
                // Success needs returned rows and no error; a result without rows gets the generic
                // message.
                if (df.DB_READ() && df.lastError == "")
                {
                    addLog("Połączenie - Ok.");
                    return true;
                }
                addLog("Błąd połączenia:\r\n" + (df.lastError != "" ? df.lastError : "Serwer bazy danych nie odpowiedział poprawnie"));
                return false;
            }
        }
    }
}

/*
 * Drives the program's database windows against a SQL Server reached with a SQL login. Db holds
 * the shared steps: Use saves connection settings for one test database, and Query runs SQL on the
 * server without choosing a database. Run answers a log window once its work is done, and Dialog
 * opens the connection dialog. DatabaseTests derives from DbTest, whose constructor and Dispose
 * bracket each test: they snapshot the settings and restore them afterwards, and they log the user
 * out. Each test uses its own database name so they do not see each other's data.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ADMIN;
using ADMIN.D_BASE;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Connection to the SQL Server stand-in with SQL login, and the database windows shown as
    /// DB_Cfg shows them.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// These credentials serve every helper here; the server name .\SQLEXPRESS is fixed in Use
        /// and Query.
        /// </summary>
        public static readonly string User = Setup.Env("SQL_USER", "sa"), Pass = Setup.Env("SQL_PASSWORD", "x");

        /// <summary>
        /// Saves the connection as the connection dialog does, to a database other than the
        /// program's default one.
        /// </summary>
        public static void Use(string db, string pass = null)
        {
            // The Windows-login flag is false, so the built string uses User ID, Password and the
            // last argument. The "Integrated Security=true;..." argument is kept in the settings
            // but not used in the connection.
            ConnectionString.SetConnString(".\\SQLEXPRESS", false, db, User, pass ?? Pass, "Integrated Security=true;Connect Timeout=10;", "Connect Timeout=10;");
        }

        /// <summary>
        /// Runs SQL on the server (no database); gives the first value or the error text.
        /// </summary>
        public static object Query(string sql, params object[] p)
        {
            // An empty database name leaves out Initial Catalog. That lets CREATE DATABASE and
            // sys.databases queries run before the test database exists.
            using (DB_PROCKI db = new DB_PROCKI(sql, ConnectionString.GenerateConnString(".\\SQLEXPRESS", false, "", User, Pass, "", "")))
            {
                // Parameters are named p1, p2, … in argument order, matching @p1 in the SQL text.
                for (int i = 0; i < p.Length; i++) db.DB_Add_Param("p" + (i + 1), p[i]);
                // A statement with no result set, such as CREATE DATABASE, gives a null scalar, so
                // lastError is returned instead; the tests ignore that value.
                return db.DB_ExecuteScalar() ?? db.lastError;
            }
        }

        public static bool Exists(string db)
        {
            // The count is 1 when the database exists and 0 when it does not.
            return Convert.ToInt32(Query("SELECT count(*) FROM sys.databases WHERE name = @p1", db)) == 1;
        }

        /// <summary>
        /// Answers a log window that show opens: once OK is enabled (its steps done) act runs,
        /// then the log is read and OK clicked.
        /// </summary>
        public static string Run<T>(Func<DialogResult> show, Action<T> act = null) where T : Form
        {
            string log = null;
            Setup.Answer<T, DialogResult>(show, f =>
            {
                Button ok = Setup.Find<Button>(f, "myButtonOK");
                // The log is read only after OK is enabled, so every line of the window's steps is
                // present; reading earlier could miss the final result line.
                Setup.WaitFor(() => ok.Enabled);
                act?.Invoke(f);
                log = Setup.Find<TextBox>(f, "LogBox").Text;
                ok.PerformClick();
            });
            return log;
        }

        /// <summary>
        /// Opens the connection dialog, lets edit change its fields and click one of its buttons.
        /// </summary>
        public static void Dialog(Action<DB_Cfg_conn_Str> edit)
        {
            // The dialog is closed after edit, so ShowDialog returns even when edit clicks no
            // button that closes it.
            Setup.Answer<DB_Cfg_conn_Str, DialogResult>(new DB_Cfg_conn_Str().ShowDialog, f => { edit(f); f.Close(); });
        }
    }

    /// <summary>
    /// Puts the connection settings and the user back after each test.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        readonly object[] keep;

        /// <summary>
        /// xUnit creates a new test class instance for each test and disposes it afterwards. The
        /// settings snapshot is therefore taken before, and restored after, every single test.
        /// Logging out keeps an admin login from
        /// InstallScript_creates_database_users_table_and_admin from carrying into other tests.
        /// </summary>
        protected DbTest()
        {
            Setup.Start();
            string s, d, u, p, w, q;
            bool win;
            ConnectionString.GetConnectionStringElements(out s, out win, out d, out u, out p, out w, out q);
            keep = new object[] { s, win, d, u, p, w, q };
            UserController.LogOut();
        }

        public void Dispose()
        {
            ConnectionString.SetConnString((string)keep[0], (bool)keep[1], (string)keep[2], (string)keep[3], (string)keep[4], (string)keep[5], (string)keep[6]);
            UserController.LogOut();
        }
    }

    public class DatabaseTests : DbTest
    {
        /// <summary>
        /// The Test button opens the DB_Test log window from inside the connection dialog; the
        /// lambda returns 0, which converts to DialogResult.None. The wrong-password case in
        /// Test_window_checks_server_then_database fails while the saved settings hold the right
        /// password. That shows the Test button uses the dialog's fields, not the saved settings.
        /// </summary>
        static string testFromDialog(Action<DB_Cfg_conn_Str> edit)
        {
            string log = null;
            Db.Dialog(f => { edit(f); log = Db.Run<DB_Test>(() => { f.myButtonTest.PerformClick(); return 0; }); });
            return log;
        }

        [Fact]
        public void Test_window_checks_server_then_database()
        {
            Db.Use("TEST_OK");
            Db.Query("CREATE DATABASE [TEST_OK]");
            // With good settings, the log must show step 2 for TEST_OK, end in success and never
            // print the password.
            string log = Db.Run<DB_Test>(new DB_Test().ShowDialog);
            Assert.Contains("Krok 2. Połączenie z bazą danych: TEST_OK\r\n", log);
            Assert.EndsWith("Test zakończony powodzeniem\r\n", log);
            Assert.DoesNotContain(Db.Pass, log);

            // A wrong password must stop at the server step, so step 2 never appears.
            log = testFromDialog(f => f.textBoxPass.Text = f.textBoxConfirmPass.Text = "Zle.Haslo1");
            Assert.Contains("Login failed for user '" + Db.User + "'", log);
            Assert.DoesNotContain("Krok 2", log);
            Assert.EndsWith("Wystąpiły błędy\r\n", log);

            // A missing database passes the server step ("Połączenie - Ok.") and then fails when
            // it is opened.
            log = testFromDialog(f => f.textBoxDatabase.Text = "NIEMA");
            Assert.Contains("Połączenie - Ok.", log);
            Assert.Contains("Cannot open database \"NIEMA\"", log);
            Assert.EndsWith("Wystąpiły błędy\r\n", log);
        }

        [Fact]
        public void CheckDBConnection_needs_server_and_database()
        {
            Db.Use("SPRAWDZ");
            Db.Query("CREATE DATABASE [SPRAWDZ]");
            // IS_SERVER_EXISTS stays true for a database that does not exist, so only
            // IS_DATABASE_EXISTS and CheckDBConnection react to the database name. A wrong
            // password makes both the server check and CheckDBConnection false.
            Assert.True(CHECK_DB.IS_SERVER_EXISTS());
            Assert.True(CHECK_DB.IS_DATABASE_EXISTS());
            Assert.True(INIT.CheckDBConnection());
            Db.Use("NIEMA");
            Assert.True(CHECK_DB.IS_SERVER_EXISTS());
            Assert.False(CHECK_DB.IS_DATABASE_EXISTS());
            Assert.False(INIT.CheckDBConnection());
            Db.Use("SPRAWDZ", "Zle.Haslo1");
            Assert.False(CHECK_DB.IS_SERVER_EXISTS());
            Assert.False(INIT.CheckDBConnection());
        }

        [Fact]
        public void InstallScript_creates_database_users_table_and_admin()
        {
            Db.Use("INSTALACJA");
            // The first install creates INSTALACJA together with a login admin/admin that has
            // admin rights; a second run must fail because the database already exists.
            Assert.EndsWith("Utworzono bazę danych\r\n", Db.Run<DB_InstallScript>(new DB_InstallScript().ShowDialog));
            Assert.True(UserController.Login("admin", "admin"));
            Assert.True(UserController.isAdmin());
            string log = Db.Run<DB_InstallScript>(new DB_InstallScript().ShowDialog);
            Assert.Contains("'INSTALACJA' already exists", log);
            Assert.EndsWith("Wystąpiły błędy\r\n", log);
        }

        [Fact]
        public void Detach_then_attach_the_file_again()
        {
            Db.Use("ODLACZ");
            Db.Query("CREATE DATABASE [ODLACZ]");
            // The act callback clicks buttonDetach after OK is enabled, and the log is read after
            // that click.
            string log = Db.Run<DB_Detach>(new DB_Detach().ShowDialog, f => Setup.Find<Button>(f, "buttonDetach").PerformClick());
            Assert.EndsWith("Odłączono bazę danych ODLACZ\r\n", log);
            Assert.False(Db.Exists("ODLACZ"));

            // The .mdf is looked for in the SQL_DATA folder under the database's name.
            string mdf = Path.Combine(Setup.Env("SQL_DATA", ""), "ODLACZ.mdf"), ldf = Path.ChangeExtension(mdf, "ldf");
            // Creates the .ldf path that the second attach names, as an empty file.
            File.WriteAllText(ldf, "");
            Func<string, string, string, string> attach = (m, l, name) => Db.Run<DB_Attach>(new DB_Attach().ShowDialog, f =>
            {
                Setup.Find<TextBox>(f, "textBoxMDF").Text = m;
                Setup.Find<TextBox>(f, "textBoxLDF").Text = l;
                Setup.Find<TextBox>(f, "textBoxName").Text = name;
                Setup.Find<Button>(f, "buttonAttach").PerformClick();
            });
            Assert.EndsWith("Podłączono bazę danych PODLACZONA\r\n", attach(mdf, "", "PODLACZONA"));
            Assert.True(Db.Exists("PODLACZONA"));
            // PODLACZONA is detached so the same .mdf can be attached again under Z_LOGIEM, this
            // time with the log file named.
            Db.Query("EXEC sp_detach_db @dbname = @p1", "PODLACZONA");
            Assert.EndsWith("Podłączono bazę danych Z_LOGIEM\r\n", attach(mdf, ldf, "Z_LOGIEM"));
            Assert.True(Db.Exists("Z_LOGIEM"));

            // A path with an extra x names no file, so the server's error appears in the log.
            Assert.Contains("Unable to open the physical file", attach(mdf + "x", "", "BRAK"));
            // All fields empty are refused by the window's own message. The next line checks that
            // neither failed attach created a database.
            Assert.Contains("Należy podać plik bazy danych i nazwę bazy danych", attach("", "", ""));
            Assert.False(Db.Exists("BRAK"));
        }

        [Fact]
        public void SQLScript_prints_rows_and_errors()
        {
            Db.Use("SKRYPT");
            string[] r = new string[4];
            Setup.Answer<DB_SQLScript, DialogResult>(new DB_SQLScript().ShowDialog, f =>
            {
                // The checkbox is set to the flag this test calls serverOnly before each run. The
                // result box is read right after the Start click.
                Func<string, bool, string> run = (sql, serverOnly) =>
                {
                    Setup.Find<CheckBox>(f, "checkBox1").Checked = serverOnly;
                    f.textBoxQUERY.Text = sql;
                    Setup.Find<Button>(f, "myButtonStart").PerformClick();
                    return f.textBoxRESULT.Text;
                };
                // SKRYPT does not exist yet, so its CREATE DATABASE is run with the server-only
                // flag set.
                r[0] = run("CREATE DATABASE [SKRYPT]", true);
                // The batch's result ends in a blank line followed by one line per row, each value
                // followed by ;. For example the row 'x', 1 prints as x;1;.
                r[1] = run("CREATE TABLE t (a nvarchar(10), b int)\r\nINSERT INTO t VALUES ('x', 1)\r\nINSERT INTO t VALUES ('y', 2)\r\nSELECT a, b FROM t", false);
                r[2] = run("SELECT * FROM brak", false);
                // button1's output is checked only by its shape: a last row ending in an hh:mm:ss
                // time followed by ;.
                Setup.Find<Button>(f, "button1").PerformClick();
                r[3] = f.textBoxRESULT.Text;
                f.Close();
            });
            Assert.EndsWith("\r\n\r\nPolecenie wykonane ale nic nie zwrócono", r[0]);
            Assert.EndsWith("\r\n\r\nx;1;\r\ny;2;\r\n", r[1]);
            Assert.Contains("Wystąpił błąd:\r\nno such table: brak", r[2]);
            Assert.Matches(@"\r\n\r\n[^\r\n]+\d\d:\d\d:\d\d;\r\n$", r[3]);
        }

        [Fact]
        public void Search_lists_user_databases_also_without_a_database_name()
        {
            Db.Use("SZUKAJ");
            Db.Query("CREATE DATABASE [SZUKAJ]");
            // Runs twice, once with the database typed and once with the field empty, to show the
            // search does not depend on a database name.
            foreach (string typed in new[] { "SZUKAJ", "" })
            {
                string[] items = null;
                string picked = null;
                Db.Dialog(f =>
                {
                    f.textBoxDatabase.Text = typed;
                    Db.Run<DB_Search>(() => { Setup.Find<Button>(f, "buttonSearchDatabase").PerformClick(); return 0; }, s =>
                    {
                        CheckedListBox list = Setup.Find<CheckedListBox>(s, "checkedListBox1");
                        items = list.Items.Cast<string>().ToArray();
                        // Selecting an item before Run clicks OK must copy it into the dialog's
                        // textBoxDatabase. The asserts also require that the system databases are
                        // not listed.
                        list.SelectedItem = "SZUKAJ";
                    });
                    picked = f.textBoxDatabase.Text;
                });
                Assert.Contains("SZUKAJ", items);
                Assert.Empty(items.Intersect(new[] { "master", "tempdb", "model", "msdb" }));
                Assert.Equal("SZUKAJ", picked);
            }
        }
    }
}

/*
 * Tests the connection settings in three ways: their round trip through the config file, the
 * connection string built from them, and the checks the connection dialog makes before saving. The
 * get and set helpers move the seven elements in the order of GetConnectionStringElements. The
 * tests that change settings first take a snapshot with get, then restore it and rewrite the file
 * in finally, so later tests see the settings as they were.
 */
using System.IO;
using System.Windows.Forms;
using ADMIN;
using ADMIN.D_BASE;
using Xunit;

namespace Tests
{
    public class ConnectionSettingsTests
    {
        static object[] get()
        {
            string s, d, u, p, w, q;
            bool win;
            // The order is server, Windows-login flag, database, user, password, then the two
            // extra strings. GenerateConnString_for_windows_and_sql_logins shows the sixth is
            // appended only for a Windows login and the seventh only for a SQL login.
            ConnectionString.GetConnectionStringElements(out s, out win, out d, out u, out p, out w, out q);
            return new object[] { s, win, d, u, p, w, q };
        }

        static void set(params object[] v)
        {
            ConnectionString.SetConnString((string)v[0], (bool)v[1], (string)v[2], (string)v[3], (string)v[4], (string)v[5], (string)v[6]);
        }

        [Fact]
        public void Settings_are_stored_per_machine_with_the_password_hidden()
        {
            Setup.Start();
            object[] keep = get();
            try
            {
                set("127.0.0.1,1433", false, "BAZA_TEST", "uzytkownik", "Haslo.Tajne1", "Integrated Security=true;", "Connect Timeout=5;");
                Config.WriteConfig();
                Config.Load_config(true, INIT.IsConfigEncrypted, INIT.AllowConfigNotEncrypted);
                ConnectionString.READ_CONNECTIONS_STRINGS();
                // The section name comes from Config.machine, so these reads check the section
                // kept for this machine.
                string sec = Config.machine("DB_CONFIG_Default");
                Assert.Equal("127.0.0.1,1433", Config.ReadValue(sec, "Server"));
                Assert.Equal("uzytkownik", Config.ReadValue(sec, "User"));
                Assert.Equal("Haslo.Tajne1", Config.ReadEncryptedValue(sec, "Password"));
                // The password must be readable through ReadEncryptedValue but absent as plain
                // text from the file itself.
                Assert.DoesNotContain("Haslo.Tajne1", File.ReadAllText(INIT.exePathB + Config.FileName));
                Assert.Equal(new object[] { "127.0.0.1,1433", false, "BAZA_TEST", "uzytkownik", "Haslo.Tajne1", "Integrated Security=true;", "Connect Timeout=5;" }, get());
            }
            finally { set(keep); Config.WriteConfig(); }
        }

        [Fact]
        public void GenerateConnString_for_windows_and_sql_logins()
        {
            // A Windows login drops user and password and appends the sixth argument; the seventh
            // is ignored.
            Assert.Equal("Data Source=srv;Initial Catalog=db;Integrated Security=true;",
                ConnectionString.GenerateConnString("srv", true, "db", "u", "p", "Integrated Security=true;", "X=1;"));
            Assert.Equal("Data Source=srv;Initial Catalog=db;User ID=u;Password=p;X=1;",
                ConnectionString.GenerateConnString("srv", false, "db", "u", "p", "Integrated Security=true;", "X=1;"));
            // An empty database gives no Initial Catalog part at all: "srv", false, "" yields Data
            // Source=srv;User ID=u;Password=p;X=1;.
            Assert.Equal("Data Source=srv;User ID=u;Password=p;X=1;",
                ConnectionString.GenerateConnString("srv", false, "", "u", "p", "Integrated Security=true;", "X=1;"));
        }

        [Fact]
        public void Dialog_refuses_an_empty_server_and_a_wrong_confirmation()
        {
            Setup.Start();
            object[] keep = get();
            object s1 = null, s2 = null;
            DialogResult r1 = DialogResult.Abort, r2 = DialogResult.Abort;
            try
            {
                set("srv1", false, "db1", "sa", "Pass1", "", "");
                // Every check runs inside the callback, while the modal dialog is open; get() is
                // read after each click to see whether that click saved anything.
                Setup.Answer<DB_Cfg_conn_Str, DialogResult>(() => new DB_Cfg_conn_Str().ShowDialog(), f =>
                {
                    Button ok = Setup.Find<Button>(f, "myButtonZatwierdz");
                    // An empty server must leave the dialog open (DialogResult.None) and leave the
                    // saved server srv1 unchanged.
                    f.textBoxServerName.Text = "";
                    ok.PerformClick();
                    r1 = f.DialogResult; s1 = get()[0];
                    f.textBoxServerName.Text = "srv2";
                    // The confirmation Pass2 differs from the password Pass1 loaded by set, so
                    // this click must also be refused, even though the server is now valid.
                    f.textBoxConfirmPass.Text = "Pass2";
                    ok.PerformClick();
                    r2 = f.DialogResult; s2 = get()[0];
                    f.textBoxConfirmPass.Text = "Pass1";
                    ok.PerformClick();
                    // Closes the dialog only if the matching confirmation still failed to close
                    // it, so ShowDialog returns and the asserts below report the failure.
                    if (f.DialogResult == DialogResult.None) f.Close();
                });
                Assert.Equal(DialogResult.None, r1);
                Assert.Equal(DialogResult.None, r2);
                Assert.Equal("srv1", s1);
                Assert.Equal("srv1", s2);
                // Only the third click, with the matching confirmation, may save srv2.
                Assert.Equal("srv2", get()[0]);
            }
            finally { set(keep); Config.WriteConfig(); }
        }
    }
}

/*
 * Detaches a named database from the configured server with sp_detach_db, run through the shared
 * log form when the button is clicked.
 */
using System.Windows.Forms;

namespace ADMIN.D_BASE
{
    /// <summary>
    /// Odłącza bazę danych od serwera; pliki bazy zostają na dysku.
    /// </summary>
    public class DB_Detach : DB_LogForm
    {
        private TextBox textBoxName;

        public DB_Detach() : base("Odłączanie bazy danych od serwera", false)
        {
            string server, database, user, password, addWin, addSql;
            bool winAuth;
            ConnectionString.GetConnectionStringElements(out server, out winAuth, out database, out user, out password, out addWin, out addSql);
            Button detach = new Button { Name = "buttonDetach", Text = "Odłącz" };
            // Prefilled with the configured database name, which is the default name when none is
            // set.
            textBoxName = addField("textBoxName", "Nazwa bazy danych:", database, detach);
            detach.Click += (s, e) => runAll();
        }

        protected override bool RunSteps()
        {
            successText = "Odłączono bazę danych " + textBoxName.Text;
            if (string.IsNullOrEmpty(textBoxName.Text)) { addLog("Należy podać nazwę bazy danych"); return false; }
            // Connects to the server without a catalog and passes the name as parameter @p1.
            return execute("Odłączanie bazy danych " + textBoxName.Text, "EXEC sp_detach_db @dbname = @p1", CHECK_DB.serverConnString(), textBoxName.Text);
        }
    }
}

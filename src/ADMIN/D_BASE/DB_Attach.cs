/*
 * Attaches database files to the configured server under a chosen name. Three input rows are added
 * to the shared log form, and the browse buttons fill in the file paths and a default name. The
 * attach button runs RunSteps through runAll, which calls sp_attach_db with parameters over a
 * server-only connection.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ADMIN.D_BASE
{
    /// <summary>
    /// Podłącza do serwera istniejącą bazę danych z plików .mdf (i .ldf) pod podaną nazwą.
    /// </summary>
    public class DB_Attach : DB_LogForm
    {
        private TextBox textBoxMDF, textBoxLDF, textBoxName;

        public DB_Attach() : base("Podłączanie bazy danych do serwera", false)
        {
            // The target is passed as a lambda because textBoxMDF is still null while browseButton
            // runs; the click handler reads the field only later.
            textBoxMDF = addField("textBoxMDF", "Plik bazy (.mdf):", "", browseButton("MDF|*.mdf|Wszystkie pliki|*.*", () => textBoxMDF));
            textBoxLDF = addField("textBoxLDF", "Plik logu (.ldf):", "", browseButton("LDF|*.ldf|Wszystkie pliki|*.*", () => textBoxLDF));
            Button attach = new Button { Name = "buttonAttach", Text = "Podłącz" };
            textBoxName = addField("textBoxName", "Nazwa bazy danych:", "", attach);
            attach.Click += (s, e) => runAll();
        }

        private Button browseButton(string filter, Func<TextBox> target)
        {
            Button b = new Button { Text = "..." };
            b.Click += (s, e) =>
            {
                using (OpenFileDialog d = new OpenFileDialog { Filter = filter })
                    if (d.ShowDialog() == DialogResult.OK)
                    {
                        target().Text = d.FileName;
                        // Only an empty name is filled in; for example, choosing C:\data\Shop.mdf
                        // sets "Shop".
                        if (textBoxName.Text == "") textBoxName.Text = Path.GetFileNameWithoutExtension(d.FileName);
                    }
            };
            return b;
        }

        protected override bool RunSteps()
        {
            // Set before validation so the summary that runAll prints names the database actually
            // used.
            successText = "Podłączono bazę danych " + textBoxName.Text;
            if (string.IsNullOrEmpty(textBoxMDF.Text) || string.IsNullOrEmpty(textBoxName.Text))
            {
                addLog("Należy podać plik bazy danych i nazwę bazy danych");
                return false;
            }
            // Without a log file only @filename1 is passed to sp_attach_db.
            if (string.IsNullOrEmpty(textBoxLDF.Text))
                return execute("Podłączanie bazy danych " + textBoxName.Text, "EXEC sp_attach_db @dbname = @p1, @filename1 = @p2", CHECK_DB.serverConnString(), textBoxName.Text, textBoxMDF.Text);
            // The connection has no Initial Catalog because the database is not yet attached to
            // the server.
            return execute("Podłączanie bazy danych " + textBoxName.Text, "EXEC sp_attach_db @dbname = @p1, @filename1 = @p2, @filename2 = @p3", CHECK_DB.serverConnString(), textBoxName.Text, textBoxMDF.Text, textBoxLDF.Text);
        }
    }
}

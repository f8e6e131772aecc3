/*
 * Base window for database operations. Subclasses add input rows with addField and implement
 * RunSteps. runAll wraps RunSteps, keeps OK disabled while it runs and logs the outcome. execute
 * runs one parameterised statement and logs either success or lastError. With autoStart the timer
 * fires 200 ms after Load, so the window is visible before the steps block the UI thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ADMIN.D_BASE
{
    /// <summary>
    /// Wspólne okno kroków bazy danych (test, tworzenie, podłączanie, odłączanie): kroki idą
    /// jeden po drugim w polu logu, a OK jest dostępne po ich zakończeniu. Z autoStart kroki
    /// ruszają z timera po pokazaniu okna, jak w DB_Search.
    /// </summary>
    public abstract class DB_LogForm : Form
    {
        protected TextBox LogBox;
        protected Button myButtonOK;
        protected Panel panelTop;
        private Timer timerTest;
        private System.ComponentModel.IContainer components;
        private readonly bool autoStart;
        /// <summary>
        /// Separator written before the final status line.
        /// </summary>
        protected const string r4 = "--------------------------------------------------------------";

        protected DB_LogForm(string title, bool autoStart)
        {
            this.autoStart = autoStart;
            InitializeComponent();
            Text = title;
        }

        /// <summary>
        /// Kroki okna; true gdy wszystkie się udały.
        /// </summary>
        protected abstract bool RunSteps();

        /// <summary>
        /// Subclasses overwrite this in RunSteps so the final message names their operation.
        /// </summary>
        protected string successText = "Zakończono powodzeniem";

        protected void addLog(string text)
        {
            LogBox.AppendText(text + "\r\n");
            // Refresh repaints the log at once, since the steps run on the UI thread and no
            // messages are processed until they finish.
            LogBox.Refresh();
            Log.Add(text);
        }

        /// <summary>
        /// Wykonuje zapytanie i zapisuje jego wynik w logu okna; true gdy bez błędu.
        /// </summary>
        protected bool execute(string what, string query, string cs, params object[] parameters)
        {
            addLog(what + " ...");
            using (DB_PROCKI db = new DB_PROCKI(query, cs))
            {
                // Parameters are numbered from 1, so the first value becomes @p1, matching the
                // placeholders in the query.
                for (int i = 0; i < parameters.Length; i++) db.DB_Add_Param("p" + (i + 1), parameters[i]);
                db.DB_ExecuteNonQuery();
                // Success depends only on lastError; the value returned by DB_ExecuteNonQuery is
                // not used.
                if (db.lastError == "") { addLog(what + " - Ok."); return true; }
                addLog("Błąd. " + what + ":\r\n" + db.lastError);
                return false;
            }
        }

        protected void runAll()
        {
            // OK stays disabled during the run and is re-enabled afterwards, also after an
            // exception, because the catch handles it.
            myButtonOK.Enabled = false;
            try
            {
                bool ok = RunSteps();
                addLog(r4);
                addLog(ok ? successText : "Wystąpiły błędy");
            }
            catch (Exception ee)
            {
                Log.AddException(ee);
                addLog("Wystąpił błąd :\r\n" + ee.Message);
            }
            myButtonOK.Enabled = true;
        }

        private void DB_LogForm_Load(object sender, EventArgs e)
        {
            PROCKI.loadFormSize(this);
            Log.Add(this, Log.Event.LOAD);
            FontSizes.setFormFontSize(this, components);
            if (autoStart) timerTest.Start();
        }

        private void timerTest_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so the steps run only once.
            timerTest.Stop();
            runAll();
        }

        private void DB_LogForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            PROCKI.saveFormSize(this);
            Log.Add(this, Log.Event.CLOSE);
        }

        private void myButtonOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK starts disabled in auto-start mode and is enabled by runAll when the steps finish;
        /// the top panel starts with zero height and grows with addField.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LogBox = new TextBox();
            this.myButtonOK = new Button();
            this.panelTop = new Panel();
            this.timerTest = new Timer(this.components);
            this.SuspendLayout();

            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(584, 0);

            this.LogBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.LogBox.BackColor = Color.White;
            this.LogBox.Font = new Font("Courier New", 9F);
            this.LogBox.Location = new Point(12, 12);
            this.LogBox.Multiline = true;
            this.LogBox.Name = "LogBox";
            this.LogBox.ReadOnly = true;
            this.LogBox.ScrollBars = ScrollBars.Vertical;
            this.LogBox.Size = new Size(560, 330);

            this.myButtonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.myButtonOK.Enabled = !autoStart;
            this.myButtonOK.Image = Properties.Resources.Very_Small_Symbol_Check;
            this.myButtonOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.myButtonOK.Location = new Point(452, 352);
            this.myButtonOK.Name = "myButtonOK";
            this.myButtonOK.Size = new Size(120, 36);
            this.myButtonOK.Text = "OK";
            this.myButtonOK.Click += new EventHandler(this.myButtonOK_Click);

            this.timerTest.Interval = 200;
            this.timerTest.Tick += new EventHandler(this.timerTest_Tick);

            this.ClientSize = new Size(584, 400);
            this.Controls.Add(this.LogBox);
            this.Controls.Add(this.myButtonOK);
            this.Controls.Add(this.panelTop);
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormClosed += new FormClosedEventHandler(this.DB_LogForm_FormClosed);
            this.Load += new EventHandler(this.DB_LogForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Dodaje u góry okna wiersz: etykieta, pole tekstowe i opcjonalny przycisk; pole logu
        /// przesuwa się niżej.
        /// </summary>
        protected TextBox addField(string name, string label, string text, Button button = null)
        {
            // Rows stack downward, each 8 px below the current panel height; for example, the
            // first call gives y=8 and panel height 34, and the second gives y=42 and height 68.
            int y = panelTop.Height + 8;
            Label l = new Label { Text = label, Location = new Point(12, y + 3), Size = new Size(150, 20) };
            // The narrower box leaves room for the button placed at x=500.
            TextBox t = new TextBox { Name = name, Text = text, Location = new Point(165, y), Size = new Size(button == null ? 407 : 330, 22), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            panelTop.Controls.Add(l);
            panelTop.Controls.Add(t);
            if (button != null)
            {
                button.Location = new Point(500, y - 1);
                button.Size = new Size(72, 24);
                button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                panelTop.Controls.Add(button);
            }
            panelTop.Height = y + 26;
            LogBox.Top = panelTop.Height + 8;
            // The log box shrinks so that a 10 px gap stays above the OK button.
            LogBox.Height = myButtonOK.Top - LogBox.Top - 10;
            return t;
        }
    }
}

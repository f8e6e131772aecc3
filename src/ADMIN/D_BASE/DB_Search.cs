/*
 * Dialog that lists either the user databases on one server or the SQL Server instances found on
 * the network, and hands back the highlighted entry in dbName. The parameterised constructor takes
 * the connection parts from the caller and lists databases. The parameterless one reads the parts
 * from ConnectionString and switches to server search. Load only starts timerTest, and its first
 * tick does the slow work while writing progress to LogBox. OK stays disabled until that tick
 * finishes; OK or a double-click closes with DialogResult.OK, and Cancel closes with
 * DialogResult.Cancel.
 */
using ADMIN.Properties;
using System;
using System.Data;
using System.Data.Sql;
using System.Drawing;
using System.Windows.Forms;

namespace ADMIN.D_BASE
{
    public class DB_Search : Form
    {
        private String serwer;
        private String dbase;
        private String username;
        private String pass;
        private String win;
        private String sql;
        private bool winAuth;

        /// <summary>
        /// searchServers keeps its false default here, so this form lists databases on the given
        /// server.
        /// </summary>
        public DB_Search(String serv, Boolean winauth, string dataB, string user, string psw, string _win, string _sql)
        {
            InitializeComponent();
            serwer = serv;
            winAuth = winauth;
            dbase = dataB;
            username = user;
            pass = psw;
            win = _win;
            sql = _sql;
        }

        public DB_Search()
        {
            // The server-search text set below replaces the captions that InitializeComponent has
            // just assigned, so it has to come after that call.
            searchServers = true;
            InitializeComponent();
            ConnectionString.GetConnectionStringElements(out serwer, out winAuth, out dbase, out username, out pass, out win, out sql);

            Text = "Wyszukiwanie listy serwerów";
            label2.Text = "Lista serwerów:";
        }

        

       

      
        

        private void DB_Search_Load(object sender, EventArgs e)
        {
            PROCKI.loadFormSize(this);
            Log.Add(this, Log.Event.LOAD);
            FontSizes.setFormFontSize(this, components);            
            // Moving the work into the first timer tick lets the form paint before the blocking
            // connection or network search starts.
            timerTest.Start();
        }

        

        private String r4 = "--------------------------------------------------------------";

        /// <summary>
        /// The work runs on the UI thread, so each line moves the caret to the end, scrolls to it
        /// and forces a repaint to show progress as it happens. The same text also goes to the
        /// application log.
        /// </summary>
        private void addLog(String text)
        {
            LogBox.Text += text + "\r\n";
            LogBox.SelectionStart = LogBox.Text.Length;
            LogBox.ScrollToCaret();
            LogBox.Refresh();
            Log.Add(text);
        }

        private void checkedListBox1_DoubleClick(object sender, EventArgs e)
        {
            myButtonOK_Click(sender, e);
        }

        

        private void myButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Stays empty when OK is pressed with no item highlighted.
        /// </summary>
        public String dbName = "";

        bool searchServers = false;        

        /// <summary>
        /// Checks every field before deciding, so one run reports all missing values. A user name
        /// and password are needed only without Windows authentication. For example, with winAuth
        /// false, an empty user and a password set, one message and the summary are logged and the
        /// method returns false.
        /// </summary>
        private Boolean IsValid()
        {
            Boolean isFalse = false;
            if (String.IsNullOrEmpty(serwer)) { isFalse = true; addLog("Brak nazwy serwera - Należy podać nazwę serwera"); }
            if (!winAuth)
            {                
                if (String.IsNullOrEmpty(username)) { isFalse = true; addLog("Brak nazwy użytkownika - Należy podać nazwę użytkownika"); }
                if (String.IsNullOrEmpty(pass)) { isFalse = true; addLog("Brak hasła - Należy podać hasło"); }
            }
            if (isFalse) addLog("\r\n Wystąpiły błędy - poprawnie skonfiguruj parametry połączenia z bazą danych");
            return !isFalse;
        }

        /// <summary>
        /// Connects at server level by passing an empty database name and reads the names from
        /// sys.databases. It skips empty names and the four system databases. The list is enabled
        /// only on success, so after a failure it stays cleared and disabled.
        /// </summary>
        private Boolean TestStep1()
        {

            checkedListBox1.Items.Clear();
            checkedListBox1.Enabled = false;
            addLog("Pobieram dane z serwera: " + serwer);
            Application.DoEvents();
            Refresh();
            Application.DoEvents();
            System.Threading.Thread.Sleep(500);

            String query = "SELECT name FROM sys.databases;  ";
            String lastError = "";

            String cs = ConnectionString.GenerateConnString(serwer, winAuth, "", username, pass, win, sql);
            // When a password is set, every occurrence of it in the logged string is replaced with
            // asterisks; the string passed to DB_PROCKI keeps it.
            addLog("ConnectionString-> " + (String.IsNullOrEmpty(pass) || cs == null ? cs : cs.Replace(pass, "*****")));
            DB_PROCKI df = new DB_PROCKI(query, cs);
            Boolean isOK = df.DB_READ();
            String tstr = "";
            if (isOK)
                while (df.myReader.Read())
                {
                    if (df.myReader[0] != null)
                    {
                        String d = df.myReader[0].ToString();
                        if (!String.IsNullOrEmpty(d) && d!="master" && d != "tempdb" && d != "model" && d != "msdb")
                        {
                            tstr += d + "\r\n";
                            checkedListBox1.Items.Add(d);
                        }
                        
                    }
                }
            lastError = df.lastError;
            df.Dispose();

            // Success needs both a true DB_READ and an empty lastError. A false read with no error
            // text still takes the failure branch and gets the generic message.
            if ((lastError == "") & isOK)
            {
                addLog("Połączenie - Ok.\r\nLista baz danych: \r\n" + tstr);
                addLog(r4);
                addLog(" ");
                checkedListBox1.Enabled = true;
                return true;
            }
            else
            {
                
                if (lastError != "")
                {
                    addLog("Błąd. Wystąpił błąd połączenia z serwerem:\r\n" + lastError);
                }
                else
                {
                    addLog("Błąd. Wystąpił błąd połączenia z serwerem:\r\nSerwer bazy danych nie odpowiedział poprawnie");
                }
                addLog("");
                addLog(r4);
                addLog("Możliwe przyczyny błędu: ");
                addLog(" a) Nie zainstaowano serwera baz danych spróbuj zainstalować serwer");
                addLog(" b) Podane parametry połączenia z serwerem (jego nazwa i typ weryfikacji są nieprawidłowe)");
                addLog(" c) Jeżeli serwer znajduje się na innym komputerze może nie być poprawnie skonfigurowany do połączeń zdalnych");
                addLog(r4);
                return false;
            }
        }

       

        /// <summary>
        /// The timer is stopped first so the search runs only once. OK is enabled afterwards
        /// whether the run succeeded, failed or threw, so the user can always close the dialog.
        /// </summary>
        private void timerTest_Tick(object sender, EventArgs e)
        {
            timerTest.Stop();
            try
            {
                var isError = true;

                if (!searchServers)
                {
                    if (IsValid())
                        if (TestStep1())
                        {                           
                            isError = false;
                        }
                }
                else
                {
                    if (TestStep2())
                    {
                        isError = false;
                    }
                }

                if (isError)
                {
                    addLog(r4);
                    addLog(" ");
                    addLog("Wystąpiły błędy");
                }
                else
                {
                    addLog(r4);
                    addLog(" ");
                    if (!searchServers) addLog("Pobieranie listy baz danych zakończone powodzeniem");
                    else addLog("Pobieranie listy serwerów zakończone powodzeniem");
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("Wystąpił błąd :\r\n" + ee.Message, "Nieokreślony błąd w procedurze testu", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            myButtonOK.Enabled = true;
        }

        private Boolean TestStep2()
        {
            addLog("Szukam serwerów ....\r\nTo może chwilę potrwać....");
            checkedListBox1.Items.Clear();
            checkedListBox1.Enabled = false;
            Application.DoEvents();
            Refresh();
            Application.DoEvents();

            // Queries the network for SQL Server instances and blocks until it gets an answer.
            // Each row has a ServerName and an InstanceName column.
            DataTable tables = SqlDataSourceEnumerator.Instance.GetDataSources();


            if (tables.Rows.Count > 0)
            {
                checkedListBox1.Enabled = true;

                for (int n = 0; n < tables.Rows.Count; n++)
                {

                    // InstanceName holds a string only for a named instance, and the entry then
                    // becomes server and instance joined by a backslash. With ServerName "HOST"
                    // and InstanceName "SQLEXPRESS" it becomes "HOST\SQLEXPRESS"; otherwise only
                    // the server name is used.
                    if (tables.Rows[n]["InstanceName"] is string)
                    {
                        String t = tables.Rows[n]["ServerName"].ToString() + "\\" + tables.Rows[n]["InstanceName"].ToString();
                        checkedListBox1.Items.Add(t);
                        addLog(t);
                    }
                    else
                    {
                        String t = tables.Rows[n]["ServerName"].ToString();
                        checkedListBox1.Items.Add(t);
                        addLog(t);
                    }
                }
            }
            else addLog("Brak listry serwerów");

            if (checkedListBox1.Items.Count < 0) addLog("Brak listry serwerów");

            // Returns true even when no server was found, so the tick logs success and only the
            // empty-list message marks that case.
            return true;
        }

        

        

        /// <summary>
        /// Reads SelectedItem, the highlighted row, not the checked items. A double-click ends up
        /// here too, so it picks the row under the selection.
        /// </summary>
        private void myButtonOK_Click(object sender, EventArgs e)
        {
            dbName = "";
            if (checkedListBox1.SelectedItem!=null) dbName = checkedListBox1.SelectedItem.ToString();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void DB_Search_FormClosed(object sender, FormClosedEventArgs e)
        {
            PROCKI.saveFormSize(this);
            Log.Add(this, Log.Event.CLOSE);
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LogBox = new System.Windows.Forms.TextBox();
            this.timerTest = new System.Windows.Forms.Timer(this.components);
            this.myButtonOK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.myButtonCancel = new System.Windows.Forms.Button();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            this.LogBox.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.LogBox.BackColor = Color.FromArgb(64, 64, 64);
            this.LogBox.BorderStyle = BorderStyle.FixedSingle;
            this.LogBox.Font = new Font("Verdana", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.LogBox.ForeColor = Color.FromArgb(224, 224, 224);
            this.LogBox.Location = new Point(362, 40);
            this.LogBox.Multiline = true;
            this.LogBox.Name = "LogBox";
            this.LogBox.ReadOnly = true;
            this.LogBox.ScrollBars = ScrollBars.Both;
            this.LogBox.Size = new Size(662, 514);
            this.LogBox.TabIndex = 246;
            this.LogBox.TabStop = false;
            this.LogBox.WordWrap = false;

            this.timerTest.Tick += new System.EventHandler(this.timerTest_Tick);

            this.myButtonOK.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.myButtonOK.BackColor = Color.Gainsboro;
            this.myButtonOK.Enabled = false;
            this.myButtonOK.FlatAppearance.BorderColor = Color.Gray;
            this.myButtonOK.FlatStyle = FlatStyle.Flat;
            this.myButtonOK.Font = new Font("Arial", 10.2F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.myButtonOK.ForeColor = Color.FromArgb(64, 64, 64);
            this.myButtonOK.Image = Resources.Very_Small_Symbol_Check;
            this.myButtonOK.ImageAlign = ContentAlignment.MiddleLeft;
            this.myButtonOK.Location = new Point(683, 10);
            this.myButtonOK.Margin = new Padding(1);
            this.myButtonOK.Name = "myButtonOK";
            this.myButtonOK.Padding = new Padding(5, 2, 2, 2);
            this.myButtonOK.Size = new Size(152, 58);
            this.myButtonOK.TabIndex = 247;
            this.myButtonOK.Text = "     OK";
            this.myButtonOK.UseVisualStyleBackColor = false;
            this.myButtonOK.Click += new System.EventHandler(this.myButtonOK_Click);

            this.panel2.BackColor = Color.FromArgb(64, 64, 64);
            this.panel2.Controls.Add(this.myButtonCancel);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.myButtonOK);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(0, 577);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(1036, 78);
            this.panel2.TabIndex = 279;

            this.panel4.BackColor = Color.LightGray;
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Enabled = false;
            this.panel4.Location = new Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new Size(1036, 1);
            this.panel4.TabIndex = 8;

            this.panel1.BackColor = Color.FromArgb(32, 32, 32);
            this.panel1.Controls.Add(this.checkedListBox1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.LogBox);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Font = new Font("Arial", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.panel1.ForeColor = Color.FromArgb(224, 224, 224);
            this.panel1.Location = new Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(1036, 655);
            this.panel1.TabIndex = 282;

            this.label1.AutoSize = true;
            this.label1.Location = new Point(362, 18);
            this.label1.Name = "label1";
            this.label1.Size = new Size(41, 19);
            this.label1.TabIndex = 280;
            this.label1.Text = "Log:";

            this.label2.AutoSize = true;
            this.label2.Location = new Point(17, 18);
            this.label2.Name = "label2";
            this.label2.Size = new Size(133, 19);
            this.label2.TabIndex = 281;
            this.label2.Text = "Lista baz danych";

            this.checkedListBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)));
            this.checkedListBox1.BackColor = Color.FromArgb(64, 64, 64);
            this.checkedListBox1.Enabled = false;
            this.checkedListBox1.ForeColor = Color.FromArgb(224, 224, 224);
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.IntegralHeight = false;
            this.checkedListBox1.Location = new Point(21, 40);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new Size(323, 514);
            this.checkedListBox1.TabIndex = 283;
            this.checkedListBox1.DoubleClick += new System.EventHandler(this.checkedListBox1_DoubleClick);

            this.myButtonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.myButtonCancel.BackColor = Color.Gainsboro;
            this.myButtonCancel.FlatAppearance.BorderColor = Color.Gray;
            this.myButtonCancel.FlatStyle = FlatStyle.Flat;
            this.myButtonCancel.Font = new Font("Arial", 10.2F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.myButtonCancel.ForeColor = Color.FromArgb(64, 64, 64);
            this.myButtonCancel.Image = Resources.Very_Small_Symbol_Delete;
            this.myButtonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.myButtonCancel.Location = new Point(871, 10);
            this.myButtonCancel.Margin = new Padding(1);
            this.myButtonCancel.Name = "myButtonCancel";
            this.myButtonCancel.Padding = new Padding(5, 2, 2, 2);
            this.myButtonCancel.Size = new Size(152, 58);
            this.myButtonCancel.TabIndex = 274;
            this.myButtonCancel.Text = "        Anuluj";
            this.myButtonCancel.UseVisualStyleBackColor = false;
            this.myButtonCancel.Click += new System.EventHandler(this.myButtonCancel_Click);

            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(1038, 657);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Arial", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "DB_Search";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Wyszukiwanie  baz danych";
            this.FormClosed += new FormClosedEventHandler(this.DB_Search_FormClosed);
            this.Load += new System.EventHandler(this.DB_Search_Load);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox LogBox;
        private System.Windows.Forms.Timer timerTest;
        private System.Windows.Forms.Button myButtonOK;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button myButtonCancel;
    }
}

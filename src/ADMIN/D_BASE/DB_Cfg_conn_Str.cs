/*
 * Edits the database connection settings held by ConnectionString. On load, the stored parts are
 * read into the fields; on OK, they are validated, pushed back through SAVE and persisted by
 * Config.WriteConfig. Every helper button (defaults, search dialogs, extra-parameter presets)
 * rewrites one or more fields and then calls buttonGenerujConnString_Click, which keeps the
 * read-only preview in step. The radio buttons pick Windows or SQL login, and
 * panelPassword.Enabled follows the SQL choice. TextBoxesEnable must run after that flag changes
 * because it reads the flag to colour the credential boxes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ADMIN.D_BASE
{
    public class DB_Cfg_conn_Str : System.Windows.Forms.Form
    {
        /// <summary>
        /// components owns errorProvider1, which InitializeComponent creates with it, so Dispose
        /// releases it through this container.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Button myButtonCancel;
        private Button myButtonZatwierdz;
        private Label label4;
        private Label label5;
        private RadioButton radioButtonWindowsAuthentication;
        private RadioButton radioButtonSQLServerAuthentication;
        public Button myButtonTest;
        /// <summary>
        /// Holds the user name, both password boxes and the show-password button; it is enabled
        /// only while SQL login is selected.
        /// </summary>
        private Panel panelPassword;
        private Label label8;
        private Label label6;
        public TextBox textBoxUserName;
        private Label label7;
        public TextBox textBoxConfirmPass;
        public TextBox textBoxPass;
        public TextBox textBoxDatabase;
        private Label label1;
        public TextBox textBoxServerName;
        private Label label9;
        private Label label2;
        /// <summary>
        /// Shows the per-field messages set by IsValid; they stay until the next IsValid call
        /// clears them.
        /// </summary>
        private ErrorProvider errorProvider1;
        private Panel panel2;
        private Label label12;
        private Panel panel4;
        private Label label11;
        private Label label14;
        private Label label13;
        private Label label10;
        private Label label3;
        private Button button1;
        private Label label16;
        /// <summary>
        /// textBoxSQL and textBoxWin hold the extra connection-string parameters for each login
        /// mode; both are passed on and stored whichever mode is selected.
        /// </summary>
        public TextBox textBoxSQL;
        private Label label15;
        public TextBox textBoxWin;
        private Button buttonDefSQLAdd;
        private Button buttonDefWinAdd;
        private Button buttonDefDatabase;
        private Button buttonGenerujConnStr;
        /// <summary>
        /// Read-only preview, filled only by buttonGenerujConnString_Click.
        /// </summary>
        public TextBox textBox1;
        private Label label17;
        private Button button6;
        private Panel panel5;
        private Panel panel3;
        private Panel panel1;
        private Panel panel6;
        private Button buttonSearchDatabase;
        private Button buttonDefSerwer;
        private Button buttonSearchSerwer;

        public DB_Cfg_conn_Str()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Copies the current field values into ConnectionString, passing the real password text
        /// rather than the masked form shown in the preview. It does not validate, so
        /// myButtonZatwierdz_Click runs IsValid first.
        /// </summary>
        public void SAVE()
        {
            ConnectionString.SetConnString(textBoxServerName.Text, radioButtonWindowsAuthentication.Checked, textBoxDatabase.Text,
                                                                    textBoxUserName.Text, textBoxPass.Text, textBoxWin.Text, textBoxSQL.Text);
        }
        private void fillItems()
        {
            string sername;
            bool winAuth;
            string database;
            string Username;
            string password;
            string add_win;
            string add_sql;
            // The seven out values are the same pieces SAVE stores, in the same order.
            ConnectionString.GetConnectionStringElements(out sername, out winAuth, out database, out Username, out password, out add_win, out add_sql);
            textBoxServerName.Text = sername;
            textBoxDatabase.Text = database;
            radioButtonWindowsAuthentication.Checked = winAuth;
            // Unchecking one radio button does not check the other, so the SQL button is set
            // explicitly to the opposite value.
            radioButtonSQLServerAuthentication.Checked = !radioButtonWindowsAuthentication.Checked;
            panelPassword.Enabled = radioButtonSQLServerAuthentication.Checked;
            textBoxUserName.Text = Username;
            // Both password boxes get the stored value, so a reloaded configuration passes the
            // confirmation match in IsValid without retyping.
            textBoxPass.Text = textBoxConfirmPass.Text = password;

            textBoxWin.Text = add_win;
            textBoxSQL.Text = add_sql;

            // Runs last because it reads panelPassword.Enabled, which is set just above.
            TextBoxesEnable();
        }
        /// <summary>
        /// When the panel is enabled, the credential boxes borrow the server box's background so
        /// they match the other editable fields. When it is disabled, they turn LightGray.
        /// </summary>
        private void TextBoxesEnable()
        {
            if (panelPassword.Enabled)
            {
                textBoxUserName.BackColor = textBoxPass.BackColor = 
                    textBoxConfirmPass.BackColor = textBoxServerName.BackColor;
            }
            else
            {
                textBoxUserName.BackColor = textBoxPass.BackColor =
                    textBoxConfirmPass.BackColor = Color.LightGray;
            }
        }
        /// <summary>
        /// Clears old markers, then marks every failing field at once. hasError is set true when any
        /// check fails, and the result is its negation. User name and both passwords are checked
        /// only under SQL login.
        /// </summary>
        private bool IsValid()
        {
            errorProvider1.Clear();

            bool hasError = false;

            if (string.IsNullOrEmpty(textBoxServerName.Text))
            {
                hasError = true;
                errorProvider1.SetError(textBoxServerName, "Należy podać nazwę serwera");
            }

            if (string.IsNullOrEmpty(textBoxDatabase.Text)) 
            {
                hasError = true;
                errorProvider1.SetError(textBoxDatabase, "Należy podać bazę danych");
            }

            if (radioButtonSQLServerAuthentication.Checked)
            {
                if (string.IsNullOrEmpty(textBoxUserName.Text))
                {
                    hasError = true;
                    errorProvider1.SetError(textBoxUserName, "Należy podać nazwę użytkownika");
                }
                if (string.IsNullOrEmpty(textBoxPass.Text))
                {
                    hasError = true;
                    errorProvider1.SetError(textBoxPass, "Należy podać hasło");
                }
                if (string.IsNullOrEmpty(textBoxConfirmPass.Text) || textBoxPass.Text != textBoxConfirmPass.Text)
                {
                    hasError = true;
                    errorProvider1.SetError(textBoxConfirmPass, "Należy poprawnie powtórzyć hasło");
                }
            }
            return !hasError;
        }
        private void DB_Cfg_conn_Str_Load(object sender, EventArgs e)
        {
            PROCKI.loadFormSize(this);
            Log.Add(this, Log.Event.LOAD);

            FontSizes.setFormFontSize(this, this.components, false, false);
            // Windows login is checked first as a starting state, and fillItems then overwrites it
            // with the stored choice. The preview is generated only after the fields are filled,
            // so it reflects the stored values.
            radioButtonWindowsAuthentication.Checked = true;
            fillItems();
            buttonGenerujConnString_Click(null, null);
            panelPassword.Enabled = radioButtonSQLServerAuthentication.Checked;
            TextBoxesEnable();
        }
        private void myButtonTest_Click(object sender, EventArgs e)
        {
            try
            {
                // The test dialog opens only when validation passes; it receives the unmasked
                // password and is disposed after it closes. Exceptions go to Log.AddException, and
                // this form stays open.
                if (IsValid()) 
                {
                    DB_Test DB_Tst = new DB_Test(textBoxServerName.Text, radioButtonWindowsAuthentication.Checked, textBoxDatabase.Text,
                        textBoxUserName.Text, textBoxPass.Text, textBoxWin.Text, textBoxSQL.Text);
                    DB_Tst.ShowDialog();
                    DB_Tst.Dispose();
                }
            }
            catch (Exception Ex)
            {
                Log.AddException(Ex);
            }
        }
        private void myButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void myButtonZatwierdz_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsValid())
                {
                    // The values go into ConnectionString before Config.WriteConfig persists them.
                    // On an exception the error is shown and the dialog is still closed.
                    SAVE();
                    Config.WriteConfig();
                    this.Close();
                }
            }
            catch (Exception Ex)
            {
                Log.ShowException(Ex);
                this.Close();
            }
        }
        private void DB_Cfg_conn_Str_FormClosed(object sender, FormClosedEventArgs e)
        {
            PROCKI.saveFormSize(this);
            Log.Add(this, Log.Event.CLOSE);
        }
        private void button1_Click(object sender, EventArgs e)
        {
            // Toggles the confirm box and copies its state to the password box, so both end up
            // masked or both shown even if they differed before.
            textBoxConfirmPass.UseSystemPasswordChar = !textBoxConfirmPass.UseSystemPasswordChar;
            textBoxPass.UseSystemPasswordChar = textBoxConfirmPass.UseSystemPasswordChar;
        }
        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
        }
        private void button1_MouseUp(object sender, MouseEventArgs e)
        {
        }
        private void buttonDefSQLAdd_Click(object sender, EventArgs e)
        {
            // The preset replaces the whole extra-parameter text rather than appending to it, then
            // refreshes the preview.
            textBoxSQL.Text = "Connect Timeout=10;";
            buttonGenerujConnString_Click(null, null);
        }
        private void buttonDefWinAdd_Click(object sender, EventArgs e)
        {
            // As with the SQL preset, the whole text is replaced and the preview is refreshed.
            textBoxWin.Text = "Integrated Security=true;TrustServerCertificate=True;Connect Timeout=10;";
            buttonGenerujConnString_Click(null, null);
        }
        /// <summary>
        /// Wired to buttonDefDatabase; it fills in INIT.defaultDBName.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            textBoxDatabase.Text = INIT.defaultDBName;
            buttonGenerujConnString_Click(null, null);
        }
        private void buttonGenerujConnString_Click(object sender, EventArgs e)
        {
            String PassText = textBoxPass.Text;
            // Masks only while the password box hides its text. A password of "abc" becomes "***",
            // so the preview keeps the length but not the characters; the loop appends one star
            // per remaining character.
            if (textBoxPass.UseSystemPasswordChar)
            {
                PassText = "*";
                while (PassText.Length < textBoxPass.Text.Length)
                    PassText += "*";
            }

            textBox1.Text = ConnectionString.GenerateConnString(textBoxServerName.Text, radioButtonWindowsAuthentication.Checked, textBoxDatabase.Text,
                                                                    textBoxUserName.Text, PassText, textBoxWin.Text, textBoxSQL.Text);
        }
        private void button6_Click(object sender, EventArgs e)
        {
            // Restores every field to built-in defaults, including sa credentials, but selects
            // Windows login so the credential panel ends up disabled. The preview is regenerated
            // last so it shows all the new values.
            textBoxServerName.Text = ".\\SQLEXPRESS";
            textBoxDatabase.Text = INIT.defaultDBName;

            textBoxWin.Text = "Integrated Security=true;TrustServerCertificate=True;Connect Timeout=10;";
            textBoxSQL.Text = "Connect Timeout=10;";

            textBoxUserName.Text = "sa";
            textBoxPass.Text = "sa";
            textBoxConfirmPass.Text = "sa";

            radioButtonWindowsAuthentication.Checked = true;
                panelPassword.Enabled = radioButtonSQLServerAuthentication.Checked;
            TextBoxesEnable();
            buttonGenerujConnString_Click(null, null);
        }
        private void buttonSearchDatabase_Click(object sender, EventArgs e)
        {
            // The database search gets the current connection values. The database box changes
            // only on OK with a non-empty dbName, and the dialog is disposed either way.
            DB_Search DB_Srch = new DB_Search(textBoxServerName.Text, radioButtonWindowsAuthentication.Checked, textBoxDatabase.Text,
                                                                        textBoxUserName.Text, textBoxPass.Text, textBoxWin.Text, textBoxSQL.Text);
            if (DB_Srch.ShowDialog() == DialogResult.OK)
            {
                if (DB_Srch.dbName != "")
                {
                    textBoxDatabase.Text = DB_Srch.dbName;
                    buttonGenerujConnString_Click(null, null);
                }
            };
            DB_Srch.Dispose();
        }
        private void buttonDefSerwer_Click(object sender, EventArgs e)
        {
            textBoxServerName.Text = ".\\SQLEXPRESS";
            buttonGenerujConnString_Click(null, null);
        }
        private void buttonSearchServer_Click(object sender, EventArgs e)
        {
            // The parameterless DB_Search is used for servers, and its dbName result is written
            // into the server box.
            DB_Search DB_Srch = new DB_Search();
            if (DB_Srch.ShowDialog() == DialogResult.OK)
            {
                if (DB_Srch.dbName != "")
                {
                    textBoxServerName.Text = DB_Srch.dbName;
                    buttonGenerujConnString_Click(null, null);
                }
            };
            DB_Srch.Dispose();
        }
        /// <summary>
        /// Both radio buttons are wired to this handler, so a toggle of either resyncs the panel
        /// state and the box colours.
        /// </summary>
        private void radioButtonSQLServerAuthentication_CheckedChanged(object sender, EventArgs e)
        {
                panelPassword.Enabled = radioButtonSQLServerAuthentication.Checked;
            TextBoxesEnable();
        }

        protected override void Dispose(bool disposing)
        {
            // components stays null until InitializeComponent runs, hence the check before
            // disposing it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out every control and wires the handlers above. That covers the OK,
        /// Cancel, Test, search, default and preview buttons, both radio buttons sharing one
        /// CheckedChanged handler, and the form's Load and FormClosed events. Layout is suspended
        /// while controls are added and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label2 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.radioButtonWindowsAuthentication = new RadioButton();
            this.radioButtonSQLServerAuthentication = new RadioButton();
            this.myButtonTest = new Button();
            this.panelPassword = new Panel();
            this.button1 = new Button();
            this.label8 = new Label();
            this.label6 = new Label();
            this.textBoxUserName = new TextBox();
            this.label7 = new Label();
            this.textBoxConfirmPass = new TextBox();
            this.textBoxPass = new TextBox();
            this.label11 = new Label();
            this.label14 = new Label();
            this.label13 = new Label();
            this.textBoxDatabase = new TextBox();
            this.label1 = new Label();
            this.textBoxServerName = new TextBox();
            this.label9 = new Label();
            this.myButtonCancel = new Button();
            this.myButtonZatwierdz = new Button();
            this.errorProvider1 = new ErrorProvider(this.components);
            this.panel2 = new Panel();
            this.label12 = new Label();
            this.panel4 = new Panel();
            this.label3 = new Label();
            this.label10 = new Label();
            this.textBoxWin = new TextBox();
            this.label15 = new Label();
            this.label16 = new Label();
            this.textBoxSQL = new TextBox();
            this.buttonDefWinAdd = new Button();
            this.buttonDefSQLAdd = new Button();
            this.buttonDefDatabase = new Button();
            this.label17 = new Label();
            this.textBox1 = new TextBox();
            this.buttonGenerujConnStr = new Button();
            this.panel1 = new Panel();
            this.panel3 = new Panel();
            this.panel5 = new Panel();
            this.button6 = new Button();
            this.panel6 = new Panel();
            this.buttonDefSerwer = new Button();
            this.buttonSearchSerwer = new Button();
            this.buttonSearchDatabase = new Button();
            this.panelPassword.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label2.BackColor = Color.Transparent;
            this.label2.Font = new Font("Arial", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label2.ForeColor = Color.Gray;
            this.label2.Location = new Point(255, 51);
            this.label2.Name = "label2";
            this.label2.Size = new Size(364, 45);
            this.label2.TabIndex = 256;
            this.label2.Tag = "FontSize-2";
            this.label2.Text = "Wprowadź nazwę serwera bazy danych. \r\nJeżeli nie został on zainstalowany możesz go pobrać i zainstalować ze strony Microsoftu.\r\n";
            // 
            // label4
            // 
            this.label4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.label4.BackColor = Color.Transparent;
            this.label4.Font = new Font("Arial", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label4.ForeColor = Color.Gray;
            this.label4.Location = new Point(204, 200);
            this.label4.Name = "label4";
            this.label4.Size = new Size(420, 55);
            this.label4.TabIndex = 249;
            this.label4.Tag = "FontSize-2";
            this.label4.Text = "Zaznaczamy zazwyczaj gdy program działa fizycznie na tym samym komputerze co baza danych.\r\nZależne od konfiguracji serwera";
            // 
            // label5
            // 
            this.label5.BackColor = Color.Transparent;
            this.label5.Font = new Font("Arial", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label5.ForeColor = Color.Gray;
            this.label5.Location = new Point(204, 338);
            this.label5.Name = "label5";
            this.label5.Size = new Size(375, 42);
            this.label5.TabIndex = 250;
            this.label5.Tag = "FontSize-2";
            this.label5.Text = "Zaznaczamy zazwyczaj gdy baza danych znajduje się na innym komputerze.\r\nZależne od konfiguracji serwera";
            // 
            // radioButtonWindowsAuthentication
            // 
            this.radioButtonWindowsAuthentication.BackColor = Color.Transparent;
            this.radioButtonWindowsAuthentication.Checked = true;
            this.radioButtonWindowsAuthentication.Cursor = Cursors.Hand;
            this.radioButtonWindowsAuthentication.ForeColor = Color.FromArgb(192, 192, 255);
            this.radioButtonWindowsAuthentication.Location = new Point(182, 176);
            this.radioButtonWindowsAuthentication.Name = "radioButtonWindowsAuthentication";
            this.radioButtonWindowsAuthentication.Size = new Size(266, 30);
            this.radioButtonWindowsAuthentication.TabIndex = 3;
            this.radioButtonWindowsAuthentication.TabStop = true;
            this.radioButtonWindowsAuthentication.Text = "Windows Authentication";
            this.radioButtonWindowsAuthentication.UseVisualStyleBackColor = false;
            this.radioButtonWindowsAuthentication.CheckedChanged += new EventHandler(this.radioButtonSQLServerAuthentication_CheckedChanged);
            // 
            // radioButtonSQLServerAuthentication
            // 
            this.radioButtonSQLServerAuthentication.BackColor = Color.Transparent;
            this.radioButtonSQLServerAuthentication.Checked = true;
            this.radioButtonSQLServerAuthentication.Cursor = Cursors.Hand;
            this.radioButtonSQLServerAuthentication.ForeColor = Color.FromArgb(192, 192, 255);
            this.radioButtonSQLServerAuthentication.Location = new Point(182, 314);
            this.radioButtonSQLServerAuthentication.Name = "radioButtonSQLServerAuthentication";
            this.radioButtonSQLServerAuthentication.Size = new Size(266, 30);
            this.radioButtonSQLServerAuthentication.TabIndex = 4;
            this.radioButtonSQLServerAuthentication.TabStop = true;
            this.radioButtonSQLServerAuthentication.Text = "SQL Server Authentication";
            this.radioButtonSQLServerAuthentication.UseVisualStyleBackColor = false;
            this.radioButtonSQLServerAuthentication.CheckedChanged += new EventHandler(this.radioButtonSQLServerAuthentication_CheckedChanged);
            // 
            // myButtonTest
            // 
            this.myButtonTest.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.myButtonTest.BackColor = Color.Gainsboro;
            this.myButtonTest.FlatAppearance.BorderColor = Color.Gray;
            this.myButtonTest.FlatStyle = FlatStyle.Flat;
            this.myButtonTest.Location = new Point(415, 657);
            this.myButtonTest.Margin = new Padding(1);
            this.myButtonTest.Name = "myButtonTest";
            this.myButtonTest.Padding = new Padding(2);
            this.myButtonTest.Size = new Size(291, 46);
            this.myButtonTest.TabIndex = 8;
            this.myButtonTest.Text = "Testuj";
            this.myButtonTest.UseVisualStyleBackColor = false;
            this.myButtonTest.Click += new EventHandler(this.myButtonTest_Click);
            // 
            // panelPassword
            // 
            this.panelPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panelPassword.BackColor = Color.Transparent;
            this.panelPassword.Controls.Add(this.button1);
            this.panelPassword.Controls.Add(this.label8);
            this.panelPassword.Controls.Add(this.label6);
            this.panelPassword.Controls.Add(this.textBoxUserName);
            this.panelPassword.Controls.Add(this.label7);
            this.panelPassword.Controls.Add(this.textBoxConfirmPass);
            this.panelPassword.Controls.Add(this.textBoxPass);
            this.panelPassword.Controls.Add(this.label11);
            this.panelPassword.Controls.Add(this.label14);
            this.panelPassword.Controls.Add(this.label13);
            this.panelPassword.Enabled = false;
            this.panelPassword.Location = new Point(147, 383);
            this.panelPassword.Name = "panelPassword";
            this.panelPassword.Size = new Size(558, 113);
            this.panelPassword.TabIndex = 253;
            // 
            // button1
            // 
            this.button1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.button1.Location = new Point(460, 45);
            this.button1.Name = "button1";
            this.button1.Size = new Size(89, 60);
            this.button1.TabIndex = 17;
            this.button1.Text = "Pokaż hasła";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button1.MouseDown += new MouseEventHandler(this.button1_MouseDown);
            this.button1.MouseUp += new MouseEventHandler(this.button1_MouseUp);
            // 
            // label8
            // 
            this.label8.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label8.ForeColor = Color.FromArgb(192, 192, 255);
            this.label8.Location = new Point(3, 79);
            this.label8.Name = "label8";
            this.label8.Size = new Size(176, 26);
            this.label8.TabIndex = 12;
            this.label8.Text = "Powtórz hasło :";
            this.label8.TextAlign = ContentAlignment.TopRight;
            // 
            // label6
            // 
            this.label6.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label6.ForeColor = Color.FromArgb(192, 192, 255);
            this.label6.Location = new Point(3, 11);
            this.label6.Name = "label6";
            this.label6.Size = new Size(176, 26);
            this.label6.TabIndex = 8;
            this.label6.Text = "Nazwa użytkownika:";
            this.label6.TextAlign = ContentAlignment.TopRight;
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxUserName.BackColor = Color.FromArgb(200, 222, 255);
            this.textBoxUserName.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxUserName.Location = new Point(185, 11);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new Size(247, 27);
            this.textBoxUserName.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label7.ForeColor = Color.FromArgb(192, 192, 255);
            this.label7.Location = new Point(3, 45);
            this.label7.Name = "label7";
            this.label7.Size = new Size(176, 26);
            this.label7.TabIndex = 10;
            this.label7.Text = "Hasło:";
            this.label7.TextAlign = ContentAlignment.TopRight;
            // 
            // textBoxConfirmPass
            // 
            this.textBoxConfirmPass.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxConfirmPass.BackColor = Color.FromArgb(200, 222, 255);
            this.textBoxConfirmPass.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxConfirmPass.Location = new Point(185, 79);
            this.textBoxConfirmPass.Name = "textBoxConfirmPass";
            this.textBoxConfirmPass.Size = new Size(247, 27);
            this.textBoxConfirmPass.TabIndex = 7;
            this.textBoxConfirmPass.UseSystemPasswordChar = true;
            // 
            // textBoxPass
            // 
            this.textBoxPass.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxPass.BackColor = Color.FromArgb(200, 222, 255);
            this.textBoxPass.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxPass.Location = new Point(185, 45);
            this.textBoxPass.Name = "textBoxPass";
            this.textBoxPass.Size = new Size(247, 27);
            this.textBoxPass.TabIndex = 6;
            this.textBoxPass.UseSystemPasswordChar = true;
            // 
            // label11
            // 
            this.label11.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label11.AutoSize = true;
            this.label11.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label11.ForeColor = Color.FromArgb(255, 192, 192);
            this.label11.Location = new Point(438, 14);
            this.label11.Name = "label11";
            this.label11.Size = new Size(16, 17);
            this.label11.TabIndex = 283;
            this.label11.Text = "*";
            // 
            // label14
            // 
            this.label14.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label14.AutoSize = true;
            this.label14.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label14.ForeColor = Color.FromArgb(255, 192, 192);
            this.label14.Location = new Point(438, 81);
            this.label14.Name = "label14";
            this.label14.Size = new Size(16, 17);
            this.label14.TabIndex = 285;
            this.label14.Text = "*";
            // 
            // label13
            // 
            this.label13.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label13.AutoSize = true;
            this.label13.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label13.ForeColor = Color.FromArgb(255, 192, 192);
            this.label13.Location = new Point(438, 47);
            this.label13.Name = "label13";
            this.label13.Size = new Size(16, 17);
            this.label13.TabIndex = 284;
            this.label13.Text = "*";
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxDatabase.BackColor = Color.FromArgb(200, 222, 255);
            this.textBoxDatabase.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxDatabase.Location = new Point(255, 100);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new Size(342, 27);
            this.textBoxDatabase.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.BackColor = Color.Transparent;
            this.label1.ForeColor = Color.FromArgb(192, 192, 255);
            this.label1.Location = new Point(31, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(199, 26);
            this.label1.TabIndex = 247;
            this.label1.Text = "Nazwa serwera:";
            this.label1.TextAlign = ContentAlignment.TopRight;
            // 
            // textBoxServerName
            // 
            this.textBoxServerName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxServerName.BackColor = Color.FromArgb(200, 222, 255);
            this.textBoxServerName.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxServerName.Location = new Point(255, 22);
            this.textBoxServerName.Name = "textBoxServerName";
            this.textBoxServerName.Size = new Size(342, 27);
            this.textBoxServerName.TabIndex = 1;
            // 
            // label9
            // 
            this.label9.BackColor = Color.Transparent;
            this.label9.ForeColor = Color.FromArgb(192, 192, 255);
            this.label9.Location = new Point(20, 100);
            this.label9.Name = "label9";
            this.label9.Size = new Size(210, 24);
            this.label9.TabIndex = 252;
            this.label9.Text = "Nazwa bazy danych:";
            this.label9.TextAlign = ContentAlignment.TopRight;
            // 
            // myButtonCancel
            // 
            this.myButtonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.myButtonCancel.BackColor = Color.Gainsboro;
            this.myButtonCancel.FlatAppearance.BorderColor = Color.Gray;
            this.myButtonCancel.FlatStyle = FlatStyle.Flat;
            this.myButtonCancel.Font = new Font("Arial", 10.2F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.myButtonCancel.Image = global::ADMIN.Properties.Resources.Very_Small_Symbol_Delete;
            this.myButtonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.myButtonCancel.Location = new Point(553, 10);
            this.myButtonCancel.Margin = new Padding(1);
            this.myButtonCancel.Name = "myButtonCancel";
            this.myButtonCancel.Padding = new Padding(5, 2, 2, 2);
            this.myButtonCancel.Size = new Size(152, 58);
            this.myButtonCancel.TabIndex = 10;
            this.myButtonCancel.Text = "        Anuluj";
            this.myButtonCancel.UseVisualStyleBackColor = false;
            this.myButtonCancel.Click += new EventHandler(this.myButtonCancel_Click);
            // 
            // myButtonZatwierdz
            // 
            this.myButtonZatwierdz.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.myButtonZatwierdz.BackColor = Color.Gainsboro;
            this.myButtonZatwierdz.FlatAppearance.BorderColor = Color.Gray;
            this.myButtonZatwierdz.FlatStyle = FlatStyle.Flat;
            this.myButtonZatwierdz.Font = new Font("Arial", 10.2F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.myButtonZatwierdz.Image = global::ADMIN.Properties.Resources.Very_Small_Symbol_Check;
            this.myButtonZatwierdz.ImageAlign = ContentAlignment.MiddleLeft;
            this.myButtonZatwierdz.Location = new Point(374, 10);
            this.myButtonZatwierdz.Margin = new Padding(1);
            this.myButtonZatwierdz.Name = "myButtonZatwierdz";
            this.myButtonZatwierdz.Padding = new Padding(5, 2, 2, 2);
            this.myButtonZatwierdz.Size = new Size(152, 58);
            this.myButtonZatwierdz.TabIndex = 9;
            this.myButtonZatwierdz.Text = "        OK";
            this.myButtonZatwierdz.UseVisualStyleBackColor = false;
            this.myButtonZatwierdz.Click += new EventHandler(this.myButtonZatwierdz_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // panel2
            // 
            this.panel2.BackColor = Color.FromArgb(64, 64, 64);
            this.panel2.Controls.Add(this.label12);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.myButtonZatwierdz);
            this.panel2.Controls.Add(this.myButtonCancel);
            this.panel2.Dock = DockStyle.Bottom;
            this.panel2.Location = new Point(1, 724);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(724, 78);
            this.panel2.TabIndex = 279;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label12.ForeColor = Color.FromArgb(255, 192, 192);
            this.label12.Location = new Point(22, 29);
            this.label12.Name = "label12";
            this.label12.Size = new Size(116, 17);
            this.label12.TabIndex = 274;
            this.label12.Text = "* pola wymagane";
            // 
            // panel4
            // 
            this.panel4.BackColor = Color.LightGray;
            this.panel4.Dock = DockStyle.Top;
            this.panel4.Enabled = false;
            this.panel4.Location = new Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Padding = new Padding(3);
            this.panel4.Size = new Size(724, 1);
            this.panel4.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label3.ForeColor = Color.FromArgb(255, 192, 192);
            this.label3.Location = new Point(603, 25);
            this.label3.Name = "label3";
            this.label3.Size = new Size(16, 17);
            this.label3.TabIndex = 281;
            this.label3.Text = "*";
            // 
            // label10
            // 
            this.label10.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label10.ForeColor = Color.FromArgb(255, 192, 192);
            this.label10.Location = new Point(603, 103);
            this.label10.Name = "label10";
            this.label10.Size = new Size(16, 17);
            this.label10.TabIndex = 282;
            this.label10.Text = "*";
            // 
            // textBoxWin
            // 
            this.textBoxWin.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxWin.BackColor = Color.White;
            this.textBoxWin.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxWin.Location = new Point(256, 258);
            this.textBoxWin.Name = "textBoxWin";
            this.textBoxWin.Size = new Size(363, 27);
            this.textBoxWin.TabIndex = 15;
            // 
            // label15
            // 
            this.label15.BackColor = Color.Transparent;
            this.label15.ForeColor = Color.FromArgb(192, 192, 255);
            this.label15.Location = new Point(21, 260);
            this.label15.Name = "label15";
            this.label15.Size = new Size(210, 24);
            this.label15.TabIndex = 284;
            this.label15.Text = "Dodatkowe parametry:";
            this.label15.TextAlign = ContentAlignment.TopRight;
            // 
            // label16
            // 
            this.label16.BackColor = Color.Transparent;
            this.label16.ForeColor = Color.FromArgb(192, 192, 255);
            this.label16.Location = new Point(21, 513);
            this.label16.Name = "label16";
            this.label16.Size = new Size(210, 24);
            this.label16.TabIndex = 286;
            this.label16.Text = "Dodatkowe parametry:";
            this.label16.TextAlign = ContentAlignment.TopRight;
            // 
            // textBoxSQL
            // 
            this.textBoxSQL.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBoxSQL.BackColor = Color.White;
            this.textBoxSQL.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxSQL.Location = new Point(256, 511);
            this.textBoxSQL.Name = "textBoxSQL";
            this.textBoxSQL.Size = new Size(363, 27);
            this.textBoxSQL.TabIndex = 18;
            // 
            // buttonDefWinAdd
            // 
            this.buttonDefWinAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonDefWinAdd.Location = new Point(629, 256);
            this.buttonDefWinAdd.Name = "buttonDefWinAdd";
            this.buttonDefWinAdd.Size = new Size(76, 28);
            this.buttonDefWinAdd.TabIndex = 16;
            this.buttonDefWinAdd.Text = "def";
            this.buttonDefWinAdd.UseVisualStyleBackColor = true;
            this.buttonDefWinAdd.Click += new EventHandler(this.buttonDefWinAdd_Click);
            // 
            // buttonDefSQLAdd
            // 
            this.buttonDefSQLAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonDefSQLAdd.Location = new Point(629, 511);
            this.buttonDefSQLAdd.Name = "buttonDefSQLAdd";
            this.buttonDefSQLAdd.Size = new Size(76, 28);
            this.buttonDefSQLAdd.TabIndex = 19;
            this.buttonDefSQLAdd.Text = "def";
            this.buttonDefSQLAdd.UseVisualStyleBackColor = true;
            this.buttonDefSQLAdd.Click += new EventHandler(this.buttonDefSQLAdd_Click);
            // 
            // buttonDefDatabase
            // 
            this.buttonDefDatabase.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonDefDatabase.Location = new Point(629, 97);
            this.buttonDefDatabase.Name = "buttonDefDatabase";
            this.buttonDefDatabase.Size = new Size(77, 28);
            this.buttonDefDatabase.TabIndex = 13;
            this.buttonDefDatabase.Text = "def";
            this.buttonDefDatabase.UseVisualStyleBackColor = true;
            this.buttonDefDatabase.Click += new EventHandler(this.button4_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.BackColor = Color.Transparent;
            this.label17.ForeColor = Color.Silver;
            this.label17.Location = new Point(20, 580);
            this.label17.Name = "label17";
            this.label17.Size = new Size(204, 19);
            this.label17.TabIndex = 290;
            this.label17.Text = "Podgląd ConnectionString:";
            this.label17.TextAlign = ContentAlignment.TopRight;
            // 
            // textBox1
            // 
            this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox1.BackColor = Color.WhiteSmoke;
            this.textBox1.BorderStyle = BorderStyle.FixedSingle;
            this.textBox1.ForeColor = Color.FromArgb(64, 64, 64);
            this.textBox1.Location = new Point(35, 608);
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new Size(671, 27);
            this.textBox1.TabIndex = 21;
            // 
            // buttonGenerujConnStr
            // 
            this.buttonGenerujConnStr.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonGenerujConnStr.Location = new Point(593, 568);
            this.buttonGenerujConnStr.Name = "buttonGenerujConnStr";
            this.buttonGenerujConnStr.Size = new Size(113, 31);
            this.buttonGenerujConnStr.TabIndex = 20;
            this.buttonGenerujConnStr.Text = "generuj";
            this.buttonGenerujConnStr.UseVisualStyleBackColor = true;
            this.buttonGenerujConnStr.Click += new EventHandler(this.buttonGenerujConnString_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel1.BackColor = Color.FromArgb(32, 32, 32);
            this.panel1.Location = new Point(25, 555);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(682, 2);
            this.panel1.TabIndex = 293;
            // 
            // panel3
            // 
            this.panel3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel3.BackColor = Color.FromArgb(32, 32, 32);
            this.panel3.Location = new Point(25, 306);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(682, 2);
            this.panel3.TabIndex = 294;
            // 
            // panel5
            // 
            this.panel5.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel5.BackColor = Color.FromArgb(32, 32, 32);
            this.panel5.Location = new Point(25, 168);
            this.panel5.Name = "panel5";
            this.panel5.Size = new Size(682, 2);
            this.panel5.TabIndex = 294;
            // 
            // button6
            // 
            this.button6.Location = new Point(35, 657);
            this.button6.Name = "button6";
            this.button6.Size = new Size(189, 46);
            this.button6.TabIndex = 22;
            this.button6.Text = "Ustaw domyślne";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new EventHandler(this.button6_Click);
            // 
            // panel6
            // 
            this.panel6.BackColor = Color.FromArgb(32, 32, 32);
            this.panel6.Controls.Add(this.buttonDefSerwer);
            this.panel6.Controls.Add(this.buttonSearchSerwer);
            this.panel6.Controls.Add(this.buttonSearchDatabase);
            this.panel6.Controls.Add(this.label4);
            this.panel6.Controls.Add(this.label5);
            this.panel6.Controls.Add(this.button6);
            this.panel6.Controls.Add(this.label1);
            this.panel6.Controls.Add(this.panel5);
            this.panel6.Controls.Add(this.label3);
            this.panel6.Controls.Add(this.panel3);
            this.panel6.Controls.Add(this.label10);
            this.panel6.Controls.Add(this.panel1);
            this.panel6.Controls.Add(this.label9);
            this.panel6.Controls.Add(this.buttonGenerujConnStr);
            this.panel6.Controls.Add(this.textBoxServerName);
            this.panel6.Controls.Add(this.textBox1);
            this.panel6.Controls.Add(this.textBoxDatabase);
            this.panel6.Controls.Add(this.label17);
            this.panel6.Controls.Add(this.panelPassword);
            this.panel6.Controls.Add(this.buttonDefDatabase);
            this.panel6.Controls.Add(this.myButtonTest);
            this.panel6.Controls.Add(this.buttonDefSQLAdd);
            this.panel6.Controls.Add(this.radioButtonSQLServerAuthentication);
            this.panel6.Controls.Add(this.buttonDefWinAdd);
            this.panel6.Controls.Add(this.radioButtonWindowsAuthentication);
            this.panel6.Controls.Add(this.label16);
            this.panel6.Controls.Add(this.textBoxSQL);
            this.panel6.Controls.Add(this.label15);
            this.panel6.Controls.Add(this.label2);
            this.panel6.Controls.Add(this.textBoxWin);
            this.panel6.Dock = DockStyle.Fill;
            this.panel6.Font = new Font("Arial", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.panel6.Location = new Point(1, 1);
            this.panel6.Name = "panel6";
            this.panel6.Size = new Size(724, 801);
            this.panel6.TabIndex = 296;
            // 
            // buttonDefSerwer
            // 
            this.buttonDefSerwer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonDefSerwer.Location = new Point(629, 22);
            this.buttonDefSerwer.Name = "buttonDefSerwer";
            this.buttonDefSerwer.Size = new Size(77, 28);
            this.buttonDefSerwer.TabIndex = 11;
            this.buttonDefSerwer.Text = "def";
            this.buttonDefSerwer.UseVisualStyleBackColor = true;
            this.buttonDefSerwer.Click += new EventHandler(this.buttonDefSerwer_Click);
            // 
            // buttonSearchSerwer
            // 
            this.buttonSearchSerwer.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonSearchSerwer.Location = new Point(629, 56);
            this.buttonSearchSerwer.Name = "buttonSearchSerwer";
            this.buttonSearchSerwer.Size = new Size(76, 28);
            this.buttonSearchSerwer.TabIndex = 12;
            this.buttonSearchSerwer.Text = "Szukaj";
            this.buttonSearchSerwer.UseVisualStyleBackColor = true;
            this.buttonSearchSerwer.Click += new EventHandler(this.buttonSearchServer_Click);
            // 
            // buttonSearchDatabase
            // 
            this.buttonSearchDatabase.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonSearchDatabase.Location = new Point(629, 131);
            this.buttonSearchDatabase.Name = "buttonSearchDatabase";
            this.buttonSearchDatabase.Size = new Size(76, 28);
            this.buttonSearchDatabase.TabIndex = 14;
            this.buttonSearchDatabase.Text = "Szukaj";
            this.buttonSearchDatabase.UseVisualStyleBackColor = true;
            this.buttonSearchDatabase.Click += new EventHandler(this.buttonSearchDatabase_Click);
            // 
            // DB_Cfg_conn_Str
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(726, 803);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel6);
            this.Font = new Font("Arial", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "DB_Cfg_conn_Str";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Konfiguracja połączenia z bazą danych";
            this.FormClosed += new FormClosedEventHandler(this.DB_Cfg_conn_Str_FormClosed);
            this.Load += new EventHandler(this.DB_Cfg_conn_Str_Load);
            this.panelPassword.ResumeLayout(false);
            this.panelPassword.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

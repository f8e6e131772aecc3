/*
 * Runs a query typed by the user and writes each returned row into the result box as
 * semicolon-separated text. The static defaultScript and connectOnlyToServer values fill the query
 * box and the checkbox at Load, so a caller sets them before showing the form. The run handler
 * picks a connection string, passes it with the query to DB_PROCKI, then reads DB_PROCKI's reader
 * row by row. The quick-test button replaces the query and then calls that same handler.
 */
using ADMIN.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ADMIN.D_BASE
{
    public class DB_SQLScript : Form
    {
        

        public DB_SQLScript()
        {
            InitializeComponent();
        }

       
        /// <summary>
        /// Static, so a value set by a caller is kept across form instances; it reaches the
        /// controls only when Load runs.
        /// </summary>
        public static String defaultScript = "Select GetDate()";
        public static bool connectOnlyToServer = false;        

        private void DB_SQLScript_Load(object sender, EventArgs e)
        {
            PROCKI.loadFormSize(this);
            Log.Add(this, Log.Event.LOAD);
            FontSizes.setFormFontSize(this, components);
            checkBox1.Checked = connectOnlyToServer;
            textBoxQUERY.Text = defaultScript;
        }

        

        private void DB_SQLScript_FormClosed(object sender, FormClosedEventArgs e)
        {
            PROCKI.saveFormSize(this);
            Log.Add(this, Log.Event.CLOSE);
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            // The out variables are only initialised so they can be declared together;
            // GetConnectionStringElements overwrites each one.
            String wye_Serwer="", wye_DBase = "", wye_login = "", wye_haslo = "", wye_win = "", wye_sql = "";
            Boolean wye_WinAuth=false;
            ConnectionString.GetConnectionStringElements(out wye_Serwer, out wye_WinAuth, out wye_DBase, out wye_login, out wye_haslo, out wye_win, out wye_sql);            
            // Builds a server-level string with no database.
            String cs = ConnectionString.GenerateConnString(wye_Serwer, wye_WinAuth, "", wye_login, wye_haslo, wye_win, wye_sql);            

            // Unless "server only" is checked, the query runs on the full configured connection
            // string; the string it runs on is the one written to the result box.
            if (!checkBox1.Checked) cs = ConnectionString.ConnString();

            this.textBoxRESULT.Text = "Wykonuję skrypt.\r\nConnectionString-> "+cs+"\r\n\r\n";
            // The query runs on the UI thread, so this lets the result box repaint with the header
            // before the call blocks.
            Application.DoEvents();

            DB_PROCKI df = new DB_PROCKI(textBoxQUERY.Text, cs);
            if (df.DB_READ())
            {

                // Each field is followed by a semicolon, the last one included: a row holding 5
                // and "abc" becomes "5;abc;".
                while (df.myReader.Read())
                {
                    String t = "";
                    for (int n = 0; n < df.myReader.FieldCount; n++)
                    {
                        t += df.myReader[n].ToString() + ";";
                    }
                    this.textBoxRESULT.Text += t + "\r\n";
                }
            }
            else
            {
                // A false DB_READ with an empty lastError is reported as a command that ran but
                // returned no rows.
                if (df.lastError == "")
                {
                    this.textBoxRESULT.Text += "Polecenie wykonane ale nic nie zwrócono";
                }
                else this.textBoxRESULT.Text += "Wystąpił błąd:\r\n" + df.lastError;

            }
            df.Dispose();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            textBoxQUERY.Text = "Select GetDate()";
            // The handler is called directly, so this test also uses whatever the server-only
            // checkbox says.
            button1_Click_1(sender, e);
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
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxQUERY = new System.Windows.Forms.TextBox();
            this.textBoxRESULT = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.myButtonCancel = new System.Windows.Forms.Button();
            this.myButtonStart = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            this.openFileDialog1.Filter = "MDF|*.mdf|LDF|*.ldf|Wszystkie pliki|*.*";

            this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;

            this.label2.AutoSize = true;
            this.label2.BackColor = Color.Transparent;
            this.label2.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.label2.ForeColor = Color.FromArgb(192, 192, 255);
            this.label2.Location = new Point(14, 7);
            this.label2.Name = "label2";
            this.label2.Size = new Size(205, 20);
            this.label2.TabIndex = 270;
            this.label2.Text = "Skrypt SQL do wykonania:";
            this.label2.TextAlign = ContentAlignment.MiddleLeft;

            this.textBoxQUERY.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBoxQUERY.BackColor = Color.FromArgb(64, 64, 64);
            this.textBoxQUERY.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxQUERY.Font = new Font("Courier New", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.textBoxQUERY.ForeColor = Color.FromArgb(224, 224, 224);
            this.textBoxQUERY.Location = new Point(20, 35);
            this.textBoxQUERY.Multiline = true;
            this.textBoxQUERY.Name = "textBoxQUERY";
            this.textBoxQUERY.ScrollBars = ScrollBars.Both;
            this.textBoxQUERY.Size = new Size(878, 212);
            this.textBoxQUERY.TabIndex = 275;
            this.textBoxQUERY.Text = "Select GetDate()";
            this.textBoxQUERY.WordWrap = false;

            this.textBoxRESULT.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.textBoxRESULT.BackColor = Color.FromArgb(64, 64, 64);
            this.textBoxRESULT.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxRESULT.Font = new Font("Courier New", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.textBoxRESULT.ForeColor = Color.FromArgb(224, 224, 224);
            this.textBoxRESULT.Location = new Point(20, 340);
            this.textBoxRESULT.Multiline = true;
            this.textBoxRESULT.Name = "textBoxRESULT";
            this.textBoxRESULT.ScrollBars = ScrollBars.Both;
            this.textBoxRESULT.Size = new Size(878, 280);
            this.textBoxRESULT.TabIndex = 276;
            this.textBoxRESULT.Text = "Wynik :";
            this.textBoxRESULT.WordWrap = false;

            this.checkBox1.AutoSize = true;
            this.checkBox1.ForeColor = Color.FromArgb(224, 224, 224);
            this.checkBox1.Location = new Point(18, 264);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(434, 23);
            this.checkBox1.TabIndex = 280;
            this.checkBox1.Text = "Podłącz tylko do serwera (bez konkretnej bazy danych)";
            this.checkBox1.UseVisualStyleBackColor = true;

            this.myButtonCancel.BackColor = Color.Gainsboro;
            this.myButtonCancel.FlatAppearance.BorderColor = Color.Gray;
            this.myButtonCancel.FlatStyle = FlatStyle.Flat;
            this.myButtonCancel.Font = new Font("Arial", 10.2F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.myButtonCancel.Image = Resources.Very_Small_Symbol_Delete;
            this.myButtonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.myButtonCancel.Location = new Point(742, 264);
            this.myButtonCancel.Margin = new Padding(1);
            this.myButtonCancel.Name = "myButtonCancel";
            this.myButtonCancel.Padding = new Padding(5, 2, 2, 2);
            this.myButtonCancel.Size = new Size(152, 58);
            this.myButtonCancel.TabIndex = 282;
            this.myButtonCancel.Text = "        Anuluj";
            this.myButtonCancel.TextAlign = ContentAlignment.MiddleRight;
            this.myButtonCancel.UseVisualStyleBackColor = false;
            this.myButtonCancel.Click += new System.EventHandler(this.button2_Click);

            this.myButtonStart.BackColor = Color.Gainsboro;
            this.myButtonStart.FlatAppearance.BorderColor = Color.Gray;
            this.myButtonStart.FlatStyle = FlatStyle.Flat;
            this.myButtonStart.Font = new Font("Arial", 10.2F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.myButtonStart.Image = Resources.Very_Small_Symbol_Check;
            this.myButtonStart.ImageAlign = ContentAlignment.MiddleLeft;
            this.myButtonStart.Location = new Point(562, 264);
            this.myButtonStart.Margin = new Padding(1);
            this.myButtonStart.Name = "myButtonStart";
            this.myButtonStart.Padding = new Padding(5, 2, 2, 2);
            this.myButtonStart.Size = new Size(152, 58);
            this.myButtonStart.TabIndex = 281;
            this.myButtonStart.Text = "Wykonaj";
            this.myButtonStart.TextAlign = ContentAlignment.MiddleRight;
            this.myButtonStart.UseVisualStyleBackColor = false;
            this.myButtonStart.Click += new System.EventHandler(this.button1_Click_1);

            this.panel1.BackColor = Color.FromArgb(32, 32, 32);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.myButtonCancel);
            this.panel1.Controls.Add(this.textBoxRESULT);
            this.panel1.Controls.Add(this.myButtonStart);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.textBoxQUERY);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(1, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(918, 639);
            this.panel1.TabIndex = 283;

            this.button1.Location = new Point(40, 293);
            this.button1.Name = "button1";
            this.button1.Size = new Size(448, 29);
            this.button1.TabIndex = 283;
            this.button1.Text = "Wykonaj prosty skrypt Select GetDate()";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);

            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.White;
            this.ClientSize = new Size(920, 641);
            this.Controls.Add(this.panel1);
            this.Font = new Font("Arial", 10.2F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Name = "DB_SQLScript";
            this.Padding = new Padding(1);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Wykonaj skrypt SQL";
            this.FormClosed += new FormClosedEventHandler(this.DB_SQLScript_FormClosed);
            this.Load += new System.EventHandler(this.DB_SQLScript_Load);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        public System.Windows.Forms.TextBox textBoxQUERY;
        private System.Windows.Forms.Label label2;
        public System.Windows.Forms.TextBox textBoxRESULT;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button myButtonCancel;
        private System.Windows.Forms.Button myButtonStart;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button1;
    }
}

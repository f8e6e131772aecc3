/*
 * Acts as a database setup hub in a WinForms dialog. Each button either opens a modal sub-dialog
 * (connection editing, database creation, attach, detach, SQL script, test) or opens the server
 * download address through the shell. Most handlers then persist settings with Config.WriteConfig.
 * Only the reset to default connection parameters sets shouldBeRestarted, which the close button
 * reads to offer a restart and report DialogResult.Yes to the caller. Load and FormClosed restore
 * and save the window size and log both events.
 */
using ADMIN;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Management;
using System.Windows.Forms;

namespace ADMIN.D_BASE
{
    public class DB_Cfg : Form
    {
        private Button myButtonZatwierdz;

        private Button myButtonEditSQLConn;

        private Button myButtonCreateDB;

        private Button myButtonSetDefConnectionString;

        private Button myButtonInstallServer;

        private Label label2;

        private Button myButtonTest;

        private Button button1;

        private Button button2;

        private Button button3;

        private Panel panel2;

        private Panel panel4;

        private Label label1;

        private Panel panel1;

        /// <summary>
        /// Set only by the default-connection reset and never cleared, so a later close always
        /// offers the restart once a reset was applied.
        /// </summary>
        private bool shouldBeRestarted = false;

        private IContainer components = null;

        public DB_Cfg()
        {
            InitializeComponent();
        }

        private void myButtonSetDefConnString_Click(object sender, EventArgs e)
        {
            try
            {
                // Only a Yes answer applies the reset; any exception from the reset or the write
                // is shown through Log.ShowException.
                if (MessageBox.Show("Czy jesteś pewien że chcesz ustawić parametry\r\npołączenia na domyślne?\r\n\r\nW przypadku niestandartowych konfiguracji\r\nprogram może przestać działać.\r\n\r\nUstawić parametry połączenia z bazą danych ?", "Uwaga", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ConnectionString.SetConnString(".\\SQLEXPRESS", true, ConnectionString.defaultDBName, "", "", "Integrated Security=true;TrustServerCertificate=True;Connect Timeout=10;", "Connect Timeout=10;");
                    // The flag is raised before WriteConfig, so the restart prompt still appears
                    // if writing the configuration throws.
                    shouldBeRestarted = true;
                    Config.WriteConfig();
                }
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        private void myButtonInstalServer_Click(object sender, EventArgs e)
        {
            try
            {
                // The verb "Open" lets the shell choose the handler for INIT.downloadDBurl; show
                // command 1 is the Win32 normal-window value.
                Win32.ShellExecute(0, "Open", INIT.downloadDBurl, "", "", 1);
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        private void myButtonZatwierdz_Click(object sender, EventArgs e)
        {
            // The prompt appears only when the flag is set. Setting DialogResult to Yes lets the
            // code that called ShowDialog detect the restart request; otherwise the form just
            // closes.
            if (shouldBeRestarted && MessageBox.Show("Powinieneś uruchomić program od nowa.\r\n\r\nCzy uruchomić program jeszcze raz?", "Uwaga", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                DialogResult = DialogResult.Yes;
            }
            Close();
        }

        private void myButtonEditSQLConn_Click(object sender, EventArgs e)
        {
            try
            {
                new DB_Cfg_conn_Str().ShowDialog();
                // Runs after the modal sub-dialog returns, whatever it returned; it is skipped
                // only if the sub-dialog throws.
                Config.WriteConfig();
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        private void myButtonCreateDB_Click(object sender, EventArgs e)
        {
            try
            {
                new DB_InstallScript().ShowDialog();
                Config.WriteConfig();
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        private void myButtonTest_Click(object sender, EventArgs e)
        {
            try
            {
                // The test dialog changes nothing here, so no configuration write follows it.
                new DB_Test().ShowDialog();
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                new DB_Attach().ShowDialog();
                Config.WriteConfig();
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        private void DB_Cfg_Load(object sender, EventArgs e)
        {
            PROCKI.loadFormSize(this, "", null);
            Log.Add(this, Log.Event.LOAD);
            // Font sizing runs after the saved size is restored and receives the components
            // container.
            FontSizes.setFormFontSize(this, components, false, false);
        }

        private void DB_Cfg_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Mirrors loadFormSize in the Load handler with the same key argument.
            PROCKI.saveFormSize(this, "");
            Log.Add(this, Log.Event.CLOSE);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                new DB_Detach().ShowDialog();
                Config.WriteConfig();
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
            try
            {
                new DB_SQLScript().ShowDialog();
                Config.WriteConfig();
            }
            catch (Exception ex)
            {
                Log.ShowException(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places numbered steps 1–4 in the left column and attach, detach, script and test in the
        /// right column. A bottom-docked panel holds the close button. Every Click, Load and
        /// FormClosed handler is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            myButtonTest = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            myButtonEditSQLConn = new System.Windows.Forms.Button();
            myButtonCreateDB = new System.Windows.Forms.Button();
            myButtonSetDefConnectionString = new System.Windows.Forms.Button();
            myButtonInstallServer = new System.Windows.Forms.Button();
            button1 = new System.Windows.Forms.Button();
            button2 = new System.Windows.Forms.Button();
            button3 = new System.Windows.Forms.Button();
            myButtonZatwierdz = new System.Windows.Forms.Button();
            panel2 = new System.Windows.Forms.Panel();
            panel4 = new System.Windows.Forms.Panel();
            label1 = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            myButtonTest.BackColor = System.Drawing.Color.Gainsboro;
            myButtonTest.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonTest.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            myButtonTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            myButtonTest.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonTest.Location = new System.Drawing.Point(519, 214);
            myButtonTest.Margin = new System.Windows.Forms.Padding(1);
            myButtonTest.Name = "myButtonTest";
            myButtonTest.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            myButtonTest.Size = new System.Drawing.Size(463, 39);
            myButtonTest.TabIndex = 263;
            myButtonTest.Text = "Włącz test";
            myButtonTest.UseVisualStyleBackColor = false;
            myButtonTest.Click += new System.EventHandler(myButtonTest_Click);
            label2.AutoSize = true;
            label2.BackColor = System.Drawing.Color.Transparent;
            label2.ForeColor = System.Drawing.Color.FromArgb(255, 192, 192);
            label2.Location = new System.Drawing.Point(38, 338);
            label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(532, 19);
            label2.TabIndex = 262;
            label2.Text = "* Po wywołaniu niektórych opcji należy uruchomić program jeszcze raz.\r\n";
            myButtonEditSQLConn.BackColor = System.Drawing.Color.Gainsboro;
            myButtonEditSQLConn.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonEditSQLConn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            myButtonEditSQLConn.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonEditSQLConn.Location = new System.Drawing.Point(27, 150);
            myButtonEditSQLConn.Margin = new System.Windows.Forms.Padding(1);
            myButtonEditSQLConn.Name = "myButtonEditSQLConn";
            myButtonEditSQLConn.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            myButtonEditSQLConn.Size = new System.Drawing.Size(463, 39);
            myButtonEditSQLConn.TabIndex = 261;
            myButtonEditSQLConn.Text = "3. Edytuj  parametry połączenia z bazą danych";
            myButtonEditSQLConn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonEditSQLConn.UseVisualStyleBackColor = false;
            myButtonEditSQLConn.Click += new System.EventHandler(myButtonEditSQLConn_Click);
            myButtonCreateDB.BackColor = System.Drawing.Color.Gainsboro;
            myButtonCreateDB.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonCreateDB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            myButtonCreateDB.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonCreateDB.Location = new System.Drawing.Point(27, 214);
            myButtonCreateDB.Margin = new System.Windows.Forms.Padding(1);
            myButtonCreateDB.Name = "myButtonCreateDB";
            myButtonCreateDB.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            myButtonCreateDB.Size = new System.Drawing.Size(463, 39);
            myButtonCreateDB.TabIndex = 260;
            myButtonCreateDB.Text = "4. Utwórz bazę danych na serwerze ";
            myButtonCreateDB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonCreateDB.UseVisualStyleBackColor = false;
            myButtonCreateDB.Click += new System.EventHandler(myButtonCreateDB_Click);
            myButtonSetDefConnectionString.BackColor = System.Drawing.Color.Gainsboro;
            myButtonSetDefConnectionString.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonSetDefConnectionString.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            myButtonSetDefConnectionString.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonSetDefConnectionString.Location = new System.Drawing.Point(27, 86);
            myButtonSetDefConnectionString.Margin = new System.Windows.Forms.Padding(1);
            myButtonSetDefConnectionString.Name = "myButtonSetDefConnectionString";
            myButtonSetDefConnectionString.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            myButtonSetDefConnectionString.Size = new System.Drawing.Size(463, 39);
            myButtonSetDefConnectionString.TabIndex = 259;
            myButtonSetDefConnectionString.Text = "2. Ustaw domyślne parametry połączenia z bazą danych";
            myButtonSetDefConnectionString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonSetDefConnectionString.UseVisualStyleBackColor = false;
            myButtonSetDefConnectionString.Click += new System.EventHandler(myButtonSetDefConnString_Click);
            myButtonInstallServer.BackColor = System.Drawing.Color.Gainsboro;
            myButtonInstallServer.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonInstallServer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            myButtonInstallServer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonInstallServer.Location = new System.Drawing.Point(27, 22);
            myButtonInstallServer.Margin = new System.Windows.Forms.Padding(1);
            myButtonInstallServer.Name = "myButtonInstallServer";
            myButtonInstallServer.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            myButtonInstallServer.Size = new System.Drawing.Size(463, 39);
            myButtonInstallServer.TabIndex = 258;
            myButtonInstallServer.Text = "1. Zainstaluj nowy serwer baz danych MSSQL ";
            myButtonInstallServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonInstallServer.UseVisualStyleBackColor = false;
            myButtonInstallServer.Click += new System.EventHandler(myButtonInstalServer_Click);
            button1.BackColor = System.Drawing.Color.Gainsboro;
            button1.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button1.Location = new System.Drawing.Point(519, 22);
            button1.Margin = new System.Windows.Forms.Padding(1);
            button1.Name = "button1";
            button1.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            button1.Size = new System.Drawing.Size(463, 39);
            button1.TabIndex = 264;
            button1.Text = "Podłącz istniejącą bazę danych do serwera";
            button1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button1.UseVisualStyleBackColor = false;
            button1.Click += new System.EventHandler(button1_Click);
            button2.BackColor = System.Drawing.Color.Gainsboro;
            button2.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button2.Location = new System.Drawing.Point(519, 86);
            button2.Margin = new System.Windows.Forms.Padding(1);
            button2.Name = "button2";
            button2.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            button2.Size = new System.Drawing.Size(463, 39);
            button2.TabIndex = 265;
            button2.Text = "Odłącz istniejącą bazę danych od serwera";
            button2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button2.UseVisualStyleBackColor = false;
            button2.Click += new System.EventHandler(button2_Click);
            button3.BackColor = System.Drawing.Color.Gainsboro;
            button3.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button3.Location = new System.Drawing.Point(519, 150);
            button3.Margin = new System.Windows.Forms.Padding(1);
            button3.Name = "button3";
            button3.Padding = new System.Windows.Forms.Padding(6, 2, 2, 2);
            button3.Size = new System.Drawing.Size(463, 39);
            button3.TabIndex = 266;
            button3.Text = "Wykonaj skrypt SQL";
            button3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button3.UseVisualStyleBackColor = false;
            button3.Click += new System.EventHandler(button3_Click);
            myButtonZatwierdz.BackColor = System.Drawing.Color.Gainsboro;
            myButtonZatwierdz.FlatAppearance.BorderColor = System.Drawing.Color.Gray;
            myButtonZatwierdz.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            myButtonZatwierdz.Font = new System.Drawing.Font("Arial", 10.2f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            myButtonZatwierdz.Image = ADMIN.Properties.Resources.Very_Small_Symbol_Check;
            myButtonZatwierdz.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            myButtonZatwierdz.Location = new System.Drawing.Point(393, 10);
            myButtonZatwierdz.Margin = new System.Windows.Forms.Padding(1);
            myButtonZatwierdz.Name = "myButtonZatwierdz";
            myButtonZatwierdz.Padding = new System.Windows.Forms.Padding(4, 2, 20, 2);
            myButtonZatwierdz.Size = new System.Drawing.Size(176, 58);
            myButtonZatwierdz.TabIndex = 244;
            myButtonZatwierdz.Text = "Zamknij";
            myButtonZatwierdz.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            myButtonZatwierdz.UseVisualStyleBackColor = false;
            myButtonZatwierdz.Click += new System.EventHandler(myButtonZatwierdz_Click);
            panel2.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            panel2.Controls.Add(panel4);
            panel2.Controls.Add(myButtonZatwierdz);
            panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            panel2.Location = new System.Drawing.Point(1, 381);
            panel2.Margin = new System.Windows.Forms.Padding(2);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(1009, 78);
            panel2.TabIndex = 279;
            panel4.BackColor = System.Drawing.Color.LightGray;
            panel4.Dock = System.Windows.Forms.DockStyle.Top;
            panel4.Enabled = false;
            panel4.Location = new System.Drawing.Point(0, 0);
            panel4.Margin = new System.Windows.Forms.Padding(2);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(1009, 1);
            panel4.TabIndex = 8;
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.Color.Transparent;
            label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            label1.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            label1.Location = new System.Drawing.Point(38, 279);
            label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(504, 40);
            label1.TabIndex = 280;
            label1.Text = "Nie wiesz co zrobić?\r\nSpróbuj przetestować serwer bazę danych i parametry połączenia.\r\n";
            panel1.BackColor = System.Drawing.Color.FromArgb(32, 32, 32);
            panel1.Controls.Add(panel2);
            panel1.Controls.Add(myButtonTest);
            panel1.Controls.Add(myButtonInstallServer);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(myButtonSetDefConnectionString);
            panel1.Controls.Add(myButtonCreateDB);
            panel1.Controls.Add(button3);
            panel1.Controls.Add(myButtonEditSQLConn);
            panel1.Controls.Add(button2);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(button1);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Font = new System.Drawing.Font("Arial", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            panel1.Location = new System.Drawing.Point(1, 1);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(1);
            panel1.Size = new System.Drawing.Size(1011, 460);
            panel1.TabIndex = 281;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            ClientSize = new System.Drawing.Size(1013, 462);
            Controls.Add(panel1);
            Font = new System.Drawing.Font("Arial", 10.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Margin = new System.Windows.Forms.Padding(2);
            Name = "DB_Cfg";
            Padding = new System.Windows.Forms.Padding(1);
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Konfiguracja bazy danych";
            FormClosed += new System.Windows.Forms.FormClosedEventHandler(DB_Cfg_FormClosed);
            Load += new System.EventHandler(DB_Cfg_Load);
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}

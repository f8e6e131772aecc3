/*
 * Shows a modal licence dialog and records acceptance for each version in machine configuration.
 * sprawdzUmoweLicencyjna opens the dialog only when the stored flag is false, and saves true when
 * the dialog returns Yes. pokazUmoweLicencyjna opens it already accepted, for viewing, and clears
 * the flag when it returns Abort. The text comes from licenseText if that is set, otherwise from
 * Licencja.rtf in the program folder, otherwise from the resource text. Closing with the box
 * unticked asks for confirmation, and a confirmed close returns Abort.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;

namespace ADMIN.REGISTER
{
    public class Licencja : Form
    {
        private RichTextBox richTextBox1;
        private Label label1;
        private Label label2;
        private CheckBox checkBox1;
        private Button buttonCancel;
        private Button buttonAccept;

        private IContainer components = null;

        /// <summary>
        /// Resource text with [XX] replaced by the program name; it is the fallback when no RTF
        /// file loads.
        /// </summary>
        public string orgString = "";


        /// <summary>
        /// When non-empty, this overrides both the resource text and the RTF file.
        /// </summary>
        public static string licenseText = "";


        /// <summary>
        /// Any result other than Yes, including Cancel or a confirmed Abort, returns false and
        /// leaves the flag unchanged. The key appends ver, so ver "2" uses licenseAccepted2 and
        /// each new version asks again.
        /// </summary>
        public static bool sprawdzUmoweLicencyjna(string programName,string ver)
        {
            string s = Config.machine("Licencja");

            bool isAccepted = Config.ReadBoolValue(s, "licenseAccepted"+ver, false);

            if (!isAccepted)
            {
                if (new Licencja(false, programName).ShowDialog() == DialogResult.Yes)
                {
                    Config.WriteValue(s, "licenseAccepted" + ver, true);
                    return true;
                }
                else
                {
                    return false;
                }
           }

            return true;
        }


        public static bool pokazUmoweLicencyjna(string programName, string ver)
        {
            // Abort happens only if the user unticks the box and confirms closing; the flag is
            // then reset and written at once.
            if (new Licencja(true, programName).ShowDialog() == DialogResult.Abort)
            {
                string s = Config.machine("Licencja");
                Config.WriteValue(s, "licenseAccepted" + ver, false);
                Config.WriteConfig();
                return false;
            }

            return true;
        }

        public Licencja(bool onlyShow, string pName)
        {
            InitializeComponent();

            // Setting Checked also fires CheckedChanged, which enables Accept as well.
            if (onlyShow)
            {
                checkBox1.Checked = true;
                buttonAccept.Enabled = true;
            }

            label1.Text = label1.Text.Replace("[XX]", pName);
            if (String.IsNullOrEmpty(licenseText))
            {
                // The text box itself keeps the placeholder until Licencja_Load replaces its text.
                orgString = richTextBox1.Text.Replace("[XX]", pName);
            }
            else
                richTextBox1.Text = licenseText;
        }

        private void Licencja_Load(object sender, EventArgs e)
        {
            FontSizes.setFormFontSize(this, components, false, false);

            if (String.IsNullOrEmpty(licenseText))
            {
                //ładowanie licencji z pliku, jeśli takowy istnieje
                try
                {
                    string path = INIT.exePathB + "Licencja.rtf";
                    if (System.IO.File.Exists(path))
                    {
                        richTextBox1.LoadFile(path, RichTextBoxStreamType.RichText);
                    }
                    else
                    {
                        richTextBox1.Text = orgString;
                    }
                }
                catch (Exception ex)
                {
                    Log.AddException(ex);
                    richTextBox1.Text = orgString;
                }
            }

        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            buttonAccept.Enabled = checkBox1.Checked;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void buttonAccept_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Yes;
        }

        /// <summary>
        /// Runs on every close. Accept is enabled only while the box is ticked, so only other kinds
        /// of close reach the question. Its first answer turns the result into Abort; any other
        /// answer cancels the close.
        /// </summary>
        private void Licencja_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!checkBox1.Checked)
            {
                //zapytanie czy chcemy zamknąc bez akceptacji licencji
                //druga odpowiedź oznacza nie
                if (FastQuestion.ShowQuestion("Aby umożliwić pracę z programem należy przeczytać i zaakceptować licencję.\r\n\r\nCzy na pewno chcesz zamknąć bez akceptacji licencji?\r\n\r\nBez akceptacji licencji program nie będzie działał\r\ni zostanie zamknięty natychmiast." ,"Uwaga !!!", ImageType.Warning, IloscPrzyciskow.dwa, "Tak", "Nie","Anuluj") == FastQuestionResult.button1)
                {
                    DialogResult = DialogResult.Abort;
                }
                else
                e.Cancel = true;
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

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Licencja));
            this.richTextBox1 = new RichTextBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.checkBox1 = new CheckBox();
            this.buttonCancel = new Button();
            this.buttonAccept = new Button();
            this.SuspendLayout();

            this.richTextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.richTextBox1.Location = new Point(37, 100);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new Size(698, 426);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");

            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 20F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, ((byte)(238)));
            this.label1.Location = new Point(30, 21);
            this.label1.Name = "label1";
            this.label1.Size = new Size(422, 39);
            this.label1.TabIndex = 1;
            this.label1.Text = "Witamy w programie [XX]";

            this.label2.AutoSize = true;
            this.label2.Location = new Point(37, 77);
            this.label2.Name = "label2";
            this.label2.Size = new Size(594, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "Aby umożliwić pracę z programem należy przeczytać i zaakceptować licencję:";

            this.checkBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new Point(41, 561);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(223, 24);
            this.checkBox1.TabIndex = 3;
            this.checkBox1.Text = "Akceptuję warunki licencji";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);

            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Font = new Font("Arial", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.buttonCancel.ForeColor = Color.FromArgb(32, 32, 32);
            this.buttonCancel.Image = ADMIN.Properties.Resources.Very_Small_Symbol_Delete;
            this.buttonCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonCancel.Location = new Point(569, 548);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Padding = new Padding(10, 0, 15, 0);
            this.buttonCancel.Size = new Size(166, 49);
            this.buttonCancel.TabIndex = 28;
            this.buttonCancel.Text = "Anuluj";
            this.buttonCancel.TextAlign = ContentAlignment.MiddleRight;
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);

            this.buttonAccept.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonAccept.Enabled = false;
            this.buttonAccept.Font = new Font("Arial", 10.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
            this.buttonAccept.ForeColor = Color.FromArgb(32, 32, 32);
            this.buttonAccept.Image = ADMIN.Properties.Resources.Very_Small_Symbol_Check;
            this.buttonAccept.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonAccept.Location = new Point(365, 548);
            this.buttonAccept.Name = "buttonAccept";
            this.buttonAccept.Padding = new Padding(10, 0, 15, 0);
            this.buttonAccept.Size = new Size(166, 49);
            this.buttonAccept.TabIndex = 29;
            this.buttonAccept.Text = "Akceptuj";
            this.buttonAccept.TextAlign = ContentAlignment.MiddleRight;
            this.buttonAccept.UseVisualStyleBackColor = true;
            this.buttonAccept.Click += new EventHandler(this.buttonAccept_Click);

            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(768, 616);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonAccept);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.richTextBox1);
            this.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
            this.Name = "Licencja";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Licencja";
            this.FormClosing += new FormClosingEventHandler(this.Licencja_FormClosing);
            this.Load += new EventHandler(this.Licencja_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

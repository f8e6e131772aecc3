/*
 * Modal question box. ShowQuestion builds the form, shows it modally and returns which button
 * closed it. The constructor sets the title and button texts (falling back to langTranslteArray),
 * grows the window to fit the text, picks the icon and hides unused buttons. button_Click records
 * the result and closes the window; closing it any other way leaves none, or windowsShutdown when
 * Windows shuts down.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ADMIN
{
    /// <summary>
    /// Modalne okno pytania: obrazek dla ImageType, tekst i od jednego do trzech przycisków.
    /// </summary>
    public class FastQuestion : Form
    {
        /// <summary>
        /// Tak, Nie, Anuluj i tytuł ostrzeżenia; ustawia Lang.LOAD. Zastępują puste teksty.
        /// </summary>
        public static string[] langTranslteArray = new string[] { "Tak", "Nie", "Anuluj", "Uwaga !!!" };

        private PictureBox pictureBox1;
        private Panel panelText;
        private Label labelText;
        private Button button1;
        private Button button2;
        private Button button3;
        /// <summary>
        /// Stays none when the window is closed without a button, for example from the title bar.
        /// </summary>
        private FastQuestionResult result = FastQuestionResult.none;

        public static FastQuestionResult ShowQuestion(string text, string title, ImageType image, IloscPrzyciskow buttons, string b1, string b2, string b3)
        {
            using (FastQuestion f = new FastQuestion(text, title, image, buttons, b1, b2, b3))
            {
                f.ShowDialog();
                // Read after ShowDialog returns, while the form is still alive inside the using
                // block.
                return f.result;
            }
        }

        public FastQuestion(string text, string title, ImageType image, IloscPrzyciskow buttons, string b1, string b2, string b3)
        {
            InitializeComponent();
            // Index 3 is the warning title.
            Text = string.IsNullOrEmpty(title) ? langTranslteArray[3] : title;
            labelText.Text = text;
            // okno rośnie do całego tekstu, najwyżej do obszaru roboczego ekranu; dalej tekst się przewija
            labelText.Height = Math.Max(labelText.Height, labelText.GetPreferredSize(new Size(labelText.Width, 0)).Height);
            // The window grows by the label's extra height over the panel, so a 200 px label in a
            // 130 px panel adds 70 px. The growth is capped at the primary screen's working area.
            Height = Math.Min(Height + labelText.Height - panelText.Height, Screen.PrimaryScreen.WorkingArea.Height);
            pictureBox1.Image = getImage(image);
            button1.Text = string.IsNullOrEmpty(b1) ? langTranslteArray[0] : b1;
            button2.Text = string.IsNullOrEmpty(b2) ? langTranslteArray[1] : b2;
            button3.Text = string.IsNullOrEmpty(b3) ? langTranslteArray[2] : b3;
            // jeden shows only button1, trzy shows all three, and any other value shows two.
            button2.Visible = buttons != IloscPrzyciskow.jeden;
            button3.Visible = buttons == IloscPrzyciskow.trzy;
            // Enter triggers button1.
            AcceptButton = button1;
        }

        private static Image getImage(ImageType image)
        {
            switch (image)
            {
                case ImageType.Delete: return Properties.Resources.Symbol_Delete;
                case ImageType.Error: return Properties.Resources.Symbol_Error;
                case ImageType.Warning: return Properties.Resources.Symbol_Exclamation;
                case ImageType.Question: return Properties.Resources.Symbol_Help;
                case ImageType.Informaction: return Properties.Resources.Symbol_Information;
                case ImageType.Restricted: return Properties.Resources.Symbol_Restricted;
                case ImageType.Stop: return Properties.Resources.Symbol_Stop;
                case ImageType.Check: return Properties.Resources.Very_Small_Symbol_Check;
                case ImageType.Refresh: return Properties.Resources.Small_Symbol_Refresh;
                case ImageType.VALDATIA: return Properties.Resources.logo;
                case ImageType.Database: return Properties.Resources.Very_Small_symbol_Database;
            }
            // Unlisted values, such as none, leave the picture empty.
            return null;
        }

        private void button_Click(object sender, EventArgs e)
        {
            // Any sender other than the first two buttons counts as button3.
            if (sender == button1) result = FastQuestionResult.button1;
            else if (sender == button2) result = FastQuestionResult.button2;
            else result = FastQuestionResult.button3;
            Close();
        }

        private void FastQuestion_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Shutdown overwrites any result already recorded by a button.
            if (e.CloseReason == CloseReason.WindowsShutDown) result = FastQuestionResult.windowsShutdown;
        }

        private void InitializeComponent()
        {
            this.pictureBox1 = new PictureBox();
            this.panelText = new Panel();
            this.labelText = new Label();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            this.SuspendLayout();

            this.pictureBox1.Location = new Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(64, 64);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;

            this.panelText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelText.AutoScroll = true;
            this.panelText.Location = new Point(88, 12);
            this.panelText.Name = "panelText";
            this.panelText.Size = new Size(380, 130);
            this.panelText.Controls.Add(this.labelText);

            this.labelText.Location = new Point(0, 0);
            this.labelText.Name = "labelText";
            this.labelText.Size = new Size(380 - SystemInformation.VerticalScrollBarWidth, 130);

            Button[] buttons = { this.button1, this.button2, this.button3 };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                buttons[i].Location = new Point(138 + i * 112, 150);
                buttons[i].Name = "button" + (i + 1);
                buttons[i].Size = new Size(104, 32);
                buttons[i].TabIndex = i;
                buttons[i].Click += new EventHandler(this.button_Click);
            }

            this.ClientSize = new Size(480, 194);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.panelText);
            this.Controls.AddRange(buttons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FastQuestion";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.FastQuestion_FormClosing);
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows the program's message boxes. Show logs the message, then either maps the program's button
 * and icon enums to the system ones and calls the system box, or builds localised button labels
 * with matching DialogResults, shows FastQuestion and maps the clicked button back. ShowError and
 * ShowQuestion are shortcuts with fixed captions and buttons.
 */
using System.Windows.Forms;

namespace ADMIN
{
    /// <summary>
    /// Okna komunikatów programu. Przy CustomBoxesEnable pokazuje własne okno (FastQuestion) z
    /// tekstami przycisków z Lang, w przeciwnym razie systemowe; przy AddMessagesToLog treść trafia
    /// do logu. Przyciski i ikony to globalne enumy z Enums.cs.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Both flags are static and affect every later call.
        /// </summary>
        public static bool AddMessagesToLog = true;
        public static bool CustomBoxesEnable = true;

        /// <summary>
        /// błąd, uwaga, przerwij, ponów, ignoruj, ok, anuluj, powtórz, tak, nie
        /// </summary>
        public static string[] MessageBoxesTextEN = { "Error !!!", "Attention !!!", "Abort", "Retry", "Ignore", "OK", "Cancel", "Repeat", "Yes", "No" };
        /// <summary>
        /// Same order as the English array; the indices in Show and the shortcuts rely on it.
        /// </summary>
        public static string[] MessageBoxesTextPL = { "Błąd !!!", "Uwaga !!!", "Przerwij", "Ponów", "Ignoruj", "OK", "Anuluj", "Powtórz", "Tak", "Nie" };

        /// <summary>
        /// Polish only when LangPrefix is exactly "PL"; any other value gives English.
        /// </summary>
        private static string[] texts { get { return INIT.LangPrefix == "PL" ? MessageBoxesTextPL : MessageBoxesTextEN; } }

        public static DialogResult ShowError(string text)
        {
            return Show(text, texts[0], MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowQuestion(string text)
        {
            return Show(text, texts[1], MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Logged before display, whichever box is used.
            if (AddMessagesToLog) Log.Add("[MessageBox] " + caption + ": " + text);

            if (!CustomBoxesEnable)
                return System.Windows.Forms.MessageBox.Show(text, caption, systemButtons(buttons), systemIcon(icon));

            string[] t = texts;
            string[] names;
            DialogResult[] results;
            switch (buttons)
            {
                // names and results are parallel arrays: button n returns results[n-1].
                case MessageBoxButtons.OKCancel: names = new[] { t[5], t[6] }; results = new[] { DialogResult.OK, DialogResult.Cancel }; break;
                case MessageBoxButtons.AbortRetryIgnore: names = new[] { t[2], t[3], t[4] }; results = new[] { DialogResult.Abort, DialogResult.Retry, DialogResult.Ignore }; break;
                case MessageBoxButtons.YesNoCancel: names = new[] { t[8], t[9], t[6] }; results = new[] { DialogResult.Yes, DialogResult.No, DialogResult.Cancel }; break;
                case MessageBoxButtons.YesNo: names = new[] { t[8], t[9] }; results = new[] { DialogResult.Yes, DialogResult.No }; break;
                case MessageBoxButtons.RetryCancel: names = new[] { t[3], t[6] }; results = new[] { DialogResult.Retry, DialogResult.Cancel }; break;
                // OK and any unlisted value give a single OK button.
                default: names = new[] { t[5] }; results = new[] { DialogResult.OK }; break;
            }

            // The cast assumes one, two and three buttons are values 0, 1 and 2 of
            // IloscPrzyciskow. Absent names are passed as "", and those buttons are hidden anyway.
            FastQuestionResult r = FastQuestion.ShowQuestion(text, caption, imageType(icon), (IloscPrzyciskow)(names.Length - 1),
                names[0], names.Length > 1 ? names[1] : "", names.Length > 2 ? names[2] : "");
            // Assumes button1 to button3 are values 1 to 3 of FastQuestionResult; for example,
            // button2 gives index 1, which is No in a YesNo box.
            int i = (int)r - 1;
            if (i >= 0 && i < results.Length) return results[i];
            // A box closed without a button (none or windowsShutdown) yields OK when it had a
            // single button, otherwise Cancel.
            return results.Length == 1 ? DialogResult.OK : DialogResult.Cancel;
        }

        private static ImageType imageType(MessageBoxIcon icon)
        {
            switch (icon)
            {
                // Hand and Error both map to the Error image.
                case MessageBoxIcon.Hand: case MessageBoxIcon.Error: return ImageType.Error;
                case MessageBoxIcon.Stop: return ImageType.Stop;
                case MessageBoxIcon.Question: return ImageType.Question;
                case MessageBoxIcon.Exclamation: case MessageBoxIcon.Warning: return ImageType.Warning;
                case MessageBoxIcon.Information: case MessageBoxIcon.Asterisk: return ImageType.Informaction;
            }
            return ImageType.none;
        }

        private static System.Windows.Forms.MessageBoxButtons systemButtons(MessageBoxButtons buttons)
        {
            // Values outside the OK to RetryCancel range fall back to OK. Values inside are cast
            // by number, which relies on both enums using the same numbering.
            if (buttons < MessageBoxButtons.OK || buttons > MessageBoxButtons.RetryCancel) return System.Windows.Forms.MessageBoxButtons.OK;
            return (System.Windows.Forms.MessageBoxButtons)(int)buttons;
        }

        private static System.Windows.Forms.MessageBoxIcon systemIcon(MessageBoxIcon icon)
        {
            // Goes through imageType so both paths share one mapping; Stop is shown with the
            // system Error icon.
            switch (imageType(icon))
            {
                case ImageType.Error: case ImageType.Stop: return System.Windows.Forms.MessageBoxIcon.Error;
                case ImageType.Question: return System.Windows.Forms.MessageBoxIcon.Question;
                case ImageType.Warning: return System.Windows.Forms.MessageBoxIcon.Warning;
                case ImageType.Informaction: return System.Windows.Forms.MessageBoxIcon.Information;
            }
            return System.Windows.Forms.MessageBoxIcon.None;
        }
    }
}

/*
 * Tests the daily log file, pruning old logs and the message boxes that write into the log.
 * Dialogs are answered by clicking their buttons, and the log is read back to check what was
 * written. The exception dialog is checked for layout: its question stays fully visible, and a
 * text taller than the screen scrolls inside a window that still fits the screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ADMIN;
using Xunit;

namespace Tests
{
    public class LogTests
    {
        [Fact]
        public void Add_writes_to_the_daily_file()
        {
            Setup.Start();
            Log.Add("hello log");
            string text = File.ReadAllText(Log.getLogFileName());
            // The file name ends with today's date joined by "_".
            Assert.EndsWith(PROCKI.DateToStr(DateTime.Now, false, "_") + ".log", Log.getLogFileName());
            Assert.Contains("hello log", text);
        }

        [Fact]
        public void deleteOldLogs_keeps_the_newest()
        {
            Setup.Start();
            Log.Add("today");
            string dir = Path.GetDirectoryName(Log.getLogFileName());
            // Five older files; keeping 2 leaves 2001_01_05 and today's file, so the newest names
            // survive.
            for (int i = 1; i <= 5; i++) File.WriteAllText(Path.Combine(dir, "2001_01_0" + i + ".log"), "");
            Log.deleteOldLogs(2);
            Assert.Equal(new[] { "2001_01_05.log", Path.GetFileName(Log.getLogFileName()) },
                Directory.GetFiles(dir, "*.log").Select(Path.GetFileName).OrderBy(x => x));
        }

        [Fact]
        public void MessageBox_goes_to_the_log_and_gives_the_pressed_button()
        {
            Setup.Start();
            DialogResult r = Setup.Answer<FastQuestion, DialogResult>(
                () => ADMIN.MessageBox.Show("Czy zapisać 42?", "Pytanie", MessageBoxButtons.YesNo, MessageBoxIcon.Question),
                q => Setup.Find<Button>(q, "button2").PerformClick());
            Assert.Equal(DialogResult.No, r);
            Assert.Contains("Czy zapisać 42?", File.ReadAllText(Log.getLogFileName()));
        }

        /// <summary>
        /// Recursion gives the exception a long stack trace: deep(25) adds 26 frames.
        /// </summary>
        static void deep(int n) { if (n == 0) throw new InvalidOperationException("Błąd testowy"); deep(n - 1); }

        [Fact]
        public void Exception_dialog_shows_its_question_below_the_stack_trace()
        {
            Setup.Start();
            Exception ex = null;
            try { deep(25); } catch (Exception e) { ex = e; }
            bool whole = false;
            // The sender is null, as the handler accepts it.
            Setup.Answer<FastQuestion, bool>(() => { INIT.Application_ThreadException(null, new System.Threading.ThreadExceptionEventArgs(ex)); return true; }, q =>
            {
                Label text = Setup.Find<Label>(q, "labelText");
                // The question must end the text, the label must be tall enough for its wrapped
                // text, and the label must lie inside its parent on screen.
                whole = text.Text.EndsWith("Czy chcesz aby program został zamknięty?")
                    && text.Height >= text.GetPreferredSize(new System.Drawing.Size(text.Width, 0)).Height
                    && text.Parent.RectangleToScreen(text.Parent.ClientRectangle).Contains(text.RectangleToScreen(text.ClientRectangle));
                Setup.Find<Button>(q, "button2").PerformClick();
            });
            Assert.True(whole, "the question is cut off");
            Assert.Contains("Błąd testowy", File.ReadAllText(Log.getLogFileName()));

            // taller than the screen: the window stays on it and the text scrolls
            int height = 0;
            bool scrolls = false;
            // 200 lines are taller than any screen.
            Setup.Answer<FastQuestion, DialogResult>(() => ADMIN.MessageBox.ShowQuestion(string.Concat(Enumerable.Repeat("wiersz\r\n", 200))), q =>
            {
                Label text = Setup.Find<Label>(q, "labelText");
                height = q.Height;
                // The label is taller than its parent's client area, and the parent scrolls.
                scrolls = (text.Parent as ScrollableControl)?.AutoScroll == true && text.Height > text.Parent.ClientSize.Height;
                Setup.Find<Button>(q, "button2").PerformClick();
            });
            Assert.True(scrolls);
            // The window stays within the screen's working area.
            Assert.InRange(height, 1, Screen.PrimaryScreen.WorkingArea.Height);
        }
    }
}

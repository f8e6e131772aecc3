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
            Assert.EndsWith(PROCKI.DateToStr(DateTime.Now, false, "_") + ".log", Log.getLogFileName());
            Assert.Contains("hello log", text);
        }

        [Fact]
        public void deleteOldLogs_keeps_the_newest()
        {
            Setup.Start();
            Log.Add("today");
            string dir = Path.GetDirectoryName(Log.getLogFileName());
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
    }
}

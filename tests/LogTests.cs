using System;
using System.IO;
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
    }
}

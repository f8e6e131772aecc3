/*
 * Tests how INIT starts the program: which configuration flags it reads and which switches it
 * passes on to Config and Log, plus setting and clearing autostart in the registry. The first test
 * works on a fresh INI_FILES and afterwards restores the previous one, the static flags and the
 * loaded settings, because these static values outlive the test.
 */
using System;
using System.IO;
using ADMIN;
using Xunit;

namespace Tests
{
    public class InitTests
    {
        [Fact]
        public void INITIALIZE_reads_the_multiuser_flag_first_and_hands_on_its_switches()
        {
            Setup.Start();
            string logs = INIT.exePathB + Log.logSubFolder;
            // 31 dated logs from a past month; after INITIALIZE, 30 log files are expected in the
            // folder.
            for (int i = 1; i <= 31; i++) File.WriteAllText(Path.Combine(logs, "2000_01_" + i.ToString("00") + ".log"), "");
            // Prefix of the sections kept per machine and user.
            string m = Environment.MachineName + "_" + Environment.UserName + "_";
            INI_FILES keep = Config.ini;
            Config.ini = new INI_FILES();
            try
            {
                // With multi-user configuration off, the shared value 7 must win over the per-user
                // 3, and FORMS must not be copied into a per-user section.
                Config.WriteValue("PROGRAM_INIT", "useMultiUserConfig", false);
                Config.WriteValue("PROGRAM_INIT", "INIT_WaitAfterRun", 7);
                Config.WriteValue("PROGRAM_INIT", "INIT_USELogs", false);
                Config.WriteValue(m + "PROGRAM_INIT", "INIT_WaitAfterRun", 3);
                Config.WriteValue("FORMS", "x", 1);
                INIT.INITIALIZE();
                Assert.Equal(7, INIT.WaitAfterRun);
                Assert.False(Config.IsSectionExists(m + "FORMS"));
                Assert.False(Log.UseLogs);
                Assert.Equal(30, Directory.GetFiles(logs, "*.log").Length);
                // Clearing USEConfig before INITIALIZE must switch Config.UseConfig off.
                INIT.USEConfig = false;
                INIT.INITIALIZE();
                Assert.False(Config.UseConfig);
            }
            finally
            {
                Config.ini = keep;
                INIT.USEConfig = INIT.useMultiUserConfig = INIT.USELogs = Config.UseConfig = Log.UseLogs = true;
                INIT.WaitAfterRun = 5;
                INIT.LOAD_INIT_CONFIG();
            }
        }

        [Fact]
        public void Run_with_windows_is_set_and_cleared()
        {
            Setup.Start();
            // Windows always has this key; Mono's registry (~/.mono/registry) starts empty
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run").Close();
            // setRunWithWindows reports success, and isRuningWithWindows reads the result back
            // from the registry.
            Assert.True(INIT.setRunWithWindows(true));
            Assert.True(INIT.isRuningWithWindows());
            INIT.setRunWithWindows(false);
            Assert.False(INIT.isRuningWithWindows());
        }
    }
}

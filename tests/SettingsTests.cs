/*
 * Tests the Config settings API and INI_FILES. Typed, encrypted and multi-line values are saved
 * and reloaded from disk; sections are cloned to this machine and renamed; a file is encrypted;
 * and keys are written outside any section. Config.ini is shared by every test in the process, so
 * tests that need an empty table swap in a new INI_FILES and restore the old one in finally.
 */
using System;
using System.Drawing;
using System.IO;
using ADMIN;
using Xunit;

namespace Tests
{
    public class SettingsTests
    {
        [Fact]
        public void Typed_encrypted_and_multiline_values_survive_a_reload()
        {
            Setup.Start();
            string s = Config.machine("TEST_VALUES");
            // Config.machine prefixes a section name with the machine name and the user name, each
            // followed by an underscore.
            Assert.StartsWith(Environment.MachineName + "_" + Environment.UserName + "_", s);
            DateTime dt = new DateTime(2024, 2, 29, 13, 45, 10);
            Config.WriteValue(s, "b", true);
            Config.WriteValue(s, "i", -42);
            Config.WriteValue(s, "d", 2.5);
            Config.WriteValue(s, "dt", dt);
            Config.WriteValue(s, "c", Color.FromArgb(10, 20, 30, 40));
            Config.WriteValue(s, "f", new Font(FontFamily.GenericSansSerif, 8.25f, FontStyle.Bold));
            Config.WriteEncryptedValue(s, "p", "Tajne;hasło=1");
            Config.WriteMultiLineValue(s, "m", "linia 1\r\nlinia\t2");
            // Saving and then loading again means every read below checks the round trip through
            // the file and not the values held in memory.
            Config.WriteConfig();
            Config.Load_config(true, INIT.IsConfigEncrypted, INIT.AllowConfigNotEncrypted);

            Assert.True(Config.ReadBoolValue(s, "b", false));
            Assert.Equal(-42, Config.ReadIntValue(s, "i", 0));
            // A key that is missing returns the default passed in.
            Assert.Equal(7, Config.ReadIntValue(s, "none", 7));
            Assert.Equal(2.5, Config.ReadDoubleValue(s, "d", 0));
            Assert.Equal(dt, Config.ReadDateTimeValue(s, "dt"));
            Assert.Equal(Color.FromArgb(10, 20, 30, 40), Config.ReadColorValue(s, "c", Color.Empty));
            Font f = Config.ReadFontValue(s, "f", null);
            Assert.Equal(8.25f, f.Size);
            Assert.True(f.Bold);
            Assert.Equal("Tajne;hasło=1", Config.ReadEncryptedValue(s, "p"));
            // The encrypted value must not appear as plain text in the saved file.
            Assert.DoesNotContain("Tajne", File.ReadAllText(INIT.exePathB + Config.FileName));
            Assert.Equal("linia 1\r\nlinia\t2", Config.ReadMultiLineValue(s, "m"));
        }

        [Fact]
        public void Sections_clone_to_this_machine_and_rename()
        {
            Setup.Start();
            INI_FILES keep = Config.ini;
            Config.ini = new INI_FILES();
            try
            {
                Config.WriteValue("ONE", "k", "v1");
                Config.WriteValue("TWO", "a", "1");
                Config.WriteValue("TWO", "b", "2");
                Config.WriteValue("OTHERPC_user_FRAG", "k", "v3");
                // ONE and TWO exist under their bare names, while FRAG exists only under another
                // machine's prefix. Each clone is expected to return this machine's section name
                // and copy the keys into it.
                foreach (string s in new[] { "ONE", "TWO", "FRAG" })
                    Assert.Equal(Config.machine(s), Config.CloneSectionToMachineNameFromOtherMachineOrSection(s));
                Assert.Equal("v1", Config.ReadValue(Config.machine("ONE"), "k"));
                Assert.Equal("2", Config.ReadValue(Config.machine("TWO"), "b"));
                Assert.Equal("v3", Config.ReadValue(Config.machine("FRAG"), "k"));
                // After a rename the keys are found under the new name and the old section no
                // longer exists.
                Config.RenameSectionName("TWO", "RENAMED");
                Assert.Equal("1", Config.ReadValue("RENAMED", "a"));
                Assert.False(Config.IsSectionExists("TWO"));
            }
            finally { Config.ini = keep; }
        }

        [Fact]
        public void Encrypted_ini_file_is_not_plain_text_and_reads_back()
        {
            string path = Path.Combine(Path.GetTempPath(), "admin_test_enc.ini");
            File.Delete(path);
            // The same constructor arguments are used for writing and for reading back.
            INI_FILES w = new INI_FILES(path, true, false);
            w.WriteValue("SEKCJA", "klucz", "wartość");
            Assert.True(w.WriteIni(path));
            Assert.DoesNotContain("klucz", File.ReadAllText(path));
            Assert.Equal("wartość", new INI_FILES(path, true, false).ReadValue("SEKCJA", "klucz"));
            // an empty table cannot be encrypted: the save fails and the file keeps what it had
            w.file.Clear();
            // WriteIni returns false, and the reload checks that the earlier content is still on
            // disk.
            Assert.False(w.WriteIni(path));
            Assert.Equal("wartość", new INI_FILES(path, true, false).ReadValue("SEKCJA", "klucz"));
        }

        [Fact]
        public void Keys_without_a_section_are_rewritten_in_place_and_a_bare_file_name_is_read()
        {
            INI_FILES w = new INI_FILES { IsEncrypted = false };
            // Section "" places keys before any header. The second write replaces "a=1" in place,
            // and a new section is appended with its own header, which gives three lines.
            w.WriteValue("", "a", 1);
            w.WriteValue("", "a", 2);
            w.WriteValue("NEW", "a", 3);
            Assert.Equal(new object[] { "a=2", "[NEW]", "a=3" }, w.file.ToArray());
            string keep = Environment.CurrentDirectory;
            // The current directory belongs to the whole process, so it is pointed at the temp
            // folder only for the bare-name save and read, and restored in finally.
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                Assert.True(w.WriteIni("admin_test_bare.ini"));
                Assert.Equal("3", new INI_FILES("admin_test_bare.ini", false, false).ReadValue("NEW", "a"));
            }
            finally { Environment.CurrentDirectory = keep; }
        }
    }
}

/*
 * Tests the licence agreement dialog and the licence status. Acceptance is stored per program
 * under the machine's Licencja section, so each test first removes or sets its own key, and
 * refusing goes through a FastQuestion whose button1 is clicked. The last test saves and restores
 * the static LICENCJE state, because the status read by checkCurrentStat follows whatever
 * checkLicense last accepted.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ADMIN;
using ADMIN.REGISTER;
using REGISTER;
using Xunit;

namespace Tests
{
    public class LicenceTests
    {
        [Fact]
        public void Accepted_agreement_is_stored_and_not_asked_again()
        {
            Setup.Start();
            // Without a stored acceptance, the dialog must appear.
            Config.RemoveValue(Config.machine("Licencja"), "licenseAcceptedT1");
            Assert.True(Setup.Answer<Licencja, bool>(() => Licencja.sprawdzUmoweLicencyjna("Prog", "T1"), f =>
            {
                Setup.Find<CheckBox>(f, "checkBox1").Checked = true;
                Setup.Find<Button>(f, "buttonAccept").PerformClick();
            }));
            bool shown = false;
            // Closes any licence dialog that opens, every 100 ms, and records that one was shown.
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                foreach (Licencja f in Application.OpenForms.OfType<Licencja>().ToList())
                { shown = true; Setup.Find<CheckBox>(f, "checkBox1").Checked = true; f.Close(); }
            };
            t.Start();
            // The stored acceptance must give true with no dialog, so shown stays false.
            bool again = Licencja.sprawdzUmoweLicencyjna("Prog", "T1");
            t.Dispose();
            Assert.True(again);
            Assert.False(shown);
        }

        [Fact]
        public void Refused_agreement_gives_false_and_the_heading_names_the_program()
        {
            Setup.Start();
            Config.RemoveValue(Config.machine("Licencja"), "licenseAcceptedT2");
            Licencja.licenseText = "Treść umowy";
            string heading = null, text = null;
            try
            {
                // Cancelling leads to a FastQuestion; after its button1 the check returns false.
                Assert.False(Setup.Answer<FastQuestion, bool>(() => Setup.Answer<Licencja, bool>(() => Licencja.sprawdzUmoweLicencyjna("Prog", "T2"), f =>
                {
                    heading = Setup.Find<Label>(f, "label1").Text;
                    text = Setup.Find<RichTextBox>(f, "richTextBox1").Text;
                    Setup.Find<Button>(f, "buttonCancel").PerformClick();
                }), q => Setup.Find<Button>(q, "button1").PerformClick()));
            }
            finally { Licencja.licenseText = ""; }
            // The heading is built from the program name passed in.
            Assert.Equal("Witamy w programie Prog", heading);
            Assert.Equal("Treść umowy", text);
        }

        [Fact]
        public void Agreement_withdrawn_from_the_shown_dialog_gives_false_and_is_stored()
        {
            Setup.Start();
            // Stored as accepted; pokazUmoweLicencyjna shows the dialog anyway.
            Config.WriteValue(Config.machine("Licencja"), "licenseAcceptedT3", true);
            Assert.False(Setup.Answer<FastQuestion, bool>(() => Setup.Answer<Licencja, bool>(() => Licencja.pokazUmoweLicencyjna("Prog", "T3"), f =>
            {
                Setup.Find<CheckBox>(f, "checkBox1").Checked = false;
                Setup.Find<Button>(f, "buttonCancel").PerformClick();
            }), q => Setup.Find<Button>(q, "button1").PerformClick()));
            // Reading with a default of true gives false, so the withdrawal was written.
            Assert.False(Config.ReadBoolValue(Config.machine("Licencja"), "licenseAcceptedT3", true));
        }

        static string xml(string name, string uid, int days)
        {
            // A licence as XML; the time-out is today plus days in sortable format, so 1 is valid
            // and -1 is expired.
            return "<licencja><program_nazwa>" + name + "</program_nazwa><program_uid>" + uid + "</program_uid><superKeyTimeOut>"
                + DateTime.Today.AddDays(days).ToString("s") + "</superKeyTimeOut></licencja>";
        }

        [Fact]
        public void Licence_status_follows_the_licence()
        {
            Setup.Start();
            // The static licence and UID are restored in finally.
            licencja keep = LICENCJE.LICENCJA_DLA;
            string uid = LICENCJE.LIC_PROGRAM_UID, file = Path.Combine(Path.GetTempPath(), "admin_test_lic.key");
            LICENCJE.LIC_PROGRAM_UID = "TESTS-UID";
            try
            {
                File.Delete(file);
                // With no key file, the status falls back to DEMO.
                LICENCJE.checkLicense(LICENCJE.loadAndDecodeLicense(file, "klucz testowy"));
                Assert.Equal(LICENCJE.STATUS.DEMO, LICENCJE.checkCurrentStat());
                LICENCJE.ALLOW_DEMO = false;
                // With demo disallowed, the same licence state becomes NIEZAREJESTROWANY.
                Assert.Equal(LICENCJE.STATUS.NIEZAREJESTROWANY, LICENCJE.checkCurrentStat());
                LICENCJE.ALLOW_DEMO = true;
                // Encrypted with the same key that loadAndDecodeLicense is given.
                File.WriteAllText(file, INI_FILES.EncryptData(xml(LICENCJE.LIC_PROGRAM_NAME, "TESTS-UID", 1), "klucz testowy"));
                Assert.True(LICENCJE.checkLicense(LICENCJE.loadAndDecodeLicense(file, "klucz testowy")));
                Assert.Equal(LICENCJE.STATUS.ZAREJESTROWANY, LICENCJE.checkCurrentStat());
                LICENCJE.checkLicense(xml(LICENCJE.LIC_PROGRAM_NAME, "TESTS-UID", -1));
                Assert.Equal(LICENCJE.STATUS.PO_TERMINIE, LICENCJE.checkCurrentStat());
                // A licence naming another program and UID is not accepted, leaving DEMO.
                LICENCJE.checkLicense(xml("Inny program", "INNY-UID", 1));
                Assert.Equal(LICENCJE.STATUS.DEMO, LICENCJE.checkCurrentStat());
            }
            finally
            {
                LICENCJE.ALLOW_DEMO = true;
                LICENCJE.LICENCJA_DLA = keep;
                LICENCJE.LIC_PROGRAM_UID = uid;
            }
        }
    }
}

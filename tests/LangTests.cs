/*
 * Tests harvesting a form's texts into a language file and translating a form from one. Both tests
 * build the same small form and reload the PL language in finally, so the language loaded by a
 * test does not leak into later ones.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ADMIN;
using ADMIN.LANG;
using Xunit;

namespace Tests
{
    public class LangTests
    {
        /// <summary>
        /// Builds a form with a title, a label and a combo box holding the given items, which the
        /// tests expect in the harvested file.
        /// </summary>
        static Form form(string name, params object[] items)
        {
            Form f = new Form { Name = name, Text = "Okno" };
            ComboBox c = new ComboBox { Name = "comboBox1" };
            c.Items.AddRange(items);
            f.Controls.Add(new Label { Name = "label1", Text = "Nazwa" });
            f.Controls.Add(c);
            return f;
        }

        static string dir { get { return Path.Combine(INIT.exePathB, "LANGUAGES"); } }

        [Fact]
        public void collect_harvests_a_form_into_a_language_file()
        {
            Setup.Start();
            // Starts from no file, so the text read back holds only this harvest.
            File.Delete(Path.Combine(dir, "controlsGrabber.ini"));
            try
            {
                Lang.collect(form("LangForm1", "A", 2), null);   // a data item, not only strings
                string text = File.ReadAllText(Path.Combine(dir, "controlsGrabber.ini"));
                // One section per form name; the form's own title is keyed by the form's name, and
                // the combo items are joined with each followed by ";": "A" and 2 give "A;2;".
                foreach (string line in new[] { "[LangForm1]", "LangForm1=Okno", "label1=Nazwa", "comboBox1=A;2;" })
                    Assert.Contains(line, text);
            }
            finally { Lang.LOAD(internalLangConvertType.PL); }
        }

        [Fact]
        public void A_language_file_translates_a_form_even_after_a_missing_one()
        {
            Setup.Start();
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "xx_TEST.ini"),
                "[LangForm2]\r\nLangForm2=Title\r\nlabel1=Name\r\ncomboBox1=One;Two;\r\n[GLOBAL]\r\nYes=Jawohl\r\n");
            try
            {
                // A language with no file loaded first must not stop the next one from working.
                Lang.InitLang("missing_TEST");
                Lang.InitLang("xx_TEST");
                Form f = form("LangForm2", "A");
                // comboBox2 has no entry in the file, so its items must stay P and Q.
                ComboBox c2 = new ComboBox { Name = "comboBox2" };
                c2.Items.AddRange(new object[] { "P", "Q" });
                c2.Text = "Q";
                f.Controls.Add(c2);
                Lang.setLanguage(f, null);
                Assert.Equal("Title", f.Text);
                Assert.Equal("Name", Setup.Find<Label>(f, "label1").Text);
                Assert.Equal(new[] { "One", "Two" }, Setup.Find<ComboBox>(f, "comboBox1").Items.Cast<string>());
                Assert.Equal(new[] { "P", "Q" }, c2.Items.Cast<string>());
                Assert.Equal("Name", Lang.getText(f, "label1"));
                // Entries in GLOBAL are read with globalText and not tied to a form.
                Assert.Equal("Jawohl", Lang.globalText("Yes"));
            }
            finally { Lang.LOAD(internalLangConvertType.PL); }
        }
    }
}

using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ADMIN;
using ADMIN.PRINT;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Printing a grid to CUPS' PDF printer (tests/printer.sh); each PDF is read back with pdftotext.
    /// </summary>
    public class PrintTests
    {
        static DataGridView Grid(int rows)
        {
            var g = new DataGridView { AllowUserToAddRows = false };
            g.Columns.Add("Nazwa", "Nazwa");
            g.Columns.Add("Ilosc", "Ilość");
            for (int i = 1; i <= rows; i++) g.Rows.Add("Pozycja " + i, i * 10);
            return g;
        }

        static string Run(string exe, string args)
        {
            var p = Process.Start(new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true });
            string o = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return o;
        }

        /// <summary>Runs print and gives the PDFs of the jobs it sent, in order, once CUPS has no job left.</summary>
        static string[] Pdfs(Action print)
        {
            string dir = Setup.Env("PDF_DIR", Environment.GetEnvironmentVariable("HOME") + "/PDF");
            Directory.CreateDirectory(dir);
            string[] before = Directory.GetFiles(dir, "*.pdf"), made = null;
            print();
            Assert.True(Setup.WaitFor(() => (made = Directory.GetFiles(dir, "*.pdf").Except(before).ToArray()).Length > 0
                && Run("lpstat", "-o PDF").Trim() == "", 60), "no PDF in " + dir);
            return made.OrderBy(f => int.Parse(Regex.Match(f, @"job_(\d+)").Groups[1].Value)).ToArray();
        }

        /// <summary>
        /// Checks the title, the header, more than one page and the rows: numbered, in order, each
        /// once, from row 1 to the last. Rows at a page's foot may be missing: libgdiplus places
        /// printed text at 100/72 of its position (lines it places right), past the paper's edge.
        /// Gives the words with their left edges.
        /// </summary>
        static Tuple<double, string>[] AssertPrinted(string pdf, string title, int rows)
        {
            string box = Run("pdftotext", "-bbox \"" + pdf + "\" -");
            var words = Regex.Matches(box, "<word xMin=\"([0-9.]+)\"[^>]*>([^<]*)<").Cast<Match>()
                .Select(m => Tuple.Create(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), m.Groups[2].Value)).ToArray();
            string text = string.Join(" ", words.Select(w => w.Item2));
            Assert.Contains(title, text);
            Assert.Contains("Lp Nazwa Ilość", text);
            Assert.True(Regex.Matches(box, "<page ").Count > 1, "one page only");
            var cells = Regex.Matches(text, @"Pozycja (\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.Equal(new[] { 1, rows }, new[] { cells.First(), cells.Last() });
            Assert.Equal(cells.OrderBy(i => i).Distinct(), cells);
            double lp = words.First(w => w.Item2 == "Lp").Item1;
            Assert.Equal(cells, words.Where(w => Math.Abs(w.Item1 - lp) < 1 && w.Item2 != "Lp").Select(w => int.Parse(w.Item2)).OrderBy(i => i));
            return words;
        }

        [Fact]
        public void Print_without_preview_prints_the_rows_numbered_on_several_pages()
        {
            Setup.Start();
            DataGridView grid = Grid(120);
            string pdf = Pdfs(() => printer.print(false, false, "Tabela testowa", ref grid, new Font("Arial", 9))).Last();
            var words = AssertPrinted(pdf, "Tabela testowa", 120);
            // the first cell under its header, not over the row number
            Assert.Equal(words.First(w => w.Item2 == "Nazwa").Item1, words.First(w => w.Item2 == "Pozycja").Item1, 0);
        }

        [Fact]
        public void Print_with_preview_shows_the_pages_and_printing_from_it_gives_all_pages()
        {
            Setup.Start();
            DataGridView grid = Grid(120);
            int pages = 0;
            string[] pdfs = Pdfs(() => Setup.Answer<PrintPreviewDialog, bool>(
                () => Setup.Answer<Form, bool>(() =>
                {
                    printer.print(true, false, "Podglad", ref grid, new Font("Arial", 9));
                    return true;
                }, dialog => ((Button)dialog.AcceptButton).PerformClick()),
                preview =>
                {
                    // the pages the preview drew (Mono's PrintPreviewControl keeps them in page_infos)
                    var field = typeof(PrintPreviewControl).GetField("page_infos", BindingFlags.NonPublic | BindingFlags.Instance);
                    Setup.WaitFor(() => { preview.Refresh(); return field.GetValue(preview.PrintPreviewControl) != null; }, 10);
                    pages = ((PreviewPageInfo[])field.GetValue(preview.PrintPreviewControl) ?? new PreviewPageInfo[0]).Length;
                    preview.DialogResult = DialogResult.OK;     // the preview's print button on .NET (Mono's only logs)
                }));
            Assert.Equal(3, pages);
            Assert.Single(pdfs);    // the preview sent no job of its own
            AssertPrinted(pdfs[0], "Podglad", 120);
        }

        [Fact]
        public void Printer_settings_of_this_machine_are_applied_to_a_document()
        {
            Setup.Start();
            string m = Config.machine(printer.Section);
            printer.drukarka_nazwa = "Inna";    // a printer this machine lacks, not to be used
            Config.WriteValue(m, "PageName", "A5");
            Config.WriteValue(m, "marginesy", 50);
            Config.WriteValue(m, "Landscape", true);
            try
            {
                var doc = new PrintDocument();
                printer.drukarka_default = true;    // the system's default printer
                printer.configurePrinter(doc);
                Assert.Equal(printer.GetDefaultPrinterName(), doc.PrinterSettings.PrinterName);
                Assert.Equal("A5", doc.DefaultPageSettings.PaperSize.PaperName);
                Assert.Equal(new Margins(50, 50, 50, 50), doc.DefaultPageSettings.Margins);
                Assert.True(doc.DefaultPageSettings.Landscape);
            }
            finally
            {
                printer.drukarka_default = true;
                printer.drukarka_nazwa = "";
                foreach (string k in new[] { "PageName", "marginesy", "Landscape" }) Config.RemoveValue(m, k);
            }
        }

        [Fact]
        public void Print_after_Dispose_shows_the_preview_again()
        {
            Setup.Start();
            DataGridView grid = Grid(3);
            printer.Initialize();
            printer.Dispose();
            // a failed print shows an error box: close it, so that the test fails instead of waiting
            var t = new System.Windows.Forms.Timer { Interval = 500 };
            t.Tick += (s, e) => { foreach (var f in Application.OpenForms.OfType<FastQuestion>().ToList()) f.Close(); };
            t.Start();
            Font font = new Font("Arial", 9);
            try
            {
                Setup.Answer<PrintPreviewDialog, bool>(() => Setup.Answer<Form, bool>(() =>
                {
                    printer.print(true, false, "Po zwolnieniu", ref grid, font);
                    return true;
                }, dialog => ((Button)dialog.AcceptButton).PerformClick()), preview => preview.Close());
            }
            finally { t.Dispose(); }
            // the caller's font outlives the printer
            printer.Dispose();
            using (var bmp = new Bitmap(10, 10))
            using (var gr = Graphics.FromImage(bmp))
                Assert.True(gr.MeasureString("Dy", font).Height > 0);
        }

        [Fact]
        public void A_grid_drawn_on_the_callers_pages_goes_on_page_after_page()
        {
            Setup.Start();
            printer.Dispose();
            printer.Initialize();
            DataGridView grid = Grid(120);
            var doc = new PrintDocument { PrintController = new PreviewPrintController() };
            int page = 1;
            doc.PrintPage += (s, e) => e.HasMorePages = printer._printer.DrawToGraphics(grid, 0, e, new Font("Arial", 9), page, 0) && ++page < 10;
            doc.Print();
            Assert.Equal(3, page);
        }
    }
}

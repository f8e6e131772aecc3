/*
 * Starts a minimal program on top of the ADMIN library. The license name and id are set before
 * INIT.INITIALIZE, the language is loaded, and LICENCJE.exitifNotRegister runs after the license
 * check; declining the license agreement calls INIT.Exit. If a database is in use and the
 * connection test fails, the database settings dialog opens before the main window. The main
 * window is built in code as a vertical panel of buttons that open library dialogs, print a sample
 * table or show the agreement again, and closing it ends the program through INIT.Exit.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ADMIN;
using ADMIN.D_BASE;
using ADMIN.LANG;
using ADMIN.PRINT;
using ADMIN.REGISTER;
using ADMIN.SERIAL_PORT;
using REGISTER;

namespace Start
{
    /// <summary>
    /// Najkrótszy program łączący bibliotekę: start, licencja, baza danych i okno główne z
    /// przyciskami otwierającymi okna biblioteki.
    /// </summary>
    static class Program
    {
        const string Name = "Szkielet programu";

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            LICENCJE.LIC_PROGRAM_NAME = Name;
            LICENCJE.LIC_PROGRAM_UID = "SZKIELET-01";
            INIT.INITIALIZE();
            Lang.LOAD(internalLangConvertType.PL);

            LICENCJE.checkLicense(LICENCJE.loadAndDecodeROOTLicense(LICENCJE.LIC_PROGRAM_UID));
            LICENCJE.exitifNotRegister();
            if (!Licencja.sprawdzUmoweLicencyjna(Name, "1")) INIT.Exit(true);

            if (INIT.UseDB && !INIT.CheckDBConnection()) new DB_Cfg().ShowDialog();

            Form main = new Form { Name = "MainForm", Text = Name + " - " + LICENCJE.checkCurrentStat(), ClientSize = new Size(320, 220) };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(10) };
            main.Controls.Add(panel);
            addButton(panel, "buttonDB", "Konfiguracja bazy danych", () => new DB_Cfg().ShowDialog());
            addButton(panel, "buttonSerial", "Port szeregowy", () => new SerialPortConfig().ShowDialog());
            addButton(panel, "buttonPrint", "Drukuj tabelę", () => printGrid(main));
            // Declining the agreement from this button also ends the program, just as at startup.
            addButton(panel, "buttonLicense", "Umowa licencyjna", () => { if (!Licencja.pokazUmoweLicencyjna(Name, "1")) INIT.Exit(true); });
            main.FormClosed += (s, e) => INIT.Exit(true);
            INIT.CheckTray(main);
            Application.Run(main);
        }

        static void addButton(Panel panel, string name, string text, Action click)
        {
            Button b = new Button { Name = name, Text = text, Size = new Size(290, 40) };
            b.Click += (s, e) => click();
            panel.Controls.Add(b);
        }

        static void printGrid(Form owner)
        {
            DataTable t = new DataTable();
            t.Columns.Add("Nazwa");
            t.Columns.Add("Ilość", typeof(int));
            t.Columns.Add("Data", typeof(DateTime));
            // Sixty rows of generated sample data: a name, quantity i * 10 and today's date plus i
            // days.
            for (int i = 1; i <= 60; i++) t.Rows.Add("Pozycja " + i, i * 10, DateTime.Today.AddDays(i));
            // The grid stays hidden and has no empty new-row line. It is added to the form only to
            // carry the data to printer.print, and it is removed again after printing.
            DataGridView grid = new DataGridView { Visible = false, AllowUserToAddRows = false };
            owner.Controls.Add(grid);
            grid.DataSource = t;    // po dodaniu do okna: Mono nie wiąże ukrytej tabeli ustawionej wcześniej
            grid.CreateControl();
            printer.print(true, false, "Tabela przykładowa", ref grid, new Font("Arial", 9));
            owner.Controls.Remove(grid);
        }
    }
}

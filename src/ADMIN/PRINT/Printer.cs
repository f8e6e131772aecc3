using ADMIN;
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Drawing;

namespace ADMIN.PRINT
{
    /// <summary>
    /// Klasa obsługi drukarki / stanowiska wydruków
    /// </summary>
    public struct printer
    {

        private static bool _drukarka_default = true;
        private static string _drukarka_nazwa = "";

        /// <summary>
        /// Określa czy domyślną drukarką jest drukarka systemowa (zwraca prawdę), czy określona została 
        /// inna drukarka
        /// </summary>
        public static bool drukarka_default
        {
            get
            {
                // Every get rereads the stored setting, so a value written elsewhere shows up
                // here; the field keeps its last value when the key cannot be read as a bool, with
                // true as the fallback.
                PROCKI.setBool(Config.ReadValue(Config.machine(Section), "UseDefaultPrinter"), ref _drukarka_default, true);
                return _drukarka_default;
            }
            set
            {
                _drukarka_default = value;
                Config.WriteValue(Config.machine(Section), "UseDefaultPrinter", _drukarka_default);
            }
        }

        /// <summary>
        /// Odczytuj nazwę domyślnej drukarki systemu i ją zwróć
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultPrinterName()
        {
            // A new PrintDocument starts with the system default printer selected, which is why
            // its PrinterName is returned here.
            PrintDocument pd = new PrintDocument();
            return pd.PrinterSettings.PrinterName;
        }
        /// <summary>
        /// Zwraca nazwę drukarki (jeżeli ma być użyta domyślna systemowa, zwraca nazwę drukarki domyślnej)
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentPrinterName()
        {
            // Goes through both properties, so each call reads the machine configuration again.
            if (drukarka_default) return GetDefaultPrinterName();
            else return drukarka_nazwa;
        }
        /// <summary>
        /// Określa nazwę drukarki, która nie jest drukarką systemową (domyślną)
        /// </summary>
        public static string drukarka_nazwa
        {
            get
            {
                // Every get rereads the stored name and overwrites the cached field, so the field
                // only mirrors the last read or write.
                _drukarka_nazwa = Config.ReadValue(Config.machine(Section), "PrinterName");
                return _drukarka_nazwa;
            }
            set
            {
                _drukarka_nazwa = value;
                Config.WriteValue(Config.machine(Section), "PrinterName", _drukarka_nazwa);
            }

        }

        /// <summary>
        /// Konfiguruje drukarkę na podstawie zapisanych ustawień stanowiska
        /// </summary>
        /// <param name="printDocument1"></param>
        public static void configurePrinter(PrintDocument printDocument1)
        {
            // Reloads colours and line settings from the machine section before the document is
            // set up, so values saved since the last print take effect.
            LOAD();
            string m = Config.machine(Section);

            string PrinterName = "";
            string PageName = "";
            bool setDefaultPrinter = false;
            bool landscape = false;
            int Margins = 20;
            int copies = 1;
            bool FitPage = true;
            int dpi = 300;
            bool pion = true;
            bool poziom = true;

            // Each read passes the local default as fallback, so a missing key leaves the value
            // shown above in place.
            PrinterName = Config.ReadValue(m, "PrinterName", PrinterName);
            PageName = Config.ReadValue(m, "PageName", PageName);
            setDefaultPrinter = Config.ReadBoolValue(m, "UseDefaultPrinter", setDefaultPrinter);
            landscape = Config.ReadBoolValue(m, "Landscape", landscape);
            Margins = Config.ReadIntValue(m, "marginesy", Margins);
            copies = Config.ReadIntValue(m, "kopie", copies);
            FitPage = Config.ReadBoolValue(m, "dopasuj", FitPage);
            dpi = Config.ReadIntValue(m, "DPI", dpi);
            pion = Config.ReadBoolValue(m, "pion", pion);
            poziom = Config.ReadBoolValue(m, "poziom", poziom);


            // With UseDefaultPrinter the system default printer is used, otherwise the stored name.
            printDocument1.PrinterSettings.PrinterName = setDefaultPrinter ? GetDefaultPrinterName() : PrinterName;

            // The loop does not stop on a match, so if several sizes share PageName the last one
            // wins. If none match, the document keeps its current paper size.
            foreach (PaperSize paperSize in printDocument1.DefaultPageSettings.PrinterSettings.PaperSizes)
                if (paperSize.PaperName == PageName)
                    printDocument1.DefaultPageSettings.PaperSize = paperSize;

            // The one stored value is used for all four margins, in hundredths of an inch as
            // Margins expects; the default of 20 gives 0.2 inch on each side.
            printDocument1.DefaultPageSettings.Margins = new Margins(Margins, Margins, Margins, Margins);
            printDocument1.DefaultPageSettings.Landscape = landscape;
        }
        static bool _init = false;
        /// <summary>
        /// Określa czy drukarka została inicjowana
        /// </summary>
        public static bool init
        {
            get { return _init; }
            set { _init = value; }
        }

        /// <summary>
        /// Inicjuje drukarkę
        /// </summary>
        public static void Initialize()
        {
            // Guards against creating a second instance, so repeated calls from print reuse the
            // first one.
            if (!_init)
            {
                _printer = new _do_not_use_directly();
                _init = true;
            }
        }

        public static string Section = "PRINTER";

        public static _do_not_use_directly _printer;

        /// <summary>
        /// Zwalnia zasoby drukarki
        /// </summary>
        public static void Dispose()
        {
            // After Dispose _init is false, so the next Initialize creates a new instance.
            if (_init)
                _printer.Dispose();
            _init = false;
        }

        public static int start_page = 1;                   // od której strony zacząć drukować
        public static int printEndedWithPage = 1;           // numer strony na której zakończono drukowanie

        public static bool useColors = false;
        public static bool useVerticalLines = false;
        public static bool useHorizontalLines = true;
        public static double horizontalLineWidth = 0.5;
        public static double verticalLineWidth = 0.5;

        public static bool drawLP = true;
        public static bool detectPageBreaks = false;
        
        /// <summary>
        /// Drukuje element typu DataGridView
        /// </summary>
        /// <param name="preview">Określa czy drukowanie ma wykonać podgląd</param>
        /// <param name="printer_setup">Określa czy przed drukiem należy wyświetlić konfigurację wydruku</param>
        /// <param name="tytul">Nagłówkek wydruku</param>
        /// <param name="grid">Grid do wydruku</param>
        /// <param name="font">Czcionka wydruku</param>
        public static void print(bool preview, bool printer_setup, string tytul, ref DataGridView grid, Font font)
        {
            try
            {
                // Initialize must run before any use of _printer, which stays null until then.
                ADMIN.PRINT.printer.Initialize();
                // Reloads the grid drawing options on every print so changes in configuration
                // apply without a restart.
                ADMIN.PRINT.printer.LOAD();

                // wydruk bez podglądu, poprostu ruch na drukę
                if (!preview)
                {
                    _printer.print(printer_setup, tytul, ref grid, font);
                }
                // dowolny wydruk z podglądem
                else
                    _printer.print_with_preview(tytul, ref grid, font);  // drukuj
            }
            catch (Exception e)
            {
                // Any failure during setup or printing is logged and shown as a message box
                // instead of being passed on to the caller.
                Log.AddSysExc(e, false , false );                              // zaloguj
                MessageBox.Show("Błąd podczas inicjowania drukowania !!!", "BŁĄD !!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Ładuje każde ponowne uruchomienie drukarki ustawienia i reinicjuje drukarkę
        /// </summary>
        internal static void LOAD()
        {

            string m = Config.machine(Section);
            useColors = Config.ReadBoolValue( m , "gridWithColors" , useColors);
            useHorizontalLines = Config.ReadBoolValue( m , "horizontalLines" , useHorizontalLines);
            useVerticalLines = Config.ReadBoolValue( m, "verticalLines", useVerticalLines);
            verticalLineWidth = Config.ReadDoubleValue( m, "verticalLineWidth" , verticalLineWidth);
            horizontalLineWidth = Config.ReadDoubleValue( m, "horizontalLineWidth" , horizontalLineWidth);
        }
    }


}

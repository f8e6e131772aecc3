/*
 * Holds the program's startup settings as static fields and runs the startup and shutdown sequence
 * around them. INITIALIZE fills the executable paths first, then sets up message boxes and loads
 * the configuration, cloning some sections per machine when useMultiUserConfig is on. It then
 * calls LOAD_INIT_CONFIG, which reads the saved settings back into these fields and resolves the
 * program and temp folders through GenerateFolders. After that it hooks the thread exception
 * handler and reads the connection strings. UNLOAD and Exit save the same settings through
 * SAVE_INIT_CONFIG. The registry helpers use ProgramName, and GenerateFolders uses exeName, so
 * INITIALIZE must run before any of them.
 */
using System;
using System.Data.Sql;
using System.Management;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace ADMIN
{
    public class INIT
    {
        /// <summary>
        /// These are built-in defaults; the ones SAVE_INIT_CONFIG persists are replaced in
        /// LOAD_INIT_CONFIG by the values stored in the machine-specific section, falling back to
        /// the default when a key is absent.
        /// </summary>
        public static int MinPassLength = 4;
        public static bool AllowSaveFormSize = true;
        public static bool USELogs = true;			// Czy ma być używany LOGS W Programie
        public static bool ClearOldLogs = true;
        public static bool USEConfig = true;			// Czy ma byc używany konfiguracja do zapisu
        public static bool RunWithWindows = false;	    // Startowanie Programu wraz z systemem Windows
        public static bool RunMinimizedToTray = false;  // Startowanie aplikacji zminimalizowanej do ikony Taskbar(ToTray)
        public static bool MinimizeToTray = false;	    // Czy ma być pokazywana ikona programu w TaskBar'ze
        public static int WaitAfterRun = 5;			    // Czas oczkienia na uruchomienie Programu
        /// <summary>
        /// Passed with AllowConfigNotEncrypted to Config.Load_config during INITIALIZE, so changing
        /// either later has no effect on the already loaded configuration.
        /// </summary>
        public static bool IsConfigEncrypted = false;
        public static bool AllowConfigNotEncrypted = true;
        /// <summary>
        /// Read only once in INITIALIZE to decide whether Application_ThreadException is attached;
        /// toggling it afterwards neither attaches nor detaches the handler.
        /// </summary>
        public static bool CatchCriticalException = true; // Czy ZLAPAC ZDARZENIA PRZECHWYTUJACE ODNIESENIE SIE DO NIE ISTNIEJACEJ PAMIECI.

        public static bool autoClose = false;
        public static int autoCloseTime = 40;

        /// <summary>
        /// Both message box flags are forwarded through ConfigureMessageBoxes at the start of
        /// INITIALIZE, before any configuration is read.
        /// </summary>
        public static bool customMessageBoxes = true;		//uzywanie wlasnych messageboxow
        public static bool messageBoxesToLog = true;		//dodawanie zawartosci messageboxow do logu

        public static bool UseDB = false;
        public static bool DBCheckAuthority = true;
        public static bool AllowRememberMe = true;
        /// <summary>
        /// Copied into ConnectionString.defaultDBName as the first step of INITIALIZE, before
        /// connection strings are read.
        /// </summary>
        public static string defaultDBName = "BAZA_DANYCH";

        public static string splashHeader = "VALDATIA";
        public static string splashProgramName = "Szkielet programu";
        public static string splashAdditionalInfo = "Dodatkowy opis";
        public static string splashCopyright = "©'2021 Jan Kowalski";

        public static int MaxSteps = 5;				//maksymalna liczba krokow paska przebiegu
        public static int stepsSpeed = 200;

        /// Identyfikator GUID Programu
        public static string APP_GUID = "";
        public static string myGUID = "";
        public static string LangPrefix = "PL";
        public static string downloadDBurl = "https://www.microsoft.com/en-us/download/details.aspx?id=42299";
        public static bool preventMultiRuns = true;

        /// <summary>
        /// Stored in the shared "PROGRAM_INIT" section rather than the machine-specific one, so it
        /// can be read before per-machine sections are cloned.
        /// </summary>
        public static bool useMultiUserConfig = true;
        public static bool disablePremamentUseDB = false;
        public static bool disablePremamentToTray = false;


        // ProgramFolder
        internal static string _ProgramFolder = "";
        /// <summary>
        /// When true, GenerateFolders ignores _ProgramFolder, uses the executable's directory and
        /// writes that back into _ProgramFolder; _ProgramFolder is the persisted value,
        /// ProgramFolder the resolved one.
        /// </summary>
        internal static bool AutoProgramFolder = true;

        // TempFolder
        internal static string _TempFolder = "";
        /// <summary>
        /// Same rule for the temp folder: when true the folder is built under the system temp path
        /// and _TempFolder only records the result.
        /// </summary>
        internal static bool AutoTempFolder = true;

        public volatile static bool LockAutoClose;

        public static string LicensedTo = "";
        public static bool isLicensed = false;
        public static bool HardwareOK = true;

        public static string exePath;
        public static string exePathB;
        public static string exeName;
        private static string ProgramName;
        /// <summary>
        /// Re-entry guard for Application_ThreadException so a second exception raised while its
        /// dialog is open does not open another one.
        /// </summary>
        private static bool exceptionMode = false;

        /// <summary>
        /// Resolved folders filled by GenerateFolders; they are empty until LOAD_INIT_CONFIG has
        /// run.
        /// </summary>
        public static string TempFolder = "";
        public static string ProgramFolder = "";

        /// <summary>
        /// Base section name; Config.machine turns it into the section actually read and written
        /// for the settings in this class.
        /// </summary>
        private static string section = "PROGRAM_INIT";

        /// <summary>
        /// Imported from user32 for WIN10_BIG_FONTS_FIX.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetProcessDPIAware();

        /// <summary>
        /// Resolves ProgramFolder and TempFolder from the Auto flags and the persisted paths,
        /// creates them if missing, and on a failed creation falls back to automatic locations,
        /// switching the Auto flag on so the fallback is what gets saved next.
        /// </summary>
        public static void GenerateFolders()
        {
            bool err = false;

            if (AutoProgramFolder == true)
            {
                ProgramFolder = PROCKI.removeLastFolderSeparator(Path.GetDirectoryName(Application.ExecutablePath));
                _ProgramFolder = ProgramFolder;
            }
            else
            {
                ProgramFolder = PROCKI.removeLastFolderSeparator(_ProgramFolder);
            }



            // A configured but empty path falls back to the executable's directory.
            if (string.IsNullOrEmpty(ProgramFolder))
            {
                ProgramFolder = PROCKI.removeLastFolderSeparator(Path.GetDirectoryName(Application.ExecutablePath));
            }


            if (AutoTempFolder == true)
            {
                // For example a system temp path "C:\Temp\" and exeName "My App.exe" give
                // "C:\Temp\My_App"; exeName must already be set by INITIALIZE.
                TempFolder = PROCKI.addFolderSeparator(Path.GetTempPath()) + Path.GetFileNameWithoutExtension(exeName).Replace(" ", "_");
            }
            else
            {
                TempFolder = PROCKI.removeLastFolderSeparator(_TempFolder);
            }

            // An empty manual temp path makes the program folder double as the temp folder.
            if (string.IsNullOrEmpty(TempFolder))
            {
                TempFolder = ProgramFolder;
            }

            // Fill empty persisted paths with the resolved ones so SAVE_INIT_CONFIG stores a real
            // path.
            if (string.IsNullOrEmpty(_ProgramFolder))
            {
                _ProgramFolder = ProgramFolder;
            }

            if (string.IsNullOrEmpty(_TempFolder))
            {
                _TempFolder = TempFolder;
            }

            try
            {
                if (!Directory.Exists(TempFolder)) Directory.CreateDirectory(TempFolder);
            }
            catch
            {
                // Creating the configured temp folder failed, so retry with the automatic location
                // and remember that choice.
                TempFolder = PROCKI.addFolderSeparator(Path.GetTempPath()) + Path.GetFileNameWithoutExtension(exeName).Replace(" ", "_");

                try
                {
                    if (!Directory.Exists(TempFolder)) Directory.CreateDirectory(TempFolder);
                    AutoTempFolder = true;
                    _TempFolder = TempFolder;
                }
                catch
                {
                    err = true;
                }
            }

            try
            {
                if (!Directory.Exists(ProgramFolder))
                {
                    Directory.CreateDirectory(ProgramFolder);
                }
            }
            catch
            {
                // Same fallback for the program folder: the executable's directory, which normally
                // already exists.
                ProgramFolder = PROCKI.removeLastFolderSeparator(Path.GetDirectoryName(Application.ExecutablePath));
                try
                {
                    if (!Directory.Exists(ProgramFolder))
                    {
                        Directory.CreateDirectory(ProgramFolder);
                    }
                    AutoProgramFolder = true;
                    _ProgramFolder = ProgramFolder;
                }
                catch
                {
                    err = true;
                }
            }

            // Failures from both folders are collected in err so the user sees a single message.
            if (err == true) { MessageBox.ShowError("Wystąpił błąd podczas sprawdzania katalogów programu.\r\nSprawdź konfigurację !!!"); }
        }



        /// <summary>
        /// Re-reads the connection strings and returns false at once when a required part is empty;
        /// user name and password are required only without integrated security. Returns true only
        /// when both the server and the database are found, and any exception yields false.
        /// </summary>
        public static bool CheckDBConnection()
        {
            try
            {
                ConnectionString.READ_CONNECTIONS_STRINGS();
                string DataSource;
                string ConnectionType;
                bool IntegratedSecurity;
                string NetworkLibrary;
                string UserID;
                string Password;
                string InitialCatalog;
                ConnectionString.GetConnectionStringElements(out DataSource, out IntegratedSecurity, out ConnectionType, out UserID, out Password, out NetworkLibrary, out InitialCatalog);
                bool err = false;

                if (string.IsNullOrEmpty(DataSource)) err = true;
                if (string.IsNullOrEmpty(ConnectionType)) err = true;
                if (IntegratedSecurity == false)
                {
                    if (string.IsNullOrEmpty(UserID)) err = true;
                    if (string.IsNullOrEmpty(Password)) err = true;
                }
                if (err == true)
                {
                    return false;
                }

                if (CHECK_DB.IS_SERVER_EXISTS())
                {
                    return CHECK_DB.IS_DATABASE_EXISTS();
                }
            }
            catch
            {
            }
            return false;
        }


        /// <summary>
        /// Logs, optionally saves settings through UNLOAD, then ends the process with exit code 0;
        /// an exception from Environment.Exit is swallowed.
        /// </summary>
        public static void Exit(bool saveCfg)
        {
            Log.Add("Aplication exit (INIT.Exit)");
            if (saveCfg == true) UNLOAD();

            try
            {
                Environment.Exit(0);
            }
            catch
            {
            }
        }




        /// <summary>
        /// Order matters here: the executable paths are set before LOAD_INIT_CONFIG because
        /// GenerateFolders uses exeName, and the configuration is loaded before LOAD_INIT_CONFIG
        /// reads from it.
        /// </summary>
        public static void INITIALIZE()
        {
            ConnectionString.defaultDBName = defaultDBName;

            exePath = PROCKI.removeLastFolderSeparator(Path.GetDirectoryName(Application.ExecutablePath));
            exePathB = PROCKI.addFolderSeparator(exePath);
            exeName = Path.GetFileName(Application.ExecutablePath);
            ProgramName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);

            ConfigureMessageBoxes(customMessageBoxes, messageBoxesToLog);

            if (USEConfig == true)
            {
                Config.Load_config(false, IsConfigEncrypted, AllowConfigNotEncrypted);
                // Read directly after loading so the decision to clone per-machine sections uses
                // the persisted value rather than the default.
                useMultiUserConfig = Config.ReadBoolValue("PROGRAM_INIT", "useMultiUserConfig", useMultiUserConfig);

                if (useMultiUserConfig == true)
                {
                    // Each listed section gets a copy under this machine's name; the SMTP section
                    // is copied only when SMTP is configured to differ between computers.
                    Config.CloneSectionToMachineNameFromOtherMachineOrSection("FORMS");
                    Config.CloneSectionToMachineNameFromOtherMachineOrSection("PRINTER");
                    Config.CloneSectionToMachineNameFromOtherMachineOrSection("DB_CONFIG_Default");
                    Config.CloneSectionToMachineNameFromOtherMachineOrSection(SERIAL_PORT.SerialPortCFG.PortCfgSection);
                    Config.CloneSectionToMachineNameFromOtherMachineOrSection("USERS");
                    Config.CloneSectionToMachineNameFromOtherMachineOrSection("FTP");
                    if (SMTP.differentConfigsOnDiferentComps == true)
                    {
                        Config.CloneSectionToMachineNameFromOtherMachineOrSection("SMTP");
                    }
                }
            }

            LOAD_INIT_CONFIG();

            // Handles unhandled exceptions raised on Windows Forms UI threads.
            if (CatchCriticalException == true) Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            ConnectionString.READ_CONNECTIONS_STRINGS();

            if (!string.IsNullOrEmpty(global::REGISTER.LICENCJE.LIC_PROGRAM_NAME))
            {
                Log.Add("START PROGRAMU " + global::REGISTER.LICENCJE.LIC_PROGRAM_NAME + " [INIT.INITIALIZE OK!!!]");
            }
            else
            {
                Log.Add("START PROGRAMU .... [INIT.INITIALIZE OK!!!]");
            }
        }


        /// <summary>
        /// Hands the form to ToTray.InitTray with no second argument.
        /// </summary>
        public static void CheckTray(Form t)
        {
            ToTray.InitTray(t, null);
        }

        /// <summary>
        /// Stores the flag and applies it to the registry; returns true only when the startup entry
        /// was written, so turning it off returns false even on success.
        /// </summary>
        public static bool setRunWithWindows(bool sett)
        {
            RunWithWindows = sett;
            return SetRunWithWindows();
        }


        /// <summary>
        /// Uses the current user's Run key: the value name is ProgramName and the data is the
        /// executable path. Any exception is logged and gives false.
        /// </summary>
        private static bool SetRunWithWindows()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (RunWithWindows == true)
                {
                    key.SetValue(ProgramName, Application.ExecutablePath);
                    key.Close();
                    return true;
                }
                else
                {
                    if (key.GetValue(ProgramName) != null) key.DeleteValue(ProgramName);
                    key.Close();
                }
            }
            catch (Exception e)
            {
                Log.AddException(e);
            }
            return false;
        }

        /// <summary>
        /// Only checks that a value named ProgramName exists under the Run key; the stored path is
        /// not compared with the current executable.
        /// </summary>
        public static bool isRuningWithWindows()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (key.GetValue(ProgramName) != null)
                {
                    key.Close();
                    return true;
                }
                else
                {
                    key.Close();
                }
            }
            catch (Exception e)
            {
                Log.AddException(e);
            }
            return false;
        }

        /// <summary>
        /// Forwards both flags to the MessageBox class used throughout the program.
        /// </summary>
        public static void ConfigureMessageBoxes(bool customBoxesEnable, bool addMessagesToLog)
        {
            MessageBox.AddMessagesToLog = addMessagesToLog;
            MessageBox.CustomBoxesEnable = customBoxesEnable;

        }

        /// <summary>
        /// Saves settings only when configuration is in use, logs the shutdown separator and
        /// disposes the tray icon if one was created.
        /// </summary>
        public static void UNLOAD()
        {
            if (USEConfig == true)
            {
                SAVE_INIT_CONFIG();
                Config.WriteConfig();
            }
            Log.Add("Zakończenie działania programu\r\n======================\r\n");
            if (ToTray.tray != null) ToTray.tray.Dispose();
        }


        /// <summary>
        /// Shows the exception message and stack trace in a Yes/No dialog; Yes logs and exits the
        /// application, No logs and lets the program continue. exceptionMode is cleared at the end
        /// even when the dialog or logging throws.
        /// </summary>
        public static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            try
            {
                if (exceptionMode == true) return;
                exceptionMode = true;
                string msg = ADMIN.LANG.Lang.translateFormated("INIT", "EXCEPTION", "Error Has occured :\r\n{0}\r\n{1}\r\nIt is recommended that you close the program.\r\nDo you want the program to close?", "Wystąpił błąd :\r\n{0}\r\n{1}\r\nZaleca się zamknięcie programu.\r\nCzy chcesz aby program został zamknięty?", e.Exception.Message, e.Exception.StackTrace);
                string title = ADMIN.LANG.Lang.translate("INIT", "EXCEPTION_TITLE", "SYSTEM ERROR :", "BŁĄD SYSTEMOWY :");
                if (MessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    Log.AddSysExc(e.Exception, false, true);
                    Application.Exit();
                }
                else
                {
                    Log.AddSysExc(e.Exception, false, false);
                }
            }
            catch
            {

            }
            exceptionMode = false;

        }

        /// <summary>
        /// Writes every persisted setting into the machine-specific section, except
        /// useMultiUserConfig, which goes into the shared section; the folders saved are the
        /// configured _ProgramFolder and _TempFolder, not the resolved paths.
        /// </summary>
        public static void SAVE_INIT_CONFIG()
        {
            string sec = Config.machine(section);
            Config.WriteValue(sec, "INIT_USELogs", USELogs);
            Config.WriteValue(sec, "INIT_ClearOldLogs", ClearOldLogs);
            Config.WriteValue(sec, "INIT_UseDB", UseDB);
            Config.WriteValue(sec, "INIT_DBCheckAuthority", DBCheckAuthority);
            Config.WriteValue(sec, "INIT_AllowRememberMe", AllowRememberMe);
            Config.WriteValue(sec, "INIT_RunWithWindows", RunWithWindows);
            Config.WriteValue(sec, "INIT_MinimizeToTray", MinimizeToTray);
            Config.WriteValue(sec, "INIT_RunMinimizedToTray", RunMinimizedToTray);
            Config.WriteValue(sec, "INIT_WaitAfterRun", WaitAfterRun);
            Config.WriteValue(sec, "INIT_AllowSaveFormSize", AllowSaveFormSize);
            Config.WriteValue("PROGRAM_INIT", "useMultiUserConfig", useMultiUserConfig);

            Config.WriteValue(sec, "INIT_AutoProgramFolder", AutoProgramFolder);
            Config.WriteValue(sec, "INIT_AutoTempFolder", AutoTempFolder);
            Config.WriteValue(sec, "INIT_ProgramFolder", _ProgramFolder);
            Config.WriteValue(sec, "INIT_TempFolder", _TempFolder);
            Config.WriteConfig();
        }

        /// <summary>
        /// Reads the persisted settings back into the fields and then resolves folders.
        /// Config.UseConfig is set first, the log settings are applied right after they are read,
        /// and old logs are deleted only when ClearOldLogs is set.
        /// </summary>
        public static void LOAD_INIT_CONFIG()
        {
            Config.UseConfig = USEConfig;
            useMultiUserConfig = Config.ReadBoolValue("PROGRAM_INIT", "useMultiUserConfig", useMultiUserConfig);
            string sec = Config.machine(section);
            USELogs = Config.ReadBoolValue(sec, "INIT_USELogs", USELogs);
            ClearOldLogs = Config.ReadBoolValue(sec, "INIT_ClearOldLogs", ClearOldLogs);
            Log.UseLogs = USELogs;
            if (ClearOldLogs) Log.deleteOldLogs();
            UseDB = Config.ReadBoolValue(sec, "INIT_UseDB", UseDB);
            DBCheckAuthority = Config.ReadBoolValue(sec, "INIT_DBCheckAuthority", DBCheckAuthority);
            AllowRememberMe = Config.ReadBoolValue(sec, "INIT_AllowRememberMe", AllowRememberMe);
            RunWithWindows = Config.ReadBoolValue(sec, "INIT_RunWithWindows", RunWithWindows);
            MinimizeToTray = Config.ReadBoolValue(sec, "INIT_MinimizeToTray", MinimizeToTray);
            RunMinimizedToTray = Config.ReadBoolValue(sec, "INIT_RunMinimizedToTray", RunMinimizedToTray);
            WaitAfterRun = Config.ReadIntValue(sec, "INIT_WaitAfterRun", WaitAfterRun);
            AllowSaveFormSize = Config.ReadBoolValue(sec, "INIT_AllowSaveFormSize", AllowSaveFormSize);
            _ProgramFolder = Config.ReadValue(sec, "INIT_ProgramFolder", _ProgramFolder);
            _TempFolder = Config.ReadValue(sec, "INIT_TempFolder", _TempFolder);

            // The Auto flags are read before GenerateFolders so it sees both the paths and the
            // flags from configuration.
            AutoProgramFolder = Config.ReadBoolValue(sec, "INIT_AutoProgramFolder", AutoProgramFolder);
            AutoTempFolder = Config.ReadBoolValue(sec, "INIT_AutoTempFolder", AutoTempFolder);
            GenerateFolders();
        }


        /// <summary>
        /// Major version 6 and above means Vista or later, where SetProcessDPIAware exists; any
        /// failure is ignored and the process stays DPI-unaware.
        /// </summary>
        public static void WIN10_BIG_FONTS_FIX()
        {
            try
            {
                if (Environment.OSVersion.Version.Major >= 6)
                {
                    SetProcessDPIAware();
                }   
            }
            catch { }
        }
    }
}

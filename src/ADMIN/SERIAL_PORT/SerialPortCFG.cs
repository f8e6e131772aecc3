/*
 * Keeps one set of serial-port settings (port, baud, parity, data bits, stop bits, line
 * terminator) in static fields shared by every caller. It loads and stores them in a
 * machine-specific Config section and applies them to a SerialPort. ReadCFG, SetDefault or
 * SetValues fill the fields. InitCom copies them onto a port and opens it, reading the
 * configuration first when no port name is set. CloseCom closes on a worker thread with a bounded
 * wait, and WriteCommLines sends text with line ends converted to the configured terminator.
 */
using ADMIN;
using System;
using System.IO.Ports;
using System.Threading;

namespace ADMIN.SERIAL_PORT
{
    public class SerialPortCFG
    {
        #region ===================== VARIABLES =============================
        public const string CR = "\r";
        public const string LF = "\n";
        /// <summary>
        /// Fallbacks used by SetDefault, and by ReadCFG when the Config entries are missing.
        /// </summary>
        public static string defaultPort = "COM1";
        public static int defaultBaud = 9600;

        public static string PortCfgSection = "SERIAL_PORT";
        public static string Port;
        public static int baud;
        public static Parity parity;
        public static int dataBits;
        public static StopBits stopBits;
        /// <summary>
        /// Line terminator, applied as SerialPort.NewLine and substituted for CR LF by
        /// WriteCommLines; empty means no terminator.
        /// </summary>
        public static string Terminal_koniecLinii;
        /// <summary>
        /// Message of the last caught exception; successful calls do not clear it.
        /// </summary>
        public static string LastError;

        /// <summary>
        /// Port that closeComm closes. CloseCom sets it just before starting the thread, because
        /// closeComm takes no argument.
        /// </summary>
        static SerialPort spExit = null;

        /// <summary>
        /// Set by the closing thread and polled by CloseCom; it is volatile so the poll sees the
        /// update.
        /// </summary>
        public static volatile bool reallyClosed = false;
        #endregion

        #region ======================= METHODS ========================
        /// <summary>
        /// 9600 baud, 8 data bits, no parity, one stop bit and a CR LF terminator.
        /// </summary>
        public static void SetDefault()
        {
            Port = defaultPort;
            baud = defaultBaud;
            parity = Parity.None;
            dataBits = 8;
            stopBits = StopBits.One;
            Terminal_koniecLinii = "\r\n";
        }

        /// <summary>
        /// Leaves the terminator as it was.
        /// </summary>
        public static void SetValues(string _Port, int _baud, Parity _parity, int _dataBits, StopBits _stopBits)
        {
            Port = _Port;
            baud = _baud;
            parity = _parity;
            dataBits = _dataBits;
            stopBits = _stopBits;
        }

        /// <summary>
        /// An empty section name falls back to PortCfgSection, and the name passes through
        /// Config.machine before use. The terminator is stored through
        /// PROCKI.StringFromNonPrintingChars, and Config.WriteConfig is called at the end to
        /// persist.
        /// </summary>
        public static void WriteCFG(string newSection)
        {
            if (string.IsNullOrEmpty(newSection)) newSection = PortCfgSection;

            if (!string.IsNullOrEmpty(newSection))
            {
                newSection = Config.machine(newSection);

                Config.WriteValue(newSection, "PORT", Port);
                Config.WriteValue(newSection, "BAUD_RATE", baud);
                Config.WriteValue(newSection, "PARITY", parity);
                Config.WriteValue(newSection, "DATA_BITS", dataBits);
                Config.WriteValue(newSection, "STOP_BITS", stopBits);
                Config.WriteValue(newSection, "TERMINAL_KONIEC_LINII", PROCKI.StringFromNonPrintingChars(Terminal_koniecLinii));

                Config.WriteConfig();
            }
        }

        public static void WriteCFG()
        {
            WriteCFG(PortCfgSection);
        }

        public static void ReadCFG()
        {
            ReadCFG(PortCfgSection);
        }

        /// <summary>
        /// Missing entries take the defaults. Parity is chosen by the first letter of the
        /// upper-cased text, so "even" gives Even and unknown text gives None. Data bits are
        /// clamped to 5..8, so 9 becomes 8 and 0 becomes 5. Stop bits must match the whole
        /// upper-cased name; anything else gives One.
        /// </summary>
        public static void ReadCFG(string newSection)
        {
            if (string.IsNullOrEmpty(newSection)) newSection = PortCfgSection;

            newSection = Config.machine(newSection);

            Port = Config.ReadValue(newSection, "PORT", defaultPort);
            baud = Config.ReadIntValue(newSection, "BAUD_RATE", defaultBaud);
            string _parita = Config.ReadValue(newSection, "PARITY", "None").ToUpper();
            switch (_parita[0])
            {
                case 'E':
                    parity = Parity.Even;
                    break;
                case 'M':
                    parity = Parity.Mark;
                    break;
                case 'O':
                    parity = Parity.Odd;
                    break;
                case 'S':
                    parity = Parity.Space;
                    break;
                default:
                    parity = Parity.None;
                    break;
            }

            dataBits = Config.ReadIntValue(newSection, "DATA_BITS", 8);

            if (dataBits < 5) dataBits = 5;
            if (dataBits > 8) dataBits = 8;

            string _stopBit = Config.ReadValue(newSection, "STOP_BITS", "One").ToUpper();
            switch (_stopBit)
            {
                case "NONE":
                    stopBits = StopBits.None;
                    break;

                case "ONEPOINTFIVE":
                    stopBits = StopBits.OnePointFive;
                    break;

                case "TWO":
                    stopBits = StopBits.Two;
                    break;

                default:
                    stopBits = StopBits.One;
                    break;
            }

            // The fallback is empty when the key exists and is CR LF only when the key is missing
            // or no Config.ini is loaded. An entry written empty therefore does not turn back into
            // CR LF.
            Terminal_koniecLinii = PROCKI.StringToNonPrintingChars(Config.ReadValue(newSection, "TERMINAL_KONIEC_LINII", Config.ini?.isKeyExists(newSection, "TERMINAL_KONIEC_LINII") == true ? "" : CR + LF));
        }
        /// <summary>
        /// Overwrites the shared settings, so later InitCom calls on other ports reuse these
        /// values.
        /// </summary>
        public static bool InitCom(SerialPort comm, string _Port, int _baud, Parity _parity, int _dataBits, StopBits _stopBits)
        {
            Port = _Port;

            baud = _baud;
            parity = _parity;
            dataBits = _dataBits;
            stopBits = _stopBits;

            return InitCom(comm, true /*withOpen*/);
        }
        /// <summary>
        /// Runs on the worker thread; reallyClosed becomes true only if Close returns without an
        /// exception.
        /// </summary>
        private static void closeComm()
        {
            reallyClosed = false;
            try
            {
                spExit.Close();
                reallyClosed = true;
            }
            catch
            {
                reallyClosed = false;
            }
        }
        /// <summary>
        /// Discards pending data, then closes on a worker thread, so the caller waits at most about
        /// 2 seconds (20 polls of 100 ms). If the port still reports open after the wait, Close is
        /// called again on the calling thread, but the result reflects only the worker's outcome. A
        /// port that is already closed returns true; an exception sets LastError and returns false.
        /// </summary>
        public static bool CloseCom(SerialPort comm)
        {
            try
            {
                if (comm.IsOpen)
                {
                    comm.DiscardInBuffer();
                    comm.DiscardOutBuffer();

                    spExit = comm;
                    Thread tx = new Thread(closeComm);
                    reallyClosed = false;

                    tx.Start();

                    int _iCount = 0;
                    while (_iCount < 20 && !reallyClosed)
                    {
                        _iCount++;
                        Thread.Sleep(100);
                    }
                    if (comm.IsOpen) comm.Close();
                }
                else reallyClosed = true;
                return reallyClosed;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
            }
            return false;
        }
        /// <summary>
        /// A null port does nothing and returns true. Any exception is logged, stored in LastError
        /// and turned into false; this includes setting the name on a port that CloseCom could not
        /// close.
        /// </summary>
        public static bool InitCom(SerialPort comm, bool withOpen = true)
        {
            try
            {
                if (comm != null)
                {
                    if (comm.IsOpen)
                    {
                        CloseCom(comm);
                    }

                    if (string.IsNullOrEmpty(Port)) ReadCFG();

                    comm.PortName = Port;
                    comm.BaudRate = baud;
                    comm.Parity = parity;
                    comm.DataBits = dataBits;
                    comm.StopBits = stopBits;
                    // An empty terminator becomes "\0" because SerialPort does not accept an empty
                    // NewLine.
                    if (!string.IsNullOrEmpty(Terminal_koniecLinii))
                        comm.NewLine = Terminal_koniecLinii;
                    else
                        comm.NewLine = "\0";
                    // With withOpen false the port is only configured, and the caller opens it.
                    if (withOpen) comm.Open();
                }
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
                LastError = ex.Message;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Each CR LF inside the text is replaced by the terminator, and WriteLine then appends
        /// NewLine, which InitCom set to that terminator. With "\r", "a\r\nb" is sent as a, CR, b,
        /// CR. With an empty terminator the CR LF pairs are removed and nothing is appended. Empty
        /// text sends nothing and returns true.
        /// </summary>
        public static bool WriteCommLines(SerialPort comm, string text)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    string str = text.Replace(CR + LF, Terminal_koniecLinii);
                    if (!string.IsNullOrEmpty(Terminal_koniecLinii))
                        comm.WriteLine(str);
                    else
                        comm.Write(str);
                }
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
                LastError = ex.Message;
                return false;
            }
            return true;
        }
        #endregion
    }
}

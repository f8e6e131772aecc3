/*
 * Static helpers for the ADMIN library: trimming and path-separator fixes, escaping multi-line
 * values so they fit on one INI line, parsing text into bool, int, double and DateTime, formatting
 * dates and times, reversible encoding of config passwords, MD5 and hex conversion, and keeping a
 * form's size and position in the configuration. The set* parsers write their ref argument only
 * when parsing succeeds and return whether it did, so a caller can preload a default and keep it
 * on bad input. loadFormSize and saveFormSize use the same keys, built from the form's Name plus
 * an optional suffix, in the section that Config.machine returns for FORMS. Both do nothing unless
 * INIT.AllowSaveFormSize is set.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ADMIN
{
    /// <summary>
    /// Wspólne procedury pomocnicze: teksty, ścieżki, liczby i daty z INI, kodowanie haseł,
    /// rozmiary formularzy.
    /// </summary>
    public static class PROCKI
    {
        #region teksty i ścieżki
        public static string removeBeginSpaces(string s)
        {
            // Only spaces and tabs are trimmed, not newlines or other whitespace, and null gives
            // an empty string instead of throwing.
            return s == null ? "" : s.TrimStart(' ', '\t');
        }

        public static string removeEndSpaces(string s)
        {
            return s == null ? "" : s.TrimEnd(' ', '\t');
        }

        public static string addFolderSeparator(string path)
        {
            if (string.IsNullOrEmpty(path)) return "";
            char last = path[path.Length - 1];
            // Either separator counts as already present, so a path ending in a forward slash is
            // kept even on Windows. Otherwise the platform separator is added: a backslash on
            // Windows, a forward slash on Linux.
            if (last == '\\' || last == '/') return path;
            return path + Path.DirectorySeparatorChar;
        }

        public static string removeLastFolderSeparator(string path)
        {
            if (string.IsNullOrEmpty(path)) return "";
            // A one-character path, such as a lone root separator, is kept so it does not become
            // empty. Longer paths lose all their trailing separators, so a// gives a.
            return path.Length > 1 ? path.TrimEnd('\\', '/') : path;
        }

        public static string addSlash(string path)
        {
            if (string.IsNullOrEmpty(path)) return "/";
            return path.EndsWith("/") ? path : path + "/";
        }

        public static string removeBeginBackslashesAndSlashes(string path)
        {
            return path == null ? "" : path.TrimStart('\\', '/');
        }

        public static string[] Split(string text, string separator)
        {
            // Empty or null text gives no items, where String.Split would give one empty item.
            // Empty pieces are kept, so a;;b split on ; gives three items, the middle one empty.
            if (string.IsNullOrEmpty(text)) return new string[0];
            return text.Split(new string[] { separator }, StringSplitOptions.None);
        }

        /// <summary>
        /// Zamienia kropkę na separator dziesiętny bieżącej kultury.
        /// </summary>
        public static string ConvDotToDecimalSep(string value)
        {
            if (value == null) return "";
            return value.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
        }

        /// <summary>
        /// Zamienia zapis \r \n \t \\ na znaki niedrukowalne (odczyt wartości wielowierszowej).
        /// </summary>
        public static string StringToNonPrintingChars(string value)
        {
            if (string.IsNullOrEmpty(value)) return value ?? "";
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                // A backslash followed by any other character, or standing last, is copied as it
                // is. Each escape pair is consumed whole, so the doubled backslash plus n that
                // StringFromNonPrintingChars writes for a literal backslash-n decodes back to
                // backslash-n, not to a newline.
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char n = value[i + 1];
                    if (n == 'r') { sb.Append('\r'); i++; continue; }
                    if (n == 'n') { sb.Append('\n'); i++; continue; }
                    if (n == 't') { sb.Append('\t'); i++; continue; }
                    if (n == '\\') { sb.Append('\\'); i++; continue; }
                }
                sb.Append(value[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Zamienia znaki niedrukowalne na zapis \r \n \t \\, tak by wartość mieściła się w
        /// jednej linii INI.
        /// </summary>
        public static string StringFromNonPrintingChars(string value)
        {
            if (string.IsNullOrEmpty(value)) return value ?? "";
            // Backslashes must be doubled first. Done later, that step would also double the
            // backslashes just added for carriage return, newline and tab.
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n").Replace("\t", "\\t");
        }
        #endregion

        #region odczyt wartości
        /// <summary>
        /// result is written only on success, and the return value says whether it was. Apart from
        /// what bool.TryParse accepts, only the exact texts 1 and 0 are taken.
        /// </summary>
        public static bool setBool(string value, ref bool result, bool trim = false)
        {
            if (value == null) return false;
            if (trim) value = value.Trim();
            bool b;
            if (bool.TryParse(value, out b)) { result = b; return true; }
            if (value == "1") { result = true; return true; }
            if (value == "0") { result = false; return true; }
            return false;
        }

        public static bool setInt(string value, ref int result, bool trim = false)
        {
            if (value == null) return false;
            if (trim) value = value.Trim();
            int i;
            if (int.TryParse(value, out i)) { result = i; return true; }
            return false;
        }

        public static bool setDouble(string value, ref double result)
        {
            double d;
            // The dot is first replaced by the culture's decimal separator, so 1.5 reads as one
            // and a half under both dot and comma cultures. Null becomes empty text, which fails
            // and leaves result unchanged.
            if (double.TryParse(ConvDotToDecimalSep(value), NumberStyles.Float, CultureInfo.CurrentCulture, out d)) { result = d; return true; }
            return false;
        }

        public static bool setDateTime(string value, ref DateTime result)
        {
            DateTime d;
            // The invariant culture is tried first, so text written in a neutral form reads the
            // same on every machine. The current culture is only the fallback.
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ||
                DateTime.TryParse(value, out d)) { result = d; return true; }
            return false;
        }

        public static bool IsNotNull(object o)
        {
            return o != null;
        }

        public static bool isDBNull(object o)
        {
            return o == null || o is DBNull;
        }
        #endregion

        #region daty
        /// <summary>
        /// Data jako rrrr[sep]mm[sep]dd, a z dayFirst jako dd[sep]mm[sep]rrrr.
        /// </summary>
        public static string DateToStr(DateTime d, bool dayFirst, string sep)
        {
            if (dayFirst) return d.ToString("dd") + sep + d.ToString("MM") + sep + d.ToString("yyyy");
            // Each part is zero-padded, the year has four digits and sep goes between the parts,
            // so an empty sep gives the compact form yyyyMMdd.
            return d.ToString("yyyy") + sep + d.ToString("MM") + sep + d.ToString("dd");
        }

        public static string TimeToStr(DateTime d, string sep)
        {
            return d.ToString("HH") + sep + d.ToString("mm") + sep + d.ToString("ss");
        }

        public static string DateTimeToStr(DateTime d, bool dayFirst, string dateSep, string timeSep, string between, bool withSeconds)
        {
            string t = TimeToStr(d, timeSep);
            // This cuts the last separator and the two digits of the seconds. With ':' the text
            // HH:mm:ss has 8 characters, 8 - 1 - 2 = 5 are kept, and the result is HH:mm.
            if (!withSeconds) t = t.Substring(0, t.Length - timeSep.Length - 2);
            return DateToStr(d, dayFirst, dateSep) + between + t;
        }
        #endregion

        #region kodowanie
        /// <summary>
        /// Odwracalne kodowanie haseł zapisywanych w konfiguracji; pusty tekst zostaje pusty.
        /// </summary>
        public static string encode(string value)
        {
            // Empty input returns early, so an unset password stays empty and never reaches
            // INI_FILES. Both directions pass the same constant key.
            if (string.IsNullOrEmpty(value)) return "";
            return INI_FILES.EncryptData(value, "<CONFIG_ENCRYPTION_PASSWORD>");
        }

        public static string decode(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            return INI_FILES.DecryptData(value, "<CONFIG_ENCRYPTION_PASSWORD>");
        }

        public static string MD5String_Encryption(string value)
        {
            using (MD5 md5 = MD5.Create())
                return bytesToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(value ?? ""))).Replace(" ", "");
        }

        public static object XmlToObject(Type type, string xml)
        {
            using (StringReader reader = new StringReader(xml))
                return new XmlSerializer(type).Deserialize(reader);
        }

        public static string bytesToHexString(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", " ");
        }

        /// <summary>
        /// "41 42" lub "4142" na bajty; białe znaki są pomijane.
        /// </summary>
        public static byte[] HexStringToBytes(string text)
        {
            StringBuilder hex = new StringBuilder();
            foreach (char c in text)
                if (!char.IsWhiteSpace(c)) hex.Append(c);
            // Whitespace anywhere is removed first, then each pair of digits becomes one byte. A
            // character that is not a hex digit makes Convert.ToByte throw FormatException.
            byte[] ret = new byte[hex.Length / 2];
            for (int i = 0; i < ret.Length; i++)
                ret[i] = Convert.ToByte(hex.ToString(i * 2, 2), 16);
            return ret;
        }
        #endregion

        #region rozmiary formularzy
        const string FormsSection = "FORMS";

        /// <summary>
        /// Przywraca położenie i rozmiar formularza zapisane dla tego komputera; bez zapisu
        /// stosuje defaultSize, o ile podano.
        /// </summary>
        public static void loadFormSize(Form f, string key = "", Size? defaultSize = null)
        {
            // With saving turned off, defaultSize is not applied either.
            if (!INIT.AllowSaveFormSize) return;
            string s = Config.machine(FormsSection), k = f.Name + key;
            int x = 0, y = 0, w = 0, h = 0;
            // The size is applied only when width and height both parse and are positive, and the
            // position only together with a valid size. StartPosition must be Manual, or WinForms
            // ignores the Location.
            if (setInt(Config.ReadValue(s, k + "_W"), ref w) && setInt(Config.ReadValue(s, k + "_H"), ref h) && w > 0 && h > 0)
            {
                f.Size = new Size(w, h);
                if (setInt(Config.ReadValue(s, k + "_X"), ref x) && setInt(Config.ReadValue(s, k + "_Y"), ref y))
                {
                    f.StartPosition = FormStartPosition.Manual;
                    f.Location = new Point(x, y);
                }
            }
            else if (defaultSize.HasValue) f.Size = defaultSize.Value;
        }

        public static void saveFormSize(Form f, string key = "")
        {
            // Bounds are saved only in the normal window state, so a minimized or maximized window
            // does not replace the stored normal size and position.
            if (!INIT.AllowSaveFormSize || f.WindowState != FormWindowState.Normal) return;
            string s = Config.machine(FormsSection), k = f.Name + key;
            Config.WriteValue(s, k + "_X", f.Location.X);
            Config.WriteValue(s, k + "_Y", f.Location.Y);
            Config.WriteValue(s, k + "_W", f.Size.Width);
            Config.WriteValue(s, k + "_H", f.Size.Height);
        }
        #endregion
    }
}

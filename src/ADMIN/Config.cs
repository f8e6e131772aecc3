/*
 * Gives the program static, default-backed access to one INI_FILES instance held in ini. InitIni
 * creates that instance lazily on the first read or write. It resolves the path under
 * INIT.exePathB and seeds a missing file from a fallback. Load_config can drop the instance so the
 * next access reopens it with new encryption flags. Typed readers go through ReadValue and convert
 * the text with PROCKI helpers, falling back to the caller's default on empty, unparsable or
 * failing input. Reads and writes record LastSection, which the key-only overloads reuse. When
 * UseConfig is false, most accessors return their default or do nothing.
 */
using System;
using System.Drawing;

namespace ADMIN
{
    public class Config
    {
        /// <summary>
        /// Master switch checked first by most members below; when false, no file is touched.
        /// </summary>
        public static bool UseConfig = true;
        /// <summary>
        /// Relative to INIT.exePathB; the directory part is created on first use if missing.
        /// </summary>
        public static string FileName = "CONFIGS\\Config.ini";
        /// <summary>
        /// Fallback sources, also relative to INIT.exePathB, tried in this order only when the main
        /// file is missing; an empty name skips that step.
        /// </summary>
        public static string ifBadFileName1 = "Config.ini";
        public static string ifBadFileName2 = "Config.ini";
        /// <summary>
        /// Full path the instance was opened from; WriteConfig saves back to it.
        /// </summary>
        static string currentFileName = "";
        /// <summary>
        /// These two flags are passed to the INI_FILES constructor, so changes only apply when ini
        /// is next created.
        /// </summary>
        public static bool IsEncrypted = false;
        public static bool AllowToNotEncrypted = true;
        public static INI_FILES ini;
        /// <summary>
        /// Runs at most once per instance: while ini is non-null it returns at once, so a later
        /// change to FileName needs Load_config with force_reload.
        /// </summary>
        private static void InitIni()
        {
            if (!UseConfig) return;

            if (ini == null)
            {
                string file = INIT.exePathB + FileName,
                       dir = System.IO.Path.GetDirectoryName(file);

                if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);
                string source = file;
                // The second fallback is checked only if the main file and the first fallback are
                // both absent; the instance is still opened on file, not on the fallback path.
                if (!System.IO.File.Exists(source) && !string.IsNullOrEmpty(ifBadFileName1)) source = INIT.exePathB + ifBadFileName1;
                if (!System.IO.File.Exists(source) && !string.IsNullOrEmpty(ifBadFileName2)) source = INIT.exePathB + ifBadFileName2;
                // The copy happens only when a fallback was found; File.Copy never overwrites here
                // because file is known not to exist when source differs from it.
                if (System.IO.File.Exists(source) && source != file)
                {
                    System.IO.File.Copy(source, file);
                }

                ini = new INI_FILES(file, IsEncrypted, AllowToNotEncrypted);
                currentFileName = file;
            }
        }
        /// <summary>
        /// Without force_reload an existing ini is kept, and the new flags are stored but unused
        /// until the next creation. Errors are logged, not thrown.
        /// </summary>
        public static void Load_config(bool force_reload, bool _IsEncrypted, bool _AllowToNotEncrypted)
        {
            if (!UseConfig) return;
            try
            {
                if (force_reload && ini != null)
                {
                    // Disposing and nulling together makes InitIni build a fresh instance with the
                    // flags set just below.
                    ini.Dispose();
                    ini = null;
                }

                IsEncrypted = _IsEncrypted;
                AllowToNotEncrypted = _AllowToNotEncrypted;
                InitIni();
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
        }
        /// <summary>
        /// Saves the in-memory contents to currentFileName, creating the instance first if needed.
        /// </summary>
        public static void WriteConfig()
        {
            if (!UseConfig) return;
            try
            {
                InitIni();
                ini.WriteIni(currentFileName);
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
        }
        /// <summary>
        /// b starts at the default, so if PROCKI.setBool leaves it unchanged the default is what
        /// comes back.
        /// </summary>
        public static bool ReadBoolValue(string Section, string Key, bool valueIfNull)
        {
            if (!UseConfig) return valueIfNull;
            try
            {
                bool b = valueIfNull;
                PROCKI.setBool(ReadValue(Section, Key), ref b);
                return b;
            }
            catch { }
            return valueIfNull;
        }
        public static Font ReadFontValue(string Section, string Key, Font valueIfNull)
        {
            if (!UseConfig) return valueIfNull;
            try
            {
                FontConverter converter = new FontConverter();
                // Any failure, including a null result from the converter, lands in the catch and
                // yields valueIfNull.
                Font f = converter.ConvertFromString(PROCKI.ConvDotToDecimalSep(ReadValue(Section, Key))) as Font;
                // Returns a new Font built from the parsed family, size and style rather than the
                // converter's object.
                return new Font(f.FontFamily, f.Size, f.Style);
            }
            catch { }
            return valueIfNull;
        }

        public static Color ReadColorValue(string Section, string Key, Color valueIfNull)
        {
            if (!UseConfig) return valueIfNull;
            try
            {
                // Accepts "a;r;g;b" with alpha first, or "r;g;b" as opaque. Example: "128;255;0;0"
                // gives alpha 128 and red 255, while "255;0;0" gives opaque red. Parts beyond the
                // fourth are ignored.
                String[] rgba = PROCKI.Split(ReadValue(Section, Key), ";");
                string a, r, g, b;
                if (rgba.Length > 3)
                {
                    a = rgba[0];
                    r = rgba[1];
                    g = rgba[2];
                    b = rgba[3];
                }
                else if (rgba.Length > 2)
                {
                    a = "255";
                    r = rgba[0];
                    g = rgba[1];
                    b = rgba[2];
                }
                else return valueIfNull;
                int ta, tr, tg, tb;
                // Color.FromArgb throws for a component outside 0 to 255; the catch then returns
                // valueIfNull.
                if (Int32.TryParse(a, out ta) &&
                    Int32.TryParse(r, out tr) &&
                    Int32.TryParse(g, out tg) &&
                    Int32.TryParse(b, out tb))
                    return Color.FromArgb(ta, tr, tg, tb);

                return valueIfNull;
            }
            catch { }
            return valueIfNull;
        }

        public static int ReadIntValue(string Section, string Key, int valueIfNull)
        {
            if (!UseConfig) return valueIfNull;
            try
            {
                int i = valueIfNull;
                PROCKI.setInt(ReadValue(Section, Key), ref i);
                return i;
            }
            catch { }
            return valueIfNull;
        }

        /// <summary>
        /// Returns null both for an empty value and when PROCKI.setDateTime reports failure.
        /// </summary>
        public static DateTime? ReadDateTimeValue(string Section, string Key)
        {
            if (!UseConfig) return null;
            try
            {
                string value = ReadValue(Section, Key);
                if (!string.IsNullOrEmpty(value))
                {
                    DateTime dt = new DateTime(DateTime.MinValue.Ticks);
                    if (PROCKI.setDateTime(value, ref dt)) return dt;
                    else
                        return null;
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Same parsing as the two-argument overload, but each failure path returns valueIfNull
        /// instead of null.
        /// </summary>
        public static DateTime? ReadDateTimeValue(string Section, string Key, DateTime? valueIfNull)
        {
            if (!UseConfig) return valueIfNull;
            try
            {
                string value = ReadValue(Section, Key);
                if (!string.IsNullOrEmpty(value))
                {
                    DateTime dt = new DateTime(DateTime.MinValue.Ticks);
                    if (PROCKI.setDateTime(value, ref dt)) return dt;
                    else
                        return valueIfNull;
                }
            }
            catch { }
            return valueIfNull;
        }
        public static double ReadDoubleValue(string Section, string Key, double valueIfNull)
        {
            if (!UseConfig) return valueIfNull;
            try
            {
                double b = valueIfNull;
                PROCKI.setDouble(ReadValue(Section, Key), ref b);
                return b;
            }
            catch { }
            return valueIfNull;
        }
        /// <summary>
        /// Shared by all callers: the key-only overloads read or write whichever section the most
        /// recent ReadValue or WriteValue used.
        /// </summary>
        public static string LastSection = "";
        public static string ReadValue(string Section, string Key)
        {
            if (!UseConfig) return "";
            try
            {
                InitIni();
                // Set after InitIni succeeds, so a failed initialisation leaves the previous
                // section in place.
                LastSection = Section;
                return ini.ReadValue(Section, Key);
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
            return "";
        }
        /// <summary>
        /// An empty stored value is treated the same as a missing key.
        /// </summary>
        public static string ReadValue(string Section, string Key, string valueIfNull)
        {
            string ret = ReadValue(Section, Key);
            if (string.IsNullOrEmpty(ret))
                ret = valueIfNull;
            return ret;
        }
        public static string ReadMultiLineValue(string Section, string Key, string valueIfNull)
        {
            string ret = ReadValue(Section, Key);
            if (string.IsNullOrEmpty(ret))
                ret = valueIfNull;

            // The default also passes through StringToNonPrintingChars, so it may use the same
            // escaped form as stored text.
            return PROCKI.StringToNonPrintingChars(ret);
        }
        public static string ReadMultiLineValue(string Section, string Key)
        {
            return PROCKI.StringToNonPrintingChars(ReadValue(Section, Key));
        }

        public static string ReadValue(string Key)
        {
            if (!UseConfig) return "";
            return ReadValue(LastSection, Key);
        }
        /// <summary>
        /// With UseConfig false this returns "" rather than ifNull. Decoding happens before
        /// StringToNonPrintingChars, the reverse of the order WriteEncryptedValue uses.
        /// </summary>
        public static string ReadEncryptedValue(string Section, string Key, string ifNull = "")
        {
            if (!UseConfig) return "";
            try
            {
                string ret = ReadValue(Section, Key, "");
                if (!string.IsNullOrEmpty(ret))
                    return PROCKI.StringToNonPrintingChars(PROCKI.decode(ret));
                else return ifNull;
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
            return ifNull;
        }
        public static string ReadEncryptedValue(string Key)
        {
            if (!UseConfig) return "";
            return ReadEncryptedValue(LastSection, Key);
        }

        public static void WriteEncryptedValue(string Section, string Key, Object Value)
        {
            if (!UseConfig) return;
            WriteValue(Section, Key, PROCKI.encode(PROCKI.StringFromNonPrintingChars(Value.ToString())));
        }
        public static void WriteEncryptedValue(string Key, Object Value)
        {
            if (!UseConfig) return;
            WriteEncryptedValue(LastSection, Key, Value);
        }
        /// <summary>
        /// Unlike the readers and writers, this does not call InitIni first.
        /// </summary>
        public static bool RemoveValue(string Section, string Key)
        {
            if (!UseConfig) return false;
            return ini.RemoveValue(Section, Key);
        }
        public static void WriteValue(string Section, string Key, Object Value)
        {
            if (!UseConfig) return;
            try
            {
                InitIni();
                LastSection = Section;
                ini.WriteValue(Section, Key, Value);
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
        }
        public static void WriteValue(string Key, Object Value)
        {
            if (!UseConfig) return;
            WriteValue(LastSection, Key, Value);
        }
        public static void WriteMultiLineValue(string Section, string Key, string Value)
        {
            WriteValue(Section, Key, PROCKI.StringFromNonPrintingChars(Value));
        }
        /// <summary>
        /// Reports false when ini has not been created yet, even if the file holds the section.
        /// </summary>
        public static bool IsSectionExists(string Section)
        {
            if (ini != null)
                return ini.getSectionLine(Section) > -1;
            return false;
        }

        public static void RenameKeyName(string Section, string oldKey, string newKey)
        {
            if (ini != null)
                ini.RenameKeyName(Section, oldKey, newKey);
        }
        public static void RenameSectionName(string Section, string newSection)
        {
            if (ini != null)
                ini.RenameSectionName(Section, newSection);
        }
        /// <summary>
        /// Hands back oldSection unchanged when ini has not been created.
        /// </summary>
        public static string CloneSection(string oldSection, string newSection)
        {
            if (ini != null)
            {
                return ini.CloneSection(oldSection, newSection);
            }
            return oldSection;
        }
        public static string CloneSectionToMachineName(string oldSection)
        {
            if (ini != null)
            {
                string vsec = AddMachineToSection(oldSection);
                return ini.CloneSection(oldSection, vsec);
            }
            return oldSection;
        }
        /// <summary>
        /// Falls back to cloning by machine-name fragment when the first attempt returns a name
        /// equal to oldSection ignoring case, such as when no prefix was added or ini is null.
        /// </summary>
        public static string CloneSectionToMachineNameFromOtherMachineOrSection(string oldSection)
        {
            string vsec = CloneSectionToMachineName(oldSection);
            if (vsec.ToLower() == oldSection.ToLower() && ini != null)
            {
                string oth = AddMachineToSection(oldSection);
                return ini.CloneSectionBySectionFragment(oldSection, oth, Environment.MachineName);
            }
            return vsec;
        }
        /// <summary>
        /// With multi-user config on, prefixes "MACHINE_USER_"; for example "Main" on host HOST for
        /// user USER becomes "HOST_USER_Main". A name already holding the fragment is returned as
        /// is, so repeated calls do not stack prefixes.
        /// </summary>
        public static string AddMachineToSection(string v)
        {
            if (INIT.useMultiUserConfig)
            {
                string fragment = Environment.MachineName + "_" + Environment.UserName;
                if (v.IndexOf(fragment) < 0)
                    return fragment + "_" + v;
            }
            return v;
        }
        public static string machine(string v)
        {
            return AddMachineToSection(v);
        }
        /// <summary>
        /// Removes the machine_user fragment wherever it occurs. With niceName, underscores also
        /// become spaces, so "HOST_USER_Main_View" becomes "_Main_View" and then " Main View".
        /// </summary>
        internal static string removeMachineName(string PREFIX, bool niceName = true)
        {
            var ret = PREFIX.Replace(Environment.MachineName + "_" + Environment.UserName, "");
            if (niceName) ret = ret.Replace("_", " ");
            return ret;
        }
    }
}

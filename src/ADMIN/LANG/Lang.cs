/*
 * Translates Windows Forms texts through one shared language INI file kept in static state. LOAD
 * reads the chosen language from the machine's Config section and calls InitLang, which opens the
 * file and decides whether lookups read it or return caller defaults (built-in mode).
 * controlsToLangIni and collect walk a form's controls and menus to write their current texts, and
 * setLanguage walks the same tree to read them back. getText, globalText, the format helpers and
 * the translate methods serve single strings. Stored texts escape line breaks and tabs as
 * backslash sequences, which readers expand to CR LF and tab.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;

namespace ADMIN.LANG
{
    public class Lang
    {
        /// <summary>
        /// Chooses how the translate and translateFormated methods pick text: from the file with a
        /// Polish or English default, or straight from one of the two defaults. InitLang overwrites
        /// it on every call.
        /// </summary>
        public static internalLangConvertType langConvertType = internalLangConvertType.orginal;

        /// <summary>
        /// The one open language file shared by every lookup and write. It is null until InitLang
        /// runs; until then reads return empty text and writes do nothing.
        /// </summary>
        private static INI_FILES ini;
        /// <summary>
        /// Full path used by the parameterless WriteLang. InitLang sets it for a named locale, and
        /// each successful WriteLang sets it too.
        /// </summary>
        private static string currentFileName = "";
        private static bool IsEncrypted = false;
        private static bool AllowToNotEncrypted = true;
        /// <summary>
        /// When true, the defaulting readers (ReadValue with a fallback, getText, globalText)
        /// return their fallback without touching the file. InitLang sets it when the named file
        /// does not exist, and LOAD sets it from the publicLanguage setting.
        /// </summary>
        public static bool isBuildInLanguage = false;

        public static string Sect = "LANGUAGE";
        public static string subFolder = "LANGUAGES\\";
        public static string currentLanguage;

        #region buildIn texts
        /// <summary>
        /// Built-in texts used until LOAD replaces them with GLOBAL-section lookups; _of stays null
        /// until then.
        /// </summary>
        private static string _yes = "Yes";
        private static string _no = "No";
        private static string _cancel = "Cancel";
        private static string _warning = "Warning";
        private static string _attention = "Attention";
        private static string _error = "Error";
        private static string _ok = "OK";
        private static string _ignore = "Ignore";
        private static string _abort = "Abort";
        private static string _retry = "Retry";
        private static string _repeat = "Repeat";
        private static string _info = "Information";

        private static string _of;
        #endregion

        /// <summary>
        /// Text of the most recent getText call, without its appended suffix.
        /// </summary>
        public static string lastGet = "";


        #region INI ini read write
        /// <summary>
        /// For a name such as "pl-PL" the path becomes exePathB + "LANGUAGES\pl-PL.ini". In every
        /// branch the previous file is disposed before a new one is opened, so only one INI_FILES
        /// stays live.
        /// </summary>
        public static void InitLang(string locale, internalLangConvertType defaultLang = internalLangConvertType.PL)
        {
            if (!string.IsNullOrEmpty(locale))
            {
                if (!locale.EndsWith(".ini", StringComparison.OrdinalIgnoreCase)) locale += ".ini";
                string file = INIT.exePathB + subFolder + locale;

                string dir = System.IO.Path.GetDirectoryName(file);
                // Created up front, so a later WriteLang into this folder finds it.
                if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);

                if (System.IO.File.Exists(file))
                {
                    if (ini != null) { ini.Dispose(); }
                    ini = new INI_FILES(file, IsEncrypted, AllowToNotEncrypted);
                    currentFileName = file;
                    isBuildInLanguage = false;
                    langConvertType = defaultLang;
                }
                else
                {
                    // A missing file is still opened by name, so collected texts can be written
                    // there, but lookups switch to built-in defaults.
                    currentFileName = file;
                    if (ini != null) { ini.Dispose(); }
                    ini = new INI_FILES(file, IsEncrypted, AllowToNotEncrypted);
                    isBuildInLanguage = true;
                    langConvertType = defaultLang;
                }
            }
            else
            {
                // An empty locale saves the current file back under its own name before dropping
                // it, then leaves an unnamed file. isBuildInLanguage and currentFileName keep
                // their values.
                if (ini != null)
                {
                    if (!string.IsNullOrEmpty(ini.FileName)) ini.WriteIni(ini.FileName);
                    ini.Dispose();
                }
                ini = new INI_FILES("", IsEncrypted, AllowToNotEncrypted);
                langConvertType = defaultLang;
            }
        }
        /// <summary>
        /// Saves to the path last set by InitLang or WriteLang. withPath true keeps it as a full
        /// path when it contains a backslash.
        /// </summary>
        public static void WriteLang()
        {
            WriteLang(currentFileName, true);
        }
        /// <summary>
        /// Bare names are moved into the languages folder: "en" becomes exePathB +
        /// "LANGUAGES\en.ini". Without withPath, even a full path keeps only its file name. Errors
        /// are logged, not thrown.
        /// </summary>
        public static void WriteLang(string locale, bool withPath = false)
        {
            try
            {
                if (ini != null)
                {
                    if (!withPath || locale.IndexOf("\\") < 0)
                    {
                        if (!locale.EndsWith(".ini", StringComparison.OrdinalIgnoreCase)) locale += ".ini";
                        locale = INIT.exePathB + subFolder + System.IO.Path.GetFileName(locale);
                    }
                    ini.WriteIni(locale);
                    currentFileName = locale;
                }

            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
        }

        /// <summary>
        /// Raw lookup without a fallback, and it ignores isBuildInLanguage. A missing ini or any
        /// exception from the file yields empty text; the exception is logged.
        /// </summary>
        public static string ReadValue(string Section, string Key)
        {
            if (ini == null) return "";
            try
            {
                return ini.ReadValue(Section, Key);
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
                return "";
            }
        }
        /// <summary>
        /// A null fallback becomes empty text. Built-in mode and a null key return the fallback at
        /// once; otherwise an empty stored value also falls back.
        /// </summary>
        public static string ReadValue(string Section, string Key, string valueIfNull)
        {
            if (valueIfNull == null) valueIfNull = "";
            if (isBuildInLanguage) return valueIfNull;

            if (Key == null) return valueIfNull;

            string _value = ReadValue(Section, Key);
            if (string.IsNullOrEmpty(_value)) _value = valueIfNull;
            return _value;
        }

        /// <summary>
        /// Uses the raw lookup, so it reads the file even in built-in mode. The stored or fallback
        /// text is then passed to PROCKI.StringToNonPrintingChars.
        /// </summary>
        public static string ReadMultiLineValue(string Section, string Key, string valueIfNull)
        {
            string _return = ReadValue(Section, Key);
            if (string.IsNullOrEmpty(_return))
                _return = valueIfNull;

            return PROCKI.StringToNonPrintingChars(_return);
        }

        /// <summary>
        /// Writes only when the key is absent or overvrite is true, so a collect run without
        /// overwrite keeps texts that are already translated. A null Value throws inside the try
        /// and is logged.
        /// </summary>
        public static void WriteValue(string Section, string Key, Object Value, bool overvrite)
        {
            if (ini == null) return;
            try
            {
                string cleanvalue = Value.ToString();
                // Line breaks and tabs are written escaped, so the entry stays on one line.
                cleanvalue = cleanvalue.Replace("\r", "").Replace("\n", "\\n").Replace("\t", "\\t");
                try
                {
                    bool BYLO = ini.isKeyExists(Section, Key);
                    if (!BYLO | overvrite)
                    {
                        ini.WriteValue(Section, Key, cleanvalue);
                    }
                }
                catch (Exception ex)
                {
                    Log.AddException(ex);
                }
            }
            catch (Exception ex)
            {
                Log.AddException(ex);
            }
        }
        #endregion

        /// <summary>
        /// All texts of one form go into a section named after the root control, each under its
        /// control or menu item name. With overwrite false the first write of a key wins, so equal
        /// names in one form share an entry. The root's own text is written first, then child
        /// controls, then menus found in the designer components container.
        /// </summary>
        public static void controlsToLangIni(Control f, System.ComponentModel.IContainer components, bool overwrite)
        {
            string section = f.Name;
            WriteValue(section, f.Name, cleanValue(f.Text), overwrite);
            enumChildrenToLangIni(section, f.Controls, overwrite);

            if (components != null)
            {
                // Only ContextMenuStrip and MenuStrip components are walked; other component types
                // are skipped.
                for (int i = 0; i < components.Components.Count; i++)
                {
                    if (components.Components[i] != null)
                    {
                        System.ComponentModel.IComponent com = components.Components[i];
                        if (com is ContextMenuStrip)
                        {
                            ContextMenuStrip contextMenuStrip = ((ContextMenuStrip)(com));

                            foreach (ToolStripItem tt in contextMenuStrip.Items)
                            {
                                // Items with empty text are not written, but their drop-downs are
                                // still walked.
                                if (!string.IsNullOrEmpty(tt.Text)) WriteValue(section, tt.Name, tt.Text, overwrite);

                                if (tt is ToolStripMenuItem)
                                {
                                    ToolStripMenuItem mm = (ToolStripMenuItem)tt;
                                    if (mm.DropDownItems != null)
                                        foreach (ToolStripItem t in mm.DropDownItems)
                                            enumMenuChildrensToLang(section, t, overwrite);
                                }
                            }
                        }
                        else if (com is MenuStrip)
                        {
                            MenuStrip mainMenu = ((MenuStrip)(com));

                            foreach (ToolStripItem tt in mainMenu.Items)
                            {
                                if (!string.IsNullOrEmpty(tt.Text)) WriteValue(section, tt.Name, tt.Text, overwrite);

                                if (tt is ToolStripMenuItem)
                                {
                                    ToolStripMenuItem mm = (ToolStripMenuItem)tt;
                                    if (mm.DropDownItems != null)
                                        foreach (ToolStripItem t in mm.DropDownItems)
                                            enumMenuChildrensToLang(section, t, overwrite);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first walk of one menu item and all nested drop-down items, writing each non-empty
        /// text under the item name in the same section.
        /// </summary>
        private static void enumMenuChildrensToLang(string sect, ToolStripItem tt, bool overwrite)
        {
            if (!string.IsNullOrEmpty(tt.Text)) WriteValue(sect, tt.Name, tt.Text, overwrite);

            if (tt is ToolStripMenuItem)
            {
                ToolStripMenuItem mm = (ToolStripMenuItem)tt;
                if (mm.DropDownItems != null)
                    foreach (ToolStripItem t in mm.DropDownItems)
                        enumMenuChildrensToLang(sect, t, overwrite);
            }
        }

        /// <summary>
        /// Same escaping as WriteValue, and null maps to empty text; a tab, for example, becomes
        /// the two characters backslash and t.
        /// </summary>
        private static string cleanValue(string value)
        {
            if (value == null) return "";
            else return value.Replace("\r", "").Replace("\n", "\\n").Replace("\t", "\\t");
        }

        /// <summary>
        /// Controls tagged "Ignore" (any case) are skipped together with their children. ComboBox
        /// items are stored as one list and MenuStrip items one per item, and neither is descended
        /// into. Every other control stores its non-empty text and recurses.
        /// </summary>
        private static void enumChildrenToLangIni(string sect, Control.ControlCollection controls, bool overwrite)
        {
            foreach (Control c in controls)
            {
                if (c != null)
                {
                    if (c.Tag == null || (c.Tag != null && !c.Tag.ToString().Equals("Ignore", StringComparison.OrdinalIgnoreCase)))
                    {
                        if (c is ComboBox)
                        {
                            ComboBox cc = (ComboBox)c;
                            // Items are joined with a trailing semicolon: items A and B give
                            // "A;B;", which enumChildrenSetLangIni splits back.
                            string val = "";
                            foreach (object s in cc.Items)
                                val += cc.GetItemText(s) + ";";
                            WriteValue(sect, c.Name, cleanValue(val), overwrite);
                        }
                        else if (c is MenuStrip)
                        {
                            MenuStrip mainMenu = ((MenuStrip)(c));

                            foreach (ToolStripItem tt in mainMenu.Items)
                            {
                                if (!string.IsNullOrEmpty(tt.Text)) WriteValue(sect, tt.Name, tt.Text, overwrite);

                                if (tt is ToolStripMenuItem)
                                {
                                    ToolStripMenuItem mm = (ToolStripMenuItem)tt;
                                    if (mm.DropDownItems != null)
                                        foreach (ToolStripItem t in mm.DropDownItems)
                                            enumMenuChildrensToLang(sect, t, overwrite);
                                }
                            }
                        }
                        else
                        {

                            if (!string.IsNullOrEmpty(c.Text))
                            {
                                WriteValue(sect, c.Name, cleanValue(c.Text), overwrite);
                            }
                            if (c.HasChildren && c.Controls != null) enumChildrenToLangIni(sect, c.Controls, overwrite);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverse of controlsToLangIni. Every lookup falls back to the control's current text, so
        /// keys missing from the file leave the designer text unchanged. Only ContextMenuStrip
        /// components are walked here; menu strips are reached through the control tree.
        /// </summary>
        public static void setLanguage(Form f, System.ComponentModel.IContainer components, string sectOverride = null)
        {
            string section = f.Name;
            if (sectOverride != null) section = sectOverride;
            // A window title is one line, so escaped line breaks and tabs are dropped rather than
            // expanded.
            f.Text = ReadValue(section, f.Name, f.Text).Replace("\\n", "").Replace("\\t", "");

            enumChildrenSetLangIni(section, f.Controls);

            if (components != null)
            {
                for (int i = 0; i < components.Components.Count; i++)
                {
                    System.ComponentModel.IComponent com = components.Components[i];
                    if (com is ContextMenuStrip)
                    {
                        ContextMenuStrip contextMenuStrip = ((ContextMenuStrip)(com));

                        foreach (ToolStripItem tt in contextMenuStrip.Items)
                        {
                            tt.Text = ReadValue(section, tt.Name, tt.Text);

                            if (tt is ToolStripMenuItem)
                            {
                                ToolStripMenuItem mm = (ToolStripMenuItem)tt;
                                if (mm.DropDownItems != null)
                                    foreach (ToolStripItem t in mm.DropDownItems)
                                        enumMenuChildrens(section, t);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each menu item's text and recurses through nested drop-downs; missing keys keep
        /// the current text.
        /// </summary>
        private static void enumMenuChildrens(string sect, ToolStripItem tt)
        {
            tt.Text = ReadValue(sect, tt.Name, tt.Text);
            if (tt is ToolStripMenuItem)
            {

                ToolStripMenuItem mm = (ToolStripMenuItem)tt;
                if (mm.DropDownItems != null)
                    foreach (ToolStripItem t in mm.DropDownItems)
                        enumMenuChildrens(sect, t);
            }
        }

        /// <summary>
        /// Unlike the collecting walk, recursion into children runs for every control that is not
        /// ignored, including combo boxes and menu strips.
        /// </summary>
        private static void enumChildrenSetLangIni(string sect, Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                if (c.Tag == null || (c.Tag != null && !c.Tag.ToString().Equals("Ignore", StringComparison.OrdinalIgnoreCase)))
                {
                    if (c is ComboBox)
                    {
                        ComboBox cc = (ComboBox)c;

                        string _items = ReadValue(sect, c.Name, "");

                        // An empty or whitespace-only list leaves the items alone.
                        if ((c.Tag == null || (c.Tag.ToString().ToUpper() != "IGNORE")) && !string.IsNullOrWhiteSpace(_items))
                        {
                            // Stored "X;Y;" becomes X and Y, overwriting items by position and
                            // appending any extras; items past the stored count stay. A stored ";"
                            // trims to empty and yields one empty entry, which the next check
                            // skips.
                            string[] val = _items.TrimEnd(';').Split(';');
                            if (val.Length > 0 && (val.Length != 1 || !string.IsNullOrEmpty(val[0])))
                                for (int i = 0; i < val.Length; i++)
                                {
                                    if (cc.Items.Count > i) cc.Items[i] = val[i]; else cc.Items.Add(val[i]);
                                }
                        }
                    }
                    else if (c is MenuStrip)
                    {
                        MenuStrip mainMenu = ((MenuStrip)(c));

                        foreach (ToolStripItem tt in mainMenu.Items)
                        {
                            tt.Text = ReadValue(sect, tt.Name, tt.Text);

                            if (tt is ToolStripMenuItem)
                            {
                                ToolStripMenuItem mm = (ToolStripMenuItem)tt;
                                if (mm.DropDownItems != null)
                                    foreach (ToolStripItem t in mm.DropDownItems)
                                        enumMenuChildrens(sect, t);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Escaped sequences are expanded for multi-line text. If setting the
                            // text throws, the control keeps its old text because the exception is
                            // swallowed.
                            c.Text = ReadValue(sect, c.Name, c.Text).Replace("\\n", "\r\n").Replace("\\t", "\t");
                        }
                        catch
                        {
                        }
                    }

                    if (c.HasChildren) enumChildrenSetLangIni(sect, c.Controls);
                }
            }
        }

        /// <summary>
        /// The key is normalised by removing spaces, CR, LF and slashes, so "Save as/new" is looked
        /// up as "Saveasnew" in the form's section. An empty default becomes the raw key. addedtxt
        /// gets one leading space and is appended after the lookup without being translated;
        /// lastGet holds the text without it.
        /// </summary>
        public static string getText(Form f, string key, string defVal = "", string addedtxt = "")
        {
            if (!string.IsNullOrEmpty(addedtxt)) addedtxt = " " + addedtxt; else addedtxt = "";

            if (string.IsNullOrEmpty(defVal)) defVal = key;

            if (isBuildInLanguage)
            {
                lastGet = defVal;
                return defVal + addedtxt;
            }

            string section = f.Name;

            lastGet = ReadValue(section, key.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("/", "").Trim(), defVal).Replace("\\n", "\r\n").Replace("\\t", "\t");

            return lastGet + addedtxt;
        }

        /// <summary>
        /// Same lookup as the form overload, but with an explicit section and no suffix; the
        /// translate methods rely on it.
        /// </summary>
        public static string getText(string sect, string key, string defVal = "")
        {
            if (string.IsNullOrEmpty(defVal)) defVal = key;

            if (isBuildInLanguage)
            {
                lastGet = defVal;
                return defVal;
            }

            lastGet = ReadValue(sect, key.Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("/", "").Trim(), defVal).Replace("\\n", "\r\n").Replace("\\t", "\t");

            return lastGet;
        }



        /// <summary>
        /// Unlike getText, slashes stay in the key and an empty default is not replaced by the key.
        /// Up to four arguments fill the template through string.Format, so a placeholder beyond
        /// {3} or an unbalanced brace throws FormatException to the caller. Escapes are expanded
        /// after formatting.
        /// </summary>
        public static string formatText(Form f, string text, string def, string param1, string param2 = "", string param3 = "", string param4 = "")
        {
            string section = f.Name;
            string _msg = ReadValue(section, text.Replace(" ", "").Replace("\r", "").Replace("\n", "").Trim(), def);

            return string.Format(_msg, param1, param2, param3, param4).Replace("\\n", "\r\n").Replace("\\t", "\t");
        }

        /// <summary>
        /// Looks in the shared GLOBAL section. An empty key returns the default as given, possibly
        /// empty. Otherwise an empty default becomes the key, so globalText("Yes", "") yields "Yes"
        /// when the entry is missing or in built-in mode. Slashes are kept in the key.
        /// </summary>
        public static string globalText(string key, string defVal = "")
        {
            if (string.IsNullOrEmpty(key)) return defVal;

            if (string.IsNullOrEmpty(defVal)) defVal = key;

            if (isBuildInLanguage) return defVal;

            return ReadValue("GLOBAL", key.Replace(" ", "").Replace("\r", "").Replace("\n", "").Trim(), defVal).Replace("\\n", "\r\n").Replace("\\t", "\t");
        }

        /// <summary>
        /// Fills {0} and {1}. globalText has already expanded escapes, so this replace only affects
        /// sequences brought in by the arguments.
        /// </summary>
        public static string globalTextFormated(string key, string defVal = "", string param = "", string param2 = "")
        {
            string msg = globalText(key, defVal);
            return string.Format(msg, param, param2).Replace("\\n", "\r\n").Replace("\\t", "\t");
        }


        /// <summary>
        /// Opens controlsGrabber.ini in the languages folder, writes every text of the form with
        /// overwrite, and saves. That file stays the active language afterwards, and if it did not
        /// exist, isBuildInLanguage is left true.
        /// </summary>
        public static void collect(Control f, System.ComponentModel.IContainer components)
        {
            InitLang("controlsGrabber", internalLangConvertType.orginal);
            controlsToLangIni(f, components, true);
            WriteLang();
        }
        #region CURRENT METODAOLOGIA


        /// <summary>
        /// Reads the machine-specific LANGUAGE settings and opens the language unless
        /// publicLanguage is set; the language name defaults to the current culture, for example
        /// "pl-PL". It then caches the common dialog words, so it must run before the cached
        /// properties and ShowQuestion helpers are used.
        /// </summary>
        public static void LOAD(internalLangConvertType defaultLang)
        {
            string locale = CultureInfo.CurrentCulture.Name;

            string _sectionMachine = Config.machine(Sect);
            isBuildInLanguage = Config.ReadBoolValue(_sectionMachine, "publicLanguage", false);
            currentLanguage = Config.ReadValue(_sectionMachine, "currentLanguage", locale);

            if (!isBuildInLanguage)
            {
                // InitLang may still turn built-in mode on when this language file does not exist.
                InitLang(currentLanguage, defaultLang);
            }
            else InitLang("", defaultLang);

            // Empty defaults fall back to the key, so a missing entry gives the key itself. The
            // error word uses the key "ERROR", so its fallback is upper case.
            _yes = Lang.globalText("Yes", "");
            _no = Lang.globalText("No", "");
            _cancel = Lang.globalText("Cancel", "");
            _ok = Lang.globalText("OK", "");

            _warning = Lang.globalText("Warning", "");

            _attention = Lang.globalText("Attention", "");
            _error = Lang.globalText("ERROR", "");

            _abort = Lang.globalText("Abort", "");
            _retry = Lang.globalText("Retry", "");
            _repeat = Lang.globalText("Repeat", "");
            _info = Lang.globalText("Information", "");
            _ignore = Lang.globalText("Ignore", "");

            // Padded on both sides, so with the fallback it reads " of ".
            _of = " " + Lang.globalText("of", "") + " ";

            // Pushes the cached words into the dialog classes. Both MessageBox arrays get the same
            // texts in the same order, and the two captions gain a " !!!" suffix.
            FastQuestion.langTranslteArray = new string[] { _yes, _no, _cancel, _warning + " !!!" };
            MessageBox.MessageBoxesTextEN = new string[] { _error + " !!!", _attention + " !!!", _abort, _retry, _ignore, _ok, _cancel, _repeat, _yes, _no };
            MessageBox.MessageBoxesTextPL = new string[] { _error + " !!!", _attention + " !!!", _abort, _retry, _ignore, _ok, _cancel, _repeat, _yes, _no };
        }


        /// <summary>
        /// Persists the current mode and language name. Because InitLang turns built-in mode on for
        /// a missing file, saving after that stores publicLanguage as true.
        /// </summary>
        public static void SAVE_cfg()
        {
            string _sectionMachine = Config.machine(Sect);
            Config.WriteValue(_sectionMachine, "publicLanguage", isBuildInLanguage);
            Config.WriteValue(_sectionMachine, "currentLanguage", currentLanguage);
        }

        /// <summary>
        /// Read-only access to the cached words. Before LOAD they hold the built-in English texts,
        /// and OF is null.
        /// </summary>
        static public string YES { get { return _yes; } }
        static public string NO { get { return _no; } }
        static public string CANCEL { get { return _cancel; } }
        static public string OK { get { return _ok; } }
        static public string IGNORE { get { return _ignore; } }
        static public string WARNING { get { return _warning; } }
        static public string ATTENTION { get { return _attention; } }
        static public string INFO { get { return _info; } }
        static public string ERROR { get { return _error; } }

        static public string OF { get { return _of; } }

        /// <summary>
        /// With a parameter the question is formatted through formatText, whose key keeps slashes;
        /// otherwise it is read through getText. The warning caption and the Yes/No buttons come
        /// from the cached words.
        /// </summary>
        public static FastQuestionResult ShowQuestionWarning(Form f, string key, string question, string param = "")
        {
            if (!string.IsNullOrEmpty(param))
                return FastQuestion.ShowQuestion(formatText(f, key, question, param), _warning, ImageType.Warning, IloscPrzyciskow.dwa, _yes, _no, "Anuluj");
            else
                return FastQuestion.ShowQuestion(getText(f, key, question), _warning, ImageType.Warning, IloscPrzyciskow.dwa, _yes, _no, "Anuluj");
        }

        /// <summary>
        /// Three-button variant whose third button uses the cached cancel text.
        /// </summary>
        public static FastQuestionResult ShowQuestionWarning3(Form f, string key, string question, string param = "")
        {
            if (!string.IsNullOrEmpty(param))
                return FastQuestion.ShowQuestion(formatText(f, key, question, param), _warning, ImageType.Warning, IloscPrzyciskow.trzy, _yes, _no, _cancel);
            else
                return FastQuestion.ShowQuestion(getText(f, key, question), _warning, ImageType.Warning, IloscPrzyciskow.trzy, _yes, _no, _cancel);
        }

        /// <summary>
        /// addString is appended after translation and is not looked up. The caption is the
        /// attention word, while the icon is the warning one.
        /// </summary>
        public static FastQuestionResult ShowQuestionWarningAdds(Form f, string key, string question, string addString)
        {
            return FastQuestion.ShowQuestion(getText(f, key, question) + addString, _attention, ImageType.Warning, IloscPrzyciskow.dwa, _yes, _no, "Anuluj");
        }


        /// <summary>
        /// Same as ShowQuestionWarning3, but captioned with the attention word.
        /// </summary>
        public static FastQuestionResult ShowQuestionAttention3(Form f, string key, string question, string param = "")
        {
            if (!string.IsNullOrEmpty(param))
                return FastQuestion.ShowQuestion(formatText(f, key, question, param), _attention, ImageType.Warning, IloscPrzyciskow.trzy, _yes, _no, _cancel);
            else
                return FastQuestion.ShowQuestion(getText(f, key, question), _attention, ImageType.Warning, IloscPrzyciskow.trzy, _yes, _no, _cancel);
        }

        #endregion


        #region LanguageTranslate
        /// <summary>
        /// LangTranslateFromPL and LangTranslateFromEN look the key up in the section with the
        /// Polish or English default; EN and PL return that default directly. Any other mode, such
        /// as orginal, returns defValPL with escapes left unexpanded.
        /// </summary>
        internal static string translate(string sect, string key, string defValEN, string defValPL)
        {
            string r = "";
            switch (langConvertType)
            {
                case internalLangConvertType.LangTranslateFromPL:
                    r = getText(sect, key, defValPL);
                    break;
                case internalLangConvertType.LangTranslateFromEN:
                    r = getText(sect, key, defValEN);
                    break;
                case internalLangConvertType.EN:
                    r = defValEN;
                    break;
                case internalLangConvertType.PL:
                    r = defValPL;
                    break;
                default:
                    return defValPL;
            }

            return r.Replace("\\n", "\r\n").Replace("\\t", "\t");
        }


        /// <summary>
        /// Same choice, keyed by the control's name, with the result written to its Text. Any other
        /// mode leaves the text untouched.
        /// </summary>
        internal static void translate(string sect, Control c, string defValEN, string defValPL)
        {
            string key = c.Name;

            string r = "";
            switch (langConvertType)
            {
                case internalLangConvertType.LangTranslateFromPL:
                    r = getText(sect, key, defValPL);
                    break;
                case internalLangConvertType.LangTranslateFromEN:
                    r = getText(sect, key, defValEN);
                    break;
                case internalLangConvertType.EN:
                    r = defValEN;
                    break;
                case internalLangConvertType.PL:
                    r = defValPL;
                    break;
                default:
                    return;
            }

            c.Text = r.Replace("\\n", "\r\n").Replace("\\t", "\t");
        }

        /// <summary>
        /// Unlike translate, every mode not listed, including PL and orginal, formats the Polish
        /// default, so the control always gets text. Up to four arguments fill {0} to {3}.
        /// </summary>
        internal static void translateFormated(string sect,
                                               Control c,
                                               string defValEN,
                                               string defValPL,
                                               string param1,
                                               string param2 = "",
                                               string param3 = "",
                                               string param4 = "")
        {
            string key = c.Name;

            string r = "";
            switch (langConvertType)
            {
                case internalLangConvertType.LangTranslateFromPL:
                    r = getText(sect, key, defValPL);
                    break;
                case internalLangConvertType.LangTranslateFromEN:
                    r = getText(sect, key, defValEN);
                    break;
                case internalLangConvertType.EN:
                    r = defValEN;
                    break;
                default:
                    r = defValPL;
                    break;
            }

            c.Text = string.Format(r, param1, param2, param3, param4).Replace("\\n", "\r\n").Replace("\\t", "\t");
        }

        /// <summary>
        /// String-returning twin of the control overload, with the same fallback to the Polish
        /// default.
        /// </summary>
        internal static string translateFormated(string sect,
                                                 string key,
                                                 string defValEN,
                                                 string defValPL,
                                                 string param1,
                                                 string param2 = "",
                                                 string param3 = "",
                                                 string param4 = "")
        {
            string r = "";
            switch (langConvertType)
            {
                case internalLangConvertType.LangTranslateFromPL:
                    r = getText(sect, key, defValPL);
                    break;
                case internalLangConvertType.LangTranslateFromEN:
                    r = getText(sect, key, defValEN);
                    break;
                case internalLangConvertType.EN:
                    r = defValEN;
                    break;
                default:
                    r = defValPL;
                    break;
            }

            return string.Format(r, param1, param2, param3, param4).Replace("\\n", "\r\n").Replace("\\t", "\t");
        }

        #endregion
    }


}

/*
 * Appends timestamped text lines to a .log file in a subfolder of INIT.exePathB, named from the
 * current date. Each Add call reruns Init_log, so the target file follows the date at the moment
 * of writing. The exception helpers flatten message, line number, source, stack trace, target site
 * and inner exception into one Add call. deleteOldLogs trims the folder to a fixed number of
 * files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using static ADMIN.PROCKI;

namespace ADMIN
{
    public static class Log
    {
        public static bool UseLogs = true;
        public static string logSubFolder = "LOGS";
        /// <summary>
        /// Set only by Init_log; stays null until the first successful call.
        /// </summary>
        private static string filename;
        public static string getLogFileName()
        {
            return filename;
        }
        public static void Init_log(string path)
        {
            try
            {
                // CreateDirectory does nothing if the folder already exists, so calling this on
                // every Add is harmless.
                Directory.CreateDirectory(addFolderSeparator(path) + logSubFolder);
                filename = addFolderSeparator(path) + addFolderSeparator(logSubFolder) + DateToStr(DateTime.Now, false, "_") + ".log";
            }
            catch { }
        }
        /// <summary>
        /// Builds a parent chain such as "form1-&gt;panel1-&gt;button1". A null or non-Control
        /// argument makes the cast throw, which the catch turns into "null".
        /// </summary>
        private static string nazwa(object t)
        {
            string ret = "null";
            try
            {
                if (t != null && t is Control)
                    ret = ((Control)t).Name;
                if (((Control)t).Parent != null)
                    ret = nazwa(((Control)t).Parent) + "->" + ret;
            }
            catch { }

            return ret;
        }
        public enum Event : int { INIT, LOAD, CLOSE, CLICK };
        public static void Add(object t, Log.Event e)
        {
            Add("[" + nazwa(t) + "] - " + e.ToString());

        }
        public static void Add(object t, Log.Event e, DialogResult dr)
        {
            Add("[" + nazwa(t) + "] - " + e.ToString() + " Dialog result: " + dr.ToString());

        }
        public static void Add(string Message)
        {
            if (UseLogs)
            {
                if (string.IsNullOrEmpty(Message)) return;
                // Recomputed on every message so a run spanning a date change moves on to a new
                // file.
                try { Init_log(INIT.exePathB); } catch { }
                StreamWriter l = null;
                try
                {
                    // The column header is written only when the file is first created.
                    if (!File.Exists(filename))
                    {
                        l = File.CreateText(filename);
                        l.WriteLine(" DATE \t TIME \t MESSAGE");
                    }
                    else l = File.AppendText(filename);
                    l.WriteLine(DateToStr(DateTime.Now, false, "-") + " " + TimeToStr(DateTime.Now, ":") + "\t " + Message);
                    l.Close();
                    l.Dispose();
                }
                catch { try { if (l != null) l.Dispose(); } catch { } }
            }
        }

        public static void AddException(Exception ex)
        {
            StackTrace st = new StackTrace(ex, true);
            StackFrame frame = st.GetFrame(0);
            // Line number 0 means no source line information is available, so that part is left
            // out.
            int line = frame.GetFileLineNumber();
            string vLineNb = "";
            if (line != 0) vLineNb = " [Line Number: " + line + "] \t";

            Add("ERROR : [" + ex.Message + "] \t" + vLineNb + " [" + ex.Source + "] \t [" + ex.StackTrace + "] \t [" + ex.TargetSite + "] \t [" + ex.InnerException + "]\n\r\n\r");
        }
        public static void ShowException(Exception ex)
        {
            AddException(ex);
            MessageBox.ShowError("An unexpected error occurred :" + ex.Message);
        }
        public static void AddException(Exception ex, Control where)
        {
            StackTrace st = new StackTrace(ex, true);
            StackFrame frame = st.GetFrame(0);
            int line = frame.GetFileLineNumber();
            string vLineNb = "";
            if (line != 0) vLineNb = " [Line Number: " + line + "] \t";

            Add("[" + where.Name + "] ERROR : [" + ex.Message + "] \t" + vLineNb + " [" + ex.Source + "] \t [" + ex.StackTrace + "] \t [" + ex.TargetSite + "] \t [" + ex.InnerException + "]\n\r\n\r");
        }
        /// <summary>
        /// Only records the exception and, when willclose is set, an extra shutdown line; it does
        /// not close anything itself.
        /// </summary>
        public static void AddSysExc(Exception ex, bool shortmesage, bool willclose)
        {
            try
            {
                AddException(ex);
                if (willclose) Add(" THE PROGRAM WILL BE SHUTDOWN!!!");
            }
            catch { }

        }

        /// <summary>
        /// Keeps a file count, not an age limit. Files are sorted by name and all but the last
        /// lastDays are deleted; with 35 files and the default 30, the first 5 in sort order go.
        /// </summary>
        public static void deleteOldLogs(int lastDays = 30)
        {
            try
            {
                string logFolder = INIT.exePathB + logSubFolder;
                string[] logi = Directory.GetFiles(logFolder, "*.log");
                if (logi != null && logi.Length > lastDays)
                {
                    Array.Sort(logi);
                    for (int i = 0; i < (logi.Length - lastDays); i++)
                    {
                        File.Delete(logi[i]);
                    }
                }
            }
            catch
            { }
        }
    }
}

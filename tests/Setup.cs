using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ADMIN;
using ADMIN.LANG;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the library as the start program does (INIT.INITIALIZE, Lang.LOAD), once for all
    /// tests, and answers the windows that a test opens, so none waits for a person.
    /// </summary>
    public static class Setup
    {
        static bool started;

        public static void Start()
        {
            if (started) return;
            started = true;
            REGISTER.LICENCJE.LIC_PROGRAM_NAME = "Tests";
            INIT.INITIALIZE();
            Lang.LOAD(internalLangConvertType.PL);
        }

        /// <summary>
        /// Runs show() (which opens a modal window) and, once a visible form of type T is open,
        /// hands it to answer on the UI loop; answer must close it. Fails after timeoutSeconds.
        /// </summary>
        public static R Answer<T, R>(Func<R> show, Action<T> answer, int timeoutSeconds = 30) where T : Form
        {
            bool answered = false;
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible);
                if (f != null && !answered) { answered = true; timer.Stop(); answer(f); }
                else if (DateTime.Now > end) { timer.Stop(); foreach (Form o in Application.OpenForms.OfType<T>().ToList()) o.Close(); }
            };
            timer.Start();
            try { return show(); }
            finally { timer.Stop(); timer.Dispose(); Assert.True(answered, typeof(T).Name + " was not shown"); }
        }

        /// <summary>
        /// Pumps the UI loop until done() or the timeout.
        /// </summary>
        public static bool WaitFor(Func<bool> done, int timeoutSeconds = 30)
        {
            DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static C Find<C>(Control parent, string name) where C : Control
        {
            return (C)parent.Controls.Find(name, true).Single();
        }

        public static string Env(string name, string fallback)
        {
            string v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }
    }
}

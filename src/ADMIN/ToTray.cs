/*
 * Shows the given form's icon in the notification area when INIT.MinimizeToTray is set and
 * INIT.disablePremamentToTray is not. After InitTray, minimizing hides the form from screen and
 * taskbar, and double-clicking the icon restores it. Both handlers act on the static form field,
 * which each call replaces.
 */
using System;
using System.Windows.Forms;

namespace ADMIN
{
    /// <summary>
    /// Ikona programu w zasobniku (INIT.MinimizeToTray): zminimalizowane okno chowa się do ikony,
    /// dwuklik je przywraca; przy INIT.RunMinimizedToTray program startuje w zasobniku.
    /// </summary>
    public static class ToTray
    {
        public static NotifyIcon tray;
        private static Form form;

        public static void InitTray(Form f, ContextMenuStrip menu)
        {
            if (!INIT.MinimizeToTray || INIT.disablePremamentToTray) return;
            form = f;
            if (tray == null) tray = new NotifyIcon();
            tray.Icon = f.Icon ?? Properties.Resources.ICO;
            // NotifyIcon text is limited to 63 characters on .NET Framework, where longer text
            // throws, so the title is cut.
            tray.Text = f.Text.Length > 63 ? f.Text.Substring(0, 63) : f.Text;
            tray.ContextMenuStrip = menu;
            tray.Visible = true;
            tray.DoubleClick += new EventHandler(restore);
            f.Resize += new EventHandler(form_Resize);

            if (INIT.RunMinimizedToTray)
            {
                f.WindowState = FormWindowState.Minimized;
                f.ShowInTaskbar = false;
                f.Load += (s, e) => form.Hide();
            }
        }

        private static void form_Resize(object sender, EventArgs e)
        {
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.ShowInTaskbar = false;
                form.Hide();
            }
        }

        private static void restore(object sender, EventArgs e)
        {
            form.Show();
            form.ShowInTaskbar = true;
            form.WindowState = FormWindowState.Normal;
            form.Activate();
        }
    }
}

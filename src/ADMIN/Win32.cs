/*
 * Imports shell32's ShellExecute so managed code can open files or programs through the Windows
 * shell.
 */
using System;
using System.Runtime.InteropServices;

namespace ADMIN
{
    public static class Win32
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ShellExecute(int hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
    }
}

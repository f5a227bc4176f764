/*
 * Hides or shows the Windows taskbar window, and a second top-level window found by class atom,
 * through user32 calls, and remembers the last state it set. isVisible reports that remembered
 * state, assumed true at construction, rather than asking Windows.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia
{
    public class Taskbar
    {
        public Taskbar()
        {
            hwndBar = FindWindow("Shell_TrayWnd", "");
            hwndOrb = FindWindowEx(IntPtr.Zero, IntPtr.Zero,
                new IntPtr(0xC017), null);
            _visible = true;
        }

        public bool isVisible()
        {
            return _visible;
        }

        public void setVisible(bool isVisible)
        {
            // ShowWindow treats 0 as hide and 1 as show normally.
            int command = isVisible ? 1 : 0;
            ShowWindow(hwndBar, command);
            ShowWindow(hwndOrb, command);
            _visible = isVisible;
        }

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        static extern IntPtr FindWindow(string className, string windowText);

        [DllImport("user32.dll", EntryPoint = "FindWindowEx")]
        static extern IntPtr FindWindowEx(
            IntPtr hwndParent, IntPtr hwndChildAfter,
            IntPtr className, string windowText);

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        static extern int ShowWindow(IntPtr hwnd, int command);

        private IntPtr hwndBar = IntPtr.Zero;
        private IntPtr hwndOrb = IntPtr.Zero;
        private bool _visible = false;
    }
}

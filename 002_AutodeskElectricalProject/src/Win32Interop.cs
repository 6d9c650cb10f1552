/*
 * Declares the user32 calls and style constants that CopyProjectDialog uses. It reads the window's
 * style with GetWindowLong, clears the maximize and minimize bits, and writes the style back with
 * SetWindowLong.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Autodesk.Electrical.Project
{
    static class Win32Interop
    {
        public const int GWL_STYLE = -16;
        public const int WS_MAXIMIZEBOX = 0x00010000;
        public const int WS_MINIMIZEBOX = 0x00020000;

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hwnd, int index);
    }
}

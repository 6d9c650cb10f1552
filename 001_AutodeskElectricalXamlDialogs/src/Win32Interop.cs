using System;
using System.Runtime.InteropServices;

namespace Autodesk.Electrical.XamlDialogs
{
    // Used or intended for use to alter dialogs created using XAML.
    // AutoCAD applications use a native, non-managed window handle.

    static class Win32Interop
    {
        /// <summary>
        /// Negative index, -16, selects the style word in GetWindowLong and SetWindowLong.
        /// </summary>
        public const int GWL_STYLE = -16; //Retrieves the window styles. (Defined in Winuser.h)

        /// <summary>
        /// Clearing this bit from the style word removes the maximize button.
        /// </summary>
        public const int WS_MAXIMIZEBOX = 0x10000; // (Defined in Winuser.h)
        public const int WS_MINIMIZEBOX = 0x20000; // (Defined in Winuser.h)

        /// <summary>
        /// Style changes read the current style with GetWindowLong, clear bits, then write it back
        /// here.
        /// </summary>
        [DllImport("user32.dll")]
        public extern static int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        public extern static int GetWindowLong(IntPtr hwnd, int index);
    }
}

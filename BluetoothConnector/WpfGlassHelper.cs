using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace BluetoothConnector
{
    /// <summary>
    /// Wrapper over the dwmapi calls that extend the window frame into the client area.
    /// </summary>
    class WpfGlassHelper
    {
        #region DWMAPI Interop

        /// <summary> margins to draw </summary>
        struct MARGINS
        {
            /// <summary> leftmost position </summary>
            public int Left;

            /// <summary> rightmost position </summary>
            public int Right;

            /// <summary> top most position </summary>
            public int Top;

            /// <summary> bottom most position </summary>
            public int Bottom;

            /// <summary> clones a xaml thickness to a MARGINS struct </summary>
            /// <param name="t">the thickness to copy</param>
            public MARGINS(System.Windows.Thickness t)
            {
                // Field order must stay Left, Right, Top, Bottom to match the native struct. Casts
                // truncate toward zero, for example 2.7 becomes 2 and -1 stays -1; values are
                // passed on without DPI scaling.
                Left = (int)t.Left;
                Right = (int)t.Right;
                Top = (int)t.Top;
                Bottom = (int)t.Bottom;
            }
        }

        /// <param name="hwnd">window to extend</param>
        /// <param name="margins">the margins to extend</param>
        /// <remarks>http://msdn.microsoft.com/en-us/library/aa969512.aspx</remarks>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        static extern void DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);

        /// <remarks>http://msdn.microsoft.com/en-gb/library/aa969518.aspx </remarks>
        /// <returns>true if dwm is enabled</returns>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        static extern bool DwmIsCompositionEnabled();

        #endregion

        /// <summary> Determines whether windows glass is enabled </summary>
        /// <returns>true if glass is enabled</returns>
        public static bool IsGlassEnabled()
        {
            // PreserveSig = false turns a failing HRESULT into an exception; without dwmapi.dll
            // the call throws DllNotFoundException.
            return DwmIsCompositionEnabled();
        }

        /// <summary> Extends the glass frame of a window </summary>
        /// <param name="window">the window to extend</param>
        /// <param name="margin">the margins to extend</param>
        /// <throws>InvalidOperationException if window is not shown</throws>
        /// <returns>returns true if dwm is enabled and the window was extended</returns>
        public static bool ExtendGlassFrame(Window window, Thickness margin)
        {
            // Checked first so the window background is left untouched when composition is off.
            if (!DwmIsCompositionEnabled())
                return false;

            // The handle stays zero until the window's HWND has been created.
            IntPtr handle = (new WindowInteropHelper(window)).Handle;
            if (handle == IntPtr.Zero)
                throw new InvalidOperationException("The Window must be shown before extending glass.");

            // set the background to transparent to see the glass effect
            window.Background = Brushes.Transparent;

            // set the backgroundcolor of the source to transparent to see the glass
            HwndSource.FromHwnd(handle).CompositionTarget.BackgroundColor = Colors.Transparent;

            // extend the margins to be hit visible
            MARGINS m = new MARGINS(margin);
            // Both backgrounds are made transparent first so glass shows through; if this call
            // fails it throws after they were already changed.
            DwmExtendFrameIntoClientArea(handle, ref m);

            return true;
        }
    }
}

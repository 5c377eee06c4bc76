/*
 * Finds the Windows Forms screen that holds a WPF window and reports that screen's bounds as a WPF
 * Rect. GetScreenFrom is the only way to build one.
 */
using System.Windows;
using System.Windows.Interop;

namespace Reason.View
{
    /// <summary>
    /// The screen a window is on; DeviceBounds are in device pixels.
    /// </summary>
    public class WpfScreen
    {
        private readonly System.Windows.Forms.Screen _screen;

        private WpfScreen(System.Windows.Forms.Screen screen)
        {
            _screen = screen;
        }

        public static WpfScreen GetScreenFrom(Window window)
        {
            // Screen.FromHandle picks the screen holding the largest part of the window.
            return new WpfScreen(System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle));
        }

        /// <summary>
        /// Values are not scaled to WPF units, so at 150% scaling a 1920-pixel-wide screen reads
        /// 1920, not 1280.
        /// </summary>
        public Rect DeviceBounds => new Rect(_screen.Bounds.X, _screen.Bounds.Y, _screen.Bounds.Width, _screen.Bounds.Height);
    }
}

using System;
using System.Windows;
using System.Windows.Interop;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The work area (the screen without the task bar) of the screen that holds the larger
        /// part of the window, in device pixels. A window without a handle yet gets the primary
        /// screen's.
        /// </summary>
        public static Rect GetCurrentScreenWorkArea(this Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            var workingArea = System.Windows.Forms.Screen.FromHandle(handle).WorkingArea;
            return new Rect(workingArea.Left, workingArea.Top, workingArea.Width, workingArea.Height);
        }

        /// <summary>
        /// The size a floating pane opens with: the stored size, cut down to the work area of the
        /// screen that holds the window, so a size saved on a larger screen still fits.
        /// </summary>
        public static Size CalculateFloatingPaneDialogSize(this Window window, double width, double height)
        {
            var workArea = window.GetCurrentScreenWorkArea();
            return new Size(Math.Min(width, workArea.Width), Math.Min(height, workArea.Height));
        }
    }
}

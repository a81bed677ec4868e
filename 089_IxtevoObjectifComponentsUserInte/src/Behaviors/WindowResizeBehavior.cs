/*
 * Restores a window's last size, position and maximized state from the DialogSettingsViewModel of
 * its view model, and writes size and maximized state back on each size change. Loading runs in
 * SourceInitialized before the window is shown. Only then are the size, state and close handlers
 * attached, and CleanUp removes them when the window closes. Sizes are stored in device pixels
 * (WPF units times the monitor's DPI scale) and divided back on load; the window is then fitted
 * into the work area of its current screen and centered on the screen or owner according to
 * WindowStartupLocation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class WindowResizeBehavior : Behavior<Window>
    {
        /// <summary>
        /// When true, the settings are looked up for the result of GetPropertyValueOrSelf using
        /// SemanticDialogPropertyName, instead of for the data context itself.
        /// </summary>
        public static readonly DependencyProperty IsNodeDialogInstanceProperty = DependencyProperty.Register("IsNodeDialogInstance", typeof(bool), typeof(WindowResizeBehavior), new UIPropertyMetadata(false));

        public static readonly DependencyProperty SemanticDialogPropertyNameProperty = DependencyProperty.Register("SemanticDialogPropertyName", typeof(string), typeof(WindowResizeBehavior), new UIPropertyMetadata("SemanticElement"));

        /// <summary>
        /// While true, SizeChanged writes nothing to the settings.
        /// </summary>
        public static readonly DependencyProperty IsStopSavingProperty = DependencyProperty.Register("IsStopSaving", typeof(bool), typeof(WindowResizeBehavior), new UIPropertyMetadata(false));

        public bool IsNodeDialogInstance
        {
            get { return (bool)GetValue(IsNodeDialogInstanceProperty); }
            set { SetValue(IsNodeDialogInstanceProperty, value); }
        }

        public string SemanticDialogPropertyName
        {
            get { return (string)GetValue(SemanticDialogPropertyNameProperty); }
            set { SetValue(SemanticDialogPropertyNameProperty, value); }
        }

        public bool IsStopSaving
        {
            get { return (bool)GetValue(IsStopSavingProperty); }
            set { SetValue(IsStopSavingProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // SourceInitialized is raised once the window has a native handle but before it is
            // shown, so the restored size is applied before the first display.
            AssociatedObject.SourceInitialized += Window_SourceInitialized;
        }

        private void Window_SourceInitialized(object sender, System.EventArgs e)
        {
            var contextWindow = AssociatedObject;
            if (contextWindow == null)
                return;

            LoadWindowState();
            contextWindow.StateChanged += Window_StateChanged;
            contextWindow.SizeChanged += Window_SizeChanged;
            contextWindow.Closed += Window_Closed;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (IsStopSaving == false)
            {
                SaveWindowState();
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            CleanUp();
        }

        private void Window_StateChanged(object sender, System.EventArgs e)
        {
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        #region LoadWindowState

        /// <summary>
        /// Returns without change when the data context is not a ViewModel, when no settings exist,
        /// or after the window has been maximized.
        /// </summary>
        private void LoadWindowState()
        {
            var window = AssociatedObject;
            var dataContext = window?.DataContext as ViewModel;
            if (dataContext == null)
                return;

            var settingsViewModel = InternalGetDialogSettingsViewModel(dataContext);
            if (settingsViewModel == null)
                return;

            if (TryOpenMaximized(window, dataContext, settingsViewModel))
                return;

            var width = settingsViewModel.Width;
            var height = settingsViewModel.Height;

            // A stored size of zero or less falls back to the window's own Width or Height. NaN,
            // as with an auto-sized window, counts as 0 and leaves the window untouched.
            if (width <= 0)
                width = double.IsNaN(window.Width) ? 0 : (long)window.Width;

            if (height <= 0)
                height = double.IsNaN(window.Height) ? 0 : (long)window.Height;

            if (width == 0 || height == 0)
                return;

            // Left and Top are scaled up to device pixels to match the stored width and height,
            // because GetAdjustedPositionWithSize divides all four by the DPI scale. Example: a
            // stored width of 1500 at DpiScaleX 1.5 becomes 1000 WPF units.
            var dpi = VisualTreeHelper.GetDpi(window);
            var dialogPositionWithSize = new Rect(window.Left * dpi.DpiScaleX, window.Top * dpi.DpiScaleY, width, height);
            var adjustedPosition = AdjustDialogPosition(window, dialogPositionWithSize);

            window.Left = adjustedPosition.Left;
            window.Top = adjustedPosition.Top;
            window.Width = adjustedPosition.Width;
            window.Height = adjustedPosition.Height;
        }

        /// <summary>
        /// Returns true only when it maximized the window, which makes LoadWindowState skip size
        /// and position. A view model that is not an IFormDialogModel is maximized whenever the
        /// settings say so; a form dialog only when it has no CreateNewNodeFunction and its
        /// ContainerKind is FormLayoutContainerKind.TaskArea.
        /// </summary>
        private bool TryOpenMaximized(Window contextWindow, ViewModel dataContext, DialogSettingsViewModel settingsViewModel)
        {
            if (settingsViewModel.IsMaximized == false)
                return false;

            var formDialogModel = dataContext as IFormDialogModel;
            if (formDialogModel != null)
            {
                if (formDialogModel.CreateNewNodeFunction != null)
                    return false;

                if (!(formDialogModel.ContainerKind is FormLayoutContainerKind && (FormLayoutContainerKind)formDialogModel.ContainerKind == FormLayoutContainerKind.TaskArea))
                    return false;

                MaximizeWindow(contextWindow);
                return true;
            }
            else
            {
                MaximizeWindow(contextWindow);
                return true;
            }
        }

        private void MaximizeWindow(Window contextWindow)
        {
            contextWindow.WindowState = WindowState.Maximized;
        }

        #endregion LoadWindowState

        #region SaveWindowState

        /// <summary>
        /// Called on every SizeChanged, so the settings follow the window as it is resized.
        /// </summary>
        private void SaveWindowState()
        {
            var window = AssociatedObject;
            var dataContext = window?.DataContext as ViewModel;
            if (dataContext == null)
                return;

            var settingsViewModel = InternalGetDialogSettingsViewModel(dataContext);
            if (settingsViewModel == null)
                return;

            // Only windows that WindowCustomizer reports as maximizable record the maximized
            // state; for them, Width and Height are not written while maximized or minimized, so
            // the last normal size is kept.
            if (WindowCustomizer.GetCanMaximize(window) == true)
            {
                settingsViewModel.IsMaximized = window.WindowState == WindowState.Maximized;

                if (window.WindowState != WindowState.Normal)
                    return;
            }

            var dpi = VisualTreeHelper.GetDpi(window);

            // Stored in device pixels and truncated to whole numbers: 800 units at DpiScaleX 1.25
            // saves 1000.
            settingsViewModel.Width = (long)(window.Width * dpi.DpiScaleX);
            settingsViewModel.Height = (long)(window.Height * dpi.DpiScaleY);
        }

        #endregion SaveWindowState

        #region CleanUp

        /// <summary>
        /// Called from Closed, so the closed window no longer writes settings.
        /// </summary>
        private void CleanUp()
        {
            var window = AssociatedObject;
            if (window == null)
                return;

            window.SourceInitialized -= Window_SourceInitialized;
            window.StateChanged -= Window_StateChanged;
            window.SizeChanged -= Window_SizeChanged;
            window.Closed -= Window_Closed;
        }

        #endregion CleanUp

        #region Helper

        /// <summary>
        /// Without IsNodeDialogInstance, the data context's own settings are used; with it, the
        /// data context and SemanticDialogPropertyName go through
        /// DialogSettingsViewModel.GetPropertyValueOrSelf, and the settings of that result are
        /// used.
        /// </summary>
        private DialogSettingsViewModel InternalGetDialogSettingsViewModel(ViewModel dataContextViewModel)
        {
            if (dataContextViewModel == null)
            {
                return null;
            }

            if (IsNodeDialogInstance == false)
            {
                return DialogSettingsViewModel.GetDialogSettingsViewModel(dataContextViewModel);
            }

            return DialogSettingsViewModel.GetDialogSettingsViewModel(DialogSettingsViewModel.GetPropertyValueOrSelf(dataContextViewModel, this.SemanticDialogPropertyName));
        }

        /// <summary>
        /// Each axis is solved separately into a Point whose X is the start coordinate and whose Y
        /// is the length; the two are then recombined as Left, Top, Width and Height.
        /// </summary>
        private Rect AdjustDialogPosition(Window window, Rect dialogPositionWithSize)
        {
            var x = GetAdjustedPositionWithSize(window, true, dialogPositionWithSize);
            var y = GetAdjustedPositionWithSize(window, false, dialogPositionWithSize);
            return new Rect(x.X, y.X, x.Y, y.Y);
        }

        /// <summary>
        /// Converts the dialog's start and length from device pixels to WPF units. It shrinks the
        /// length to the work area when it does not fit, centers the dialog according to
        /// WindowStartupLocation, and then slides it so it lies inside the work area.
        /// </summary>
        private Point GetAdjustedPositionWithSize(Window window, bool isHorizontal, Rect dialogPositionWithSize)
        {
            var currentDpi = VisualTreeHelper.GetDpi(window);

            double currentWindowDpi = (isHorizontal) ? currentDpi.DpiScaleX : currentDpi.DpiScaleY;

            double dialogLeftTop = (isHorizontal) ? dialogPositionWithSize.Left : dialogPositionWithSize.Top;
            dialogLeftTop /= currentWindowDpi; // adjust to current dpi
            double dialogWidthHeightProp = (isHorizontal) ? dialogPositionWithSize.Width : dialogPositionWithSize.Height;
            dialogWidthHeightProp /= currentWindowDpi; // adjust to current dpi

            // The work area returned by the GetCurrentScreenWorkArea extension is divided by the
            // same DPI scale as the dialog.
            Rect curWorkArea = window.GetCurrentScreenWorkArea();

            double windowLeftTop = (isHorizontal) ? curWorkArea.Left : curWorkArea.Top;
            windowLeftTop /= currentWindowDpi;
            double windowWidthHeightPropriSteriske = (isHorizontal) ? curWorkArea.Width : curWorkArea.Height;
            windowWidthHeightPropriSteriske /= currentWindowDpi;

            Point relativePosition = new Point(dialogLeftTop, dialogWidthHeightProp);
            // Example: a dialog 1500 long on a work area 1280 long gets length 1280, which is why
            // the later clamping can always fit it.
            if (windowWidthHeightPropriSteriske < dialogWidthHeightProp)
            {
                // window is smaller, resize
                relativePosition.Y = windowWidthHeightPropriSteriske;
            }

            // Example: a work area starting at 0 with length 1920 and a dialog length of 1000
            // gives a start of 0 + 960 - 500 = 460.
            if (window.WindowStartupLocation == WindowStartupLocation.CenterScreen)
            {
                // Center the window in the work area
                relativePosition.X = windowLeftTop + (windowWidthHeightPropriSteriske / 2) - (relativePosition.Y / 2);
            }
            else if (window.WindowStartupLocation == WindowStartupLocation.CenterOwner && window.Owner != null)
            {
                // Center the window based on the size of the owner
                double ownerLeftTop = (isHorizontal) ? window.Owner.Left : window.Owner.Top;
                double ownerWidthHeight = (isHorizontal) ? window.Owner.Width : window.Owner.Height;
                if (window.Owner.WindowState != WindowState.Normal)
                {
                    // if owner is maximized the size is not corrected, use work area size
                    ownerLeftTop = (isHorizontal) ? curWorkArea.Left : curWorkArea.Top;
                    // position in the current screen
                    ownerLeftTop /= currentWindowDpi;
                    ownerWidthHeight = (isHorizontal) ? curWorkArea.Width : curWorkArea.Height;
                    // size in the current screen
                    ownerWidthHeight /= currentWindowDpi;
                }

                relativePosition.X = ownerLeftTop + (ownerWidthHeight / 2) - (relativePosition.Y / 2);
            }

            // adjust to fit the window in the current work area
            if (relativePosition.X < windowLeftTop)
            {
                relativePosition.X = windowLeftTop;
            }
            else
            {
                // Example: a work area from 0 with length 1280 and a dialog at 500 with length
                // 1000 gives offRight 500 + 1000 - 1280 = 220, so the start moves to 280.
                double offRight = relativePosition.X + relativePosition.Y - (windowLeftTop + windowWidthHeightPropriSteriske);
                if (offRight > 0)
                {
                    relativePosition.X -= offRight;
                }
            }

            return relativePosition;
        }

        #endregion Helper
    }
}

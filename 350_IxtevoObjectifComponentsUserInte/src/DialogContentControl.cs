/*
 * Stores a dialog's size and maximized state in the DialogSettingsViewModel that belongs to its
 * ViewModel DataContext, and restores them. GetInitialSize offers the stored size, Loaded
 * maximizes the parent Window when the settings ask for it, and each later size change writes the
 * current state back.
 */
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls
{
    public class DialogContentControl : ClosableContentControl
    {
        /// <summary>
        /// Returns null when there is no ViewModel, no settings, a zero height or width, or any
        /// exception. For example, Width 800 with Height 0 gives null, while Width 800 with Height
        /// 600 gives an 800 by 600 Size.
        /// </summary>
        public override Size? GetInitialSize()
        {
            try
            {
                ViewModel closableViewModelControl = this.DataContext as ViewModel;
                if (closableViewModelControl == null)
                {
                    return default(Size?);
                }

                DialogSettingsViewModel settings = DialogSettingsViewModel.GetDialogSettingsViewModel(closableViewModelControl);

                if (settings == null || settings.Height == 0 || settings.Width == 0)
                {
                    return default(Size?);
                }
                
                return new Size(settings.Width, settings.Height);
            }
            catch
            {
                return default(Size?);
            }
        }

        /// <summary>
        /// The handlers are attached per instance here, independent of template application.
        /// </summary>
        public DialogContentControl()
        {
            this.SizeChanged += OnSizeChanged;
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel closableViewModelControl = this.DataContext as ViewModel;
            if (closableViewModelControl == null)
            {
                return;
            }

            DialogSettingsViewModel settings = DialogSettingsViewModel.GetDialogSettingsViewModel(closableViewModelControl);

            if (settings == null)
            {
                return;
            }

            if (settings.IsMaximized)
            {
                Window parent = this.TryFindParent<Window>();
                parent.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Changes before IsLoaded are ignored, so sizes from the initial layout are never written
        /// back. A maximized window only sets the flag and keeps the last stored size; any
        /// exception is swallowed.
        /// </summary>
        public void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ViewModel closableViewModelControl = this.DataContext as ViewModel;
            if (closableViewModelControl == null || !this.IsLoaded)
            {
                return;
            }

            DialogSettingsViewModel settings = DialogSettingsViewModel.GetDialogSettingsViewModel(closableViewModelControl);
            if (settings == null)
            {
                return;
            }

            try
            {
                var window = this.TryFindParent<Window>();
                var dpi = System.Windows.Media.VisualTreeHelper.GetDpi(window);

                if (window.WindowState == WindowState.Maximized)
                {
                    settings.IsMaximized = true;
                }
                else
                {
                    settings.IsMaximized = false;
                    // The stored values are scaled by DPI: ActualHeight 400 at DpiScaleY 1.5
                    // becomes 600, and the cast to long drops any fraction.
                    settings.Height = (long) (ActualHeight * dpi.DpiScaleY);
                    settings.Width = (long) (ActualWidth * dpi.DpiScaleX);
                }
            }
            catch
            {}
        }
    }
}

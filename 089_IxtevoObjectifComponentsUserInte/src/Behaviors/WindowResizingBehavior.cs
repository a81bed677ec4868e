/*
 * Sizes a ContentControl, either a Window or a control hosted in one, from the
 * DialogSettingsViewModel of its DialogModel, and keeps those settings updated as it is resized.
 * InitWindowSize runs once the control is loaded: it sets Height and Width from the settings,
 * maximizes the window when the settings say so, and only then subscribes to SizeChanged. Each
 * later size change records either the maximized state alone or the actual size, then stores
 * IsMaximized and marks DialogModel dirty. Sizes are ActualHeight and ActualWidth truncated to
 * whole numbers, with no DPI scaling.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using System.Windows.Interactivity;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
    public class WindowResizingBehavior : Behavior<ContentControl>
    {
        /// <summary>
        /// The view model whose dialog settings are read and written; when it is null, sizes fall
        /// back to the control's actual size and nothing is saved.
        /// </summary>
        public static readonly DependencyProperty DialogModelProperty =
           DependencyProperty.Register("DialogModel", typeof(ViewModel), typeof(WindowResizingBehavior), new UIPropertyMetadata(null));

        public ViewModel vm { get; set; }
        /// <summary>
        /// Copy of AssociatedObject taken in OnAttached, used by all the sizing methods.
        /// </summary>
        public ContentControl AssosiatedControl { get; private set; }

        /// <summary>
        /// Last height taken from the control in SizeChanged and handed to SetHeight; it is
        /// assigned just before each SetHeight call reads it, and saveActualWidth works the same
        /// way for SetWidth.
        /// </summary>
        public long saveActualHeight { get; private set; }

        public long saveActualWidth { get; private set; }

        /// <summary>
        /// Maximized state of the hosting window at the last size change, written to the settings
        /// by SetIsMaximized.
        /// </summary>
        public bool isActualMaximized { get; private set; }

        public ViewModel DialogModel
        {
            get
            {
                return (ViewModel)GetValue(DialogModelProperty);
            }

            set
            {
                SetValue(DialogModelProperty, value);
            }
        }

        protected override void OnAttached()
        {
            AssosiatedControl = AssociatedObject;
            base.OnAttached();

            // A control that is already loaded will not raise Loaded again, so sizing runs at
            // once.
            if (AssociatedObject.IsLoaded)
            {
                InitWindowSize();
            }
            else
            {
                AssociatedObject.Loaded += new RoutedEventHandler((s, e) =>
                {
                    InitWindowSize();
                });
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssosiatedControl.SizeChanged -= Window_SizeChanged;
        }

        private void InitWindowSize()
        {
            if (AssosiatedControl == null)
                return;

            // When no settings exist, the control's current ActualHeight is assigned, which fixes
            // it at its laid-out size.
            AssosiatedControl.Height = GetHeight(DialogModel);

            AssosiatedControl.Width = GetWidth(DialogModel);

            if (GetIsMaximized(DialogModel))
            {
                // Maximizing applies to the control when it is a Window, otherwise to the hosting
                // Window found above the control, if there is one.
                var p = AssosiatedControl as Window ?? UiHelper.TryFindParent<Window>(AssosiatedControl);
                if (p != null)
                {
                    p.WindowState = WindowState.Maximized;
                }
            }

            // Subscribed only here, so no size is saved before InitWindowSize has run.
            AssosiatedControl.SizeChanged += Window_SizeChanged;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes before the control is loaded are not saved.
            if (AssociatedObject.IsLoaded)
            {
                Window win;

                if (AssosiatedControl is Window)
                {
                    win = (Window)AssosiatedControl;
                }
                else if (UiHelper.TryFindParent<Window>(AssosiatedControl) != null)
                {
                    win = UiHelper.TryFindParent<Window>(AssosiatedControl);
                }
                else
                {
                    win = null;
                }

                // A maximized window leaves the stored Height and Width untouched, so its last
                // normal size is kept for the next restore.
                if (win != null && win.WindowState == WindowState.Maximized)
                {
                    isActualMaximized = true;
                }
                else
                {
                    isActualMaximized = false;
                    saveActualHeight = (long)AssosiatedControl.ActualHeight;
                    SetHeight(DialogModel);

                    saveActualWidth = (long)AssosiatedControl.ActualWidth;
                    SetWidth(DialogModel);
                }

                SetIsMaximized(DialogModel);

                if (DialogModel != null)
                {
                    // DialogModel is marked dirty on every saved change, even when only the
                    // maximized flag was recorded.
                    DialogModel.IsDirty = true;
                }
            }
        }

        /// <summary>
        /// Returns the stored height, or ActualHeight when there is no view model, no settings, or
        /// the lookup throws.
        /// </summary>
        protected long GetHeight(ViewModel viewModel)
        {
            try
            {
                if (viewModel == null)
                {
                    return (long)AssosiatedControl.ActualHeight;
                }

                DialogSettingsViewModel vm = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);

                if (vm != null)
                {
                    return vm.Height;
                }

                return (long)AssosiatedControl.ActualHeight;
            }
            catch
            {
                return (long)AssosiatedControl.ActualHeight;
            }
        }

        /// <summary>
        /// Writes saveActualHeight into the settings; a missing view model or settings, or any
        /// exception, leaves them unchanged.
        /// </summary>
        protected void SetHeight(ViewModel viewModel)
        {
            try
            {
                if (viewModel == null)
                {
                    return;
                }

                DialogSettingsViewModel vm = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);
                if (vm != null)
                {
                    vm.Height = saveActualHeight;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same fallbacks as GetHeight, applied to the width.
        /// </summary>
        protected long GetWidth(ViewModel viewModel)
        {
            try
            {
                if (viewModel == null)
                {
                    return (long)AssosiatedControl.ActualWidth;
                }

                DialogSettingsViewModel vm = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);

                if (vm != null)
                {
                    return vm.Width;
                }

                return (long)AssosiatedControl.ActualWidth;
            }
            catch
            {
                return (long)AssosiatedControl.ActualWidth;
            }
        }

        protected void SetWidth(ViewModel viewModel)
        {
            try
            {
                if (viewModel == null)
                {
                    return;
                }

                DialogSettingsViewModel vm = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);
                if (vm != null)
                {
                    vm.Width = saveActualWidth;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns false unless settings exist and mark the dialog as maximized; an exception also
        /// gives false.
        /// </summary>
        protected bool GetIsMaximized(ViewModel viewModel)
        {
            try
            {
                if (viewModel == null)
                {
                    return false;
                }

                DialogSettingsViewModel vm = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);

                if (vm != null)
                {
                    return vm.IsMaximized;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        protected void SetIsMaximized(ViewModel viewModel)
        {
            try
            {
                if (viewModel == null)
                {
                    return;
                }

                DialogSettingsViewModel vm = DialogSettingsViewModel.GetDialogSettingsViewModel(viewModel);
                if (vm != null)
                {
                    vm.IsMaximized = isActualMaximized;
                }
            }
            catch
            {
            }
        }
    }
}

/*
 * Registers the preview pane's dependency properties and handles mouse-driven resizing and zooming
 * of the designed form. A press on one of three resize grips sets exactly one of three mode flags,
 * gives the enclosing ClosableContentControl a resize cursor and turns off hit testing on
 * FormMainGridContainer. While a flag is set, mouse moves write the pointer position, divided by
 * the zoom factor, into the layout's width, height or both. A button-up, whether real or
 * synthesized by the move handler, clears the flags, restores the cursor and hit testing, and
 * refreshes the selection.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Effects;
    using Controls;
    using FormsCommon;
    using FormsViewModels;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

    /// <seealso cref="System.Windows.Controls.UserControl" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class FormDesignerPreviewPane
    {
        #region Dependency Properties

        /// <summary>
        /// Read-only property with a default of true, so only code holding this key can change it.
        /// </summary>
        public static readonly DependencyPropertyKey IsLayoutGenerationEnabledPropertyKey =
            DependencyProperty.RegisterReadOnly("IsLayoutGenerationEnabled", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to false, and ExperimentalFeaturesEnabledChanged runs on each change of the
        /// value.
        /// </summary>
        public static readonly DependencyProperty IsExperimentalFeaturesEnabledProperty =
            DependencyProperty.Register("IsExperimentalFeaturesEnabled", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(false, ExperimentalFeaturesEnabledChanged));

        public static readonly DependencyProperty IsGroupingPossibleProperty =
            DependencyProperty.Register("IsGroupingPossible", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(false));

        public static readonly DependencyProperty IsUndoPossibleProperty =
            DependencyProperty.Register("IsUndoPossible", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(false));

        public static readonly DependencyProperty IsRedoPossibleProperty =
            DependencyProperty.Register("IsRedoPossible", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(false));

        /// <summary>
        /// Unlike the other flags, this one defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsEmptyProperty =
            DependencyProperty.Register("IsEmpty", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(true));

        public static readonly DependencyProperty IsFormElementSelectedProperty =
            DependencyProperty.Register("IsFormElementSelected", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(false));

        public static readonly DependencyProperty IsVerticalWrappingToggledProperty =
            DependencyProperty.Register("IsVerticalWrappingToggled", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(false));

        public static readonly DependencyProperty IsGenerateControlsPossibleProperty =
            DependencyProperty.Register("IsGenerateControlsPossible", typeof(bool), typeof(FormDesignerPreviewPane), new PropertyMetadata(false));

        #endregion


        #region Methods

        private void HorizontalResizeGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cursor is set on this ancestor rather than on the grip, and the press is ignored
            // when no such ancestor exists.
            var ccc = UiHelper.TryFindParent<ClosableContentControl>(this);

            // Only presses that come from the grip itself start a resize.
            if (ccc == null || sender != HorizontalResizeGrid)
            {
                return;
            }

            ccc.Cursor = Cursors.SizeWE;
            // With hit testing off, form elements inside the container stop receiving mouse input
            // while the drag runs.
            FormMainGridContainer.IsHitTestVisible = false;

            // Exactly one mode flag is true at a time, so a new press replaces any earlier mode.
            _isHorizontalResizing = true;
            _isVeticalResizing = false;
            _isBothResizing = false;
            e.Handled = true;
        }


        private void VerticalResizeGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ccc = UiHelper.TryFindParent<ClosableContentControl>(this);

            if (ccc == null || sender != VerticalResizeGrid)
            {
                return;
            }

            ccc.Cursor = Cursors.SizeNS;
            FormMainGridContainer.IsHitTestVisible = false;

            _isHorizontalResizing = false;
            _isVeticalResizing = true;
            _isBothResizing = false;
            e.Handled = true;
        }


        private void BothResizeGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ccc = UiHelper.TryFindParent<ClosableContentControl>(this);

            if (ccc == null || sender != BothResizeGrid)
            {
                return;
            }

            ccc.Cursor = Cursors.SizeNWSE;
            FormMainGridContainer.IsHitTestVisible = false;

            _isHorizontalResizing = false;
            _isVeticalResizing = false;
            _isBothResizing = true;
            e.Handled = true;
        }


        /// <summary>
        /// Does nothing unless the sender is a ClosableContentControl, which means it is meant to
        /// be wired on that ancestor.
        /// </summary>
        public void FormDesignerPreviewPane_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var ccc = sender as ClosableContentControl;

            if (ccc == null)
            {
                return;
            }

            // Without a FormDesignerWindowModel the method returns early, so the cursor, hit
            // testing and flags all stay as they were.
            if (!(DataContext is FormDesignerWindowModel))
            {
                return;
            }

            ccc.Cursor = Cursors.Arrow;
            FormMainGridContainer.IsHitTestVisible = true;

            _isHorizontalResizing = false;
            _isVeticalResizing = false;
            _isBothResizing = false;

            UpdateFormElementSelection();

            e.Handled = true;
        }


        public void FormDesignerPreviewPane_MouseMove(object sender, MouseEventArgs e)
        {
            if (!(DataContext is FormDesignerWindowModel dataContext))
            {
                return;
            }

            if (_isHorizontalResizing || _isVeticalResizing || _isBothResizing)
            {
                // A button can be released where this pane never sees the button-up, so a release
                // found during a move ends the resize here.
                if (e.LeftButton == MouseButtonState.Released)
                {
                    // The synthesized arguments reuse the move's device, timestamp and routed
                    // event so the button-up handler treats them like a real left-button release.
                    var fakeButtonArguments = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);
                    fakeButtonArguments.RoutedEvent = e.RoutedEvent;

                    FormDesignerPreviewPane_MouseLeftButtonUp(sender, fakeButtonArguments);
                    e.Handled = true;
                    return;
                }

                if (_isHorizontalResizing || _isBothResizing)
                {
                    // Converts the screen position to layout units, for example X = 600 at
                    // ZoomFactor 1.5 gives 400, and the cast drops fractions, so 401.9 becomes
                    // 401.
                    _layout.Width = (long)(e.GetPosition(FormMainGridContainer).X / dataContext.ZoomFactor);
                }

                if (_isVeticalResizing || _isBothResizing)
                {
                    _layout.Height = (long)(e.GetPosition(FormMainGridContainer).Y / dataContext.ZoomFactor);
                }

                // Called with 0.1 on every move, while the release calls it with no argument.
                UpdateFormElementSelection(0.1);
                e.Handled = true;
            }
        }

        private void FormMainGridContainer_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (ZoomControl == null)
            {
                return;
            }

            // The equality check needs Ctrl alone, so Ctrl+Shift plus the wheel does not zoom.
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                // One standard wheel notch (Delta 120) passes 0.048, and the sign follows the
                // scroll direction.
                ZoomControl.ChangeZoom(e.Delta * 0.0004);
                e.Handled = true;
            }
        }


        #endregion
    }
}

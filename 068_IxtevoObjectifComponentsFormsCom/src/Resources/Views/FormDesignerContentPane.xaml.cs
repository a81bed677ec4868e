/*
 * Code-behind for the form designer view. Loaded binds the throbber's visibility to IsWorking,
 * collapses the left columns for read-only models and subscribes to culture changes; Unloaded
 * removes that subscription. Key events are re-raised on PreviewPane only when the pane did not
 * already handle them while tunneling, and the pane's flags are then reset; mouse up and move go
 * straight to the pane. The toggle methods collapse or restore the left, right and outline areas
 * by switching grid lengths between zero and a default.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    public partial class FormDesignerContentPane
    {
        public FormDesignerContentPane() { InitializeComponent(); }

        #region Form Designer specific event handlers begin

        private void FormDesigner_Loaded(object sender, RoutedEventArgs e)
        {
            // The binding is set before the model check, so the throbber follows IsWorking even
            // when the DataContext is not a FormDesignerWindowModel.
            BindingHelper.SetBinding(ThrobberGrid, VisibilityProperty, "IsWorking", System.Windows.Data.BindingMode.OneWay, DataContext, BoolToVisibilityConverter.Instance, null);
            FormDesignerWindowModel vm = DataContext as FormDesignerWindowModel;
            if (vm == null)
            {
                return;
            }
            if (vm.IsReadOnly)
            {
                // A read-only model gets a zero-width left column and splitter, which hides that
                // side of the view.
                LeftSideColumnDefinition.Width = new GridLength(0, GridUnitType.Pixel);
                LeftGridSplitterColumnDefinition.Width = new GridLength(0, GridUnitType.Pixel);
            }
            // Subscribes to a singleton and pairs with the removal in Unloaded; each Loaded adds
            // one subscription and each Unloaded removes one.
            LocalizationManager.Instance.CultureChanged += OnLocalizationManagerCultureChanged;
        }

        private void FormDesigner_Unloaded(object sender, RoutedEventArgs e)
        {
            LocalizationManager.Instance.CultureChanged -= OnLocalizationManagerCultureChanged;
        }

        private void OnLocalizationManagerCultureChanged(object sender, System.EventArgs e)
        {
            FormDesignerWindowModel vm = DataContext as FormDesignerWindowModel;
            if (vm == null) return;
            // A culture change is passed to the layout so that it can react to the new culture.
            vm.Layout.OnCurrentCultureChanged();
        }

        private void FormDesigner_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While the save command is working, every key press is marked handled during
            // tunneling, so none reaches the child controls.
            if (((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Calls to this method are dropped unless the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void ToggleOutlinePane()
        {
            if (OutlinePane.Visibility == Visibility.Visible)
            {
                OutlineRowDefinition.Height = new GridLength(0, GridUnitType.Pixel);
                OutlineSplitterRowDefinition.Height = new GridLength(0, GridUnitType.Pixel);
                OutlinePane.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Restoring gives the outline and the toolbox 1 star each, so they split the
                // height equally, with a 7-pixel splitter row between them.
                OutlineRowDefinition.Height = new GridLength(1, GridUnitType.Star);
                OutlineSplitterRowDefinition.Height = new GridLength(7, GridUnitType.Pixel);
                OutlinePane.Visibility = Visibility.Visible;
                ToolboxRowDefinition.Height = new GridLength(1, GridUnitType.Star);
            }
        }

        private void FormDesigner_KeyDown(object sender, KeyEventArgs e)
        {
            if (PreviewPane == null) return;

            // Capture keyboard events at the grid level before passing to the generated designer so that we can be sure that the toolbox pane
            // has a chance to capture toolbox events before the bubbled events reaches the managed designer.
            if (!PreviewPane.TunneledKeyDownHandled)
            {
                // Re-raises the same event arguments on the preview pane, since the pane did not
                // handle this key during tunneling.
                PreviewPane.RaiseEvent(e);
            }

            // Reset after every key so the next event starts with a clear flag.
            PreviewPane.TunneledKeyDownHandled = false;
        }

        private void FormDesigner_KeyUp(object sender, KeyEventArgs e)
        {

            if (PreviewPane == null) return;

            // Capture keyboard events at the grid level before passing to the generated designer so that we can be sure that the toolbox pane
            // has a chance to capture toolbox events before the bubbled events reaches the managed designer.
            if (PreviewPane != null && !PreviewPane.TunneledKeyUpHandled)
            {
                PreviewPane.RaiseEvent(e);
            }

            // Reset after every key, mirroring the KeyDown handling.
            PreviewPane.TunneledKeyUpHandled = false;
        }

        #endregion // Form Designer specific event handlers end

        #region Form Designer Button event handlers begin

        private void SaveXmlButton_Click(object sender, RoutedEventArgs e)
        {
            FormDesignerWindowModel vm = DataContext as FormDesignerWindowModel;
            // The model is only a gate here; without it nothing is saved and the event is left
            // unhandled.
            if (vm == null) return;
            PreviewPane.SaveLayoutToXml();
            e.Handled = true;
        }

        private void cmdOk_Click(object sender, RoutedEventArgs e)
        {
            PreviewPane.Save();
            e.Handled = true;
        }

        #endregion // Form Designer Button event handlers end

        #region Left panel event handlers begin

        internal void ToggleLeftGridSplitter()
        {
            FormDesignerWindowModel vm = DataContext as FormDesignerWindowModel;
            if (vm == null) return;
            if (vm.IsReadOnly)
            {
                LeftSideColumnDefinition.Width = new GridLength(0);
                return;
            }
            // A width below 1 counts as collapsed and becomes 200; any other width collapses to 0.
            // Example: a column dragged to 150 goes to 0, and a second toggle restores 200.
            LeftSideColumnDefinition.Width = (LeftSideColumnDefinition.Width.Value < 1d) ? new GridLength(200) : new GridLength(0);
        }

        private void LeftGridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is GridSplitter)) return;
            ToggleLeftGridSplitter();
        }
        private void LeftCollapseButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is TransparentButton))
            {
                return;
            }
            ToggleLeftGridSplitter();
        }

        #endregion // Left panel event handlers end

        #region Right panel event handlers begin

        internal void ToggleRightGridSplitter()
        {
            // The same threshold rule as the left side, restoring 400 instead; there is no
            // read-only check here.
            RightSideColumnDefinition.Width = (RightSideColumnDefinition.Width.Value < 1d) ?
                                                new GridLength(400) : new GridLength(0);
        }

        private void RightGridSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is GridSplitter)) return;
            ToggleRightGridSplitter();
        }

        private void RightCollapseButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is TransparentButton))
            {
                return;
            }
            ToggleRightGridSplitter();
        }

        #endregion // Right panel event handlers end

        private void OutlineSplitter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is GridSplitter)) return;
            ToggleOutlineGridSplitter();
        }

        private void FormDesigner_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Mouse input is passed to the preview pane's own handler, with this view's sender.
            PreviewPane.FormDesignerPreviewPane_MouseLeftButtonUp(sender, e);
        }

        private void FormDesigner_MouseMove(object sender, MouseEventArgs e)
        {
            PreviewPane.FormDesignerPreviewPane_MouseMove(sender, e);
        }                

        private void PaneContentGrid_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When the throbber is visible, prevent all key strokes from propagating into the toolbox     
            if (ThrobberGrid.IsVisible) e.Handled = true;
        }

        private void OutlineSplitterButton_OnClick(object sender, RoutedEventArgs e)
        {            
            if (!(sender is TransparentButton))
            {
                return;
            }
            ToggleOutlineGridSplitter();
        }

        #region Outline splitted event handlers begin

        internal void ToggleOutlineGridSplitter()
        {
            FormDesignerWindowModel vm = DataContext as FormDesignerWindowModel;
            if (vm == null) return;

            // A height below 1 restores 1 star and anything else collapses to 0; unlike
            // ToggleOutlinePane, this leaves the splitter row and the pane's Visibility unchanged.
            OutlineRowDefinition.Height = OutlineRowDefinition.Height.Value < 1d ? new GridLength(1, GridUnitType.Star) : new GridLength(0);
            if (OutlineRowDefinition.Height.Value > 0d)
            {
                // When the outline reopens, the toolbox is reset to 1 star so the two rows share
                // the height equally.
                ToolboxRowDefinition.Height = new GridLength(1, GridUnitType.Star);
            }
        }
      
        #endregion // Outline panel event handlers end
    }
}

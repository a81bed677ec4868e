/*
 * Code-behind for a WPF properties pane that refreshes localized property names when the culture
 * changes and splits its height between a primary and a secondary presenter. It also forwards the
 * generate-controls and tab-page button clicks to the preview pane of the enclosing
 * FormDesignerContentPane. The culture handler is attached on Loaded and detached on Unloaded, so
 * the pane only reacts while it is loaded. Each button handler finds the enclosing content pane
 * through UiHelper.TryFindParent, starting from the button, and does nothing when none is found.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for FormDesignerPropertiesPane.xaml
    /// </summary>
    public partial class FormDesignerPropertiesPane : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so XAML can bind to it or style on it. It starts as
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsBindingPopupVisibleProperty =
          DependencyProperty.Register("IsBindingPopupVisible", typeof(bool), typeof(FormDesignerPropertiesPane), new PropertyMetadata(false));

        public FormDesignerPropertiesPane()
        {
            InitializeComponent();
            // Loaded attaches the handler again when the pane comes back.
            Unloaded += (sender, e) => LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
        }

        private void PropertiesPane_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding leaves exactly one subscription even if Loaded fires more
            // than once without an Unloaded in between, so one culture change never runs the
            // handler twice.
            LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
            LocalizationManager.Instance.CultureChanged += LocalizationManager_CultureChanged;
        }

        private void LocalizationManager_CultureChanged(object sender, System.EventArgs e)
        {
            // When the DataContext is null or of another type, there is nothing to refresh and the
            // change is ignored.
            FormDesignerPropertiesPaneModel propertiesPaneModel = this.DataContext as FormDesignerPropertiesPaneModel;

            if (propertiesPaneModel == null)
            {
                return;
            }

            // The pane model renames itself first. Then every item in both presenters re-raises
            // its display-name change, so bound labels read their text again in the new culture.
            propertiesPaneModel.UpdateNamesForCultureChange();

            UpdateItemLocalizations(propertiesPaneModel.PrimaryPresenter);
            UpdateItemLocalizations(propertiesPaneModel.SecondaryPresenter);
        }

        /// <summary>
        /// Visits two levels of each group: its direct items and the items of each of its
        /// subgroups. A null presenter, such as an absent secondary one, is skipped.
        /// </summary>
        private static void UpdateItemLocalizations(FormDesignerPropertiesPresenterViewModel presenter)
        {
            if (presenter == null)
            {
                return;
            }

            foreach (FormDesignerPropertiesGroupViewModel groupVM in presenter.Groups)
            {
                // update all items and subItems
                foreach (FormDesignerPropertiesItemViewModel item in groupVM.Items)
                {
                    item.FireDisplayBoundPropertyNameChanged();
                }

                foreach (FormDesignerPropertiesSubGroupViewModel subGroupVM in groupVM.SubGroups)
                {
                    foreach (FormDesignerPropertiesItemViewModel subItem in subGroupVM.Items)
                    {
                        subItem.FireDisplayBoundPropertyNameChanged();
                    }
                }
            }
        }

        public bool IsBindingPopupVisible
        {
            get { return (bool)GetValue(IsBindingPopupVisibleProperty); }
            set { SetValue(IsBindingPopupVisibleProperty, value); }
        }

        private void GroupHierarchicalBorder_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Border border = sender as Border;

            if (border == null)
            {
                return;
            }

            // Only a Background that comes from a binding is refreshed. A border whose background
            // is set directly has no expression and is left as it is.
            BindingExpression bindingExpr = BindingOperations.GetBindingExpression(border, Border.BackgroundProperty);

            if (bindingExpr == null)
            {
                return;
            }

            // Forces the binding to re-read its source each time the border's visibility changes,
            // so the background is recomputed even when its source raised no change notification.
            bindingExpr.UpdateTarget();
        }

        private void SecondaryPresenterControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // early exit: sender is not secondary presenter control
            if (!(sender is ContentControl))
            {
                return;
            }

            // NewValue arrives as a boxed bool, so Equals compares the values. When the secondary
            // presenter is shown, both rows get 1* and share the height equally. When it is
            // hidden, its row drops to 0 pixels and the primary row takes the full height.
            if (e.NewValue.Equals(true))
            {
                this.PrimaryPresenterRowDefinition.Height = new GridLength(1, GridUnitType.Star);
                this.SecondaryPresenterRowDefinition.Height = new GridLength(1, GridUnitType.Star);
            }
            else if (e.NewValue.Equals(false))
            {
                this.PrimaryPresenterRowDefinition.Height = new GridLength(1, GridUnitType.Star);
                this.SecondaryPresenterRowDefinition.Height = new GridLength(0, GridUnitType.Pixel);
            }
        }

        private void GenerateControlsButton_Click(object sender, RoutedEventArgs e)
        {
            // early exit: sender not TransparentButton
            TransparentButton button = sender as TransparentButton;

            if (button == null)
            {
                return;
            }

            FormDesignerContentPane propertiesContentPane = UiHelper.TryFindParent<FormDesignerContentPane>(button);

            // Layout generation is checked again when the button is clicked, apart from the
            // Visibility binding set up when the button loads.
            if (propertiesContentPane == null || !propertiesContentPane.PreviewPane.IsLayoutGenerationEnabled)
            {
                return;
            }

            propertiesContentPane.PreviewPane.GenerateControlsForSelectedPanel();
        }

        private void GenerateControlsButton_Loaded(object sender, RoutedEventArgs e)
        {
            // early exit: sender not TransparentButton
            TransparentButton button = sender as TransparentButton;

            if (button == null)
            {
                return;
            }

            FormDesignerContentPane propertiesContentPane = UiHelper.TryFindParent<FormDesignerContentPane>(button);

            // early exit: parent window not found
            if (propertiesContentPane == null)
            {
                return;
            }

            // Visibility is driven by four booleans: layout generation enabled, generation
            // possible, tab control not selected, and top-most view model not read-only. The last
            // two are inverted by BoolToReversedBoolConverter before
            // ManyBoolsToVisibilityConverter combines all four.
            Helpers.BindingHelper.SetMultiBinding(
                button,
                VisibilityProperty,
                BindingMode.OneWay,
                ManyBoolsToVisibilityConverter.Instance,
                null,
                Helpers.BindingHelper.CreateBinding("IsLayoutGenerationEnabled", BindingMode.OneWay, propertiesContentPane.PreviewPane),
                Helpers.BindingHelper.CreateBinding("IsGenerateControlsPossible", BindingMode.OneWay, propertiesContentPane.PreviewPane),
                Helpers.BindingHelper.CreateBinding("IsTabControlSelected", BindingMode.OneWay, button.DataContext, null, BoolToReversedBoolConverter.Instance),
                Helpers.BindingHelper.CreateBinding("TopMostViewModel.IsReadOnly", BindingMode.OneWay, button.DataContext, null, BoolToReversedBoolConverter.Instance));
        }

        private void CreateTabPageButton_Click(object sender, RoutedEventArgs e)
        {
            // early exit: sender not TransparentButton
            TransparentButton button = sender as TransparentButton;

            if (button == null)
            {
                return;
            }

            FormDesignerContentPane propertiesContentPane = UiHelper.TryFindParent<FormDesignerContentPane>(button);

            if (propertiesContentPane == null)
            {
                return;
            }

            // Adds a tab page to the tab control currently selected in the preview pane.
            propertiesContentPane.PreviewPane.CreateTabPageForSelectedTabControl();
        }

        private void DeleteTabPageButton_Click(object sender, RoutedEventArgs e)
        {
            // early exit: sender not TransparentButton
            TransparentButton button = sender as TransparentButton;

            if (button == null)
            {
                return;
            }

            FormDesignerContentPane propertiesContentPane = UiHelper.TryFindParent<FormDesignerContentPane>(button);

            if (propertiesContentPane == null)
            {
                return;
            }

            // Removes the tab page currently selected in the preview pane.
            propertiesContentPane.PreviewPane.DeleteSelectedTabPage();
        }
    }
}

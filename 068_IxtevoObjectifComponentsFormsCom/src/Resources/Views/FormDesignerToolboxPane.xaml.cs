/*
 * Code-behind for the toolbox pane. Clicking a toolbox item's button makes that item the only
 * selected item across all groups, and a culture change makes the pane model refresh its names.
 * The culture handler is attached on Loaded and detached on Unloaded, so it only runs while the
 * pane is loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for FormDesignerToolboxPane.xaml
    /// </summary>
    public partial class FormDesignerToolboxPane : UserControl
    {
        public FormDesignerToolboxPane()
        {
            InitializeComponent();
            // Loaded attaches the handler again when the pane comes back.
            Unloaded += (sender, e) => LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;

            if (button == null)
            {
                return;
            }

            // Climbs from the button's view model to its group and then to the pane model. If any
            // step is null or of another type, the click is ignored and the selection is left
            // unchanged.
            ViewModel toolboxItemViewModel = button.DataContext as ViewModel;

            if (toolboxItemViewModel == null)
            {
                return;
            }

            FormDesignerToolboxGroupViewModel toolboxGroupViewModel = toolboxItemViewModel.ParentViewModel as FormDesignerToolboxGroupViewModel;

            if (toolboxGroupViewModel == null)
            {
                return;
            }

            FormDesignerToolboxPaneModel toolboxPaneViewModel = toolboxGroupViewModel.ParentViewModel as FormDesignerToolboxPaneModel;

            if (toolboxPaneViewModel == null)
            {
                return;
            }

            // Clears every item in every group before selecting the clicked one, so exactly one
            // item ends up selected. For example, with item A selected, clicking B leaves A false
            // and B true.
            foreach (FormDesignerToolboxGroupViewModel toolboxGroupVM in toolboxPaneViewModel.Groups)
            {
                foreach (FormDesignerToolboxItemViewModel toolboxItemVM in toolboxGroupVM.Items)
                {
                    toolboxItemVM.IsSelected = false;
                }
            }

            toolboxItemViewModel.IsSelected = true;
        }

        private void ToolBoxPane_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps a single subscription if Loaded fires again without an
            // Unloaded in between.
            LocalizationManager.Instance.CultureChanged -= LocalizationManager_CultureChanged;
            LocalizationManager.Instance.CultureChanged += LocalizationManager_CultureChanged;
        }

        private void LocalizationManager_CultureChanged(object sender, EventArgs e)
        {
            // When the DataContext is null or not the pane model, there is nothing to rename.
            FormDesignerToolboxPaneModel toolboxPaneModel = this.DataContext as FormDesignerToolboxPaneModel;

            if (toolboxPaneModel == null)
            {
                return;
            }

            toolboxPaneModel.UpdateNamesForCultureChange();
        }
    }
}

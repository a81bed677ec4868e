/*
 * Code-behind event handlers for the grid filter templates. The reset button sets FilterValue to
 * null on the GridColumnFilterViewModel found in its DataContext. A selection change in the string
 * filter combo pushes the editor's bound Value to its source at once. Both handlers swallow every
 * exception.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Editors;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Themes;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Behaviors;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Resources {
    public partial class GridFilterTemplates {
        #region Button Events

        private void ResetFilterButton_Click(object sender, RoutedEventArgs e) {
            try {
                Button button = sender as Button;
                if (button == null) {
                    return;
                }

                GridColumnFilterViewModel model = button.DataContext as GridColumnFilterViewModel;

                if (model != null) {
                    model.FilterValue = null;
                }
            }
            catch {
                // ignored
            }
        }

        #endregion

        #region String Filter Events

        private void StringFilterEditor_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            try {
                XamComboEditor comboEditor = sender as XamComboEditor;
                // A SelectedIndex below zero means no item is selected, so nothing is written back
                // to the source.
                if (comboEditor == null || comboEditor.SelectedIndex < 0) {
                    return;
                }

                // UpdateSource writes the current Value to the bound property immediately instead
                // of waiting for the binding's normal update trigger.
                var bindingExpression = comboEditor.GetBindingExpression(ValueEditor.ValueProperty);
                if (bindingExpression != null) {
                    bindingExpression.UpdateSource();
                }
            }
            catch {
                // ignored
            }
        }

        #endregion
    }
}

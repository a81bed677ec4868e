namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Templates
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Infragistics.Controls.Editors;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewModel;
    /// <summary>
    /// Interaction logic for LicenseReportTemplate.xaml.
    /// </summary>
    public partial class LicenseReportTemplate : ResourceDictionary
    {
        #region Event Handlers

        /// <summary>
        /// Clears selection of the combo editor when the drop down is closed.
        /// This fixes a bug that the selection index does not change after the first selection.
        /// </summary>
        /// <param name="sender">The combo editor sender.</param>
        /// <param name="e">The event arguments.</param>
        private void cbReportTimesPerDay_DropDownClosed(object sender, EventArgs e)
        {
            var comboEditor = sender as XamComboEditor;

            if (comboEditor != null)
            {
               // Clearing the selection after each close lets the user pick the same entry again
               // and still raise a selection change.
               comboEditor.SelectedItem = null;
            }
        }

        /// <summary>
        /// The selection is cleared for the same reason as in the report-times handler above.
        /// </summary>
        private void cbWeekDays_DropDownClosed(object sender, EventArgs e)
        {
            var comboEditor = sender as XamComboEditor;

            if (comboEditor != null)
            {
               comboEditor.SelectedItem = null;
            }
        }

        /// <summary>
        /// Value switch for the CheckBox. Implmented for usabiltiy.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments.</param>
        private void SimpleEntityItemTemplate_Border_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border border
                && border.DataContext is EntityNameViewModel entityVM)
            {
                // Clicking anywhere on the border toggles selection. Marking the event handled
                // stops the inner CheckBox from toggling it back.
                entityVM.IsSelected = !entityVM.IsSelected;
                e.Handled = true;
            }
        }
        #endregion
    }
}

/*
 * Dialog code-behind that closes with a true result on OK and filters the collection view listing
 * working types.
 */
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    public partial class WorkingDayDialog
    {
        public WorkingDayDialog()
        {
            InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void AllAvailableSortedNonWorkingTypesFilter(object sender, FilterEventArgs e)
        {
            // Non-WorkingTypeViewModel items keep their incoming Accepted value; of the rest, only
            // the one named ICalHolidaysImport is hidden.
            if (!(e.Item is WorkingTypeViewModel workingType))
                return;

            if (workingType.Name != @"ICalHolidaysImport")
                e.Accepted = true;
            else
                e.Accepted = false;
        }
    }
}

/*
 * Dialog listing iCal-imported working days; confirming it marks each day as an imported holiday
 * exactly when the user selected it.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ShowYearlyHolidaysDialog.xaml
	/// </summary>
	public partial class ShowYearlyHolidaysDialog : Window
    {
		public ShowYearlyHolidaysDialog()
		{
			InitializeComponent();
        }

		private void OnOK(object sender, RoutedEventArgs e)
        {
			// DialogResult is set first, then the selection is copied to IsHolidayICalImport for
			// every day in AllICalImportWorkingDays.
			DialogResult = true;
			var vm = DataContext as YearlyHolidaysImportDialogModel;

			if (vm == null) {
				return;
			}

			foreach (var workingDayVm in vm.AllICalImportWorkingDays) {
				workingDayVm.IsHolidayICalImport = workingDayVm.IsSelected;
			}

		}

	}
}

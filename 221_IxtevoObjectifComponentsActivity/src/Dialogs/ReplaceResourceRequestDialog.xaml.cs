/*
 * Code-behind for a dialog that replaces a resource request's users: checking a user looks that
 * user up in AvailableResourcePoolUsers, warns about calendar time intervals, asks before
 * assigning an unavailable user, and then recalculates replaced working time on the model.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ReplaceResourceRequestDialog.xaml
    /// </summary>
    public partial class ReplaceResourceRequestDialog : Window
    {
        public ReplaceResourceRequestDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnResourceSelectionChanged(object sender, RoutedEventArgs e)
        {
            var checkBox =  sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }

            var selectedUser = checkBox.DataContext as ReplaceRequestDialogProjectUserViewModel;
            var model = DataContext as ReplaceResourceRequestDialogModel;
            if (model == null || selectedUser == null)
            {
                return;
            }

            // Unchecking does nothing here; only a check runs the availability checks.
            if (checkBox.IsChecked.GetValueOrDefault(false))
            {
                // Users are matched by UserId.Id; a user missing from the pool ends the handler
                // without recalculation.
                var resourcePoolModel = model.AvailableResourcePoolUsers.FirstOrDefault(rpu => rpu.UserId.Id == selectedUser.UserId.Id);

                if (resourcePoolModel == null)
                {
                    return;
                }

                // Only a RelativeAvailability other than 100 can trigger this warning, and it is
                // informational: processing continues either way.
                if (resourcePoolModel.RelativeAvailability != 100 && ReplaceResourceRequestViewModelHelper.UserCalendarHasWorkingDayTimeIntervalsSetInRequestInterval(resourcePoolModel, model.GetRequestDateFrom(), model.GetRequestDateTo()))
                {
                    var message = LocalizationService.Localize("ReplaceResourceRequestDialog_Msg_WarningUserHasWeekDayTimeIntervals");
                    ViewModelService.ViewService.ShowMessageBox(message, Title, this);
                }
                
                // A user that already has availabilities skips the availability prompt and the
                // recalculation below.
                if (selectedUser.ProjectUserAvailabilities != null)
                {
                    return;
                }

                if (!ReplaceResourceRequestViewModelHelper.IsUserAvailableInRequestInterval(resourcePoolModel, model.GetRequestDateFrom(), model.GetRequestDateTo()))
                {
                    var message = LocalizationService.Localize("ReplaceResourceRequestDialog_Msg_UserNotAvailableAssignAnyway");
                    // Confirming creates a default availability for the user and declining
                    // deselects them; in both cases, and when the user is available, the
                    // recalculation below still runs.
                    if (ViewModelService.ViewService.Confirm(message, Title, this))
                    {
                        ReplaceResourceRequestViewModelHelper.CreateDefaultProjectUserAvailability(model, resourcePoolModel, selectedUser, true);
                    }
                    else
                    {
                        selectedUser.IsSelected = false;
                    }
                }

                model.CalculateReplacedWorkingTimeForUsers();
            }
        }
    }
}

/*
 * Code-behind for a road-map chart instance dialog that blocks keyboard input and closing while
 * either save command is running, clears report date bounds on its
 * OrganizationRoadMapChartInstanceDialogModel, and reports a date found invalid at load once the
 * window has rendered. The guards read IsWorking from the SaveButton and SaveAndNewButton
 * commands, which must be ViewCommand instances for the casts to succeed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class OrganizationRoadMapChartInstanceDialog : Window
    {
        public OrganizationRoadMapChartInstanceDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PreviewKeyDown tunnels from the DockPanel before its children see the key, so marking it
        /// handled swallows every keystroke inside the panel during a save.
        /// </summary>
        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // If either button or its command is not yet set, keys pass through unguarded.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
                ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Cancelling here keeps the window open until both save commands stop working, however the
        /// close was requested.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking ||
                ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Works on the model rather than the date control; with no matching DataContext the click
        /// is ignored.
        /// </summary>
        private void ClearReportMinDate(object sender, RoutedEventArgs e)
        {
            var model = DataContext as OrganizationRoadMapChartInstanceDialogModel;
            if (model == null)
            {
                return;
            }

            model.ReportMinDate = null;
        }

        private void ClearReportMaxDate(object sender, RoutedEventArgs e)
        {
            var model = DataContext as OrganizationRoadMapChartInstanceDialogModel;
            if (model == null)
            {
                return;
            }

            model.ReportMaxDate = null;
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            var model = DataContext as OrganizationRoadMapChartInstanceDialogModel;
            if (model == null)
            {
                return;
            }

            // The flag is reset before the blocking message box so the error is shown once per
            // load, and setting IsDirty marks the model as changed.
            if (model.InvalidDateOnLoad)
            {
                model.IsDirty = true;
                model.InvalidDateOnLoad = false;
                ViewModelService.ViewService.ShowErrorMessageBox((string)LocalizationManager.Instance.Localize("RoadMapInvalidDateTimeNowExceedsMaxDate_ErrorText", true, false, false), model.GetInvalidDateChangedErrorCaption(LocalizationService.Localize("RoadMapInvalidDateDialog_MaxDate")), null);
            }
        }
    }
}

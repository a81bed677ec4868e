/*
 * Code-behind for a road map chart settings window bound to a
 * ProjectRoadMapChartInstanceDialogModel. It shares the save dialogs' guards against key presses
 * and closing while a save command is working. It clears the report's min or max date on request,
 * and once the window has rendered it reports a date that was found invalid on load.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class ProjectRoadMapChartInstanceDialog : Window
    {
        public ProjectRoadMapChartInstanceDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Cancelling the close while a save is working keeps the window open until the command
        /// finishes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null || SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Null leaves the report without this bound; the handler does nothing unless the
        /// DataContext is the road map model.
        /// </summary>
        private void ClearReportMinDate(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is ProjectRoadMapChartInstanceDialogModel projectRoadMapChartInstanceDialogModel)) { return; }

            projectRoadMapChartInstanceDialogModel.ReportMinDate = null;
        }

        private void ClearReportMaxDate(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is ProjectRoadMapChartInstanceDialogModel projectRoadMapChartInstanceDialogModel)) { return; }

            projectRoadMapChartInstanceDialogModel.ReportMaxDate = null;
        }

        /// <summary>
        /// ContentRendered fires after the window is first drawn, so the error box appears over the
        /// visible dialog. The flag is cleared before the box is shown, so the message appears once
        /// per flagged load. IsDirty is set so that the model is marked as changed.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (!(DataContext is ProjectRoadMapChartInstanceDialogModel projectRoadMapChartInstanceDialogModel)) { return; }

            if (projectRoadMapChartInstanceDialogModel.InvalidDateOnLoad)
            {
                projectRoadMapChartInstanceDialogModel.IsDirty = true;
                projectRoadMapChartInstanceDialogModel.InvalidDateOnLoad = false;

                Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowErrorMessageBox(UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.Localize("RoadMapInvalidDateTimeNowExceedsMaxDate_ErrorText", true, false, false)?.ToString(),
                    projectRoadMapChartInstanceDialogModel.GetInvalidDateChangedErrorCaption(LocalizationService.Localize("RoadMapInvalidDateDialog_MaxDate")));
            }
        }
    }
}

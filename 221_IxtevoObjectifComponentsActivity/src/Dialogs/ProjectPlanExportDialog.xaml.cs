/*
 * Code-behind for an export dialog whose DataContext is a ProjectPlanExportDialogModel. One
 * handler lets the user pick the target folder and stores it in the model's document settings. Two
 * others fill the Gantt time range start or end from the plan being shown. Each tries the project
 * plan, then the organization plan, then a single activity, and stops at the first that applies.
 * Two helpers reduce one activity to its earliest start or latest end, returning a sentinel for
 * missing dates so that Min and Max pass over it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Dialogs
{
    public partial class ProjectPlanExportDialog : ClosableContentControl
    {
        public ProjectPlanExportDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The browser opens at the folder already set, and the model changes only when the user
        /// confirms, so cancelling keeps the old path.
        /// </summary>
        private void SelectTargetFolderPath(object sender, RoutedEventArgs e)
        {
            var model = (ProjectPlanExportDialogModel) DataContext;
            var browserDialog = new WpfFolderBrowserDialog
            {
                InitialDirectory = model.DocumentSettings.FolderPath
            };
            if (browserDialog.ShowDialog(Window.GetWindow(this)))
            {
                model.DocumentSettings.FolderPath = browserDialog.SelectedPath;
            }
        }

        private void SetToActivityStart(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement button)) return;
            if (!(button.DataContext is ProjectPlanExportDialogModel model)) return;

            // Root activities and value streams are combined into one IActivityView sequence. If
            // either list is null, or both are empty, control falls through to the organization
            // plan rather than taking Min of an empty sequence, which would throw.
            if (model.ProjectPlan != null &&
                model.ProjectPlan.RootActivities != null &&
                model.ProjectPlan.ValueStreams != null)
            {
                if (model.ProjectPlan.RootActivities.Any() || model.ProjectPlan.ValueStreams.Any())
                {
                    var lowestStartDate = model.ProjectPlan.RootActivities
                        .Concat<IActivityView>(model.ProjectPlan.ValueStreams)
                        .Min(a => GetLowestStartDate(a));
                    model.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart = lowestStartDate;
                    return;
                }
            }

            if (model.OrganizationPlan != null &&
                model.OrganizationPlan.RootProjects != null &&
                model.OrganizationPlan.RootProjects.Any())
            {
                model.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart =
                    model.OrganizationPlan.RootProjects.Min(a => GetLowestStartDate(a));
                return;
            }

            // Last choice: the earliest start of the single activity held by the activity project
            // plan.
            if (model.ActivityProjectPlan != null && model.ActivityProjectPlan.Activity != null)
            {
                var activityViewModel = model.ActivityProjectPlan.Activity;
                model.GanttViewSettings.FurtherSettings.SelectedTimeRangeStart =
                    GetLowestStartDate(activityViewModel);
            }
        }

        private void SetToActivityEnd(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement button)) return;
            if (!(button.DataContext is ProjectPlanExportDialogModel model)) return;

            // Same order of sources as SetToActivityStart, but each candidate gives its latest end
            // and the sequence takes Max.
            if (model.ProjectPlan != null &&
                model.ProjectPlan.RootActivities != null &&
                model.ProjectPlan.ValueStreams != null)
            {
                if (model.ProjectPlan.RootActivities.Any() || model.ProjectPlan.ValueStreams.Any())
                {
                    var highestEndDate = model.ProjectPlan.RootActivities
                        .Concat<IActivityView>(model.ProjectPlan.ValueStreams)
                        .Max(a => GetHighestEndDate(a));
                    model.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd = highestEndDate;
                    return;
                }
            }

            if (model.OrganizationPlan != null &&
                model.OrganizationPlan.RootProjects != null &&
                model.OrganizationPlan.RootProjects.Any())
            {
                model.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd =
                    model.OrganizationPlan.RootProjects.Max(a => GetHighestEndDate(a));
                return;
            }

            if (model.ActivityProjectPlan != null && model.ActivityProjectPlan.Activity != null)
            {
                var activityViewModel = model.ActivityProjectPlan.Activity;
                model.GanttViewSettings.FurtherSettings.SelectedTimeRangeEnd =
                    GetHighestEndDate(activityViewModel);
            }
        }

        /// <summary>
        /// Returns the earlier of the entered and the calculated start. A calculated value of
        /// DateTime.MinValue counts as unset and is ignored. An activity with no start yields
        /// DateTime.MaxValue, so Min passes over it. Example: a start on day 10 with a calculated
        /// start on day 8 gives day 8, while a calculated MinValue gives day 10.
        /// </summary>
        private DateTime GetLowestStartDate(IActivityView activityViewModel)
        {
            if (activityViewModel?.StartDate == null) return DateTime.MaxValue;

            var lowestDate = activityViewModel.StartDate.Value;
            if (activityViewModel.CalculatedStartDate > DateTime.MinValue
                && activityViewModel.CalculatedStartDate < activityViewModel.StartDate)
            {
                lowestDate = activityViewModel.CalculatedStartDate;
            }

            return lowestDate;
        }

        /// <summary>
        /// Returns the later of the entered and the calculated end, or DateTime.MinValue when the
        /// start or the end is missing, so Max passes over it. An unset calculated end equal to
        /// MinValue can never exceed the end, so it needs no separate check. Example: an end on day
        /// 20 with a calculated end on day 23 gives day 23.
        /// </summary>
        private DateTime GetHighestEndDate(IActivityView activityViewModel)
        {
            if (activityViewModel?.StartDate == null || activityViewModel.EndDate == null) return DateTime.MinValue;

            var highestDate = activityViewModel.EndDate.Value;
            if (activityViewModel.CalculatedEndDate > activityViewModel.EndDate)
            {
                highestDate = activityViewModel.CalculatedEndDate;
            }

            return highestDate;
        }
    }
}

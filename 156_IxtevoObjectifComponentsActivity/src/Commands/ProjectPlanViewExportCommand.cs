/*
 * Adds an export command to project plan views that opens a floating export dialog prefilled with
 * defaults. QueryDialog builds a fresh plan view model from the context plan's ids, a Gantt setup
 * and a document location. The export itself is performed by the dialog's own command. Revision
 * views cannot be exported.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectPlanViewExportCommand : ViewModelCommand<ProjectPlanViewModel>
    {
        public override void Execute(ProjectPlanViewModel contextViewModel, object contextView)
        {
            // The dialog is built fully before the pane is opened.
            ProjectPlanExportDialogModel viewModel = this.QueryDialog(contextViewModel);
            WpfViewService.PaneService.OpenFloatingPane(viewModel, false);
        }

        public ProjectPlanExportDialogModel QueryDialog(ProjectPlanViewModel contextViewModel)
        {
            ProjectPlanExportDialogModel viewModel = new ProjectPlanExportDialogModel();
            viewModel.InitNew(null);

            // A separate plan instance is created from the context's ids, parent, data service
            // kind and query, so export settings applied later do not touch the plan on screen.
            ProjectPlanViewModel projectPlan = new ProjectPlanViewModel();

            projectPlan.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId, contextViewModel.ParentViewModel, contextViewModel.DataServiceKind, contextViewModel.QueryId);
            projectPlan.InitializeViewModel(null);
            viewModel.ProjectPlan = projectPlan;

            // Defaults: all activities expanded, the current culture's language tag, and a
            // selected range from 60 days before now to 180 days after now. The visible range
            // starts where the selected range does.
            viewModel.GanttViewSettings = new ProjectPlanExportGanttViewSettingsModel
            {
                ExpandAllActivities = true,
                IetfLanguageTag = LocalizationService.GetCurrentCulture().IetfLanguageTag,
                FurtherSettings = new GanttViewSettingsModel
                {
                    HourWidth = 0.175,
                    VisibleTimeRangeStart = DateTime.Now - TimeSpan.FromDays(60),
                    SelectedTimeRangeStart = DateTime.Now - TimeSpan.FromDays(60),
                    SelectedTimeRangeEnd = DateTime.Now + TimeSpan.FromDays(180)
                }
            };

            // Saved to the user's Personal folder. A plan named "Alpha" gets a file name of "Alpha
            // (" plus today's date as yyyy-MM-dd plus ")".
            viewModel.DocumentSettings = new ProjectPlanExportDocumentSettingsModel
            {
                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                FileName = string.Format("{0} ({1})", contextViewModel.Name, DateTime.Now.ToString("yyyy-MM-dd"))
            };

            // Each settings model is initialized after its values are assigned, including the
            // nested Gantt settings.
            viewModel.DocumentSettings.InitNew(null);
            viewModel.GanttViewSettings.InitNew(null);
            viewModel.GanttViewSettings.FurtherSettings.InitNew(null);

            return viewModel;
        }

        /// <summary>
        /// Only the revision flag is checked; no null check is made, so a null context throws.
        /// </summary>
        public override bool CanExecute(ProjectPlanViewModel contextViewModel)
        {
            return !contextViewModel.IsRevisionViewModel;
        }
    }
}

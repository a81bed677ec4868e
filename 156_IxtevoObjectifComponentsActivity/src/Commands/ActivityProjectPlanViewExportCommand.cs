/*
 * Opens a floating export pane for a project plan. Execute calls QueryDialog, which builds a new
 * export dialog model and gives it a separate project plan view model. That view model is
 * initialized from the context model's entity id, owner id, parent, data service kind and query
 * id. QueryDialog then fills in default Gantt and document settings before the pane service shows
 * the dialog. CanExecute disables the command for revision view models.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands {
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Diagnostics.CodeAnalysis;
    
    [CommandPositionAttribute(CommandPosition.X1900_HistoryCommand_ExportProjectPlan)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class ActivityProjectPlanViewExportCommand : ViewModelCommand<ActivityProjectPlanViewModel> {
        public override void Execute(ActivityProjectPlanViewModel contextViewModel, object contextView) {
            var dialog = QueryDialog(contextViewModel);
            WpfViewService.PaneService.OpenFloatingPane(dialog, false);
        }
        public ProjectPlanExportDialogModel QueryDialog(ActivityProjectPlanViewModel contextViewModel) {
            var dialog = new ProjectPlanExportDialogModel();
            dialog.InitNew();

            // A new project plan view model is created from the context's identifiers instead of
            // handing the context instance itself to the dialog.
            var activityProjectPlan = new ActivityProjectPlanViewModel();
            activityProjectPlan.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId, contextViewModel.ParentViewModel, contextViewModel.DataServiceKind, contextViewModel.QueryId);
            activityProjectPlan.InitializeViewModel(null);
            dialog.ActivityProjectPlan = activityProjectPlan;
            dialog.GanttViewSettings = new ProjectPlanExportGanttViewSettingsModel() 
            {
                ExpandAllActivities = true,
                IetfLanguageTag = LocalizationService.GetCurrentCulture().IetfLanguageTag,
                FurtherSettings = new GanttViewSettingsModel() 
                { 
                    HourWidth = 0.175,
                    VisibleTimeRangeStart = DateTime.Now - TimeSpan.FromDays(60),
                    SelectedTimeRangeStart = DateTime.Now - TimeSpan.FromDays(60),
                    SelectedTimeRangeEnd = DateTime.Now + TimeSpan.FromDays(6 * 30),
                }
            };
            dialog.DocumentSettings = new ProjectPlanExportDocumentSettingsModel()
            {
                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                FileName = $"{contextViewModel.Name} ({DateTime.Now:yyyy-MM-dd})"
            };

            // InitNew runs on each settings model, including the nested Gantt settings, only after
            // all of their initial values are assigned.
            dialog.DocumentSettings.InitNew();
            dialog.GanttViewSettings.InitNew();
            dialog.GanttViewSettings.FurtherSettings.InitNew();

            return dialog;
        }
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", Justification = "Generated code.")]
        public override bool CanExecute(ActivityProjectPlanViewModel contextViewModel) {
            // CanExecute returns false for revision view models, so revisions cannot be exported.
            return !contextViewModel.IsRevisionViewModel;
        }
    }
}

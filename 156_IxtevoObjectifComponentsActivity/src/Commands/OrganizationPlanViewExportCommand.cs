/*
 * Opens a floating pane for exporting an organization plan. The pane is prefilled with a fresh
 * copy of the plan and default Gantt and document settings. QueryDialog builds and initializes the
 * whole model, and Execute only opens the pane without blocking. Revision views cannot use the
 * command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.List)]
    public class OrganizationPlanViewExportCommand : ViewModelCommand<OrganizationPlanViewModel>
    {
        #region ViewModelCommand

        public override void Execute(OrganizationPlanViewModel contextViewModel, object contextView)
        {
            var dialog = QueryDialog(contextViewModel);
            WpfViewService.PaneService.OpenFloatingPane(dialog, false, null);
        }

        #endregion

        public ProjectPlanExportDialogModel QueryDialog(OrganizationPlanViewModel contextViewModel)
        {
            var dialogModel = new ProjectPlanExportDialogModel();
            dialogModel.InitNew(null);

            // A new plan view model is built from the context's identifiers, parent, data service
            // kind and query, so the export works on its own instance rather than the one on
            // screen.
            var plan = new OrganizationPlanViewModel();
            plan.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId, contextViewModel.ParentViewModel, contextViewModel.DataServiceKind, contextViewModel.QueryId);
            plan.InitializeViewModel(null);

            // Plan data
            dialogModel.OrganizationPlan = plan;

            // Gantt view settings
            dialogModel.GanttViewSettings = new ProjectPlanExportGanttViewSettingsModel
            {
                ExpandAllActivities = true,
                IetfLanguageTag = LocalizationService.GetCurrentCulture().IetfLanguageTag,
                FurtherSettings = new GanttViewSettingsModel
                {
                    // 1 hour = 0.175 px, 1 day = 4.2 px, 60 day -> 252 px, 12 month ~ 1533 px 
                    HourWidth = 0.175d,
                    VisibleTimeRangeStart = DateTime.Now - TimeSpan.FromDays(60),
                    SelectedTimeRangeStart = DateTime.Now - TimeSpan.FromDays(60),
                    SelectedTimeRangeEnd = DateTime.Now + TimeSpan.FromDays(180),
                }
            };

            // General settings
            dialogModel.DocumentSettings = new ProjectPlanExportDocumentSettingsModel
            {
                FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                FileName = $"{contextViewModel.Name} ({DateTime.Now:yyyy-MM-dd})",
            };

            // Each settings model is initialized after its properties are set, and the nested
            // FurtherSettings gets its own call. The defaults select 240 days, from 60 days back
            // to 180 days ahead, with the visible range starting at the same point. The file goes
            // to the user's personal folder, named after the plan plus today's date in
            // year-month-day form in parentheses.
            dialogModel.DocumentSettings.InitNew(null);
            dialogModel.GanttViewSettings.InitNew(null);
            dialogModel.GanttViewSettings.FurtherSettings.InitNew(null);

            return dialogModel;
        }

        public override bool CanExecute(OrganizationPlanViewModel contextViewModel)
        {
            // Revision view models are excluded, so only the current plan can be exported.
            return !contextViewModel.IsRevisionViewModel;
        }
    }
}

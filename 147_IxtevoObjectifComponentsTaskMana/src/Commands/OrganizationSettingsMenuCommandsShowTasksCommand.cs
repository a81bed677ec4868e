/*
 * Opens the organization's task configurations pane in the document host from the organization
 * settings menu. QueryViewModelToProceed shows a wait cursor, queries the pane for the menu
 * context, caches it and preselects the item named by PreSelectedItemId. A finally block resets
 * the cursor even if the query throws. ShowView makes the workspace visible before opening the
 * pane. The goto definition command sets PreSelectedItemId before it calls Execute.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationSettingsMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class OrganizationSettingsMenuCommandsShowTasksCommand :
        ProceedToNextViewCmd<ViewModel, OrganizationTaskConfigurationsPaneModel>
    {
        /// <summary>
        /// When this is null, no item is preselected. Matching ignores the version part of the id.
        /// </summary>
        public EntityId PreSelectedItemId { get; set; }

        protected override void ShowView(OrganizationTaskConfigurationsPaneModel viewModelToShow)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override OrganizationTaskConfigurationsPaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                // The override is undone in the finally block below, so a failed query does not
                // leave the wait cursor behind.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, contextViewModel.GetType());
                OrganizationTaskConfigurationsPaneModel organizationTaskConfigurationsPaneModel =
                    ViewModelService.QueryViewModel<OrganizationTaskConfigurationsPaneModel>(contextViewModel, ViewModelQueryDepth);
                // The pane is cached before preselection, so the selection is applied to the
                // cached instance.
                ViewModelCache.CacheViewModel(organizationTaskConfigurationsPaneModel);

                PreSelectItem(organizationTaskConfigurationsPaneModel);

                return organizationTaskConfigurationsPaneModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        private void PreSelectItem(OrganizationTaskConfigurationsPaneModel organizationTaskConfigurationsPaneModel)
        {
            if (organizationTaskConfigurationsPaneModel == null || PreSelectedItemId == null)
            {
                return;
            }
            // Only the first configuration whose id matches is selected. A null collection or no
            // match leaves every item unselected.
            ObjectifTaskConfigurationViewModel? firstOrDefault = organizationTaskConfigurationsPaneModel.ObjectifTaskConfigurations?.FirstOrDefault(c => PreSelectedItemId.EqualsIgnoreVersion(c.EntityId));
            if (firstOrDefault != null)
            {
                firstOrDefault.IsSelected = true;
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // A database administrator may always run it. Anyone else must be an administrator in
            // the current context.
            return ApplicationService.ActiveDatabaseUser is {IsAdministrator: true} ||
                   WorkspaceService.CurrentUserIsAdminInContext();
        }

        public override bool IsAdministrativeCommand => true;
    }
}

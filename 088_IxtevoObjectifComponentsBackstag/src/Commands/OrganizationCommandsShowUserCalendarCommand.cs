/*
 * Organization command that opens the session user's calendar. QueryViewModelToProceed asks the
 * calendar service for the user of the current session, loads that user's working days view model
 * at the command's query depth and caches it. ShowView makes the workspace visible and opens the
 * view model in the document content host. A wait cursor is held only while the query runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class OrganizationCommandsShowUserCalendarCommand : GenericProceedToNextViewCmd<UserWorkingDaysViewModel>, IGenericConfigurableCommand
    {
        private const string ServiceId = "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.CalendarService";
        private const string OperationId = "GetSessionUser";
        protected override void ShowView(UserWorkingDaysViewModel viewModelToShow)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override UserWorkingDaysViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProjectMenuViewModel));
                if (ApplicationService.ActiveUser == null)
                {
                    // Fails early with a message-key exception when no user is active, before any
                    // service call is made.
                    throw new Exception("_MESSAGE_|CoreComponent_Exceptions_NoOrganizationUser");
                }
                // The service operation supplies only an entity id; the working days view model is
                // then queried separately with that id.
                UserWorkingDaysViewModel userWorkingDaysViewModel = ViewModelService.QueryViewModel<UserWorkingDaysViewModel>(ViewModelService.ExecuteOperation(ServiceId, OperationId, contextViewModel).EntityId, ViewModelQueryDepth);
                ViewModelCache.CacheViewModel(userWorkingDaysViewModel);
                return userWorkingDaysViewModel;
            }
            finally
            {
                // Sits in finally, so the wait cursor is reset whether the query succeeds or
                // throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}

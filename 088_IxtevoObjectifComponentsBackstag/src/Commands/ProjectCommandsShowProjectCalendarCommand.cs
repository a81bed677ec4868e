/*
 * Two project commands that open calendars in the document content host. The project calendar
 * command loads working days by DevianceContextEntityId. The user calendar command resolves the
 * session user through the calendar service and loads that user's working days. Both cache the
 * loaded view model before returning it, show a wait cursor only while querying, and make the
 * workspace visible before opening the view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class ProjectCommandsShowProjectCalendarCommand : GenericProceedToNextViewCmd<ProjectWorkingDaysViewModel>, IGenericConfigurableCommand
    {
        protected override void ShowView(ProjectWorkingDaysViewModel viewModelToShow)
        {
            ApplicationService.WorkspaceIsVisible = true;
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }

        public override ProjectWorkingDaysViewModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ProjectMenuViewModel));
                // The id comes from DevianceContextEntityId, not from the passed context view
                // model.
                ProjectWorkingDaysViewModel workingDaysViewModel = ViewModelService.QueryViewModel<ProjectWorkingDaysViewModel>(DevianceContextEntityId, ViewModelQueryDepth);
                // The view model is cached before it is returned for showing.
                ViewModelCache.CacheViewModel(workingDaysViewModel);
                return workingDaysViewModel;
            }
            finally
            {
                // Reset in finally, so a failed query does not leave the wait cursor in place.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Always enabled, whatever the context view model is.
            return true;
        }

        public override bool IsAdministrativeCommand
        {
            // Marks this command as administrative; the user calendar command below keeps the base
            // setting.
            get { return true; }
        }
    }

    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Project")]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class ProjectCommandsShowUserCalendarCommand : GenericProceedToNextViewCmd<UserWorkingDaysViewModel>, IGenericConfigurableCommand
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
                // Without an active user the command aborts with a localizable message key instead
                // of calling the service.
                if (ApplicationService.ActiveUser == null)
                {
                    throw new System.Exception("_MESSAGE_|CoreComponent_Exceptions_NoOrganizationUser");
                }
                // The operation yields only the session user's entity id, which is then used to
                // query the full working days view model.
                UserWorkingDaysViewModel userWorkingDaysViewModel = ViewModelService.QueryViewModel<UserWorkingDaysViewModel>(ViewModelService.ExecuteOperation(ServiceId, OperationId, contextViewModel).EntityId, ViewModelQueryDepth);
                ViewModelCache.CacheViewModel(userWorkingDaysViewModel);
                return userWorkingDaysViewModel;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}

/*
 * Opens the guideline dialog from the project menu. It asks a named service operation to get or
 * create the dialog model for the menu's view model, and marks the dialog read-only when the user
 * lacks write access. It then shows the dialog and removes the model instance from the factory
 * when the dialog closes. The command is offered when the context grants read access or the user
 * is an administrator.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands // UiCommand
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ProjectMenuViewCommandsEditGuidelineCommand : ProceedToNextViewCmd<ViewModel, GuidelineDialogModel>
    {
        /// <summary>
        /// The displayed name is the base name passed through the backstage menu service with
        /// respect to the project stereotype.
        /// </summary>
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);

        /// <summary>
        /// These two strings select the service and operation that
        /// ViewModelService.ExecuteOperation runs in QueryViewModelToProceed.
        /// </summary>
        protected string ModelServiceId => "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineServices.GuidelineService";
        protected string OperationId => "GetOrCreateGuidelineDialog";

        public override GuidelineDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // Casting with "as" means any result that is not a GuidelineDialogModel comes back as
            // null rather than throwing.
            var guidelineDialogModel = ViewModelService.ExecuteOperation(
                                            ModelServiceId,
                                            OperationId,
                                            contextViewModel) as GuidelineDialogModel;

            // A dialog returned without write access is opened for reading only; a null result
            // skips this check.
            if (guidelineDialogModel != null && !guidelineDialogModel.HasWriteAccessKind)
                guidelineDialogModel.IsReadOnly = true;

            return guidelineDialogModel;
        }

        protected override void ShowView(GuidelineDialogModel viewModelToShow)
        {
            // The close callback removes the shown model from the factory whatever the dialog
            // result is.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));

        }
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Three alternatives are checked in order: read access on the context, then an active
            // database user who is an administrator, then admin rights in the current workspace;
            // the null check keeps IsAdministrator from being read on a missing user.
            return (contextViewModel != null && contextViewModel.HasReadAccessKind)
                || (Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ActiveDatabaseUser != null
                    && Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.ActiveDatabaseUser.IsAdministrator)
                || Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService.CurrentUserIsAdminInContext();
        }

    }
}

/*
 * Opens the guideline editing dialog from the organization menu. QueryViewModelToProceed fetches
 * or creates the dialog model through the guideline service and marks it read-only when the user
 * lacks write access. ShowView shows the model as a dialog and removes it from the view-model
 * factory when the dialog returns.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationMenuViewModel")]
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class OrganizationMenuCommandsEditGuidelineCommand : ProceedToNextViewCmd<ViewModel, GuidelineDialogModel>
    {
        protected string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineServices.GuidelineService"; }
        }

        protected string OperationId
        {
            get { return "GetOrCreateGuidelineDialog"; }
        }

        public override GuidelineDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var model = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>()) as GuidelineDialogModel;
            // A null result passes through unchanged; only a returned model without write access
            // is switched to read-only.
            if (model != null && !model.HasWriteAccessKind)
            {
                model.IsReadOnly = true;
            }
            return model;
        }

        protected override void ShowView(GuidelineDialogModel viewModelToShow)
        {
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, (res) => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Because && binds tighter than ||, the command is available when the context has read
            // access, when the active database user is an administrator, or when the current user
            // is an administrator in context. A null context can still qualify through either
            // administrator check.
            return (contextViewModel != null && contextViewModel.HasReadAccessKind)
        || (ApplicationService.ActiveDatabaseUser != null && ApplicationService.ActiveDatabaseUser.IsAdministrator
            || WorkspaceService.CurrentUserIsAdminInContext());
        }
    }
}

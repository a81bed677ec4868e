/*
 * Opens the guideline pane for a workspace organization. The guideline service's GetGuidelinePane
 * operation supplies a GuidelinePaneModel, which ShowView opens in a navigation pane. The command
 * appears on organization view models in the workspace menu's info group and applies only to the
 * active organization.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.WorkspaceOrganizationViewModel")]
    [CommandPosition(100)]
    [WorkspaceMenuCommand("InfoGroup", 20)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class WorkspaceOrganizationViewCommandsShowGuidelinePaneCommand : ProceedToNextViewCmd<ViewModel, GuidelinePaneModel>
    {
        protected string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.GuidelineComponent.GuidelineServices.GuidelineService"; }
        }

        protected string OperationId
        {
            get { return "GetGuidelinePane"; }
        }

        public override GuidelinePaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // Calls the ExecuteOperation overload without the extra view-model collection
            // argument; a result that is not a pane model becomes null.
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel) as GuidelinePaneModel;
        }

        protected override void ShowView(GuidelinePaneModel viewModelToShow)
        {
            WpfViewService.PaneService.OpenNavigationPane(viewModelToShow);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            // The command is enabled only when the context's EntityId is the active organization;
            // a null context returns false before EntityId is read.
            return WorkspaceService.IsActiveOrganization(contextViewModel.EntityId);
        }
    }
}

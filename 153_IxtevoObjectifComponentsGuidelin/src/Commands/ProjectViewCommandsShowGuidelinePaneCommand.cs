/*
 * Opens the guideline pane for a project. QueryViewModelToProceed asks the guideline service's
 * GetGuidelinePane operation for a GuidelinePaneModel, passing the project view model and an empty
 * view-model collection. ShowView places the result in a navigation pane. The command appears on
 * project view models in the workspace menu's info group and applies only to the active project.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ProjectViewModel")]
    [CommandPosition(100)]
    [WorkspaceMenuCommand("InfoGroup", 20)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class ProjectViewCommandsShowGuidelinePaneCommand : ProceedToNextViewCmd<ViewModel, GuidelinePaneModel>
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
            // A result of any other type becomes null through the as cast.
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>()) as GuidelinePaneModel;
        }

        protected override void ShowView(GuidelinePaneModel viewModelToShow)
        {
            WpfViewService.PaneService.OpenNavigationPane(viewModelToShow);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            // The project is matched against the active one by EntityId; a null context or any
            // other project disables the command.
            return WorkspaceService.IsActiveProject(contextViewModel.EntityId);
        }
    }
}

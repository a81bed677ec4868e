/*
 * Opens the source activity diagram of a refined-test-case entry in the document host. It records
 * the window model on the parent view model's LastOpenedDiagram property by reflection, the same
 * way the assigned-diagram open command does.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.RiaFramework.RiaViewModel;
#nullable enable
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RefinedTestCaseActDiagramViewOpenDiagramCommand : ProceedToNextViewCmd<RefinedTestCaseActDiagramViewModel, ActivityDiagramWindowModel?>
    {       
        public override ActivityDiagramWindowModel? QueryViewModelToProceed(RefinedTestCaseActDiagramViewModel contextViewModel)
        {                   
            // Queried from SourceActivityDiagram at depth 1, not from the context view model.
            var viewModelToShow = ViewModelService.QueryViewModel<ActivityDiagramWindowModel>(contextViewModel.SourceActivityDiagram, 1);
            object contextViewmodelWithLastOpenedDiagram = contextViewModel.ParentViewModel;
            // The parent must have a public settable LastOpenedDiagram property that accepts an
            // ActivityDiagramWindowModel; it is found by name at run time.
            contextViewmodelWithLastOpenedDiagram.GetType().GetProperty("LastOpenedDiagram").SetValue(contextViewmodelWithLastOpenedDiagram, viewModelToShow, null);

            return viewModelToShow;
        }

        protected override void ShowView(ActivityDiagramWindowModel? viewModelToShow)
        {                        
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);      
        }
    }
}

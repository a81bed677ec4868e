/*
 * Opens the source activity diagram of an assigned-diagram entry in the document host. Before the
 * window model is returned, it is stored on the parent view model's LastOpenedDiagram property,
 * which is set by reflection so any parent type that has that property works.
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
    public class AssignedActDiagramViewOpenDiagramCommand : ProceedToNextViewCmd<AssignedActDiagramViewModel, ActivityDiagramWindowModel?>
    {       
        public override ActivityDiagramWindowModel? QueryViewModelToProceed(AssignedActDiagramViewModel contextViewModel)
        {                   
            // Queried from SourceActivityDiagram rather than from the context view model, at depth
            // 1.
            var viewModelToShow = ViewModelService.QueryViewModel<ActivityDiagramWindowModel>(contextViewModel.SourceActivityDiagram, 1);
            object contextViewmodelWithLastOpenedDiagram = contextViewModel.ParentViewModel;
            // The parent is expected to have a public settable LastOpenedDiagram property that
            // accepts an ActivityDiagramWindowModel.
            contextViewmodelWithLastOpenedDiagram.GetType().GetProperty("LastOpenedDiagram").SetValue(contextViewmodelWithLastOpenedDiagram, viewModelToShow, null);

            return viewModelToShow;
        }

        protected override void ShowView(ActivityDiagramWindowModel? viewModelToShow)
        {                        
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);      
        }
    }
}

/*
 * Opens the diagram-selection dialog for a refining use case's target use case. When the user
 * confirms with a diagram opened, that diagram is recorded on the enclosing activity diagram
 * dialog. The dialog model comes from OpenDiagramsService, is shown without an owner view, and is
 * removed from the view model factory after the close handler has read it.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RefiningUseCaseViewGotoDiagramsCommand : ViewModelCommand<RefiningUseCaseViewModel>
    {
        public override void Execute(RefiningUseCaseViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(RefiningUseCaseViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.TargetUseCaseId);
        }

        private void ShowView(RefiningUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }

            
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null 
                                                    , result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }
        
        private void OnDialogClosed(RefiningUseCaseViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // Both conditions are needed: a cancel, or a confirm with no opened diagram, leaves
            // the parent's LastOpenedDiagram untouched. The cast requires the use case's parent
            // view model to be an ActivityDiagramDialogModel, and any other parent type throws an
            // InvalidCastException.
            if (dialogResult == DialogResult.OK && viewModelToShow.LastOpenedDiagram != null)
            {
                ((ActivityDiagramDialogModel)contextViewModel.ParentViewModel).LastOpenedDiagram = viewModelToShow.LastOpenedDiagram;
            }

            // Runs after LastOpenedDiagram has been read and for every dialog result.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
        }
    }
}

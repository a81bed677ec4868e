/*
 * Opens the diagram-selection dialog for the activity behind an action node. The dialog model is
 * queried from OpenDiagramsService with the node's ActivityElement entity id, not the node's own
 * id, and is shown without an owner view. Once the dialog closes, the model is removed from the
 * view model factory.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityActionNodeViewGotoDiagramsCommand : ViewModelCommand<ActivityActionNodeViewModel>
    {
        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ActivityActionNodeViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.ActivityElement.EntityId);
        }

        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model means there is nothing to show, so the command ends without
            // opening anything.
            if (viewModelToShow == null)
            {
                return;
            }
            
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null 
                                                    , result =>
                                                      {
                                                          // The callback ignores the dialog result, so the
                                                          // model is released from the factory whatever the
                                                          // user chose.
                                                          ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                                                      });
        }
    }
}

/*
 * Opens the diagram-selection dialog for an activity element by querying OpenDiagramsService with
 * the element's own EntityId. The resulting dialog model is shown without an owner view and is
 * removed from the view model factory when the dialog closes.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ActivityElementViewGotoDiagramsCommand : ViewModelCommand<ActivityElementViewModel>
    {
        public override void Execute(ActivityElementViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ActivityElementViewModel contextViewModel)
        {
            // Callers of this public method must handle a null result, which Execute treats as
            // nothing to show.
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.EntityId);
        }

        private void ShowView(ActivityElementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null 
                                                    , result =>
                                                      {
                                                          // The lambda ignores the dialog result, so the model
                                                          // is released from the factory whatever the user
                                                          // chose.
                                                          ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                                                      });
        }
    }
}

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Provides a command for opening diagrams that show a Goal.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GoalCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Executes the Goal GotoDiagram command.
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel.</param>
        /// <param name="contextView">The contextView.</param>
        public override void Execute(ViewModel contextViewModel,
            object contextView)
        {
           // query the viewmodel to proceed
           var viewModelToShow = QueryViewModelToProceed(contextViewModel);

           // show the next viewmodel
           ShowView(viewModelToShow);
        }

        /// <summary>
        /// Queries the dialog.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <returns></returns>
        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The dialog lists the diagrams that show the goal; null means there is nothing to
            // show.
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        /// <summary>
        /// The view to show.
        /// </summary>
        /// <param name="viewModelToShow">The viewmodel that has been queried.</param>
        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null result from the query ends the command without showing a dialog.
            if (viewModelToShow == null)
            {
                return;
            }

            // The dialog view model is removed from the factory once the dialog closes, whatever
            // the result, so no stale instance stays cached.
            ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // we don't need the view model anymore, so remove it from the factory
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }
    }
}

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    ///     Implementation of <see cref="IViewModelCommand" /> which provides the command
    ///     for jumping to the diagrams containing the model element represented by the <see cref="IViewModelCommand.DevianceContextEntityId">ContextEntityId</see>.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandPosition(400)]
    //--- Attribute Section ---
    [CommandRequiredAccessRight(AccessKind.Read)]
    //--- End of Attribute Section ---
    public class StakeholderCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            //--- Additional Code Section ---
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);
            // The dialog is queried first and shown afterwards; ShowView ignores a null result.
            ShowView(viewModelToShow);
        }

        /// <summary>
        /// Creates a view model instance and performs a browser interaction via browser service to populate its properties
        /// </summary>
        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // May return null, which ShowView treats as nothing to show.
            return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
        }

        /// <summary>
        /// Proceed with given view model - show the next view, e.g. an possible result dialog
        /// </summary>
        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            // A null dialog model means nothing is shown and nothing is removed from the factory.
            if (viewModelToShow == null) return;
            ViewService.ShowDialog(viewModelToShow, null, null, (r) =>
            {
                // The dialog model is removed from the factory only once the dialog closes,
                // whatever its result, so the instance is not left registered.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
            });
        }
        //--- End of Additional Code Section ---

    }
}

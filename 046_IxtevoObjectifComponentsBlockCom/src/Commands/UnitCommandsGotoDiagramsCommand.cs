/*
 * Offers a Unit command that opens a diagram selection dialog for the chosen element. Execute
 * first obtains the dialog model through QueryViewModelToProceed and stops without showing
 * anything when that query yields null. Otherwise it shows the dialog over the context view and
 * removes the dialog model from the view model factory once the dialog closes.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    #region UnitCommandsGotoDiagramsCommand

    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Unit")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UnitCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Executes the GoTo Diagrams command for a given context of specified type.
        /// </summary>
        /// <param name="contextViewModel">The context ViewModel.</param>
        /// <param name="contextView">The context View.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectDiagramsDialogModel viewModelToShow = QueryViewModelToProceed(contextViewModel);
            if (viewModelToShow == null)
            {
                return;
            }

            ViewModelService.ViewService.ShowDialog(
                viewModelToShow,
                contextView,
                contextViewModel,
                (DialogResult result) =>
                {
                    // Runs for any DialogResult, so the finished dialog model does not linger in
                    // the factory whichever way the dialog is closed.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                });
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // DevianceContextEntityId takes precedence; when it is null, the context view model's
            // own EntityId is used instead.
            return BlockOpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId ?? contextViewModel.EntityId);
        }
    }
    #endregion
}

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command to pop up a PortDialogModel view with the (historical) data from the date
    /// corresponding to this PortHistoryEntryViewModel.
    /// This is a read-only view.
    /// Meant to be used from workaspace lists of block items.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    // Required to make sure that History display of the ports works after changing actual block state selection
    // Otherwise it is not updated and still shows the 'old' port revision
    [IsSessionContextIndependent]
    public class PortHistoryEntryViewShowCommand : ProceedToNextViewCmd<PortHistoryEntryViewModel, PortDialogModel>
    {
        /// <summary>
        /// The dialog model is always made read-only here, so a historical revision can be viewed
        /// but never edited from this path.
        /// </summary>
        public override PortDialogModel QueryViewModelToProceed(PortHistoryEntryViewModel contextViewModel)
        {
            PortDialogModel portHistoryEntryEditViewModel = ViewModelService.QueryViewModel<PortDialogModel>(contextViewModel);
            portHistoryEntryEditViewModel.IsReadOnly = true;

            return portHistoryEntryEditViewModel;
        }


        /// <summary>
        /// The dialog is shown modal, and the view model is removed from the factory once it
        /// closes. Without that removal, a later query could get back this stale historical
        /// instance.
        /// </summary>
        protected override void ShowView(PortDialogModel viewModelToShow)
        {
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // inform the viewModelFactory that this particular VM instance
                // is no longer in use
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}

/*
 * Opens a read-only SpecHierarchy dialog for a selected history entry. QueryViewModelToProceed
 * loads the dialog model for the entry and locks it, and ShowView displays the model and removes
 * it from the factory when the dialog callback fires. The command is offered only while the
 * session allows revision creation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using ViewModelFactory = Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyHistoryEntryViewShowCommand.
    /// <see cref="SpecHierarchyHistoryEntryViewShowCommand"/>
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SpecHierarchyHistoryEntryViewShowCommand : ProceedToNextViewCmd<SpecHierarchyHistoryEntryViewModel, SpecHierarchyDialogModel>
    {
        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandHistoryEntryViewShowCommand.
        /// </param>
        /// <returns>
        /// View model for SpecificationHierarchyDialogModel
        /// </returns>
        public override SpecHierarchyDialogModel QueryViewModelToProceed(SpecHierarchyHistoryEntryViewModel contextViewModel)
        {
            var vm = ViewModelService.QueryViewModel<SpecHierarchyDialogModel>(contextViewModel);
            // The flag is set before the model is returned, so the historical state shown in the
            // dialog cannot be edited there.
            vm.IsReadOnly = true;
            return vm;
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandHistoryEntryViewShowCommand.
        /// </param>
        public override bool CanExecute(SpecHierarchyHistoryEntryViewModel contextViewModel)
        {
            // The cast throws InvalidCastException when the session info is not an
            // ObjectifSessionInfo; a false CreateRevisions hides the command regardless of the
            // base result.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        /// <param name="viewModelToShow">View model that should be shown.</param>
        protected override void ShowView(SpecHierarchyDialogModel viewModelToShow)
        {
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
            {
                // The callback's result value is never read, so the model is removed from the
                // factory however the dialog was closed.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
            });
        }
    }
}

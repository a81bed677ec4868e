namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Shows the entry's revision read-only in a dialog of the element dialog's own type, as the
    /// history entries of the typed dialogs show theirs.
    /// </summary>
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ElementDialogHistoryEntryViewShowCommand : ViewModelCommand<ElementDialogHistoryEntryViewModel>
    {
        /// <summary>Executes the specified context view model.</summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ElementDialogHistoryEntryViewModel contextViewModel, object contextView)
        {
            // The entry sits in the history of an element dialog, whose type is unknown here; the
            // entry's id is the revision to show.
            ViewModel dialogModel = ViewModelService.QueryViewModel(contextViewModel.TopMostViewModel.GetType(), contextViewModel.EntityId);
            dialogModel.GetType().GetProperty("IsReadOnly")?.SetValue(dialogModel, true);
            // The dialog is removed from the factory when closed, whatever the result.
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView, contextViewModel, delegate(DialogResult result) { ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel); });
        }
    }
}

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Declares no behaviour of its own and uses only the base command's.
    /// </summary>
    [CommandPosition(0)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ElementDialogHistoryEntryViewShowCommand : ViewModelCommand<ElementDialogHistoryEntryViewModel>
    {
    }
}

/*
 * Removes the selected placeholder from a pattern dialog model and then rebuilds the dialog's
 * custom properties; removal is offered only for placeholders marked obsolete.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class PatternDialogRemovePlaceholderCommand : ViewModelCommand<PatternDialogModel>
    {
        public override void Execute(PatternDialogModel contextViewModel, object contextView)
        {
            // With nothing selected, the command returns without touching the placeholders.
            if (contextViewModel.SelectedPlaceholder is null)
            {
                return;
            }
            contextViewModel.RemoveItemFromPlaceholders(contextViewModel.SelectedPlaceholder);
            // Custom properties are re-initialized after the removal so they are rebuilt without
            // the removed item.
            contextViewModel.InitCustomProperties();
        }

        public override bool CanExecute(PatternDialogModel contextViewModel)
        {
            // A null selection or a placeholder that is not obsolete disables the command.
            return base.CanExecute(contextViewModel)
                && contextViewModel.SelectedPlaceholder != null
                && contextViewModel.SelectedPlaceholder.IsObsolete;
        }
    }
}

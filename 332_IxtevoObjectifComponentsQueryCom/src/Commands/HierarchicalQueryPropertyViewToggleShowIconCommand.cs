/*
 * Toggles whether a hierarchical query property shows its icon. It needs no access right but is
 * disabled when the property has no dialog or the dialog is read-only.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryPropertyViewToggleShowIconCommand : ViewModelCommand<HierarchicalQueryPropertyViewModel>
    {
        public override bool CanExecute(HierarchicalQueryPropertyViewModel contextViewModel)
        {
            return contextViewModel != null && contextViewModel.DialogModel != null && !contextViewModel.DialogModel.IsReadOnly;
        }
        public override void Execute(HierarchicalQueryPropertyViewModel contextViewModel, object contextView)
        {
            // Each call inverts the current value, so two calls restore the original state.
            contextViewModel.ShowIcon = !contextViewModel.ShowIcon;
        }
    }
}

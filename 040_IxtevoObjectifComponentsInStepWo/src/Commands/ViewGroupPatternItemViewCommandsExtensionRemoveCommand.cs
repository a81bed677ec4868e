/*
 * Removes a pattern item from its navigation-bar dialog view group by asking the parent group to
 * drop it from its pattern items, with no confirmation. CanExecute requires that parent type and
 * then admin rights, delete access on the item or a private group.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.ViewGroupPatternItemViewModel")]
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ViewGroupPatternItemViewCommandsExtensionRemoveCommand : ViewModelCommand<ViewModel>
    {
        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var itemViewModel = contextViewModel as ViewGroupPatternItemViewModel;
            var viewGroupViewModel = contextViewModel.ParentViewModel as NavigationBarDialogViewGroupViewModel;
            // Any other item type or parent type makes Execute a no-op.
            if (itemViewModel != null && viewGroupViewModel != null)
            {
                viewGroupViewModel.RemoveItemFromChildViewGroupPatternItems(itemViewModel);
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (!(contextViewModel is ViewGroupPatternItemViewModel))
            {
                return false;
            }

            if (!(contextViewModel.ParentViewModel is NavigationBarDialogViewGroupViewModel parentViewGroupViewModel))
            {
                return false;
            }

            // For example, a non-admin without delete access in a public group gets false, while a
            // private group alone is enough to get true.
            return parentViewGroupViewModel.IsAdmin || contextViewModel.HasDeleteAccessKind || parentViewGroupViewModel.IsPrivate;
        }
    }
}

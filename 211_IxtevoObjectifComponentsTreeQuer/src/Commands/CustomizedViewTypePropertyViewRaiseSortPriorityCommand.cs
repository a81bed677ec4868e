/*
 * Moves a property one place earlier in its parent dialog's sort order by swapping SortIndex
 * values with the property just before it. It needs write access, and it does nothing when the
 * property has no parent dialog or the dialog returns no property list.
 */
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CustomizedViewTypePropertyViewRaiseSortPriorityCommand : ViewModelCommand<CustomizedViewTypePropertyViewModel>
    {
        public override void Execute(CustomizedViewTypePropertyViewModel contextViewModel, object contextView)
        {
            var dialog = contextViewModel.TryFindParentDialog();
            if (dialog == null)
            {
                return;
            }

            var siblings = dialog.GetAllProperties();

            if (siblings == null)
            {
                return;
            }

            var originalVm = contextViewModel;

            // A property without its own SortIndex borrows the first same-named property that has
            // one, and that property is moved instead.
            if (contextViewModel.SortIndex == null)
            {
                contextViewModel = dialog.GetAllProperties().FirstOrDefault(prop => prop.SortIndex != null && prop.Name == contextViewModel.Name);
                if (contextViewModel == null)
                {
                    return;
                }
            }

            // Index 0 is already first and cannot move further up.
            if (contextViewModel.SortIndex < 1)
            {
                return;
            }

            // For example, SortIndex 3 finds the sibling at 2, which then becomes 3 while this
            // property becomes 2; if no sibling sits at index minus one, nothing is swapped.
            var predecessor = siblings.FirstOrDefault(i => i.SortIndex == (contextViewModel.SortIndex - 1));
            if (predecessor != null)
            {
                predecessor.SortIndex = predecessor.SortIndex + 1;
                contextViewModel.SortIndex = contextViewModel.SortIndex - 1;

                predecessor.SortingFromRelatedPropertyChanged();
            }

            // The clicked view model is notified even when a substitute was moved or no swap took
            // place.
            originalVm.SortingFromRelatedPropertyChanged();
        }
    }
}

/*
 * Moves a property one step later in its parent child view type's order by swapping Position
 * values with the sibling holding the next higher Position. It does nothing when the parent is of
 * another type or the property is already last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class CustomizedViewTypePropertyViewMoveDownCommand : ViewModelCommand<CustomizedViewTypePropertyViewModel>
    {
        public override void Execute(CustomizedViewTypePropertyViewModel contextViewModel, object contextView)
        {
            // Captured before the swap because contextViewModel.Position is overwritten at the
            // end.
            long position = contextViewModel.Position;

            IEnumerable<CustomizedViewTypePropertyViewModel> eqPropertyViews;
            if (contextViewModel.ParentViewModel is ChildCustomizedViewTypeViewModel)
            {
                eqPropertyViews =
              ((ChildCustomizedViewTypeViewModel)contextViewModel.ParentViewModel).CustomizedViewTypeProperties;
            }
            else
            {
                return;
            }

            IEnumerable<CustomizedViewTypePropertyViewModel> propertyViews = eqPropertyViews.Where(p => p.Position > contextViewModel.Position);
            if (propertyViews.Count() == 0)
            {
                return;
            }

            // The nearest later slot is used, not Position + 1, so gaps are tolerated: with
            // positions 1, 4, 7, moving 4 finds 7.
            long nextPosition = propertyViews.Min(p => p.Position);

            // A next slot of 0 can only occur when the current Position is negative; the move is
            // skipped then.
            if (nextPosition == 0)
            {
                return;
            }

            // Every sibling at nextPosition takes the old position, then the moved property takes
            // nextPosition; in the example 4 and 7 become 7 and 4.
            foreach (var eqPropertyView in eqPropertyViews.Where(p => p.Position == nextPosition))
            {
                eqPropertyView.Position = position;
            }

            contextViewModel.Position = nextPosition;
        }
    }
}

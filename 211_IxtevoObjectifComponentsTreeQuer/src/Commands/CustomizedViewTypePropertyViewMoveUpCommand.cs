/*
 * Moves a property one step earlier in its parent child view type's order by swapping Position
 * values with the sibling holding the nearest lower Position. It returns unchanged at Position 0,
 * under a parent of another type, or when no sibling lies before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Commands
{
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class CustomizedViewTypePropertyViewMoveUpCommand : ViewModelCommand<CustomizedViewTypePropertyViewModel>
    {
        public override void Execute(CustomizedViewTypePropertyViewModel contextViewModel, object contextView)
        {
            // Position 0 counts as the first slot, so nothing can move above it.
            if(contextViewModel.Position == 0)
            {
                return;
            }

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

            long position = contextViewModel.Position;

            // The filter is lazy and reads contextViewModel.Position when enumerated; Count and
            // Max both run before that value is reassigned.
            IEnumerable<CustomizedViewTypePropertyViewModel> propertyViews = eqPropertyViews.Where(p => p.Position < contextViewModel.Position);
            if (propertyViews.Count() == 0)
            {
                return;
            }

            // The nearest earlier slot is taken, so gaps are tolerated: with positions 2, 5, 9,
            // moving 9 finds 5.
            long previousPosition = propertyViews.Max(p => p.Position);

            // All siblings at previousPosition take the old position and the moved property takes
            // previousPosition, so 5 and 9 become 9 and 5.
            foreach (var eqPropertyView in eqPropertyViews.Where(p => p.Position == previousPosition))
            {
                eqPropertyView.Position = position;
            }

            contextViewModel.Position = previousPosition;
        }
    }
}

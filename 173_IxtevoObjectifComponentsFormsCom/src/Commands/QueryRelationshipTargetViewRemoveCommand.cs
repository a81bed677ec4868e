/*
 * Removes one item from the targets or sources of a query relationship property. Every item is
 * flagged IsRemoved, but only items marked IsCreated, such as those added by the
 * select-relationship command, are also taken out of the collection. The side is chosen by
 * ContextIsSource. CanExecute blocks read-only properties and items already flagged as removed.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class QueryRelationshipTargetViewRemoveCommand : ViewModelCommand<QueryRelationshipTargetViewModel>
    {
        public override void Execute(QueryRelationshipTargetViewModel contextViewModel, object contextView)
        {
            var relationshipProp = contextViewModel.ParentViewModel as QueryRelationshipPropertyViewModel;
            if (relationshipProp == null)
            {
                return;
            }

            // Existing items are only marked for deletion, newly created items are removed directly.
            contextViewModel.IsRemoved = true;
            // Items that existed before keep their place in the collection and carry only the
            // IsRemoved flag.
            if (!contextViewModel.IsCreated)
            {
                return;
            }

            // The item is taken from the collection it lives in: targets when the context is the
            // source, sources otherwise.
            if (relationshipProp.ContextIsSource)
            {
                relationshipProp.RemoveItemFromTargets(contextViewModel);
            }
            else
            {
                relationshipProp.RemoveItemFromSources(contextViewModel);
            }
        }

        public override bool CanExecute(QueryRelationshipTargetViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            var relationshipProp = contextViewModel.ParentViewModel as QueryRelationshipPropertyViewModel;
            // A removed item cannot be removed again; this also stops a repeat on an existing item
            // that stays in the collection.
            return relationshipProp != null && !relationshipProp.IsReadOnly && !contextViewModel.IsRemoved;
        }
    }
}

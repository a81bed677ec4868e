/*
 * Cycles the parent entity that a selection-tree entity references, from none to the first
 * referenceable parent, on through the list, and back to none after the last. The entity's checked
 * state then follows the choice.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for switching to the next referenceable parent entity of the selected entity.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class SelectQueryHierarchyEntityViewReferenceNextParentEntityCommand : ViewModelCommand<SelectQueryHierarchyEntityViewModel>
    {
        /// <inheritdoc/>
        public override void Execute(SelectQueryHierarchyEntityViewModel contextViewModel, object contextView)
        {
            // With no referenceable parents, any reference is cleared.
            if (!contextViewModel.ReferenceableParentEntities.Any())
            {
                contextViewModel.ReferencedParentEntity = null;
                return;
            }

            if (contextViewModel.ReferencedParentEntity == null)
            {
                contextViewModel.ReferencedParentEntity = contextViewModel.ReferenceableParentEntities.First();
            }
            else
            {
                // A reference that is no longer in the list resets to none rather than restarting
                // at the first entry.
                int index = contextViewModel.ReferenceableParentEntities.IndexOf(contextViewModel.ReferencedParentEntity);
                if (index < 0)
                {
                    contextViewModel.ReferencedParentEntity = null;
                }
                else if (index + 1 >= contextViewModel.ReferenceableParentEntities.Count)
                {
                    // Example with parents A and B: none goes to A, A goes to B, and B goes back
                    // to none.
                    contextViewModel.ReferencedParentEntity = null;
                }
                else
                {
                    contextViewModel.ReferencedParentEntity = contextViewModel.ReferenceableParentEntities.ElementAt(index + 1);
                }
            }

            // Without a referenced parent the entity is checked; otherwise it copies the
            // referenced parent's IsChecked.
            if (contextViewModel.ReferencedParentEntity == null)
            {
                contextViewModel.SetIsChecked(true, true, false);
            }
            else
            {
                contextViewModel.SetIsChecked(contextViewModel.ReferencedParentEntity.IsChecked, true, false);
            }
        }
    }
}

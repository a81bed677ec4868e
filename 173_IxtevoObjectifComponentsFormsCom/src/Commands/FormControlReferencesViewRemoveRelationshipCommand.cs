/*
 * Marks the selected relationship as removed, clears the selection and raises a binding refresh.
 * For relationships flagged as created, it also removes the item from the relationship property's
 * target or source list, depending on which side the context stands on. CanExecute requires a
 * relationship property, a selection, and a relationship that is neither already removed nor
 * read-only.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Command to remove a target entity from a relationship
    /// in Forms-DesignerWindow-ContextViewer pane
    /// </summary>
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class FormControlReferencesViewRemoveRelationshipCommand : ViewModelCommand<FormControlReferencesViewModel>
    {
        /// <inheritdoc />
        public override void Execute(FormControlReferencesViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedRelationship == null)
            {
                return;
            }

            // The relationship is captured before the selection is set to null, because the later
            // steps still need it.
            var relationship = contextViewModel.SelectedRelationship;

            relationship.IsRemoved = true;
            contextViewModel.SelectedRelationship = null;

            contextViewModel.FireBindablePropertiesChanged();

            // A relationship without IsCreated stops here with only its removed flag set; the list
            // removal below runs only for relationships flagged as created.
            if (!relationship.IsCreated)
            {
                return;
            }

            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out var relProp))
            {
                return;
            }

            // ContextIsSource tells which side the context entity is on: true removes the item
            // from the targets, false from the sources.
            if (relProp.ContextIsSource)
            {
                relProp.RemoveItemFromTargets(relationship);
            }
            else
            {
                relProp.RemoveItemFromSources(relationship);
            }
        }

        /// <inheritdoc />
        public override bool CanExecute(FormControlReferencesViewModel contextViewModel)
        {
            if (!contextViewModel.TryGetPropertyAsQueryRelationshipPropertyViewModel(out _))
            {
                return false;
            }

            if (contextViewModel.SelectedRelationship == null)
            {
                return false;
            }

            return !contextViewModel.SelectedRelationship.IsRemoved &&
                   !contextViewModel.SelectedRelationship.IsReadOnlyContextRelationship;
        }
    }
}

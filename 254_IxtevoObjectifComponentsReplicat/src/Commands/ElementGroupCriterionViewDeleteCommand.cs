/*
 * Removes one ElementGroupCriterion view model from its parent dialog's criteria list, leaving the
 * model behind it untouched.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands {
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    
    /// <summary>
    /// Command which delete only the ViewModel not the Model.
    /// </summary>
    [CommandPositionAttribute(300)]
    public class ElementGroupCriterionViewDeleteCommand : DeleteViewCmd<ElementGroupCriterionViewModel> {
        /// <inheritdoc />
        public override void Execute(ElementGroupCriterionViewModel contextViewModel, object contextView) {
            var parent = contextViewModel.ParentViewModel as ElementGroupDialogModel;

            // If the parent is missing or is not an ElementGroupDialogModel, the cast yields null
            // and the command does nothing.
            parent?.RemoveItemFromElementGroupCriteria(contextViewModel);
        }
    }
}

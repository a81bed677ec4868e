/*
 * Removes the selected variation from a form variations control. The selected target is marked
 * removed and deselected first so the view updates. Only targets flagged IsCreated are then taken
 * out of the property's Targets or Sources list, chosen by ContextIsSource; other targets stay in
 * place with IsRemoved set. CanExecute requires a writable relationship property and a selected
 * relationship that is not already removed.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// A command that removes a selected variation.
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class FormControlVariationsViewRemoveVariationCommand : ViewModelCommand<FormControlVariationsViewModel>
    {
        #region methods
        /// <inheritdoc/>
        public override void Execute(FormControlVariationsViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.SelectedRelationship == null)
            {
                return;
            }

            // mark as removed, this also removes it from the view immediately.
            QueryRelationshipTargetViewModel selectedRelationship = contextViewModel.SelectedRelationship;
            selectedRelationship.IsRemoved = true;
            // Clearing the selection makes CanExecute return false until another relationship is
            // selected.
            contextViewModel.SelectedRelationship = null;

            contextViewModel.FireBindablePropertiesChanged();

            // Targets not flagged IsCreated keep only the IsRemoved flag, which the add command
            // clears again if the same element is picked later.
            if (!selectedRelationship.IsCreated)
            {
                return;
            }

            // check whether this relationship needs to be removed
            var rshipProperty = contextViewModel.PropertiesSource.Value as QueryRelationshipPropertyViewModel;
            if (rshipProperty == null)
            {
                return;
            }

            // remove the selected relationship if it is created.
            if (rshipProperty.ContextIsSource)
            {
                rshipProperty.RemoveItemFromTargets(selectedRelationship);
            }
            else
            {
                rshipProperty.RemoveItemFromSources(selectedRelationship);
            }
        }

        /// <inheritdoc/>
        public override bool CanExecute(FormControlVariationsViewModel contextViewModel)
        {
            PropertySourceValueViewModel propertiesSource = contextViewModel.PropertiesSource;
            if (propertiesSource == null)
            {
                return false;
            }

            var rshipProperty = propertiesSource.Value as QueryRelationshipPropertyViewModel;
            if (rshipProperty == null)
            {
                return false;
            }

            return !rshipProperty.IsReadOnly && contextViewModel.SelectedRelationship != null && !contextViewModel.SelectedRelationship.IsRemoved;
        }
        #endregion
    }
}

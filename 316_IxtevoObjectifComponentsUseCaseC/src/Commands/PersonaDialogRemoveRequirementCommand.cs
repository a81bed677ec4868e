namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Provides a command to remove a requirement.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(3300)]
    public class PersonaDialogRemoveRequirementCommand :
        ViewModelCommand<PersonaDialogModel>
    {      
        /// <summary>
        /// Executes the specified context.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public override void Execute(PersonaDialogModel contextViewModel, object contextView)
        {
            // Does nothing when no requirement is selected, matching CanExecute.
            var selected = contextViewModel.SelectedRequirement;
            if (selected != null)
            {
                // Releases the view model from the factory before unlinking it from the persona's
                // needs collection.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(selected, true);
                contextViewModel.RemoveItemFromNeedsRships(contextViewModel.SelectedRequirement);
            }
        }

        /// <summary>
        /// Determines whether this command can be executed for the specified context.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>True, if the command can be executed.</returns>
        public override bool CanExecute(PersonaDialogModel contextViewModel)
        {
            // Enabled only while a requirement is selected, in addition to the base access checks.
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedRequirement != null;
        }
    }
}

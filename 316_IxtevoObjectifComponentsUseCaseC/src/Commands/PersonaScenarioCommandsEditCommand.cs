namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

    /// <summary>
    /// Implements the command 'Edit' for owning context 'Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario' and possibly derived contexts.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(100)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.PersonaScenarioRevision")]
    [Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.DefaultCommandAttribute()]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class PersonaScenarioCommandsEditCommand : GenericUpdateViewWithDialogCmd<PersonaScenarioDialogModel>
    {
        /// <summary>
        /// Determines whether a view model contained command is redirected or not.
        /// </summary>
        /// <param name="contextViewModel">The context view model to provide all information for redirection.</param>
        /// <param name="areModifierKeysPressed">Tells whether possible modifier keys are pressed (e.g. SHIFT).</param>
        /// <param name="redirectionCommand">The command this command is redirected to.</param>
        /// <returns>True, it this command is redirected, else false.</returns>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection depends on the entity id and the modifier keys; when it is true,
            // redirectionCommand is the command actually run instead of this one.
            return DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel: contextViewModel,
                                                                        entityId: this.DevianceContextEntityId,
                                                                        areModifierKeysPressed: areModifierKeysPressed,
                                                                        redirectionCommand: out redirectionCommand);
        }

        /// <summary>
        /// Gets a value indicating whether or not this command should be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <returns>True if the command should be executed asynchronously.</returns>
        /// <param name="inputViewModel">The input view model for this command.</param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PersonaScenarioDialogModel inputViewModel)
        {
            // Kept as an override so that the async choice can be changed for this command alone.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Perform the command.
        /// </summary>
        /// <param name="contextViewModel">
        /// Dialog model to use from the RiA Framework.
        /// </param>
        /// <param name="contextView">
        /// Dialog to use from the RiA Framework.
        /// </param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Delegates to the base, which calls SetupDialog before the dialog is shown.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Setup the dialog from a <paramref name="contextViewModel"/> before being shown.
        /// </summary>
        /// <param name="contextViewModel">Context <see cref="ViewModel"/> to copy settings from.</param>
        /// <param name="dialogModel">Dialog view model to setup.</param>
        protected override void SetupDialog(ViewModel contextViewModel, PersonaScenarioDialogModel dialogModel)
        {
            // The base setup runs first so that HasWriteAccessKind is checked after the base has
            // prepared the dialog, and the read-only flag is applied last so it is not
            // overwritten.
            base.SetupDialog(contextViewModel, dialogModel);

            // setting the dialogs read-only flag according to the dialog model's write access
            if (!dialogModel.HasWriteAccessKind || this.DevianceContextEntityId.EntityIdKind == EntityIdKind.Entity)
            {
                dialogModel.IsReadOnly = true;
            }
        }
        // no manual modifications beyond this point
    }
}

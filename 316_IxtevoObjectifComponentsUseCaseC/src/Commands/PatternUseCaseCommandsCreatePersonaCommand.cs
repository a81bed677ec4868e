namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Provides a command to create a persona
    /// </summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(200)]
    public class PatternUseCaseCommandsCreatePersonaCommand : CreateViewWithDialogCmd<ViewModel, PersonaDialogModel, PersonaViewModel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PatternUseCaseCommandsCreatePersonaCommand"/> class.
        /// </summary>
        public PatternUseCaseCommandsCreatePersonaCommand()
            : base("AdditionalChildren")
        {
        }

        /// <summary>
        /// Indicates whether to redirect this command to another command.
        /// </summary>
        /// <param name="contextViewModel">The context view model for this command.</param>
        /// <param name="areModifierKeysPressed">Are modifier keys pressed or not. If they are the command might or should be redirected.</param>
        /// <param name="redirectionCommand">OUT:The command to redirect to, if this method returns true.</param>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Lets a modifier-key click redirect this command to another command for creating a
            // Persona under the context entity.
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, contextViewModel.EntityId, "Persona", areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Gets the value of "Execute Async"
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PersonaDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context UI.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The persona dialog is initialised from the pattern context with the dialog query
            // depth and shown as a dialog owned by the calling view.
            var dialogToShow = ViewModelService.InitViewModel<PersonaDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialogToShow, contextView);
        }
    }
}

/*
 * Adds a command to pattern view models that creates an actor under the "AdditionalChildren"
 * setting, using the actor dialog model and actor view model as type arguments of the generic
 * create base class. The dialog, the creation and the execution all run in that base class. This
 * class only supplies the setting name, the pattern context type, the position and the redirection
 * rule.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(300)]
    public class PatternUseCaseCommandsCreateActorCommand
        : CreateViewWithDialogCmd<ViewModel, ActorDialogModel, ActorViewModel>
    {
        /// <summary>
        /// "AdditionalChildren" goes to the base constructor. The persona scenario create command
        /// passes the same value, so both creations use one setting.
        /// </summary>
        public PatternUseCaseCommandsCreateActorCommand()
            : base("AdditionalChildren")
        {
        }

        #region IsViewModelCommandRedirected

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is decided by an extension method on the context view model, from its
            // own EntityId, the kind "Actor" and the modifier-key state. That call also fills
            // redirectionCommand.
            return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "Actor", areModifierKeysPressed, out redirectionCommand);
        }

        #endregion

        /// <summary>
        /// Decides whether the command shall be executed asynchronously 
        /// (<see cref="ContextExecutionInfo"/>) or synchronously (default). 
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ActorDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        #region Execute

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The pattern context and view are passed straight to the base execution.
            base.Execute(contextViewModel, contextView);
        }

        #endregion
    }
}

using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="ClassCommandsCreateClassCommand" />
    /// </summary>
    [CommandPosition(2600)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    public class ClassCommandsCreateClassCommand : GenericCreateViewWithDialogCmd<ClassDialogModel>
    {
        /// <summary>
        /// The IsViewModelCommandRedirected
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="areModifierKeysPressed">The areModifierKeysPressed<see cref="bool"/></param>
        /// <param name="redirectionCommand">The redirectionCommand<see cref="IViewModelCommand"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool IsViewModelCommandRedirected(
            ViewModel contextViewModel,
            bool areModifierKeysPressed,
            out IViewModelCommand redirectionCommand)
        {
            // The type name is passed as the literal "Class"; it must match the name the
            // redirection check expects for class creation.
            return contextViewModel.IsCreateViewModelCommandRedirected(
                DevianceContextEntityId,
                "Class",
                areModifierKeysPressed,
                out redirectionCommand);
        }

        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="ClassDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ClassDialogModel inputViewModel)
        {
            // Delegates unchanged, so the asynchronous choice for creating a nested class is the
            // generic command's.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Uses the generic create-with-dialog flow for a class created in the context of
            // another class.
            base.Execute(contextViewModel, contextView);
        }
    }
}

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="ClassCommandsCreateAttributeCommand" />
    /// </summary>
    [CommandPosition(2100)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IAttribute")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    public class ClassCommandsCreateAttributeCommand : GenericCreateViewWithDialogCmd<AttributeDialogModel>
    {
        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="AttributeDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, AttributeDialogModel inputViewModel)
        {
            // Delegates unchanged, so whether the attribute creation runs asynchronously is
            // decided by the generic create command.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Uses the generic create-with-dialog flow; the attributes above bind this command to
            // classes and mark it as creating attributes.
            base.Execute(contextViewModel, contextView);
        }
    }
}

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="ClassCommandsCreateMethodCommand" />
    /// </summary>
    [CommandPosition(2200)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IMethod")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    public class ClassCommandsCreateMethodCommand : GenericCreateViewWithDialogCmd<MethodDialogModel>
    {
        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="MethodDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, MethodDialogModel inputViewModel)
        {
            // Delegates unchanged, so the asynchronous choice for creating a method is the generic
            // command's.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// The Execute
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="contextView">The contextView<see cref="object"/></param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Uses the generic create-with-dialog flow; unlike the constructor and destructor
            // commands, no method kind or declaration is preset.
            base.Execute(contextViewModel, contextView);
        }
    }
}

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Defines the <see cref="ClassCommandsCreateEnumerationCommand" />
    /// </summary>
    [CommandPosition(2300)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
    public class ClassCommandsCreateEnumerationCommand : GenericCreateViewWithDialogCmd<EnumerationDialogModel>
    {
        /// <summary>
        /// The GetExecuteAsync
        /// </summary>
        /// <param name="contextViewModel">The contextViewModel<see cref="ViewModel"/></param>
        /// <param name="inputViewModel">The inputViewModel<see cref="EnumerationDialogModel"/></param>
        /// <returns>The <see cref="bool"/></returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, EnumerationDialogModel inputViewModel)
        {
            // Delegates unchanged, so the asynchronous choice for creating an enumeration is the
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
            // Uses the generic create-with-dialog flow; the attributes bind this command to
            // classes and mark it as creating enumerations.
            base.Execute(contextViewModel, contextView);
        }
    }
}

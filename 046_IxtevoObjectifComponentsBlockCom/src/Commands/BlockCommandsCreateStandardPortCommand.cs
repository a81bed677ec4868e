using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System.Diagnostics.CodeAnalysis;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Shown on blocks and creates StandardPort entities; all behaviour comes from the generic
    /// create-with-dialog base.
    /// </summary>
    [CommandPosition(2500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
    public class BlockCommandsCreateStandardPortCommand : GenericCreateViewWithDialogCmd<StandardPortDialogModel>
    {
        /// <summary>
        /// Returns the boolean flag indicating whether the operation which trigger this command will be executed asynchronously.
        /// </summary>
        /// <param name="contextViewModel">Context view model to be used for command.</param>
        /// <param name="inputViewModel">The dialog view model to be set up.</param>
        /// <returns>True or False.</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, StandardPortDialogModel inputViewModel)
        {
            // Kept as an override point; the async choice is the base class's.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}

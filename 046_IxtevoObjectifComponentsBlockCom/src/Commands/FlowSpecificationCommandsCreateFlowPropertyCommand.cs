/*
 * Creates a flow property under a flow specification through FlowPropertyDialogModel. Both
 * overrides only call the base, so the create flow is the one GenericCreateViewWithDialogCmd
 * provides.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Tied to FlowSpecification entities, declared to create FlowProperty entities, at position
    /// 500.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
    [CommandPosition(500)]
    public class FlowSpecificationCommandsCreateFlowPropertyCommand : GenericCreateViewWithDialogCmd<FlowPropertyDialogModel>
    {
        /// <summary>
        /// Delegates unchanged, so the base decides whether the create runs asynchronously.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockViewModels.FlowPropertyDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

    }
}

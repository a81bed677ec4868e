/*
 * Adds a property to a block value type through a dialog. When the dialog is filled,
 * InsertDialogModel removes the dialog model from the view model factory and passes it to the view
 * model service as a child of the selected element. The type of the context view model decides
 * which parent the property is inserted under.
 */
using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// These attributes tie the command to BlockValueType entities, declare that it creates
    /// BlockValueTypeProperty entities and give it position 500.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty")]
    [CommandPosition(500)]
    public class BlockValueTypeCommandsCreateBlockValueTypePropertyCommand : GenericCreateViewWithDialogCmd<BlockValueTypePropertyDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockValueTypePropertyDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void InsertDialogModel(ViewModel contextViewModel, BlockValueTypePropertyDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model is removed from the factory before it is passed on as the insertion
            // input.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            // The node case is checked first. For a node, the insert goes under its ValueType
            // rather than under the node itself.
            if (contextViewModel is BlockValueTypeNodeViewModel)
            {
                ViewModelService.InsertViewModelAndQueryResult<BlockValueTypeNodeBlockValueTypePropertyViewModel>(
                    (contextViewModel as BlockValueTypeNodeViewModel).ValueType,
                    dialogModel,
                    "ChildBlockValueTypeProperties",
                    0,
                    executeAsync);
            }
            else if (contextViewModel is BlockValueTypeViewModel)
            {
                // A plain value type view model is itself the parent, with the same child
                // collection name and the same 0 argument.
                ViewModelService.InsertViewModelAndQueryResult<BlockValueTypePropertyViewModel>(
                    contextViewModel,
                    dialogModel,
                    "ChildBlockValueTypeProperties",
                    0,
                    executeAsync);
            }
            else
            {
                // Any other context uses the overload that takes no parent view model and no child
                // collection name.
                ViewModelService.InsertViewModelAndQueryResult<BlockValueTypePropertyViewModel>(
                    dialogModel,
                    0);
            }
        }
    }
}

/*
 * Saves a block value-type dialog and closes its view, storing the value type either as a diagram
 * node or as a plain element. Execute branches on the type of the dialog's parent. A node dialog
 * parent with no entity id is inserted, and one that already has an id is updated; any other
 * parent goes through the generic save action. BeginExecute runs Execute on a background task,
 * keeps IsWorking set while it runs, and reports each exception of a failed task to the error
 * provider.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockValueTypeDialogSaveCommand : ViewModelCommand<BlockValueTypeDialogModel>, IAsyncViewModelCommand
    {

        public override void Execute(BlockValueTypeDialogModel contextViewModel, object contextView)
        {
            // In the node branch the parent node dialog carries the entity id and the lane, so it
            // is the parent, not the dialog itself, that gets saved.
            if (contextViewModel.ParentViewModel is BlockValueTypeNodeDialogModel)
            {
                var parentDialogModel = contextViewModel.ParentViewModel as BlockValueTypeNodeDialogModel;
                // The parent is taken out of the view-model factory before it is inserted or
                // updated, in both cases.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(parentDialogModel);
                // A null EntityId marks a node that has never been stored, so it is inserted;
                // otherwise the existing entity is updated.
                if (parentDialogModel.EntityId == null)
                {
                    this.InsertNodeViewModel(parentDialogModel);
                }
                else
                {
                    ViewModelService.UpdateViewModel(parentDialogModel);
                }
            }
            else
            {
                contextViewModel.ExecuteSaveAction<BlockValueTypeDialogModel, BlockValueTypeViewModel>(false);
            }
            // These steps run only after the save returned without throwing. If the save throws,
            // the view stays open and the continuation in BeginExecute resets IsWorking instead.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertNodeViewModel(BlockValueTypeNodeDialogModel nodeDialogModel)
        {
            // The owner is the node dialog's parent, which receives the new node and is also
            // passed as the view model to refresh.
            var owner = nodeDialogModel.ParentViewModel;

            // With a lane, the diagram service inserts the node together with its lane reference;
            // without one, the node goes straight into an owner collection.
            if (nodeDialogModel.ContainerDiagramLane != null)
            {
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService",
                    "InsertNodeWithNodeReferences", 
                    owner, new List<ViewModel>{nodeDialogModel, nodeDialogModel.ContainerDiagramLane}, new List<ViewModel>{owner});
            }
            else
            {
                ViewModelService.InsertViewModelAndQueryResult<BlockValueTypeNodeViewModel>(owner, 
                    nodeDialogModel, GetOwnerCollectionName(owner));
            }
        }

        /// <summary>
        /// Matches the exact runtime type name, so only a BlockDiagramWindowModel maps to
        /// ValueTypeNodes; every other owner, including subclasses, maps to AdditionalChildren.
        /// </summary>
        public string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            if (contextViewModel.GetType().FullName ==
                "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel")
            {
                return "ValueTypeNodes";
            }

            return "AdditionalChildren";
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() =>
                {
                    Execute((BlockValueTypeDialogModel)contextViewModel, contextView);
                });
            task.ContinueWith(c =>
                {
                    // The continuation runs whether the task succeeded or failed; on failure each
                    // inner exception of the aggregate is reported separately.
                    if (task.IsFaulted && task.Exception != null)
                    {
                        foreach (Exception exception in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }

                    IsWorking = false;
                });
        }
    }
}

/*
 * Saves a BlockInterfaceOperation dialog, either directly through Execute or on a background task
 * through BeginExecute. A dialog without an EntityId is inserted as a new operation under its
 * parent view model, and one with an id is updated in place. After that the dialog is marked clean
 * and its view closed. The owner collection for an insert is looked up from the parent's full type
 * name and falls back to "AdditionalChildren". BeginExecute raises IsWorking, and both Execute and
 * the task continuation clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for saving the dialog data.
    /// </summary>
    [CommandPosition(500), CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
    public class BlockInterfaceOperationDialogSaveCommand : ViewModelCommand<BlockInterfaceOperationDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Maps a parent view model's full type name to the collection that receives the new
        /// operation; the ElementGroupItemViewModel entry maps to an empty name.
        /// </summary>
        private readonly Dictionary<string, string> _ownerCollectionDictionary = new Dictionary<string, string>
        {
            { "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockInterfaceNodeBlockInterfaceViewModel", "Operations" },
            { "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockInterfaceViewModel", "Operations" },
            { "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel", string.Empty }
        };

        /// <summary>
        /// The standard execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(BlockInterfaceOperationDialogModel contextViewModel, object contextView)
        {
            // The dialog model is removed from the factory, with its children, before anything is
            // saved; the insert and update calls below still work on this same instance.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, withChildren: true);

            var parent = contextViewModel.ParentViewModel;
            // A null EntityId marks a dialog that was never persisted, so the operation is
            // inserted rather than updated.
            if (contextViewModel.EntityId == null)//process add new item
            {
                var asBlockInterfaceNode = parent as BlockInterfaceNodeViewModel;
                if (asBlockInterfaceNode != null)
                {
                    // For a node parent, the operation goes under the node's BlockInterface, and
                    // the collection name is looked up from the BlockInterface's type, not the
                    // node's.
                    ViewModelService.InsertViewModelAndQueryResult<BlockInterfaceNodeBlockInterfaceOperationViewModel>(asBlockInterfaceNode.BlockInterface, contextViewModel, GetOwnerCollectionName(asBlockInterfaceNode.BlockInterface));
                }
                else
                {
                    // Any other parent is used directly as the owner; if parent is null,
                    // GetOwnerCollectionName returns an empty name.
                    ViewModelService.InsertViewModelAndQueryResult<BlockInterfaceOperationViewModel>(parent, contextViewModel, GetOwnerCollectionName(parent));
                }
            }
            else//process edit item
            {
                ViewModelService.UpdateViewModel(contextViewModel);
            }
            // The dialog is marked clean and the command idle before the view closes; on the
            // BeginExecute path the continuation clears IsWorking again.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }



        /// <summary>
        /// Gets the name of the owner collection
        /// </summary>
        /// <param name="contextViewModel">The dialog view model</param>
        private string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            // A null view model gives an empty name, and so does an empty dictionary.
            if (contextViewModel == null || !this._ownerCollectionDictionary.Any())
            {
                return string.Empty;
            }

            var typeName = contextViewModel.GetType().FullName;
            // Example: a parent whose full type name is the BlockInterfaceViewModel key yields
            // "Operations", while a type missing from the dictionary yields "AdditionalChildren".
            if (this._ownerCollectionDictionary.ContainsKey(typeName))
            {
                return this._ownerCollectionDictionary[typeName];
            }
            return "AdditionalChildren";
        }

        /// <summary>
        /// The async execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking is set before the task starts, so the command reads as busy for the whole
            // background save.
            IsWorking = true;
            var beginExecute = Task.Factory.StartNew(() =>
                {
                    // The cast requires a BlockInterfaceOperationDialogModel; any other type makes
                    // the task fault, and that fault is reported in the continuation.
                    this.Execute((BlockInterfaceOperationDialogModel)contextViewModel, contextView);
                });

            // The continuation runs whether the task succeeded or faulted, so IsWorking is reset
            // in both cases.
            beginExecute.ContinueWith(c =>
                {
                    if (beginExecute.IsFaulted && beginExecute.Exception != null)
                    {
                        // Each inner exception of the task's AggregateException is passed to
                        // ErrorProvider separately instead of being rethrown.
                        foreach (var exception in beginExecute.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(exception);
                        }
                    }
                    IsWorking = false;
                });
        }
    }
}

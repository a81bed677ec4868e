/*
 * Saves a Block dialog and closes its view, either through the dialog's generic save action or,
 * when the dialog sits under a BlockNodeDialogModel, by inserting or updating that node model
 * through ViewModelService. BeginExecute runs Execute on a background task and owns the IsWorking
 * flag: it sets it before starting the task and clears it in a continuation that also reports each
 * inner exception to ErrorProvider. A new node goes through a diagram service operation when it
 * has a container lane, or otherwise into an owner collection chosen by the owner's runtime type
 * name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Saves dialog changes, closes dialog.
    /// </summary>
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockDialogSaveCommand : ViewModelCommand<BlockDialogModel>, IAsyncViewModelCommand
    {
        public override void Execute(BlockDialogModel contextViewModel, object contextView)
        {
            // The parent's type picks the save path, and in the node branch it is the parent node
            // dialog, not this dialog, that gets inserted or updated.
            var nodeDialogModel = contextViewModel.ParentViewModel as BlockNodeDialogModel;
            if (nodeDialogModel != null)
            {
                InsertOrUpdateNodeViewModel(nodeDialogModel);
            }
            else
            {
              contextViewModel.ExecuteSaveAction<BlockDialogModel, BlockViewModel>(false);
            }

            // Runs after either save path, but if saving throws it is skipped, so the view stays
            // open and, when run through BeginExecute, only the continuation clears IsWorking.
            OnSaveFinished(contextViewModel, contextView);
        }

        private void OnSaveFinished(ViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsDirty = false;
            IsWorking = false;

            ViewModelService.ViewService.CloseView(contextView);
        }

        private void InsertOrUpdateViewModel(BlockDialogModel contextViewModel)
        {
            // removing contecxt view model from factory, will clear the RshipViewModels already set in the dialog model
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            if (contextViewModel.EntityId == null)
            {
                InsertViewModel(contextViewModel);
            }
            else
            {
                UpdateViewModel(contextViewModel);
            }
        }

        private void InsertOrUpdateNodeViewModel(BlockNodeDialogModel nodeDialogModel)
        {
            // removing contecxt view model from factory, will clear the RshipViewModels already set in the dialog model
            ViewModelFactory.RemoveViewModelInstanceFromFactory(nodeDialogModel, true);

            // A null EntityId marks a node that has never been stored, so it is inserted, while
            // any other id leads to an update of the existing entity.
            if (nodeDialogModel.EntityId == null)
            {
                InsertNodeViewModel(nodeDialogModel);
            }
            else
            {
                UpdateViewModel(nodeDialogModel);
            }
        }

        private void InsertNodeViewModel(BlockNodeDialogModel nodeDialogModel)
        {
            // The owner is the node dialog's own parent and serves as the insert context in both
            // branches below.
            var ownerViewModel = nodeDialogModel.ParentViewModel;          
            if (nodeDialogModel.ContainerDiagramLane != null)
            {
                // insert node with reference lane
                var param1 = new List<ViewModel> { nodeDialogModel, nodeDialogModel.ContainerDiagramLane };
                var param2 = new List<ViewModel> { ownerViewModel };

                // The node and its lane travel together in the first list and the owner alone in
                // the second, so the diagram service receives the lane reference along with the
                // node.
                ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService",
                                                "InsertNodeWithNodeReferences",
                                                ownerViewModel, param1, param2);
            }
            else
            {
                // Without a lane the node goes into the collection named by
                // GetOwnerCollectionName, for example "BlockNodes" when the owner is a
                // BlockDiagramWindowModel.
                ViewModelService.InsertViewModelAndQueryResult<BlockNodeViewModel>(ownerViewModel, nodeDialogModel,
                                                                                GetOwnerCollectionName(ownerViewModel));
            }
        }

        private void InsertViewModel(BlockDialogModel contextViewModel)
        {
            ViewModelService.InsertViewModelAndQueryResult<BlockViewModel>(contextViewModel);
        }

        private void UpdateViewModel(ViewModel contextViewModel)
        {
            ViewModelService.UpdateViewModel(contextViewModel);
        }

        /// <summary>
        /// Collections: contains the owner element collection
        /// </summary>
        private readonly Dictionary<string, string> _ownerCollectionDictionary = new Dictionary<string, string>
                                                                                    {
                                                                                        {"Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel", "BlockNodes"}
                                                                                    };

        /// <summary>
        /// Returns name of the target OwnerCollection (where new viewmodel is inserted) for the given owner higher level viewmodel
        /// </summary>
        private string GetOwnerCollectionName(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                // A null owner yields an empty collection name instead of an exception.
                return string.Empty;
            }

            var contextViewModelTypeName = contextViewModel.GetType().FullName;

            if (_ownerCollectionDictionary.ContainsKey(contextViewModelTypeName))
            {
                return _ownerCollectionDictionary[contextViewModelTypeName];
            }

            // Any owner type not in the dictionary, that is any type other than
            // BlockDiagramWindowModel, falls back to "AdditionalChildren".
            return "AdditionalChildren";
        }

        #region Async
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            // The cast assumes the context is a BlockDialogModel, and any other type makes the
            // task fault with an InvalidCastException, which the continuation then reports.
            var beginExecute = Task.Factory.StartNew(() => Execute((BlockDialogModel)contextViewModel, contextView));
            beginExecute.ContinueWith(c =>
            {
                // The continuation runs whether the task completed or faulted, and only a fault
                // has exceptions, each inner exception of the AggregateException being reported
                // separately.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }

		#endregion
	}
}

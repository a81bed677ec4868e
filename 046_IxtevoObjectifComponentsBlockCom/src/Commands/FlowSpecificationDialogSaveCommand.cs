/*
 * Saves a flow specification dialog and closes its window. Inside a node dialog, the node is
 * inserted when it has no EntityId yet and updated otherwise. Inserts go through the block diagram
 * service with the lane when the node has one, else into the parent's owner collection. Any other
 * dialog uses the generic save extension. BeginExecute runs Execute on a background task and
 * reports exceptions.
 */
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class FlowSpecificationDialogSaveCommand : ViewModelCommand<FlowSpecificationDialogModel>, IAsyncViewModelCommand
    {
	    public override void Execute(FlowSpecificationDialogModel contextViewModel, object contextView)
        {
			if (contextViewModel.ParentViewModel is FlowSpecificationNodeDialogModel nodeDialogModel)
			{
				// The node dialog is removed from the view-model factory before the insert or
				// update.
				nodeDialogModel.RemoveViewModelInstanceFromFactory(true);
				// A null EntityId marks a node that has not been stored yet.
				if (nodeDialogModel.EntityId == null)
				{
					InsertNodeViewModel(nodeDialogModel);
				}
				else
				{
					ViewModelService.UpdateViewModel(nodeDialogModel, false);
				}
			}
			else
			{
				contextViewModel.ExecuteSaveAction<FlowSpecificationDialogModel, FlowSpecificationViewModel>(false);
			}

            // Every path ends here: the dialog is marked clean and the window is closed.
            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

		private void InsertNodeViewModel(FlowSpecificationNodeDialogModel nodeDialogModel)
		{
			var contextViewModel = nodeDialogModel.ParentViewModel;
			// With a lane, the node and lane are inserted together, scoped to the parent. Without
			// one, the node goes straight into the collection named by GetOwnerCollectionName.
			if (nodeDialogModel.ContainerDiagramLane != null)
			{
				ViewModelService.ExecuteOperation(
					"Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService",
					"InsertNodeWithNodeReferences",
					contextViewModel,
					new List<ViewModel> { nodeDialogModel, nodeDialogModel.ContainerDiagramLane },
					new List<ViewModel> { contextViewModel });
			}
			else
			{
				ViewModelService.InsertViewModelAndQueryResult<FlowSpecificationNodeViewModel>(
					contextViewModel,
					nodeDialogModel,
					GetOwnerCollectionName(contextViewModel));
			}
		}

		/// <summary>
		/// Exact type-name match: BlockDiagramWindowModel gets FlowSpecificationNodes; every other
		/// type gets AdditionalChildren.
		/// </summary>
		public string GetOwnerCollectionName(ViewModel contextViewModel)
		{
			return (contextViewModel.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDiagramWindowModel") ? "FlowSpecificationNodes" : "AdditionalChildren";
		}

		/// <summary>
		/// IsWorking stays true until the continuation clears it, including after a fault, whose
		/// inner exceptions go to ErrorProvider.
		/// </summary>
		public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;

            var task = Task.Factory.StartNew(() =>
            {
                Execute((FlowSpecificationDialogModel)contextViewModel, contextView);
            });

            task.ContinueWith((c) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }
	}
}

/*
 * Moves block elements onto a package by drag and drop. CanHandleDrop and DropOn share one filter
 * for the synchronized block types. DropOn sends all matching elements to the block service in one
 * move call and then removes them from the caller's drag list.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.Constants;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions
{
    /// <summary>
    /// The extension to drop block elements on packages(aka. BlockLanes) and
    /// synchronize their package(aka. BlockLane) after the drop operation is completed.
    /// </summary>
    public class BlockElementsOnPackageDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Id for the block element service.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService";

        /// <summary>
        /// Move operation to change the package(aka. BlockLanes) of a block element.
        /// </summary>
        private const string MoveOperationName = "MoveElementsToPackage";

        /// <inheritdoc cref="ViewModelDropExtension{TViewModel}.Priority"/>
        public override int Priority
        {
            get
            {
                return 100;
            }
        }

        /// <inheritdoc cref="ViewModelDropExtension{TViewModel}.CanHandleDrop"/>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Any drop type other than Move is rejected here, and the next check rejects any
            // location other than On.
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }

            // A target is refused if it has no entity id, if its type is anything but the package
            // entity, or if it lacks write access.
            if (!(targetViewModel.EntityId != null && targetViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" && targetViewModel.EntityId.HasWriteAccessKind()))
            {
                return false;
            }

            // Dragged items outside the synchronized type list are ignored here. The check needs
            // at least one matching element, and All then requires write access on each of them,
            // so one read-only element blocks the whole drop.
            var blockElements = GetBlockViewModelsToSynchronizeBlockLanePackage(remainingDragViewModels);
            if (blockElements.Count > 0)
            {
                return blockElements.All(i => i.HasWriteAccessKind);
            }

            return false;
        }


        private List<ViewModel> GetBlockViewModelsToSynchronizeBlockLanePackage(List<ViewModel> remainingDragViewModels)
        {
            return remainingDragViewModels.Where(v =>
                IsBlockElementToSynchronizeBlockLanePackage(v)).ToList();
        }

        /// <inheritdoc cref="ViewModelDropExtension{TViewModel}.DropOn"/>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // The selection is rebuilt from the current list rather than taken from CanHandleDrop.
            // With no match, the method returns and the list stays untouched.
            var blockElements = GetBlockViewModelsToSynchronizeBlockLanePackage(remainingDragViewModels);
            if (!blockElements.Any())
            {
                return;
            }

            // The parent list starts with the target and adds each element's current parent.
            // Distinct collapses repeats, so three elements from one lane plus one already in the
            // target leave just the target and that lane.
            List<ViewModel> parentsOfBlockElements = new List<ViewModel>();
            parentsOfBlockElements.Add(targetViewModel); // The owner
            parentsOfBlockElements.AddRange(blockElements.Select(dragViewModel => dragViewModel.ParentViewModel));

            ViewModelService.ExecuteOperation(ModelServiceId, MoveOperationName, targetViewModel, blockElements, parentsOfBlockElements.Distinct(), false, null);

            // Moved elements leave the ref list, so the caller's list keeps only the items this
            // extension did not handle.
            remainingDragViewModels.RemoveAll(blockElements.Contains);
        }

        private bool IsBlockElementToSynchronizeBlockLanePackage(ViewModel viewModel)
        {
            return viewModel.EntityId != null && BlockDiagramConstants.SemanticTypeFullNamesToSynchronizeBlockLanePackage.Contains(viewModel.EntityId.EntityTypeId);
        }
    }
}

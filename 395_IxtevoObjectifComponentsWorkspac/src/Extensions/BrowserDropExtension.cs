/*
 * Handles dropping dragged entity view models onto, above or below a browser entry by running
 * operations of one drag-and-drop model service. CanHandleDrop decides from access rights whether
 * a drop is allowed. The DropAbove, DropBelow and DropOn methods then pick an operation name and
 * pass the target, the dragged items and the view models to refresh to
 * ViewModelService.ExecuteOperation. Each drop method empties the caller's list afterwards.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions
{
    /// <summary>
    /// A <see cref="ViewModelDropExtension{T}"/> to handle operations a dragged <see cref="WorkspaceEntityViewModel"/> above/on/below a browser entry.
    /// </summary>
    public class BrowserDropExtension : ViewModelDropExtension<ViewModel>
    {
        #region Model Service Operation Ids

        /// <summary>
        /// Operation names sent to the service: DropAbove and DropBelow use the two insert names,
        /// and DropOn picks move, link or copy from the drop type.
        /// </summary>
        private const string InsertElementAboveOperationName = "InsertElementAbove";
        private const string InsertElementBelowOperationName = "InsertElementBelow";
        private const string CopyEntityOperationName = "CopyEntity";
        private const string MoveEntityOperationName = "MoveEntity";
        private const string LinkEntityOperationName = "LinkEntity";

        #endregion

        #region Model Service Ids

        /// <summary>
        /// Service id passed as the first argument of every ExecuteOperation call in this class.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";

        #endregion

        /// <inheritdoc />
        public override int Priority
        {
            get
            {
                // The smallest int value, so no other extension can report a lower priority.
                return int.MinValue;
            }
        }

        #region ViewModelDropExtension overrides

        #region CanHandleDrop

        /// <inheritdoc />
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // The target itself must be writable. Without an entity id there is nothing to write
            // to, so the drop is refused before the dragged items are looked at.
            if (targetViewModel == null || targetViewModel.EntityId == null || !targetViewModel.EntityId.HasWriteAccessKind())
            {
                return false;
            }

            switch (dropType)
            {
                case DragDropType.Move:
                    // A move changes the dragged entities, so each one needs write access. An
                    // empty list is refused even though All would return true for it.
                    return remainingDragViewModels.Count > 0 && remainingDragViewModels.All(i => i.HasWriteAccessKind);
                case DragDropType.Link:
                case DragDropType.Copy:
                    // Link and copy only read the dragged entities, so read access on each is
                    // enough.
                    return remainingDragViewModels.Count > 0 && remainingDragViewModels.All(i => i.HasReadAccessKind);
            }

            // Any other drop type is refused.
            return false;
        }

        #endregion

        #region DropAbove

        /// <inheritdoc />
        public override void DropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DropBetween(targetViewModel, remainingDragViewModels, InsertElementAboveOperationName);
            // Emptying the list passed by ref shows the caller that every dragged item was handled
            // by this one call.
            remainingDragViewModels.Clear();
        }

        #endregion

        #region DropBelow

        /// <inheritdoc />
        public override void DropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            DropBetween(targetViewModel, remainingDragViewModels, InsertElementBelowOperationName);
            remainingDragViewModels.Clear();
        }

        /// <summary>
        /// Call model service operation for drop between two elements.
        /// </summary>
        /// <param name="targetViewModel">The target element.</param>
        /// <param name="remainingDragViewModels">The remaining dragged elements.</param>
        /// <param name="operationName">The operation name.</param>
        private static void DropBetween(ViewModel targetViewModel, IEnumerable<ViewModel> remainingDragViewModels, string operationName)
        {
            var currentViewModels = new List<ViewModel>();
            // Inserting between siblings changes the children of the target's parent. That parent
            // is the only view model named in the last argument.
            currentViewModels.Add(targetViewModel.ParentViewModel);

            ViewModelService.ExecuteOperation(ModelServiceId, operationName, targetViewModel, remainingDragViewModels, currentViewModels);
        }

        #endregion

        #region DropOn

        /// <inheritdoc />
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            var currentViewModels = new List<ViewModel>();
            currentViewModels.Add(targetViewModel);
            // Besides the target, each dragged item's parent is listed, because a move, link or
            // copy can change both ends.
            currentViewModels.AddRange(remainingDragViewModels.Select(dragViewModel => dragViewModel.ParentViewModel));

            switch (dropType)
            {
                case DragDropType.Move:
                    // Distinct keeps each instance once. For example, two items dragged from the
                    // same parent instance add that parent only once.
                    ViewModelService.ExecuteOperation(ModelServiceId, MoveEntityOperationName, targetViewModel, remainingDragViewModels, currentViewModels.Distinct());
                    break;
                case DragDropType.Link:
                    ViewModelService.ExecuteOperation(ModelServiceId, LinkEntityOperationName, targetViewModel, remainingDragViewModels, currentViewModels.Distinct());
                    break;
                case DragDropType.Copy:
                    ViewModelService.ExecuteOperation(ModelServiceId, CopyEntityOperationName, targetViewModel, remainingDragViewModels, currentViewModels.Distinct());
                    break;
            }

            // The list is cleared even for a drop type that has no case above, and then no
            // operation runs.
            remainingDragViewModels.Clear();
        }

        #endregion

        #endregion
    }
}

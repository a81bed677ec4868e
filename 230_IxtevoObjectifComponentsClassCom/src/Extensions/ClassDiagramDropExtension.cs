/*
 * Decides whether dragged class members and classes can land on a class diagram target, and turns
 * accepted drops into named operations on the drag-and-drop service. CanHandleDrop asks the two
 * private checks about each dragged view model. DropOn, DropAbove and DropBelow each take the
 * items they accept out of the shared remaining list and pass them to DropBetween. DropBetween
 * runs one service operation and asks for the target's parent to be redrawn. Items a method does
 * not accept stay in the list for other handlers.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public class ClassDiagramDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        /// Operation names sent to the service named by ModelServiceId: the above and below inserts
        /// serve reordering, and move and copy serve drops onto a class.
        /// </summary>
        private const string InsertElementAboveOperationName = "InsertElementAbove";
        private const string InsertElementBelowOperationName = "InsertElementBelow";
        private const string MoveEntityOperationName = "MoveEntity";
        private const string CopyEntityOperationName = "CopyEntity";
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";

        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // CanDropOn takes the target by ref, so a class node target is replaced by its Class
            // inside this lambda, and later checks in the same call see the class view model.
            return remainingDragViewModels.Any(viewModel => CanDropOn(ref targetViewModel, viewModel) || this.CanDropAboveOrBelow(targetViewModel, viewModel));
        }

        /// <summary>
        /// True only when the target is a method, attribute, event, property or delegate view
        /// model; the dragged item's type is not checked here. Null inputs, or dropping an item on
        /// itself, give false.
        /// </summary>
        private bool CanDropAboveOrBelow(ViewModel targetViewModel, ViewModel dropViewModel)
        {
            if (targetViewModel == null || dropViewModel == null || targetViewModel == dropViewModel)
            {
                return false;
            }

            if (targetViewModel is ClassNodeMethodViewModel)
            {
                return true;
            }

            if (targetViewModel is ClassNodeAttributeViewModel)
            {
                return true;
            }

            if (targetViewModel is ClassNodeClassEventViewModel)
            {
                return true;
            }

            if (targetViewModel is ClassNodeClassPropertyViewModel)
            {
                return true;
            }

            if (targetViewModel is ClassNodeDelegateViewModel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when the target is a class, either directly or through a diagram class node. The
        /// ref parameter swaps a class node for its Class, so the caller works on the class from
        /// then on.
        /// </summary>
        private bool CanDropOn(ref ViewModel targetViewModel, ViewModel dropViewModel)
        {
            if (targetViewModel == null || dropViewModel == null || targetViewModel == dropViewModel)
            {
                return false;
            }

            if (targetViewModel is ClassDiagramClassNodeViewModel)
            {
                targetViewModel = ((ClassDiagramClassNodeViewModel)targetViewModel).Class;
            }

            if (targetViewModel is ClassNodeClassViewModel)
            {
                return true;
            }

            return false;
        }

        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            List<ViewModel> dropOnViewModels = new List<ViewModel>();
            // Loops over a copy so that items can be removed from the caller's list during
            // iteration. The first match also rewrites targetViewModel, so the operation below
            // receives the class rather than the diagram node.
            foreach (var dragViewModel in remainingDragViewModels.ToList())
            {
                if (CanDropOn(ref targetViewModel, dragViewModel))
                {
                    dropOnViewModels.Add(dragViewModel);
                    remainingDragViewModels.Remove(dragViewModel);
                }
            }

            if (dropType == DragDropType.Move)
            {
                this.DropBetween(targetViewModel, dropOnViewModels, MoveEntityOperationName);
            }
            else if (dropType == DragDropType.Copy)
            {
                this.DropBetween(targetViewModel, dropOnViewModels, CopyEntityOperationName);
            }
        }

        public override void DropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Reordering is move-only, so on a copy nothing is taken from the list and other
            // handlers still see every item.
            if (dropType != DragDropType.Move)
            {
                return;
            }

            List<ViewModel> dropBetweenViewModels = new List<ViewModel>();
            foreach (var dragViewModel in remainingDragViewModels.ToList())
            {
                if (CanDropAboveOrBelow(targetViewModel, dragViewModel))
                {
                    dropBetweenViewModels.Add(dragViewModel);
                    remainingDragViewModels.Remove(dragViewModel);
                }
            }

            this.DropBetween(targetViewModel, dropBetweenViewModels, InsertElementAboveOperationName);
        }

        public override void DropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return;
            }

            List<ViewModel> dropBetweenViewModels = new List<ViewModel>();
            foreach (var dragViewModel in remainingDragViewModels.ToList())
            {
                if (CanDropAboveOrBelow(targetViewModel, dragViewModel))
                {
                    dropBetweenViewModels.Add(dragViewModel);
                    remainingDragViewModels.Remove(dragViewModel);
                }
            }

            this.DropBetween(targetViewModel, dropBetweenViewModels, InsertElementBelowOperationName);
        }

        private void DropBetween(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, string operationName)
        {
            // An empty selection makes no service call, so nothing is redrawn.
            if (!dragViewModels.Any())
            {
                return;
            }

            List<ViewModel> redrawViewModels = new List<ViewModel>();
            // Only the target's parent is passed for redraw.
            redrawViewModels.Add(targetViewModel.ParentViewModel);

            ViewModelService.ExecuteOperation(ModelServiceId, operationName, targetViewModel, dragViewModels, redrawViewModels, false, null);
        }
    }
}

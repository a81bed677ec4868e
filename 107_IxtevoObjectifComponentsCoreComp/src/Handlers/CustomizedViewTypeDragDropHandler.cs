/*
 * Adjusts drag-and-drop onto one activity view model type, which it identifies by its exact full
 * type name string. DragOver keeps the base class result and only rewrites the drag effect. If
 * every dragged item is a query row and the proposed effect is Move, the effect becomes Link.
 * IsViewModelAllowDropOn checks that target's drops item by item through the base overload. All
 * other targets go unchanged to the base implementation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class CustomizedViewTypeDragDropHandler : ExtendableDragDropStateMachine
    {
        [SemanticEventHandler(SemanticEvents.DragOver)]
        public override HandlerResponse DragOver(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // The base runs first and its response is returned as is; the code below only changes
            // dragEventArgs.Effects afterwards.
            var result = base.DragOver(semanticEventParams);

            var args = (ViewDragOverEventParams)semanticEventParams;
            var dragEventArgs = args.EventArgs as DragEventArgs;

            // Every condition must hold. All returns true for an empty DragViewModels, so an empty
            // but non-null drag list with a Move effect also becomes Link.
            if (args.TargetViewModel != null)
                if (args.TargetViewModel.GetType().FullName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityRealizeActivityViewModel")
                    if (args.DragViewModels != null)
                        if (args.DragViewModels.All(FakeLinkOperationForViewModel))
                            if (dragEventArgs != null)
                                if (dragEventArgs.Effects == DragDropEffects.Move)
                                    dragEventArgs.Effects = DragDropEffects.Link;

            return result;
        }

        /// <summary>
        /// Matches on the exact runtime full type name, so a subclass of the row view model does
        /// not count; null items make the whole drag fail the check.
        /// </summary>
        private static bool FakeLinkOperationForViewModel(ViewModel dragViewModel)
        {
            if (dragViewModel == null)
            {
                return false;
            }

            var types = new List<string>{
                "Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.RowViewModel"
            };
            return types.Contains(dragViewModel.GetType().FullName);
        }

        protected override bool IsViewModelAllowDropOn(ViewModel targetViewModel, IEnumerable<ViewModel> dragViewModels, DragDropType dropType)
        {
            if (targetViewModel == null)
            {
                return false;
            }

            if (targetViewModel.GetType().FullName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.ActivityRealizeActivityViewModel")
            {
                if (dragViewModels == null || !dragViewModels.Any())
                {
                    return false;
                }

                // For example, two dragged rows give isMultiDrop true, and one row gives false;
                // every item gets the same flag, and any single refusal rejects the whole drop.
                var isMultiDrop = dragViewModels.Count() > 1;
                return dragViewModels.All(vm => IsViewModelAllowDropOn(vm, targetViewModel, dropType, isMultiDrop));
            }

            return base.IsViewModelAllowDropOn(targetViewModel, dragViewModels, dropType);
        }
    }
}

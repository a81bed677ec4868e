/*
 * Drag-drop state machine for the project plan. It refuses any drag that includes a
 * CreateActivityViewModel or a GridFilterViewModel; every other drag is decided by the base class.
 * UpdateDragDropState only forwards to the base implementation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
public class ProjectPlanDragDropHandler : ExtendableDragDropStateMachine
    {
        #region Modify DragDrop state
        protected override void UpdateDragDropState(object containerElement, object targetElement, ViewDropLocation location)
        {
            base.UpdateDragDropState(containerElement, targetElement, location);
        }
        #endregion

        public override bool AreDraggable(IEnumerable<ViewModel> dragViewModels)
        {
            // A single such item anywhere among the dragged view models blocks the whole drag.
            if (dragViewModels.OfType<CreateActivityViewModel>().Any()
                || dragViewModels.OfType<GridFilterViewModel>().Any())
                return false;

            return base.AreDraggable(dragViewModels);
        }

    } // class ProjectPlanDragDropHandler
} // namespace

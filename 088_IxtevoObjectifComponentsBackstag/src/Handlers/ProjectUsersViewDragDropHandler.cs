/*
 * Drag-and-drop handler for the project users view that adds no members, so all its behaviour
 * comes from ExtendableDragDropStateMachine.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using static Ixtevo.RiaFramework.RiaViewModel.Handler.DragDropStateMachine;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Handlers
{
    public class ProjectUsersViewDragDropHandler : ExtendableDragDropStateMachine
    {
    }
}

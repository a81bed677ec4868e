/*
 * Data grid drag-and-drop handler using only inherited ExtendableDragDropStateMachine behaviour.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class XamDataGridDragDropHandler : ExtendableDragDropStateMachine
    {
    }
}

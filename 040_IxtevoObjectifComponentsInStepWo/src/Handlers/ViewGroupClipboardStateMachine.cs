namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Handlers
{
    /// <summary>
    /// Statemachine for handling Core copy and paste operations for ViewGroup.
    /// </summary>
    public class ViewGroupClipboardStateMachine : CoreComponent.CoreViewModels.Handlers.ExtendableClipboardStateMachine
    {
    }
}

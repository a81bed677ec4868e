using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    /// <summary>
    /// Default implementation of a state machine for handling workspace clipboard interactions.
    /// </summary>
    public class XamDataGridClipboardStateMachine
        : ExtendableClipboardStateMachine
    { }
}

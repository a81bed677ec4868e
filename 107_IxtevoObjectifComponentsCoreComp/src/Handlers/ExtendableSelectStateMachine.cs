/*
 * SelectStateMachine subtype that adds nothing; several handlers derive from it.
 */
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    public class ExtendableSelectStateMachine : SelectStateMachine
    {
    }
}

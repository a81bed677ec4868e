/*
 * A class with only an empty parameterless constructor and no state.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
  public class StateMachineEvents {
    
    public StateMachineEvents() {
    }
  }
}

/*
 * Declares the StateMachineEvents class in the entity wrapper namespace, with no fields, methods
 * or state of its own.
 */
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers;



namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers
{
  /// <summary>
  /// Public and non-static, so callers can create it through the implicit parameterless
  /// constructor.
  /// </summary>
  public class StateMachineEvents
  {
  }
}

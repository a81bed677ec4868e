/*
 * Declares a public class with no members of any kind.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers
{
  public class StateMachineEvents
  {
  }
}

/*
 * Declares an empty class with no members or behavior.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
  public class StateMachineEvents
  {
  }
}

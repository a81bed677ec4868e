/*
 * Prevents a stereotype from getting a second state machine behaviour in the same context. Using
 * the context of the behaviour's state machine, it asks for a state machine already assigned to
 * the stereotype, passing the behaviour's own Id. If one is found, it returns a message carrying
 * the stereotype name and that state machine's name.
 */
using NHibernate;

using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  public class StereoTypeBehaviourValidationExtension : EntityExtensionBase<StereoTypeBehaviour>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validate;
    }

    public override string OnValidate(ISession session, StereoTypeBehaviour stereoTypeBehaviour)
    {
      if (!stereoTypeBehaviour.IsEntityDeleted)
      {
        var context = stereoTypeBehaviour.StateMachine.GetElementContext();
        // StateMachine and StereoType are dereferenced without null checks, so both must be set
        // for a behaviour that is not deleted.
        var existingStateMachine = IStateMachineExtension.GetAssignedStateMachineForContext(session, stereoTypeBehaviour.StereoType, context, false, stereoTypeBehaviour.Id);
        if (existingStateMachine != null)
          return string.Format("_MESSAGE_|ProcessStateMachine_Exception_StereotypeBehaviourAlreadyExists|{0}|{1}",
            stereoTypeBehaviour.StereoType.Name,
            existingStateMachine.Name);
        
      }
      return string.Empty;
    }
  }
}

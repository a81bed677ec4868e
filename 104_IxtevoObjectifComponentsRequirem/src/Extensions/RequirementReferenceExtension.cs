using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Extensions
{
    /// <summary>
    /// An entity extension for changes on a requirement reference.
    ///
    /// Used to change the state of the requirement the changes are on.
    /// </summary>
    public class RequirementReferenceExtension : EntityWrapperExtensionBase<RequirementReference>
    {
        /// <inheritdoc />
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.OnDelete | EntityExtensionType.OnSave | EntityExtensionType.OnUpdate;
        }

        /// <inheritdoc />
        public override void OnSave(RiaSession session, RequirementReference requirementReference)
        {
            // Like update and delete, a reference saved without a requirement has no state to change.
            if (requirementReference.Requirement == null) { return; }
            StateHandler.ChangeState(session, requirementReference.Requirement.Instance, StateMachineEvents.STATEMACHINE_EVENT_REQUIREMENTREFERENCESCHANGED);
        }

        /// <inheritdoc />
        public override void OnUpdate(RiaSession session, RequirementReference requirementReference, string propertyName)
        {
            // A reference without a requirement has no state to change, so update skips it.
            if (requirementReference.Requirement == null) { return; }
            StateHandler.ChangeState(session, requirementReference.Requirement.Instance, StateMachineEvents.STATEMACHINE_EVENT_REQUIREMENTREFERENCESCHANGED);
        }

        /// <inheritdoc />
        public override void OnDelete(RiaSession session, RequirementReference requirementReference)
        {
            // Same guard as update: deleting a detached reference triggers nothing.
            if (requirementReference.Requirement == null) { return; }
            StateHandler.ChangeState(session, requirementReference.Requirement.Instance, StateMachineEvents.STATEMACHINE_EVENT_REQUIREMENTREFERENCESCHANGED);
        }
    }
}

/*
 * Turns a write of an event name into a command on the process state machine service, sending the
 * element together with a FindStateViewData that carries the name. Reading always yields an empty
 * string, so the property acts as a write-only trigger. Setting requires the element to have a
 * stereotype and then a current state, checked in that order. The internal helpers let the wrapper
 * variant run the same checks with its own type name in the message.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class TriggerEventExtensionSchemaProperty : VirtualExtensionSchemaPropertyBase<IElement, string>
    {
        private const string ProcessStateMachineServiceId = "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.ProcessStateMachineService";
        private const string FindStateAndTriggerStateChangeId = "FindStateAndTriggerStateChange";
        private const string NoStereoTypeException = "_MESSAGE_|ExtensionService_Exceptions_TriggerEventStereoTypeNotSet|{0}|_METALOCALIZATIONKEY_{1}";
        private const string NoCurrentStateException = "_MESSAGE_|ExtensionService_Exceptions_TriggerEventCurrentStateNotSet|{0}|{1}";

        public override string PropertyName => "TriggerEvent";

        public override string PropertyNameLocalizationKey => "VirtualExtensionSchemaProperty_Element_TriggerEvent";

        public override string GetValue(RiaSession session, IElement propertyOwner)
        {
            //Trigger can't be get
            return string.Empty;
        }

        public override void SetValue(RiaSession session, IElement propertyOwner, string value)
        {
            // Null or empty means there is no event to fire, so nothing is checked or sent;
            // whitespace is not skipped and goes on to the checks.
            if (string.IsNullOrEmpty(value))
                return;

            if (propertyOwner.StereoType == null)
            {
                throw new Exception(string.Format(NoStereoTypeException, value, propertyOwner.GetType().FullName));
            }

            InternalSetValue(session, propertyOwner, value);
        }

        /// <summary>
        /// Checks only the current state, not the stereotype, so callers must run the stereotype
        /// check first, as SetValue and the wrapper's use of AssertStereoType do.
        /// </summary>
        internal void InternalSetValue(RiaSession session, IElement propertyOwner, string value)
        {
            if (propertyOwner.CurrentState == null)
            {
                throw new Exception(string.Format(NoCurrentStateException, value, propertyOwner.StereoType.Name));
            }

            var findState = new FindStateViewData {EventName = value};

            session.ExecuteCommand(
                ProcessStateMachineServiceId,
                FindStateAndTriggerStateChangeId,
                propertyOwner,
                findState);
        }

        internal void AssertStereoType(IElement contextElement, string value, Type entityType)
        {
            if (contextElement.StereoType == null)
            {
                throw new Exception(string.Format(NoStereoTypeException, value, entityType.FullName));
            }
        }

        /// <summary>
        /// Types assignable to IState are refused here, so the trigger is not offered on them even
        /// where the base assignability check would pass.
        /// </summary>
        public override bool IsAvailableForType(Type propertyOwnerType)
        {
            if (typeof(IState).IsAssignableFrom(propertyOwnerType))
            {
                return false;
            }

            return base.IsAvailableForType(propertyOwnerType);
        }
    }
}

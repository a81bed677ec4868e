/*
 * Offers the trigger-event property on domain entity wrappers by unwrapping the instance to an
 * IElement and reusing the internal checks and command of a private
 * TriggerEventExtensionSchemaProperty.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class TriggerEventWrapperExtensionSchemaProperty : VirtualExtensionSchemaPropertyBase<IDomainEntityWrapper, string>
    {
        private readonly TriggerEventExtensionSchemaProperty _triggerEventProperty = new TriggerEventExtensionSchemaProperty();

        public override string PropertyName => _triggerEventProperty.PropertyName;

        public override string PropertyNameLocalizationKey => _triggerEventProperty.PropertyNameLocalizationKey;

        public override string GetValue(RiaSession session, IDomainEntityWrapper propertyOwner)
        {
            var elementInstance = GetElementInstance(propertyOwner);

            return _triggerEventProperty.GetValue(session, elementInstance);
        }

        public override void SetValue(RiaSession session, IDomainEntityWrapper propertyOwner, string value)
        {
            // The instance is resolved before the empty-value check, so a wrapper that does not
            // hold an IElement throws even when there is nothing to trigger.
            var elementInstance = GetElementInstance(propertyOwner);
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            // The stereotype check is given the wrapper's type, so the error names the wrapper
            // rather than the unwrapped element. The current-state check and the command then run
            // as for a plain element.
            _triggerEventProperty.AssertStereoType(elementInstance, value, propertyOwner.GetType());
            _triggerEventProperty.InternalSetValue(session, elementInstance, value);
        }

        private IElement GetElementInstance(IDomainEntityWrapper propertyOwner)
        {

            if(propertyOwner.GetInstance() is IElement elementInstance)
            {
                return elementInstance;
            }

            throw new Exception("The property '" + PropertyName + "' is not available for the type '" + propertyOwner.GetType().FullName + "'.");
        }
    }
}

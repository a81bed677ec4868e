/*
 * Offers the owner-path property on domain entity wrappers by unwrapping the wrapped instance and
 * delegating to a private OwnerPathExtensionSchemaProperty, so both share one name, localization
 * key and set of path rules.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public class OwnerPathWrapperExtensionSchemaProperty : VirtualExtensionSchemaPropertyBase<IDomainEntityWrapper, string>
    {
        private readonly OwnerPathExtensionSchemaProperty _ownerPathProperty = new OwnerPathExtensionSchemaProperty();

        public override string PropertyName => _ownerPathProperty.PropertyName;

        public override string PropertyNameLocalizationKey => _ownerPathProperty.PropertyNameLocalizationKey;

        public override string GetValue(RiaSession session, IDomainEntityWrapper propertyOwner)
        {
            // A wrapper whose instance is not an IElement, including a null instance, gets an
            // exception naming the wrapper type rather than a cast error.
            var elementInstance = propertyOwner.GetInstance() as IElement;
            if (elementInstance == null)
            {
                throw new Exception("The property '" + PropertyName + "' is not available for the type '" + propertyOwner.GetType().FullName + "'.");
            }

            return _ownerPathProperty.GetValue(session, elementInstance);
        }

        public override void SetValue(RiaSession session, IDomainEntityWrapper propertyOwner, string value)
        {
            var elementInstance = propertyOwner.GetInstance() as IElement;
            if (elementInstance == null)
            {
                throw new Exception("The property '" + PropertyName + "' is not available for the type '" + propertyOwner.GetType().FullName + "'.");
            }

            // An empty or whitespace value still needs an IElement instance; it is then passed on,
            // where it clears the owner.
            _ownerPathProperty.SetValue(session, elementInstance, value);
        }
    }
}

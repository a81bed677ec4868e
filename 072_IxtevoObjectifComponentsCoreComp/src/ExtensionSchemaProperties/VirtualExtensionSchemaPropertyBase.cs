/*
 * Base for virtual extension schema properties, typed by owner type and value type. Derived
 * classes implement the typed getter and setter. The untyped interface members cast to those types
 * and forward the call, so a wrong owner or value type fails with InvalidCastException before any
 * derived code runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public abstract class VirtualExtensionSchemaPropertyBase<TContextType, TPropertyType> : IVirtualExtensionSchemaProperty
    {
        public abstract string PropertyName { get; }

        public abstract string PropertyNameLocalizationKey { get; }

        public Type PropertyType => typeof(TPropertyType);

        public virtual bool CanBeRequired => true;

        public virtual bool CanSetValue => true;

        public abstract TPropertyType GetValue(RiaSession session, TContextType propertyOwner);

        public abstract void SetValue(RiaSession session, TContextType propertyOwner, TPropertyType value);

        public virtual bool IsAvailableForType(Type propertyOwnerType)
        {
            // Availability follows assignability: a property declared for IElement is offered for
            // every type implementing it.
            return typeof(TContextType).IsAssignableFrom(propertyOwnerType);
        }

        bool IVirtualExtensionSchemaProperty.IsMatchingPropertyName(string propertyNameToCheck)
        {
            return IsMatchingPropertyName(propertyNameToCheck);
        }

        public virtual bool IsMatchingPropertyName(string propertyNameToCheck)
        {
            // An exact, case-sensitive ordinal comparison; being virtual, it can be overridden.
            return PropertyName == propertyNameToCheck;
        }

        object IVirtualExtensionSchemaProperty.GetValue(RiaSession session, object propertyOwner)
        {
            return GetValue(session, (TContextType) propertyOwner);
        }

        void IVirtualExtensionSchemaProperty.SetValue(RiaSession session, object propertyOwner, object value)
        {
            // A null value passes the cast when the value type is a reference type such as string.
            SetValue(session, (TContextType) propertyOwner, (TPropertyType) value);
        }
    }
}

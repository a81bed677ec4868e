/*
 * Defines the read-only TempId virtual property once for any owner type, so subclasses only supply
 * GetValue and SetValue for their owner. It reports the name TempId and says the property can be
 * neither required nor set. It excludes IState owners on top of whatever the base class allows. It
 * accepts both TempId and TempRefId as names, so a lookup by either name finds this same property.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties
{
    public abstract class TempIdExtensionSchemaPropertyBase<TContextType>
        : VirtualExtensionSchemaPropertyBase<TContextType, string>, ITempIdVirtualProperty
    {
        public const string TempIdPropertyName = "TempId";
        public const string TempRefIdPropertyName = "TempRefId";

        private const string TempIdPropertyLocalizationKey = "VirtualExtensionSchemaProperty_Element_TempId";
        private const string TempIdTempRefIdPropertyLocalizationKey = "VirtualExtensionSchemaProperty_Element_TempIdTempRefId";

        public abstract override string GetValue(RiaSession session, TContextType propertyOwner);

        public abstract override void SetValue(RiaSession session, TContextType propertyOwner, string value);

        public override string PropertyName
        {
            get { return TempIdPropertyName; }
        }

        public override string PropertyNameLocalizationKey
        {
            get { return TempIdPropertyLocalizationKey; }
        }

        public string TempRefIdPropertyLocalizationKey
        {
            get { return TempIdTempRefIdPropertyLocalizationKey; }
        }

        public override bool CanBeRequired
        {
            get { return false; }
        }

        public override bool CanSetValue
        {
            get { return false; }
        }

        public override bool IsAvailableForType(Type propertyOwnerType)
        {
            if (!base.IsAvailableForType(propertyOwnerType))
            {
                return false;
            }

            // An IState owner is rejected even when the base check passes, so such types never
            // list this property.
            if (typeof(IState).IsAssignableFrom(propertyOwnerType))
            {
                return false;
            }

            return true;
        }

        public override bool IsMatchingPropertyName(string propertyNameToCheck)
        {
            // The string == operator compares ordinally and is case-sensitive, so "tempid" or a
            // null name returns false.
            if (propertyNameToCheck == TempIdPropertyName || propertyNameToCheck == TempRefIdPropertyName)
            {
                return true;
            }

            return false;
        }
    }
}

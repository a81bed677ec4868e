/*
 * Copies user-defined property values from a remote element state onto a local activity. For each
 * visible property type of the activity's stereotype, matching remote property types (same name
 * and type) first supply their default values. Matching remote user properties then supply actual
 * values, so a remote value replaces a default written earlier for the same property. Each value
 * is read through a typed accessor chosen by property type, with enum values translated by name
 * instead of id, and turned into a string. UpdateUserDefinedProperty skips writes that would only
 * repeat the stereotype default, and the last step parses the string back and writes it through
 * the element's typed setters.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Helper for the Usage of Userdefined properties
    /// </summary>
    public static class UserdefinedPropertiesHelper
    {
        /// <summary>
        /// Updates the userdefined properties of a specific target activity based on the given elementstate
        /// </summary>
        /// <param name="session">The RiaSession</param>
        /// <param name="contextActivity">The Activity to update</param>
        /// <param name="remoteElement">The elementstate against the update will be done. This elementstate can be elementstate of the current activity. It can also be differ to it</param>
        public static void UpdateProperties(RiaSession session, Activity contextActivity, ElementStateExchangeViewData remoteElement)
        {
            // Local property types come from the activity's stereotype as resolved in the
            // session's project; hidden ones are filtered out below, so hidden local properties
            // are never changed here.
            IEnumerable<IPropertyType> propertyTypes = contextActivity.StereoType.GetPropertyTypes(session.GetProject());
            var remoteUserProperties = remoteElement.AllProperties.Items;
            var remotePropertyTypes = remoteElement.PropertyTypes.Items;
            foreach (var propertyType in propertyTypes.Where(cur => !cur.IsHidden))
            {
                // Remote property types match on name and type and must not be hidden; the remote
                // side can offer several such candidates, which the callee narrows.
                var updatableRemotePropertyTypes = remotePropertyTypes.Where(cur =>
                    cur.Name == propertyType.Name &&
                    cur.Type == propertyType.Type &&
                    !cur.IsHidden);

                // Defaults go first: both calls write the same local property by name, so a
                // matching remote property written afterwards replaces the default.
                UpdatePropertiesByRemotePropertyTypes(
                    session,
                    contextActivity,
                    updatableRemotePropertyTypes,
                    propertyType,
                    remoteElement);

                // Remote properties are matched only by property type name and type, not by id,
                // and no hidden flag is checked here.
                var updatableRemoteProperties = remoteUserProperties.Where(cur =>
                    cur.PropertyTypeName == propertyType.Name &&
                    cur.PropertyTypetype == propertyType.Type);

                UpdatePropertiesRemoteProperties(session, contextActivity, updatableRemoteProperties, propertyType, remotePropertyTypes);
            }
        }

        /// <summary>
        /// Applies the default values of the matching remote property types to the activity.
        /// </summary>
        private static void UpdatePropertiesByRemotePropertyTypes(
            RiaSession session, 
            Activity contextActivity, 
            IEnumerable<PropertyTypeViewData> updatableRemotePropertyTypes, 
            IPropertyType propertyType, 
            ElementStateExchangeViewData remoteElement)
        {
            // With several candidates, only those owned by the remote element's stereotype are
            // kept; e.g. three matches with one owned by that stereotype leave one, and none owned
            // leaves zero, so nothing is written. A single match is used whatever its owner.
            if (updatableRemotePropertyTypes.Count() > 1)
            {
                updatableRemotePropertyTypes = updatableRemotePropertyTypes.Where(cur => cur.OwnerEntityId.Id == remoteElement.StereoTypeId.Id);
            }

            foreach (var remotePropertyType in updatableRemotePropertyTypes)
            {
                // For enum types this returns null, since the default-value accessor has no enum
                // case, so the enum helper below supplies the value.
                var valueBasedOnThePropertyType = GetValueBasedOnThePropertyType(remotePropertyType.DefaultValue, remotePropertyType.Type);
                if (remotePropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    // The remote default's OwnerEntityId is matched against the narrowed candidate
                    // ids to find the remote enum definition.
                    valueBasedOnThePropertyType = GetValueBasedOnTheEnumPropertyType(propertyType, updatableRemotePropertyTypes, remotePropertyType.DefaultValue);
                }

                // Each remaining candidate writes in turn, so when several remain the last one's
                // default stays.
                UpdateUserDefinedProperty(session, contextActivity, propertyType, valueBasedOnThePropertyType);
            }
        }

        /// <summary>
        /// Applies the actual values of the matching remote user properties to the activity.
        /// </summary>
        private static void UpdatePropertiesRemoteProperties(
            RiaSession session,
            Activity contextActivity,
            IEnumerable<UserPropertyViewData> updatableRemoteProperties,
            IPropertyType propertyType,
            IEnumerable<PropertyTypeViewData> remotePropertyTypes)
        {
            // Several matching remote properties are ignored entirely unless the local property
            // type belongs directly to the activity's own stereotype; a single match is always
            // applied.
            if (updatableRemoteProperties.Count() > 1 && propertyType.Parent.Id != contextActivity.StereoType.Id)
            {
                return; 
            }

            foreach (var remoteProperty in updatableRemoteProperties)
            {
                var valueBasedOnThePropertyType = GetValueBasedOnThePropertyType(remoteProperty, remoteProperty.PropertyTypetype);
                if (remoteProperty.PropertyTypetype == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    // Here the full remote property type list is searched, using the property's
                    // PropertyTypeId.
                    valueBasedOnThePropertyType = GetValueBasedOnTheEnumPropertyType(propertyType, remotePropertyTypes, remoteProperty);
                }

                UpdateUserDefinedProperty(session, contextActivity, propertyType, valueBasedOnThePropertyType);
            }
        }

        /// <summary>
        /// Determines the enum value name for the given remote property, matching the remote enum values by name.
        /// </summary>
        /// <param name="propertyType">The local property type.</param>
        /// <param name="remotePropertyTypes">The remote property types.</param>
        /// <param name="remoteProperty">The remote property.</param>
        /// <returns>The name of the enum value, or the local default value if the remote values do not match.</returns>
        private static object GetValueBasedOnTheEnumPropertyType(IPropertyType propertyType, IEnumerable<PropertyTypeViewData> remotePropertyTypes, UserPropertyViewData remoteProperty)
        {
            // Fallback is the name of the local default enum value, or null when the local type
            // has no default.
            object newValueAsObject = null;
            if (propertyType != null && propertyType.DefaultValue != null)
            {
                newValueAsObject = propertyType.DefaultValue.ValueAsEnumValue.Name;
            }

            // Only a remote property type that carries an enum definition and is the remote
            // property's own type qualifies.
            var remoteEnumPropertyType = remotePropertyTypes.FirstOrDefault(cur => cur.EnumPropertyType != null && cur.Id == remoteProperty.PropertyTypeId.Id);
            if (remoteEnumPropertyType == null)
            {
                return newValueAsObject;
            }

            // Every local enum value name must exist among the remote names; extra remote values
            // are allowed. Example: local {Low, High} against remote {Low, Mid, High} passes;
            // against remote {Low, Mid} it fails because High is missing, and the local default is
            // returned.
            var bothPropertyHasTheSameValues = (propertyType as IEnumPropertyType).Values.All(cur =>
                    remoteEnumPropertyType.EnumPropertyType.Values.Items.Any(innerCur => innerCur.Name == cur.Name));

            if (bothPropertyHasTheSameValues == false)
            {
                return newValueAsObject;
            }

            // The remote value id is only meaningful in the remote definition, so it is resolved
            // there and its name returned, since the local enum setter works by name.
            var convertedRemoteProperty = remoteEnumPropertyType.EnumPropertyType.Values.Items.FirstOrDefault(cur => cur.Id == remoteProperty.ValueAsEnumValueId.Id);
            if (convertedRemoteProperty == null)
            {
                // An id not found among the remote values yields null rather than the local
                // default; null is later written as an empty string.
                return null;
            }

            return convertedRemoteProperty.Name;
        }

        /// <summary>
        /// Determines the enum value name for the given remote default value, matching the remote enum values by name.
        /// </summary>
        /// <param name="propertyType">The local property type.</param>
        /// <param name="remotePropertyTypes">The remote property types.</param>
        /// <param name="remoteProperty">The remote default value.</param>
        /// <returns>The name of the enum value, or the local default value if the remote values do not match.</returns>
        private static object GetValueBasedOnTheEnumPropertyType(IPropertyType propertyType, IEnumerable<PropertyTypeViewData> remotePropertyTypes, DefaultPropertyViewData remoteProperty)
        {
            object newValueAsObject = null;
            if (propertyType != null && propertyType.DefaultValue != null)
            {
                newValueAsObject = propertyType.DefaultValue.ValueAsEnumValue.Name;
            }

            // Unlike the user-property overload, the remote definition is found through the
            // default value's OwnerEntityId rather than a property type id.
            var remoteEnumPropertyType = remotePropertyTypes.FirstOrDefault(cur => cur.EnumPropertyType != null && cur.Id == remoteProperty.OwnerEntityId.Id);
            if (remoteEnumPropertyType == null)
            {
                return newValueAsObject;
            }

            // Same check as the user-property overload: every local value name must appear among
            // the remote names.
            var bothPropertyHasTheSameValues = (propertyType as IEnumPropertyType).Values.All(cur =>
                    remoteEnumPropertyType.EnumPropertyType.Values.Items.Any(innerCur => innerCur.Name == cur.Name));

            if (bothPropertyHasTheSameValues == false)
            {
                return newValueAsObject;
            }

            var convertedRemoteProperty = remoteEnumPropertyType.EnumPropertyType.Values.Items.FirstOrDefault(cur => cur.Id == remoteProperty.ValueAsEnumValueId.Id);
            if (convertedRemoteProperty == null)
            {
                return null;
            }

            return convertedRemoteProperty.Name;
        }

        /// <summary>
        /// Writes one value onto an element, skipping it when it would only repeat the stereotype
        /// default on an element that has no own property yet.
        /// </summary>
        private static void UpdateUserDefinedProperty(RiaSession session, object entityOrWrapper, IPropertyType propertyType, object newValue)
        {
            // Accepts either an element or a wrapper around one; anything else becomes null and
            // the call does nothing.
            var entityAsElement = entityOrWrapper is IDomainEntityWrapper
                                      ? ((IDomainEntityWrapper)entityOrWrapper).GetInstance() as IElement
                                      : entityOrWrapper as IElement;

            if (entityAsElement == null || propertyType == null)
            {
                return;
            }

            var contextProjectOrOrganization = session.GetContext();
            var stereotypeForTheEntityAsElement = entityAsElement.StereoType;
            // Null becomes an empty string; ToString formats numbers and dates with the current
            // culture, the same culture TryParse uses when the string is parsed back.
            var newValueAsString = newValue == null ? string.Empty : newValue.ToString();
            var defaultValueAsString = default(string);
            // The stereotype default is looked up only when the property type has one; otherwise
            // it stays null and the comparison below can never match.
            if (propertyType.DefaultValue != null)
            {
                defaultValueAsString = stereotypeForTheEntityAsElement.GetPropertyTypeDefaultValueAsString(propertyType.Name, contextProjectOrOrganization);
            }

            var property = entityAsElement.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyType.Name));
            // A value equal to the default is not written when the element has no property of that
            // name, so no property is created just to repeat the default; an existing property is
            // still overwritten, e.g. reset to the default.
            if (newValueAsString.Equals(defaultValueAsString) && property == null)
            {
                return;
            }

            UpdateUserDefindedPropertyByPropertyType(session, propertyType, newValueAsString, entityAsElement, contextProjectOrOrganization);
        }

        /// <summary>
        /// Converts the string to the property type's value kind and stores it through the matching
        /// element setter, throwing when the string does not parse.
        /// </summary>
        private static void UpdateUserDefindedPropertyByPropertyType(RiaSession session, IPropertyType propertyType, string newValueAsString, IElement entityAsElement, IElement contextProjectOrOrganization)
        {
            // Formula property types are never written.
            if (propertyType.Type.IsFormulaPropertyTypeType())
            {
                return;
            }

            // Types without a case here, such as auto-increment and byte-array properties, fall
            // through and are not written.
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    bool boolValue;
                    // bool.TryParse accepts "True" and "False" in any letter case, which is what a
                    // boxed bool's ToString yields; an empty string throws.
                    if (bool.TryParse(newValueAsString, out boolValue))
                    {
                        entityAsElement.SetPropertyValueAsBool(session, propertyType.Name, boolValue, contextProjectOrOrganization);
                        return;
                    }

                    // The message is a pipe-separated resource key followed by the property name.
                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|{0}", propertyType.Name));
                case PropertyTypeType.PTT_ENUMPROPERTY:
                        // Enum values are set by value name, as produced by the enum helpers.
                        entityAsElement.SetPropertyValueAsEnumValue(session, propertyType.Name, newValueAsString, contextProjectOrOrganization);
                        return;

                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    long longValue;
                    // Only whole numbers parse; e.g. "3.5" or an empty string throws.
                    if (long.TryParse(newValueAsString, out longValue))
                    {
                        entityAsElement.SetPropertyValueAsLong(session, propertyType.Name, longValue, contextProjectOrOrganization);
                        return;
                    }

                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{0}", propertyType.Name));
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    double doubleValue;
                    if (double.TryParse(newValueAsString, out doubleValue))
                    {
                        entityAsElement.SetPropertyValueAsDouble(session, propertyType.Name, doubleValue, contextProjectOrOrganization);
                        return;
                    }

                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{0}", propertyType.Name));
                case PropertyTypeType.PTT_LINKPROPERTY:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                    entityAsElement.SetPropertyValueAsString(session, propertyType.Name, newValueAsString, contextProjectOrOrganization);
                    return;

                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    // An empty value deletes the element's property through the session instead of
                    // storing a date.
                    if (string.IsNullOrEmpty(newValueAsString))
                    {
                        var remoteProperty = entityAsElement.GetProperty(propertyType.Name, contextProjectOrOrganization);
                        session.Delete(remoteProperty);
                        return;
                    }

                    DateTime DateTimeValue;
                    if (DateTime.TryParse(newValueAsString, out DateTimeValue))
                    {
                        entityAsElement.SetPropertyValueAsDateTime(session, propertyType.Name, DateTimeValue, contextProjectOrOrganization);
                        return;
                    }

                    throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{0}", propertyType.Name));
            }
        }

        /// <summary>
        /// Picks the accessor matching the property type; enum and any other unlisted type give
        /// null, which callers replace or pass on as an empty string.
        /// </summary>
        private static object GetValueBasedOnThePropertyType(UserPropertyViewData viewData, PropertyTypeType type)
        {
            if (viewData == null)
            {
                return null;
            }

            switch (type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return viewData.ValueAsBool;

                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                    return viewData.ValueAsLong;

                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return viewData.ValueAsDouble;

                case PropertyTypeType.PTT_LINKPROPERTY:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                    return viewData.ValueAsString;

                case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                    return viewData.ValueAsByteArray;

                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    return viewData.ValueAsDateTime;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Defaults are read for fewer types than user properties: link, large-string, XHTML, date
        /// and byte-array defaults give null here and reach the writer as an empty string.
        /// </summary>
        private static object GetValueBasedOnThePropertyType(DefaultPropertyViewData viewData, PropertyTypeType type)
        {
            if (viewData == null)
            {
                return null;
            }

            switch (type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return viewData.ValueAsBool;

                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                    return viewData.ValueAsLong;

                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return viewData.ValueAsDouble;

                case PropertyTypeType.PTT_STRINGPROPERTY:
                    return viewData.ValueAsString;

                default:
                    return null;
            }
        }
    }
}

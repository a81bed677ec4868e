/*
 * Extension methods on the entity property-type model that create, read, compare and copy a type's
 * default value, choosing the value slot by the PropertyTypeType kind. CreateDefaultValue lazily
 * builds a default IProperty, attaches it to the type and seeds the slot for that kind.
 * GetPropertyTypeDefaultValue and GetPropertyTypeDefaultValueAsString read that slot back, as a
 * boxed object or as text. CanCopySimpleDefaultPropertyValueFrom guards
 * CopySimpleDefaultPropertyValue, which copies only scalar slots between two defaults of the same
 * kind. GetEnumPropertyType resolves the enum-specific subtype through the session when needed.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    public static class IPropertyTypeExtension
    {
        /// <summary>
        /// Creates a new default value and assigns to the given property type.
        /// </summary>
        /// <param name="propertyType">The property type for which the new default value is created.</param>
        /// <returns>The new default value.</returns>
        public static Entities.IProperty CreateDefaultValue(this Entities.IPropertyType propertyType)
        {
            Entities.IProperty defaultValue = null;
            // An existing default is reused, so repeated calls return the same instance instead of
            // replacing the stored default.
            if (propertyType.DefaultValue != null)
            {
                defaultValue = propertyType.DefaultValue;
            }
            else
            {
                defaultValue = new Entities.IProperty();
                defaultValue.PropertyType = propertyType;
                // The new default is attached to the property type before the switch runs, so it
                // stays attached to the type even when the switch throws for a kind it does not
                // handle.
                propertyType.DefaultValue = defaultValue;

                // Each handled kind seeds the slot it uses with a neutral value: false for
                // booleans, 0 for numeric and autoincrement (long) and for formula (double), an
                // empty string for the three text kinds, and null for references, enums, byte
                // arrays and dates.
                switch (propertyType.Type)
                {
                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        defaultValue.ValueAsBool = false;
                        break;
                    case PropertyTypeType.PTT_CODEPROPERTY:
                        throw new NotImplementedException("DefaultValue for PropertyTypeType.PTT_CODEPROPERTY is not implemented.");
                    case PropertyTypeType.PTT_COMPROPERTY:
                        throw new NotImplementedException("DefaultValue for PropertyTypeType.PTT_COMPROPERTY is not implemented.");
                    case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    case PropertyTypeType.PTT_PROCESSREFERENCEPROPERTY:
                        defaultValue.ValueAsReference = null;
                        break;
                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        defaultValue.ValueAsEnumValue = null;
                        break;
                    case PropertyTypeType.PTT_LINKPROPERTY:
                        throw new NotImplementedException("DefaultValue for PropertyTypeType.PTT_LINKPROPERTY is not implemented.");
                    case PropertyTypeType.PTT_NUMERICPROPERTY:
                        defaultValue.ValueAsLong = 0;
                        break;
                    case PropertyTypeType.PTT_STRINGPROPERTY:
                    case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    case PropertyTypeType.PTT_XHTMLPROPERTY:
                        defaultValue.ValueAsString = string.Empty;
                        break;
                    case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                        // Byte-array defaults carry two slots, the data and its name, and both are
                        // seeded.
                        defaultValue.ValueAsByteArray = null;
                        defaultValue.ValueAsByteArrayName = string.Empty;
                        break;
                    case PropertyTypeType.PTT_DATEPROPERTY:
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        defaultValue.ValueAsDateTime = null;
                        break;
                    case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                        defaultValue.ValueAsLong = 0;
                        break;
                    case PropertyTypeType.PTT_FORMULAPROPERTY:
                        defaultValue.ValueAsDouble = 0;
                        break;
                    default:
                        // Any enum value not listed above ends here, including kinds added to
                        // PropertyTypeType later.
                        throw new Exception("Unknown PropertyTypeType.");
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the IEnumPropertyType instance of the given <see cref="Entities.IPropertyType"/>.
        /// Returns null, if propertyType.Type is different to PropertyTypeType.PTT_ENUMPROPERTY.
        /// </summary>
        public static Entities.IEnumPropertyType GetEnumPropertyType(this Entities.IPropertyType propertyType, RiaSession session)
        {
            // Unlike the other readers in this class, a null property type raises an exception
            // here instead of yielding null.
            if (propertyType == null)
            {
                throw new ArgumentException("propertyType must not be null.");
            }

            // Non-enum kinds return before any unproxying, so the session is only used for enum
            // kinds.
            if (propertyType.Type != PropertyTypeType.PTT_ENUMPROPERTY)
            {
                return null;
            }

            Entities.IEnumPropertyType enumPropertyType = null;
            // An enum-kind instance that does not itself implement IEnumPropertyType is passed to
            // EntityService.UnproxyEntity with the session, and the result is cast; that cast
            // throws InvalidCastException if the returned entity is not an IEnumPropertyType.
            if (propertyType as Entities.IEnumPropertyType == null)
            {
                enumPropertyType = (Entities.IEnumPropertyType)EntityService.UnproxyEntity(session, propertyType);
            }
            else
            {
                enumPropertyType = propertyType as Entities.IEnumPropertyType;
            }

            return enumPropertyType;
        }

        /// <summary>
        /// Null-tolerant wrapper that passes the type's kind and its stored default to the overload
        /// below, so a type without a default yields null.
        /// </summary>
        public static Object? GetPropertyTypeDefaultValue(this Entities.IPropertyType propertyType)
        {
            if (propertyType == null)
            {
                return null;
            }

            return propertyType.Type.GetPropertyTypeDefaultValue(propertyType.DefaultValue);
        }

        /// <summary>
        /// The kind comes from the caller, not from defaultValue.PropertyType, so the caller
        /// decides which slot is read. Text kinds give the string, element references the reference
        /// object, enums the enum value's Name, numeric and autoincrement the long, formula the
        /// double, and booleans the bool. For example, a numeric default whose ValueAsLong is 0
        /// returns a boxed 0L, while one with no long value returns null.
        /// </summary>
        public static Object? GetPropertyTypeDefaultValue(this PropertyTypeType propertyType, Entities.IProperty defaultValue)
        {
            if (defaultValue == null)
            {
                return null;
            }

            switch (propertyType)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                    if (defaultValue.ValueAsString != null)
                    {
                        return defaultValue.ValueAsString;
                    }

                    // A text kind with a null string falls through the later checks, none of which
                    // match a text kind, and reaches the final null.
                    break;
            }

            // Process references are not matched here and end in null, even though
            // CreateDefaultValue seeds them alongside element references.
            if (propertyType == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && defaultValue.ValueAsReference != null)
            {
                return defaultValue.ValueAsReference;
            }

            if (propertyType == PropertyTypeType.PTT_ENUMPROPERTY && defaultValue.ValueAsEnumValue != null)
            {
                return defaultValue.ValueAsEnumValue.Name;
            }

            if (propertyType == PropertyTypeType.PTT_NUMERICPROPERTY)
            {
                if (defaultValue.ValueAsLong.HasValue)
                {
                    return defaultValue.ValueAsLong;
                }
            }

            if (propertyType == PropertyTypeType.PTT_FORMULAPROPERTY)
            {
                if (defaultValue.ValueAsDouble.HasValue)
                {
                    return defaultValue.ValueAsDouble;
                }
            }

            if (propertyType == PropertyTypeType.PTT_BOOLEANPROPERTY)
            {
                if (defaultValue.ValueAsBool.HasValue)
                {
                    return defaultValue.ValueAsBool;
                }
            }

            if (propertyType == PropertyTypeType.PTT_AUTOINCREMENTPROPERTY)
            {
                if (defaultValue.ValueAsLong.HasValue)
                {
                    return defaultValue.ValueAsLong;
                }
            }

            // Reached for kinds without a branch, such as dates and byte arrays, and for any
            // handled kind whose slot is empty.
            return null;
        }

        /// <summary>
        /// Returns true only when both sides exist, the source default has a property type, both
        /// kinds are equal, and that kind is one of the seven scalar kinds. For example, a
        /// string-kind target and an XHTML-kind source give false even though both store their
        /// value in ValueAsString.
        /// </summary>
        public static bool CanCopySimpleDefaultPropertyValueFrom(this Entities.IPropertyType targetPropertyType, Entities.IProperty? sourceDefaultValue)
        {
            if (targetPropertyType == null)
            {
                return false;
            }

            if (sourceDefaultValue?.PropertyType == null)
            {
                return false;
            }

            if (targetPropertyType.Type != sourceDefaultValue.PropertyType.Type)
            {
                return false;
            }

            switch (targetPropertyType.Type)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_FORMULAPROPERTY:
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                    // Änderungen eventuell auch in CopySimpleDefaultPropertyValue eintragen.
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Meant to follow a true result from CanCopySimpleDefaultPropertyValueFrom. That method
        /// also rejects a source without a property type, which this method reads directly when it
        /// compares the two kinds.
        /// </summary>
        public static void CopySimpleDefaultPropertyValue(this Entities.IProperty targetDefaultValue, Entities.IProperty? sourceDefaultValue)
        {
            if (sourceDefaultValue == null)
            {
                throw new ArgumentNullException(nameof(sourceDefaultValue));
            }

            if (targetDefaultValue == null)
            {
                throw new ArgumentNullException(nameof(targetDefaultValue));
            }

            if (targetDefaultValue.PropertyType.Type != sourceDefaultValue.PropertyType.Type)
            {
                throw new ArgumentException("Default value properties habe different types.");
            }

            // Kinds outside these cases, such as references, enums, byte arrays and dates, pass
            // the kind check and leave the target unchanged without an error.
            switch (targetDefaultValue.PropertyType.Type)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    targetDefaultValue.ValueAsString = sourceDefaultValue.ValueAsString;
                    break;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    targetDefaultValue.ValueAsBool = sourceDefaultValue.ValueAsBool;
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    targetDefaultValue.ValueAsLong = sourceDefaultValue.ValueAsLong;
                    break;
                case PropertyTypeType.PTT_FORMULAPROPERTY:
                    targetDefaultValue.ValueAsDouble = sourceDefaultValue.ValueAsDouble;
                    break;
                // Autoincrement shares the long slot with numeric, so both copy ValueAsLong.
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                    targetDefaultValue.ValueAsLong = sourceDefaultValue.ValueAsLong;
                    break;
            }
        }

        /// <summary>
        /// Text counterpart of GetPropertyTypeDefaultValue that reads the type's own default. It
        /// returns an empty string instead of null for a missing type, a missing default, an empty
        /// slot or a kind without a branch.
        /// </summary>
        public static string GetPropertyTypeDefaultValueAsString(this Entities.IPropertyType propertyType)
        {
            if (propertyType == null)
            {
                return string.Empty;
            }

            Entities.IProperty? property = propertyType.DefaultValue;
            if (property == null)
            {
                return string.Empty;
            }

            if (propertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY ||
                propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY ||
                propertyType.Type == PropertyTypeType.PTT_XHTMLPROPERTY)
            {
                if (property.ValueAsString != null)
                {
                    return property.ValueAsString;
                }
            }

            if (propertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && property.ValueAsReference != null)
            {
                // The reference is rendered through whatever ToString override its runtime type
                // provides.
                return property.ValueAsReference.ToString()!;
            }

            if (propertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY && property.ValueAsEnumValue != null)
            {
                return property.ValueAsEnumValue.Name;
            }

            if (propertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY)
            {
                if (property.ValueAsLong.HasValue)
                {
                    return property.ValueAsLong.ToString()!;
                }
            }

            if (propertyType.Type == PropertyTypeType.PTT_FORMULAPROPERTY)
            {
                if (property.ValueAsDouble.HasValue)
                {
                    // The double is formatted with the current culture, so a formula default of
                    // 1.5 can appear as "1,5" under a culture that uses a decimal comma.
                    return property.ValueAsDouble.ToString()!;
                }
            }

            if (propertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY)
            {
                if (property.ValueAsBool.HasValue)
                {
                    // Boolean defaults render as "True" or "False".
                    return property.ValueAsBool.ToString()!;
                }
            }

            if (propertyType.Type == PropertyTypeType.PTT_AUTOINCREMENTPROPERTY)
            {
                if (property.ValueAsLong.HasValue)
                {
                    return property.ValueAsLong.ToString()!;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// True when the type has a context organization, a context project, or both. The argument
        /// is dereferenced directly, so a null property type throws NullReferenceException instead
        /// of returning false.
        /// </summary>
        public static bool HasContextOrganizationOrProject(this Entities.IPropertyType contextPropertyType)
        {
            return contextPropertyType.ContextOrganization != null ||
                    contextPropertyType.ContextProject != null;
        }
    }
}

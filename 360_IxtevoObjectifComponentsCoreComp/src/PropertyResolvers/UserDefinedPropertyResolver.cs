/*
 * Resolves, reads and writes user-defined properties of model elements, using the property types
 * declared on each element's stereotype. Each public entry point casts the owner to IElement, asks
 * the session for the element's context, and then looks for a matching property stored on the
 * element. If none is stored, it falls back to the property type declared on the stereotype (with
 * its substereotypes, then its superstereotypes), and that type's DefaultValue stands in for the
 * property. Two per-instance dictionaries cache stereotype hierarchies and resolved property types
 * by context and stereotype id; entries are only ever added. Reads and writes go through the typed
 * ValueAs... accessors picked by PropertyTypeType, and reported CLR types are read from IProperty
 * once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers
{
    /// <summary>
    /// Implements the logic to resolve Xmi UserDefinedProperties according the models property type definition.
    /// </summary>
    public class UserDefinedPropertyResolver : IPropertyResolver
    {
        /// <summary>
        /// CLR types that GetPropertyType reports for each kind, taken once from the declared types
        /// of IProperty's ValueAs... properties so they match what the read accessors return.
        /// </summary>
        private static readonly Type ValueAsBoolType;
        private static readonly Type ValueAsEnumType;
        private static readonly Type ValueAsStringType;
        private static readonly Type ValueAsDateTimeType;
        private static readonly Type ValueAsDoubleType;
        private static readonly Type ValueAsLongType;
        private static readonly Type ValueAsReferenceType;
        private static readonly Type ValueAsInverseReferencesType;

        private readonly RiaSession _session;
        /// <summary>
        /// Maps "contextId_stereoTypeId" to the stereotype plus all its substereotypes in that
        /// context, filled lazily by GetContextStereoTypeWithSubStereoTypes; entries are never
        /// removed, so later hierarchy changes are not seen by this instance.
        /// </summary>
        private readonly IDictionary<string, IList<IStereoType>> _contextStereoTypeIdToSubstereoTypeCollection;
        /// <summary>
        /// Maps "contextId_stereoTypeId_propertyName_kind" to the resolved property type; only hits
        /// are stored, so a name that cannot be resolved is searched again on every call.
        /// </summary>
        private readonly IDictionary<string, IPropertyType> _stereoTypePropertyTypeToPropertyTypeInstance;

        /// <summary>
        /// Defaults: enum reads return the value's Name, and stereotype lookups scan the whole
        /// substereotype set.
        /// </summary>
        public UserDefinedPropertyResolver(RiaSession session)
        {
            _session = session;
            GetIdForEnumValues = false;
            ResolveAllStereoTypeProperties = true;
            _contextStereoTypeIdToSubstereoTypeCollection = new Dictionary<string, IList<IStereoType>>();
            _stereoTypePropertyTypeToPropertyTypeInstance = new Dictionary<string, IPropertyType>();
        }

        /// <summary>
        /// Runs once per type; the inverse-reference type is built as the closed generic
        /// List&lt;IElement&gt;, the only entry not read from an IProperty accessor.
        /// </summary>
        static UserDefinedPropertyResolver()
        {
            var valueAsInverseReferenceTypeParameter = typeof(IElement);
            ValueAsInverseReferencesType = typeof(List<>).MakeGenericType(valueAsInverseReferenceTypeParameter);

            // Pick one instance property value type for each relevant interface property.
            var propertyInterface = typeof(IProperty);
            // The null-forgiving operator relies on each named property existing on IProperty;
            // nameof keeps the lookup names tied to the interface members.
            ValueAsBoolType = propertyInterface.GetProperty(nameof(IProperty.ValueAsBool))!.PropertyType;
            ValueAsEnumType = propertyInterface.GetProperty(nameof(IProperty.ValueAsEnumValue))!.PropertyType;
            ValueAsStringType = propertyInterface.GetProperty(nameof(IProperty.ValueAsString))!.PropertyType;
            ValueAsDateTimeType = propertyInterface.GetProperty(nameof(IProperty.ValueAsDateTime))!.PropertyType;
            ValueAsDoubleType = propertyInterface.GetProperty(nameof(IProperty.ValueAsDouble))!.PropertyType;
            ValueAsLongType = propertyInterface.GetProperty(nameof(IProperty.ValueAsLong))!.PropertyType;
            ValueAsReferenceType = propertyInterface.GetProperty(nameof(IProperty.ValueAsReference))!.PropertyType;
        }

        /// <summary>
        /// When true, enum reads return the enum value's Id instead of its Name.
        /// </summary>
        public bool GetIdForEnumValues { get; set; }
        /// <summary>
        /// When true, a stereotype lookup scans the stereotype with all substereotypes; when false
        /// only its own property types, before moving to superstereotypes. The cache key does not
        /// include this flag, so results cached before a change keep being returned.
        /// </summary>
        public bool ResolveAllStereoTypeProperties { get; set; }

        #region Resolve public methods

        public bool CanResolveProperty(object? propertyOwner, string propertyName)
        {
            return CanResolveProperty(propertyOwner, propertyName, null);
        }

        /// <summary>
        /// True when the element stores a matching property or its stereotype declares one; owners
        /// that are not elements give false. A declared property with a null default still counts
        /// as resolvable.
        /// </summary>
        public bool CanResolveProperty(object? propertyOwner, string propertyName, PropertyTypeKind? expectedPropertyTypeKind)
        {
            if (!propertyOwner.TryCastToIElement(out IElement? ownerElement))
            {
                return false;
            }

            IElement elementContext = _session.GetContextOrDefault(ownerElement);
            return TryResolveUserDefinedProperty(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out IPropertyType? _, out IProperty? _);
        }

        public bool TryResolveProperty(object? propertyOwner, string propertyName, PropertyTypeKind? expectedPropertyTypeKind)
        {
            if (!propertyOwner.TryCastToIElement(out IElement? ownerElement))
            {
                return false;
            }

            IElement elementContext = _session.GetContextOrDefault(ownerElement);
            return TryResolveUserDefinedProperty(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out IPropertyType? _, out IProperty? _);
        }

        /// <summary>
        /// Outputs are cleared first so a non-element owner yields nulls together with false.
        /// </summary>
        public bool TryResolveProperty(object? propertyOwner, string propertyName, PropertyTypeKind? expectedPropertyTypeKind, out IPropertyType? propertyType, out IProperty? property)
        {
            propertyType = null;
            property = null;
            if (!propertyOwner.TryCastToIElement(out IElement? ownerElement))
            {
                return false;
            }

            IElement elementContext = _session.GetContextOrDefault(ownerElement);
            return TryResolveUserDefinedProperty(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out propertyType, out property);
        }

        public object? GetPropertyValue(object propertyOwner, string propertyName)
        {
            return GetPropertyValue(propertyOwner, propertyName, false);
        }

        public object? GetPropertyValue(object propertyOwner, string propertyName, out Type? relatedUnitType)
        {
            return GetPropertyValue(propertyOwner, propertyName, false, out relatedUnitType);
        }

        public object? GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText)
        {
            return GetPropertyValue(propertyOwner, propertyName, null, getRtfValueAsPlainText);
        }

        /// <summary>
        /// relatedUnitType is always set to null here; the value comes from the plain overload.
        /// </summary>
        public object? GetPropertyValue(object propertyOwner, string propertyName, bool getRtfValueAsPlainText, out Type? relatedUnitType)
        {
            relatedUnitType = null;
            return GetPropertyValue(propertyOwner, propertyName, getRtfValueAsPlainText);
        }

        public object? GetPropertyValue(object propertyOwner, string propertyName, PropertyTypeKind? expectedPropertyTypeKind)
        {
            return GetPropertyValue(propertyOwner, propertyName, expectedPropertyTypeKind, false);
        }

        /// <summary>
        /// Inverse references are answered before reading the property. If only the stereotype
        /// declares the property, userDefinedProperty is the type's DefaultValue, which may be
        /// null, and the private overload then returns null.
        /// </summary>
        public object? GetPropertyValue(object propertyOwner, string propertyName, PropertyTypeKind? expectedPropertyTypeKind, bool getRtfAsPlainText)
        {
            if (!propertyOwner.TryCastToIElement(out IElement? ownerElement))
            {
                return null;
            }

            IElement elementContext = _session.GetContextOrDefault(ownerElement);
            if (!TryResolveUserDefinedProperty(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out IPropertyType? propertyType,
                                               out IProperty? userDefinedProperty))
            {
                return null;
            }

            // Try resolve inverse references
            if (propertyType.Type == PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY)
            {
                return GetInversePropertyValues(ownerElement, propertyType);
            }

            return GetPropertyValue(userDefinedProperty!, getRtfAsPlainText);
        }

        /// <summary>
        /// Picks the accessor from the kind on the property instance itself, not from the resolved
        /// type. For example, an enum property read with GetIdForEnumValues false returns the enum
        /// value's Name string, and a numeric property returns a long.
        /// </summary>
        private object? GetPropertyValue(IProperty? userDefinedProperty, bool getRtfAsPlainText)
        {
            if (userDefinedProperty == null)
            {
                return null;
            }

            switch (userDefinedProperty.PropertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return userDefinedProperty.ValueAsBool;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    if (GetIdForEnumValues)
                    {
                        return userDefinedProperty.ValueAsEnumValue!.Id;
                    }

                    return userDefinedProperty.ValueAsEnumValue!.Name;
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                    // Plain-text conversion happens only when the format is RTF and the caller
                    // asked for it; other large text is returned as stored.
                    if (userDefinedProperty.PropertyType.LargeTextFormat == LargeTextFormat.RTF && getRtfAsPlainText)
                    {
                        return userDefinedProperty.ValueAsStringAsPlainText;
                    }

                    return userDefinedProperty.ValueAsString;
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_CODEPROPERTY:
                    return userDefinedProperty.ValueAsString;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    return userDefinedProperty.ValueAsDateTime;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return userDefinedProperty.ValueAsDouble;

                // Return unboxed long to preserve DataType in scripting service.
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                    return userDefinedProperty.ValueAsLong;

                // A stored reference is turned into its most-inherited entity or wrapper type, so
                // callers get the typed entity; a missing reference stays null.
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    return userDefinedProperty.ValueAsReference == null
                               ? null
                               : EntityService.ToMostInheritedEntityOrWrapperType(_session, userDefinedProperty.ValueAsReference);

                // Any other kind is treated as binary content: the embedded bytes win if present,
                // otherwise the byte-array name is returned, otherwise null.
                default:
                    // Retrieve embedded binary data if they exist else returned null
                    if (userDefinedProperty.ValueAsByteArray != null)
                    {
                        return userDefinedProperty.ValueAsByteArray;
                    }

                    if (userDefinedProperty.ValueAsByteArrayName != null)
                    {
                        return userDefinedProperty.ValueAsByteArrayName;
                    }

                    return null;
            }
        }

        public Type? GetPropertyType(object? propertyOwner, string propertyName)
        {
            return GetPropertyType(propertyOwner, propertyName, null);
        }

        /// <summary>
        /// Resolves only from the stereotype definition, not from properties stored on the element,
        /// so a stored property whose name the stereotype does not declare yields null here.
        /// </summary>
        public IPropertyType? GetIPropertyType(object? propertyOwner, string propertyName, PropertyTypeKind? expectedPropertyTypeKind)
        {
            if (!propertyOwner.TryCastToIElement(out IElement? ownerElement))
            {
                return null;
            }

            IElement elementContext = _session.GetContextOrDefault(ownerElement);

            if (!TryResolvePropertyType(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out IPropertyType? contextPropertyType))
            {
                return null;
            }

            return contextPropertyType;
        }

        public Type? GetPropertyType(object? propertyOwner, string propertyName, PropertyTypeKind? expectedPropertyTypeKind)
        {
            if (!propertyOwner.TryCastToIElement(out IElement? ownerElement))
            {
                return null;
            }

            IElement elementContext = _session.GetContextOrDefault(ownerElement);

            if (TryResolvePropertyType(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out IPropertyType? contextPropertyType))
            {
                return GetPropertyType(contextPropertyType);
            }

            return null;
        }

        /// <summary>
        /// Maps a kind to the reported CLR type. For example, PTT_NUMERICPROPERTY gives the
        /// declared type of IProperty.ValueAsLong, and PTT_INVERSEREFERENCEPROPERTY gives
        /// List&lt;IElement&gt;; unlisted kinds give null.
        /// </summary>
        public Type? GetPropertyType(IPropertyType? contextPropertyType)
        {
            if (contextPropertyType == null)
            {
                return null;
            }

            switch (contextPropertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return ValueAsBoolType;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    return ValueAsEnumType;
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_CODEPROPERTY:
                    return ValueAsStringType;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    return ValueAsDateTimeType;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return ValueAsDoubleType;

                // We fake integer here to simplify additional casting of the returned value.
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                    return ValueAsLongType;

                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    return ValueAsReferenceType;

                case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                    return ValueAsInverseReferencesType;

                default:
                    return null;
            }
        }

        public void SetPropertyValue(object? propertyOwner, string propertyName, object? propertyValue)
        {
            SetPropertyValue(propertyOwner, propertyName, propertyValue, null);
        }

        /// <summary>
        /// The target type is resolved from the stereotype only, so names the stereotype does not
        /// declare are ignored without error. The value is then converted to the kind's storage
        /// form and written through the element's typed setter in the element's context.
        /// </summary>
        public void SetPropertyValue(object? propertyOwner, string propertyName, object? propertyValue, PropertyTypeKind? expectedPropertyTypeKind)
        {
            if (!propertyOwner.TryCastToIElement(out IElement? ownerElement))
            {
                return;
            }

            IElement elementContext = _session.GetContextOrDefault(ownerElement);

            bool resolvedStereoPropertyType = TryResolvePropertyType(ownerElement, propertyName, expectedPropertyTypeKind, elementContext,
                                                                     out IPropertyType? contextPropertyType);

            if (!resolvedStereoPropertyType)
            {
                return;
            }

            switch (contextPropertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // Convert.ToBoolean(null) returns false, so a null value stores false rather
                    // than removing the property.
                    ownerElement.SetPropertyValueAsBool(_session, propertyName, Convert.ToBoolean(propertyValue), elementContext);
                    break;

                case PropertyTypeType.PTT_ENUMPROPERTY:
                    // Convert.ToString(null) returns an empty string, so null is passed on as an
                    // empty enum value name.
                    ownerElement.SetPropertyValueAsEnumValue(_session, propertyName, Convert.ToString(propertyValue), elementContext);
                    break;

                case PropertyTypeType.PTT_XHTMLPROPERTY:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_CODEPROPERTY:
                    ownerElement.SetPropertyValueAsString(_session, propertyName, Convert.ToString(propertyValue), elementContext);
                    break;

                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    // A null value deletes the existing property through the session instead of
                    // storing an empty date. Non-null values go through Convert.ToDateTime, which
                    // parses strings with the current culture.
                    if (propertyValue != null)
                    {
                        ownerElement.SetPropertyValueAsDateTime(_session, propertyName, Convert.ToDateTime(propertyValue), elementContext);
                    }
                    else
                    {
                        IProperty? oldProperty = ownerElement.GetProperty(propertyName, elementContext);
                        if (oldProperty != null)
                        {
                            _session.Delete(oldProperty);
                        }
                    }

                    break;

                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    // The value goes through ToString and double.TryParse with the current
                    // culture. For example, "3.5" under an English culture stores 3.5. A non-empty
                    // string that does not parse, such as "abc", leaves the stored value
                    // unchanged, while null or an empty string passes null to clear it.
                    if (propertyValue != null && !string.IsNullOrEmpty(propertyValue.ToString()))
                    {
                        if (double.TryParse(propertyValue.ToString(), out double valueAsDouble))
                        {
                            ownerElement.SetPropertyValueAsDouble(_session, propertyName, valueAsDouble, elementContext);
                        }
                    }
                    else
                    {
                        ownerElement.SetPropertyValueAsDouble(_session, propertyName, null, elementContext);
                    }

                    break;

                // Same pattern as double but parsed as long, so "12.0" fails to parse and nothing
                // is written. Auto-increment properties have no case here and fall through to the
                // default branch.
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    if (propertyValue != null && !string.IsNullOrEmpty(propertyValue.ToString()))
                    {
                        if (long.TryParse(propertyValue.ToString(), out long valueAsLong))
                        {
                            ownerElement.SetPropertyValueAsLong(_session, propertyName, valueAsLong, elementContext);
                        }
                    }
                    else
                    {
                        ownerElement.SetPropertyValueAsLong(_session, propertyName, null, elementContext);
                    }

                    break;

                // Null deletes the stored reference. Wrappers are unwrapped to their underlying
                // instance, and any other value is cast directly to IElement, which throws
                // InvalidCastException for non-element values.
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    if (propertyValue == null)
                    {
                        IProperty? oldProperty = ownerElement.GetProperty(propertyName, elementContext);
                        if (oldProperty != null)
                        {
                            _session.Delete(oldProperty);
                        }
                    }
                    else
                    {
                        if (propertyValue is IDomainEntityWrapper wrapper)
                        {
                            ownerElement.SetPropertyValueAsReference(_session, propertyName, (IElement)wrapper.GetInstance(), elementContext);
                        }
                        else
                        {
                            ownerElement.SetPropertyValueAsReference(_session, propertyName, (IElement)propertyValue, elementContext);
                        }
                    }

                    break;

                // Inverse references are derived from other elements' references, so a set request
                // is a no-op.
                case PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY:
                    break;
                default:
                    // Reached for kinds without a write branch, including auto-increment and
                    // binary kinds.
                    throw new NotSupportedException($"Setting a value for property '{propertyName}' with property type '{contextPropertyType.Type}' is not supported.");
            }
        }

        #endregion

        #region Resolve private methods

        /// <summary>
        /// Same lookup order as TryResolveUserDefinedProperty, the stored property first and then
        /// the stereotype default, but it returns only the property.
        /// </summary>
        private IProperty? GetUserDefinedProperty(IElement ownerElement, string propertyName, PropertyTypeKind? expectedPropertyTypeKind, IElement elementContext)
        {
            if (TryGetElementProperty(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out IPropertyType? _, out IProperty? contextProperty))
            {
                return contextProperty;
            }

            if (TryResolvePropertyType(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out IPropertyType? contextPropertyType))
            {
                return contextPropertyType.DefaultValue;
            }

            return null;
        }

        /// <summary>
        /// A stored property wins, and its own PropertyType is returned. Otherwise the
        /// stereotype-declared type is returned with its DefaultValue as the property. That default
        /// may be null while the result is still true, so true means "known", not "has a value".
        /// </summary>
        private bool TryResolveUserDefinedProperty(IElement ownerElement, string propertyName, PropertyTypeKind? expectedPropertyTypeKind, IElement elementContext,
                                                   out IPropertyType? propertyType, out IProperty? property)
        {
            if (TryGetElementProperty(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out propertyType, out property))
            {
                return true;
            }

            if (TryResolvePropertyType(ownerElement, propertyName, expectedPropertyTypeKind, elementContext, out propertyType))
            {
                property = propertyType.DefaultValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the first inverse-reference type with a non-null target type and a matching name
        /// and kind, searching the owner's stereotype and its substereotypes; elements without a
        /// stereotype give null.
        /// </summary>
        private IPropertyType? GetInverseProperty(IElement ownerElement, string propertyName, PropertyTypeKind? expectedPropertyTypeKind, IElement elementContext)
        {
            if (ownerElement.StereoType == null)
            {
                return null;
            }

            return GetContextStereoTypeWithSubStereoTypes(ownerElement.StereoType, elementContext)
                   .SelectMany(st => st.PropertyTypes)
                   .FirstOrDefault(pt => pt.Type == PropertyTypeType.PTT_INVERSEREFERENCEPROPERTY && pt.PropertyType != null
                                         && IsExpectedPropertyType(pt, propertyName, expectedPropertyTypeKind));
        }

        /// <summary>
        /// Each referencing property's Parent is an element that points at the owner. Select is
        /// lazy, so the lookup runs when the caller enumerates the result.
        /// </summary>
        private IEnumerable<IElement> GetInversePropertyValues(IElement ownerElement, IPropertyType inversePropertyType)
        {
            return ownerElement.GetReferencingPropertiesForInverseReference(inversePropertyType, _session).Select(prop => prop.Parent);
        }

        /// <summary>
        /// Checks the cache first, then the current stereotype (with substereotypes when
        /// ResolveAllStereoTypeProperties is set), then recurses into the superstereotype. The key
        /// passes through the recursion unchanged, so a match found higher up is cached under the
        /// starting stereotype's key. For example, with stereotype S, super P declaring "Prio" and
        /// no kind, the key is "ctx_S_Prio_"; the first call walks S then P and stores P's type
        /// under that key, and later calls return from the cache.
        /// </summary>
        private IPropertyType? GetStereoTypePropertyType(IElement elementContext, IStereoType stereoType, string propertyName, PropertyTypeKind? expectedPropertyTypeKind,
                                                         string contextStereoTypePropertyKey)
        {
            if (_stereoTypePropertyTypeToPropertyTypeInstance.TryGetValue(contextStereoTypePropertyKey, out IPropertyType existingPropertyType))
            {
                return existingPropertyType;
            }

            IPropertyType? resolvedPropertyType;
            if (ResolveAllStereoTypeProperties)
            {
                resolvedPropertyType = GetContextStereoTypeWithSubStereoTypes(stereoType, elementContext)
                                       .SelectMany(st => st.PropertyTypes)
                                       .FirstOrDefault(pt => IsExpectedPropertyType(pt, propertyName, expectedPropertyTypeKind));
            }
            else
            {
                resolvedPropertyType = stereoType.PropertyTypes.FirstOrDefault(pt => IsExpectedPropertyType(pt, propertyName, expectedPropertyTypeKind));
            }

            if (resolvedPropertyType != null)
            {
                _stereoTypePropertyTypeToPropertyTypeInstance[contextStereoTypePropertyKey] = resolvedPropertyType;
                return resolvedPropertyType;
            }

            if (stereoType.SuperStereotype != null)
            {
                return GetStereoTypePropertyType(elementContext, stereoType.SuperStereotype, propertyName, expectedPropertyTypeKind, contextStereoTypePropertyKey);
            }

            return null;
        }

        /// <summary>
        /// Names are compared with string.Equals, which is ordinal and case-sensitive. With no
        /// expected kind, the name alone decides; otherwise the kind computed by
        /// PropertyTypeKindUtils must also match.
        /// </summary>
        private bool IsExpectedPropertyType(IPropertyType propertyType, string expectedName, PropertyTypeKind? expectedPropertyTypeKind)
        {
            if (!propertyType.Name.Equals(expectedName))
            {
                return false;
            }

            if (!expectedPropertyTypeKind.HasValue)
            {
                return true;
            }

            return PropertyTypeKindUtils.GetPropertyTypeKind(propertyType) == expectedPropertyTypeKind.GetValueOrDefault() && expectedPropertyTypeKind.HasValue;
        }

        /// <summary>
        /// The same list instance is handed to every caller for a given context and stereotype, so
        /// callers must not modify it.
        /// </summary>
        private IList<IStereoType> GetContextStereoTypeWithSubStereoTypes(IStereoType stereoType, IElement elementContext)
        {
            string key = $"{elementContext.Id}_{stereoType.Id}";
            if (!_contextStereoTypeIdToSubstereoTypeCollection.TryGetValue(key, out IList<IStereoType> stereoTypeCollection))
            {
                stereoTypeCollection = stereoType.GetStereoTypeWithAllSubStereoTypes(_session, elementContext);
                _contextStereoTypeIdToSubstereoTypeCollection[key] = stereoTypeCollection;
            }

            return stereoTypeCollection;
        }

        /// <summary>
        /// Without a kind, the property is looked up by name in the given context. With a kind,
        /// AllProperties is scanned for the first property whose type matches both name and kind;
        /// that path does not use elementContext. The type returned is the found property's own
        /// type.
        /// </summary>
        private bool TryGetElementProperty(IElement ownerElement, string propertyName, PropertyTypeKind? expectedPropertyTypeKind, IElement elementContext,
                                           out IPropertyType? propertyType, out IProperty? property)
        {
            if (!expectedPropertyTypeKind.HasValue)
            {
                property = ownerElement.GetProperty(propertyName, elementContext);
            }
            else
            {
                property = ownerElement.AllProperties.FirstOrDefault(p => IsExpectedPropertyType(p.PropertyType, propertyName, expectedPropertyTypeKind));
            }

            propertyType = property?.PropertyType;

            return property != null;
        }

        /// <summary>
        /// The null-conditional access also returns false for a null owner. The kind is part of the
        /// cache key, and a null kind formats as empty, so the same name asked with different kinds
        /// is cached separately.
        /// </summary>
        private bool TryResolvePropertyType(IElement ownerElement, string propertyName, PropertyTypeKind? expectedPropertyTypeKind, IElement elementContext,
                                            out IPropertyType? propertyType)
        {
            propertyType = null;
            if (ownerElement?.StereoType == null)
            {
                return false;
            }

            string contextStereoTypePropertyKey = $"{elementContext.Id}_{ownerElement.StereoType.Id}_{propertyName}_{expectedPropertyTypeKind}";
            propertyType = GetStereoTypePropertyType(elementContext, ownerElement.StereoType, propertyName, expectedPropertyTypeKind, contextStereoTypePropertyKey);

            return propertyType != null;
        }

        #endregion
    }
}

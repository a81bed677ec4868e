/*
 * Writes a named value onto an element, either through a public CLR property found by reflection
 * or through a property type defined by the element's stereotype. The two public entry points
 * accept dotted paths such as "Parent.Name". They resolve the first segment as a navigation
 * property through PropertyReader, apply the write to every target it yields, and recurse until
 * one name remains. The private overloads reload the entity through EntityService and try a
 * reflection write first, gated by an access predicate that defaults to IsWriteableByQuery.
 * Otherwise they convert the value according to its PropertyTypeType and either call a
 * SetPropertyValueAs* extension or delete the stored property. GetParsedValue and
 * GetParsedBoolValue coerce values for the reflection path.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using System;
using RtfConversion = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary> Writes a property of an element.
    public static class PropertyWriter
    {
        /// <summary>
        /// Used in this class only to warn when a reference target lives in another element
        /// context.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PropertyWriter));

        /// <summary>
        /// Sets the value of a property for an element.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="element"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void SetPropertyValue(
            RiaSession session,
            object element,
            string propertyName,
            object propertyValue,
            Func<PropertyInfo, bool> builtInAccessRestrictionPredicate = null)
        {
            // The context is taken before the null check: an IElement supplies its own element
            // context, and any other object falls back to the session's default context.
            var context = (element as IElement)?.GetElementContext() ?? SessionExtension.GetContextOrDefault(session);
            // A null element or an empty name makes the whole call a no-op, with no exception.
            if (element == null || string.IsNullOrEmpty(propertyName)) return;

            if (propertyName.Contains("."))
            {
                // For example, "Parent.Name" splits into ["Parent", "Name"], while "Parent..Name"
                // or a trailing dot yields an empty segment and throws.
                var chainedPropertyNames = propertyName.Split('.');
                if (chainedPropertyNames.Any(string.IsNullOrEmpty))
                {
                    throw new Exception("Context expression is not valid.");
                }

                string navigationPropertyName = null;
                IStereoType navigationPropertyType = null;
                // Resolves the first segment against the context into the navigation property name
                // and the stereotype that the navigated element is expected to have.
                PropertyReader.GetPropertyName(session, context, chainedPropertyNames[0], out navigationPropertyName, out navigationPropertyType);

                // An unresolved first segment ends the call silently, so a misspelled path writes
                // nothing.
                if (string.IsNullOrWhiteSpace(navigationPropertyName))
                    return;

                // Stops when the navigation property cannot be read from the element or its value
                // does not fit the expected stereotype.
                if (!PropertyReader.TryGetPropertyValue(session, element, navigationPropertyName, out var navigationPropertyElement) ||
                    !PropertyReader.IsValidNavigationPropertyElement(session, navigationPropertyElement, navigationPropertyType))
                    return;

                // With exactly two segments, the last name is written directly on each navigation
                // target through the private overload, reusing the outer context.
                if (chainedPropertyNames.Count() == 2)
                {
                    // A collection-valued navigation property fans out: each item gets the same
                    // value written to it.
                    if (navigationPropertyElement is IEnumerable enumerable)
                    {
                        foreach (var e in enumerable.Cast<object>())
                        {
                            // The predicate is passed through unchanged, so a caller-supplied
                            // access rule also governs writes on the navigated items.
                            SetPropertyValue(session, context, e, chainedPropertyNames[1], propertyValue, builtInAccessRestrictionPredicate);
                        }
                    }
                    else
                    {
                        SetPropertyValue(session, context, navigationPropertyElement, chainedPropertyNames[1], propertyValue, builtInAccessRestrictionPredicate);
                    }

                    return;
                }
                else
                {
                    // With three or more segments, the remaining path is handed back to the public
                    // overload. For example, "A.B.C" recurses with "B.C" on each A target, and
                    // each target then derives its own context.
                    var deeperPropertyNames = chainedPropertyNames.Skip(1).ToArray();
                    if (navigationPropertyElement is IEnumerable elementEnumerable)
                    {
                        foreach (var e in elementEnumerable.Cast<object>())
                        {
                            SetPropertyValue(session, e, string.Join(".", deeperPropertyNames), propertyValue, builtInAccessRestrictionPredicate);
                        }
                    }
                    else
                    {
                        SetPropertyValue(session, navigationPropertyElement, string.Join(".", deeperPropertyNames), propertyValue, builtInAccessRestrictionPredicate);
                    }
                }
            }

            // Writes propertyName on the element itself through the private overload, using the
            // context resolved at the top of the method.
            SetPropertyValue(session, context, element, propertyName, propertyValue, builtInAccessRestrictionPredicate);
        }

        /// <summary>
        /// Sets the value of a property for an element.
        /// </summary>
        private static void SetPropertyValue(RiaSession session, IElement context, object entityOrWrapper, string propertyName, object value, Func<PropertyInfo, bool> builtInAccessRestrictionPredicate = null)
        {
            // Re-reads the target through the entity service by its id, so all later writes go to
            // the entity that the service returns rather than to the object passed in.
            entityOrWrapper = EntityService.QueryEntity(session, EntityService.GetEntityId(session, entityOrWrapper));

            // element is the IElement itself, or the instance unwrapped from a domain entity
            // wrapper; it stays null for other types, which can then only be written by
            // reflection.
            var element = entityOrWrapper as IElement ?? (entityOrWrapper as IDomainEntityWrapper)?.GetInstance() as IElement;

            // Ends the call when the entity query found nothing for the id.
            if (entityOrWrapper == null) return;

            // Non-string collections are collapsed into a single value before any write. An empty
            // or all-null collection passes the first All check and becomes an empty string.
            if (!(value is string) && value is IEnumerable enumerable)
            {
                // Nulls are removed before the type checks, so a list such as [2, null, 5] still
                // counts as all-int.
                var enumerableValues = enumerable.Cast<object>().Where(v => v != null);

                if (enumerableValues.All(x => x is string))
                {
                    // The strings are joined without empty entries, without duplicates, and in
                    // sorted order. For example, ["b", "a", "", "b"] becomes "a, b".
                    value = string.Join(", ", enumerable
                                                .Cast<string>()
                                                .Where(s => !string.IsNullOrEmpty(s))
                                                .Distinct()
                                                .OrderBy(s => s));
                }
                else if (enumerableValues.All(x => x is int))
                {
                    // Numbers are summed, so [2, null, 5] becomes 7. A collection that mixes int
                    // and long matches none of these branches and stays a collection.
                    value = enumerableValues.Cast<int>().Sum();
                }
                else if (enumerableValues.All(x => x is long))
                {
                    value = enumerableValues.Cast<long>().Sum();
                }
                else if (enumerableValues.All(x => x is double))
                {
                    value = enumerableValues.Cast<double>().Sum();
                }
                else if (enumerableValues.All(x => x is bool))
                {
                    // Booleans stay a sequence of distinct values; GetParsedBoolValue later
                    // reduces such a sequence to true if any element is true.
                    value = enumerableValues.Cast<bool>().Distinct();
                }
                else if (enumerableValues.All(x => x is DateTime))
                {
                    var dateTimes = enumerableValues.Cast<DateTime>().Distinct();

                    // A single distinct date is written as text: as a short date when its time is
                    // exactly midnight, and in full otherwise.
                    if (dateTimes.Count() == 1)
                    {
                        var dateTime = dateTimes.First();

                        if (dateTime.TimeOfDay.TotalMilliseconds == 0)
                        {
                            value = dateTime.ToShortDateString();
                        }
                        else
                        {
                            value = dateTime.ToString();
                        }
                    }
                    else
                    {
                        // Several distinct dates are sorted ascending and joined with ", ", each
                        // formatted by the same midnight rule.
                        value = string.Join(", ", dateTimes
                            .OrderBy(dt => dt)
                            .Select(dt => dt.TimeOfDay.TotalMilliseconds != 0 ? dt.ToString() : dt.ToShortDateString()));
                    }
                }
            }

            // Without an explicit predicate, reflection writes are allowed only where the query
            // access restriction permits them.
            builtInAccessRestrictionPredicate ??= IsWriteableByQuery;
            // Public instance properties are matched by exact, case-sensitive name. The first
            // match that passes the predicate is written, and the stereotype path is skipped
            // entirely.
            foreach (PropertyInfo propertyInfo in entityOrWrapper.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (propertyInfo.Name == propertyName && builtInAccessRestrictionPredicate(propertyInfo))
                {
                    if (value is string stringValue && RtfConversion.RtfConverter.IsRtf(stringValue))
                    {
                        var largeTextFormatAttribute = LargeTextFormatAttribute.GetFromType(propertyInfo);
                        // RTF text is kept only when the property's LargeTextFormat attribute
                        // parses to RTF; a missing attribute or any other format converts it to
                        // plain text.
                        if (largeTextFormatAttribute == null || !Enum.TryParse(largeTextFormatAttribute.Format, out LargeTextFormat format) || format != LargeTextFormat.RTF)
                        {
                            value = RtfConversion.RtfConverter.GetRtfAsPlainText(stringValue, true);
                        }
                    }

                    // GetParsedValue coerces the value to the CLR property type and may throw on
                    // unparseable numeric or date text.
                    propertyInfo.SetValue(entityOrWrapper, GetParsedValue(propertyInfo, value), null);
                    return;
                }
            }

            // Without a matching stereotype property type there is nothing more to write, so the
            // call ends silently.
            var propertyType = element?.StereoType.GetPropertyTypeByName(propertyName, context);
            if (propertyType == null) return;

            var propertyDefaultValue = element?.StereoType.GetPropertyTypeDefaultValue(propertyName, context);
            // Date and date-time types skip the default-value check below, so they always reach
            // their switch cases.
            if (propertyType.Type != PropertyTypeType.PTT_DATEPROPERTY
                && propertyType.Type != PropertyTypeType.PTT_DATETIMEPROPERTY)
            {
                // Looks for a property record already stored on the element under this name.
                var property = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyName));
                // When nothing is stored and the value is null along with the default, or equals
                // the default, no record is created and the element keeps relying on the default.
                if ((value == null && propertyDefaultValue == null && property == null)
                   || (value != null && value.Equals(propertyDefaultValue) && property == null))
                {
                    return;
                }
            }

            // The value as an element, used by the string cases and the element-reference case.
            var valueAsElement = value as IElement ?? (value as IDomainEntityWrapper)?.GetInstance() as IElement;
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // Accepts a bool, parseable text such as "True", or a collection (true if any
                    // item is true). Anything else returns null and throws the format exception
                    // below.
                    var parsedBoolValue = GetParsedBoolValue(value);
                    if (parsedBoolValue != null)
                    {
                        element.SetPropertyValueAsBool(session, propertyName, parsedBoolValue.Value, context);
                        break;
                    }

                    // The message is a pipe-separated string holding a message key followed by the
                    // property name.
                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|" + propertyName);

                case PropertyTypeType.PTT_ENUMPROPERTY:
                    var enumPropertyType = propertyType.GetEnumPropertyType(session);
                    if (enumPropertyType != null)
                    {
                        // A long value is taken as the id of an enum value and replaced by that
                        // value's name. An unknown id keeps the number as text, which then matches
                        // no name.
                        string valueToSet = value?.ToString();

                        // If value is an EnumPropertyTypeValue ID convert it to name
                        if (value is long)
                        {
                            var valueAsLong = (long)value;
                            valueToSet = enumPropertyType.Values.FirstOrDefault(v => v.Id == valueAsLong)?.Name ?? valueToSet;
                        }

                        // Only a name that exists in the enum type is written; anything else,
                        // including null, falls through to the return without writing.
                        if (enumPropertyType.Values.Any(v => v.Name == valueToSet))
                        {
                            element.SetPropertyValueAsEnumValue(session, propertyName, valueToSet, context);
                            break;
                        }
                    }

                    return;

                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    // Null or empty text clears the numeric value rather than deleting the
                    // property.
                    if (value == null || string.IsNullOrEmpty(value.ToString()))
                    {
                        element.SetPropertyValueAsLong(session, propertyName, null, context);
                        break;
                    }

                    // The value is parsed from its text. A double 3.0 prints as "3" and is
                    // accepted, but 3.5 prints as "3.5", fails, and throws.
                    if (long.TryParse(value.ToString(), out var parsedLongValue))
                    {
                        element.SetPropertyValueAsLong(session, propertyName, parsedLongValue, context);
                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|" + propertyName);

                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (value == null || string.IsNullOrEmpty(value.ToString()))
                    {
                        element.SetPropertyValueAsDouble(session, propertyName, null, context);
                        break;
                    }

                    // Parsing uses the current culture, so the decimal separator that is accepted
                    // depends on it.
                    if (double.TryParse(value.ToString(), out var parsedDoubleValue))
                    {
                        element.SetPropertyValueAsDouble(session, propertyName, parsedDoubleValue, context);
                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|" + propertyName);

                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                case PropertyTypeType.PTT_CODEPROPERTY:
                    // RTF plain text is saved as normal text
                    if (propertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY || propertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY
                        || propertyType.LargeTextFormat != LargeTextFormat.RTF)
                    {
                        if (value is string stringValue && RtfConversion.RtfConverter.IsRtf(stringValue))
                        {
                            value = RtfConversion.RtfConverter.GetRtfAsPlainText(stringValue, true);
                        }
                    }

                    if (!(value is string))
                    {
                        // A bool sequence, for example from the normalization at the top, is
                        // stored as sorted distinct text such as "False, True".
                        if (value is IEnumerable boolEnumerable
                            && boolEnumerable.Cast<object>().All(x => x is bool))
                        {
                            value = string.Join(", ", boolEnumerable
                                .Cast<bool>()
                                .Distinct()
                                .OrderBy(s => s));
                            element.SetPropertyValueAsString(session, propertyName, value.ToString(), context);
                            break;
                        }
                    }

                    // Dates are stored as short-date text when the time is midnight, and as full
                    // text otherwise.
                    if (value is DateTime dateTime)
                    {
                        if (dateTime.TimeOfDay.TotalMilliseconds == 0)
                        {
                            element.SetPropertyValueAsString(session, propertyName, dateTime.ToShortDateString(), context);
                            break;
                        }

                        element.SetPropertyValueAsString(session, propertyName, dateTime.ToString(), context);
                        break;
                    }
                    if (valueAsElement != null)
                    {
                        // User-like elements are stored by their database user's full name, and
                        // every other element by its Name.
                        if (valueAsElement is ProjectUser projectUser)
                        {
                            element.SetPropertyValueAsString(session, propertyName, projectUser.User.DatabaseUser.FullName, context);
                            break;
                        }

                        if (valueAsElement is User user)
                        {
                            element.SetPropertyValueAsString(session, propertyName, user.DatabaseUser.FullName, context);
                            break;
                        }

                        if (valueAsElement is DatabaseUser dbUser)
                        {
                            element.SetPropertyValueAsString(session, propertyName, dbUser.FullName, context);
                            break;
                        }

                        element.SetPropertyValueAsString(session, propertyName, valueAsElement.Name, context);
                        break;
                    }

                    // Any remaining value is stored through ToString, and null is passed through
                    // unchanged.
                    element.SetPropertyValueAsString(session, propertyName, value?.ToString(), context);
                    break;

                case PropertyTypeType.PTT_DATEPROPERTY:
                    // A null date deletes the stored property record instead of storing an empty
                    // value.
                    if (value == null)
                    {
                        var property = element.GetProperty(propertyName, context);
                        if (property != null)
                        {
                            session.Delete(property);
                        }

                        break;
                    }

                    // Standard parsing is tried first. TryGetDate is a fallback that can also
                    // report success with a null date, which deletes the property.
                    if (DateTime.TryParse(value.ToString(), out var date))
                    {
                        element.SetPropertyValueAsDateTime(session, propertyName, date, context);
                        break;
                    }

                    if (DateTimeExtensions.TryGetDate(value.ToString(), false, out var dateReal))
                    {
                        if (dateReal == null)
                        {
                            var property = element.GetProperty(propertyName, context);
                            if (property != null)
                            {
                                session.Delete(property);
                            }
                        }
                        else
                        {
                            element.SetPropertyValueAsDateTime(session, propertyName, dateReal.Value, context);
                        }

                        break;
                    }

                    // Text that neither parser accepts throws the date format exception.
                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|" + propertyName);

                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    if (value == null)
                    {
                        var property = element.GetProperty(propertyName, context);
                        if (property != null)
                        {
                            session.Delete(property);
                        }

                        break;
                    }

                    if (DateTime.TryParse(value.ToString(), out var dateTimeValue))
                    {
                        // to avoid changes after the second comma
                        dateTimeValue = dateTimeValue.AddSeconds(-(dateTimeValue.Second));
                        element.SetPropertyValueAsDateTime(session, propertyName, dateTimeValue, context);
                        break;
                    }

                    // Fallback parse, handled as in the date case: a null result deletes the
                    // property, and a real value is truncated to the minute before it is written.
                    if (DateTimeExtensions.TryGetDateTime(value.ToString(), false, out var dateTimeReal))
                    {
                        if (dateTimeReal == null)
                        {
                            var property = element.GetProperty(propertyName, context);
                            if (property != null)
                            {
                                session.Delete(property);
                            }
                        }
                        else
                        {
                            // to avoid changes after the second comma
                            dateTimeReal = dateTimeReal.Value.AddSeconds(-(dateTimeReal.Value.Second));
                            element.SetPropertyValueAsDateTime(session, propertyName, dateTimeReal.Value, context);
                        }

                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|" + propertyName);

                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    if (valueAsElement != null)
                    {
                        // A reference to an element persisted in another context is not stored;
                        // the reference is set to null and a warning is logged.
                        if (valueAsElement.GetElementContext(session) != element.GetElementContext(session))
                        {
                            _logger.WarnFormat("Element {0} could not be set as ElementRefence {1} on {2} because the reference is persisted in another context. The ElementReference ist set to null.", valueAsElement.Name, propertyName, element.Name);
                            element.SetPropertyValueAsReference(session, propertyName, null, context);
                            break;
                        }
                        // The target's hierarchical stereotype id must start with the accepted
                        // one, so subtypes match. Without an accepted stereotype the prefix is
                        // empty and any element is accepted; a mismatch clears the reference.
                        if (valueAsElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(
                            propertyType.AcceptedStereoType?.HierarchicalSuperStereotypeId ?? string.Empty))
                        {
                            element.SetPropertyValueAsReference(session, propertyName, valueAsElement, context);
                        }
                        else
                        {
                            element.SetPropertyValueAsReference(session, propertyName, null, context);
                        }

                        break;
                    }

                    // A value that is not an element, including null, removes any stored reference
                    // property.
                    var existingProperty = element.GetProperty(propertyName, context);
                    if (existingProperty != null)
                    {
                        session.Delete(existingProperty);
                    }

                    break;

                // Not write able for formula's
                case PropertyTypeType.PTT_FORMULAPROPERTY:
                // These types, and any unknown type, are never written here and the call returns
                // without a change.
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                case PropertyTypeType.PTT_FORMULARESULTPROPERTY:
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                default:
                    return;
            }
        }

        /// <summary>
        /// Sets the value of a property for an element.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="element"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void SetPropertyStringValue(
            RiaSession session,
            object element,
            string propertyName,
            string propertyValue)
        {
            // Same context resolution as in SetPropertyValue, but the value is passed on as text
            // with no collection normalization.
            var context = (element as IElement)?.GetElementContext() ?? SessionExtension.GetContextOrDefault(session);
            if (element == null || string.IsNullOrEmpty(propertyName)) return;

            if (propertyName.Contains("."))
            {
                // Splits the path into segments, so any empty segment throws as in
                // SetPropertyValue.
                var chainedPropertyNames = propertyName.Split('.');
                if (chainedPropertyNames.Any(string.IsNullOrEmpty))
                {
                    throw new Exception("Context expression is not valid.");
                }

                string navigationPropertyName = null;
                IStereoType navigationPropertyType = null;
                // The first segment resolves to a navigation property name and expected
                // stereotype, and unresolved or invalid navigation ends the call silently.
                PropertyReader.GetPropertyName(session, context, chainedPropertyNames[0], out navigationPropertyName, out navigationPropertyType);

                if (string.IsNullOrWhiteSpace(navigationPropertyName))
                    return;

                if (!PropertyReader.TryGetPropertyValue(session, element, navigationPropertyName, out var navigationPropertyElement) ||
                    !PropertyReader.IsValidNavigationPropertyElement(session, navigationPropertyElement, navigationPropertyType))
                    return;

                // Two segments write the last name on each navigation target; a null predicate
                // lets the private overload fall back to IsWriteableByQuery.
                if (chainedPropertyNames.Count() == 2)
                {
                    if (navigationPropertyElement is IEnumerable enumerable)
                    {
                        foreach (var e in enumerable.Cast<object>())
                        {
                            SetPropertyStringValue(session, context, e, chainedPropertyNames[1], propertyValue, null);
                        }
                    }
                    else
                    {
                        SetPropertyStringValue(session, context, navigationPropertyElement, chainedPropertyNames[1], propertyValue, null);
                    }

                    return;
                }
                else
                {
                    // Longer paths recurse through the public overload with the first segment
                    // removed, once for each collection item or for the single target.
                    var deeperPropertyNames = chainedPropertyNames.Skip(1).ToArray();
                    if (navigationPropertyElement is IEnumerable elementEnumerable)
                    {
                        foreach (var e in elementEnumerable.Cast<object>())
                        {
                            SetPropertyStringValue(session, e, string.Join(".", deeperPropertyNames), propertyValue);
                        }
                    }
                    else
                    {
                        SetPropertyStringValue(session, navigationPropertyElement, string.Join(".", deeperPropertyNames), propertyValue);
                    }
                }
            }

            // Writes propertyName on the element itself with the context resolved above.
            SetPropertyStringValue(session, context, element, propertyName, propertyValue, null);
        }

        /// <summary>
        /// Sets the value of a property for an element.
        /// </summary>
        private static void SetPropertyStringValue(RiaSession session, IElement context, object entityOrWrapper, string propertyName, string value, Func<PropertyInfo, bool> builtInAccessRestrictionPredicate = null)
        {
            // A null value is not guarded: reaching a matched property with null throws.
            entityOrWrapper = EntityService.QueryEntity(session, EntityService.GetEntityId(session, entityOrWrapper));

            // Same unwrapping as the object overload: an element directly, or one taken from a
            // domain entity wrapper.
            var element = entityOrWrapper as IElement ?? (entityOrWrapper as IDomainEntityWrapper)?.GetInstance() as IElement;

            if (entityOrWrapper == null) return;

            builtInAccessRestrictionPredicate ??= IsWriteableByQuery;
            // A reflection property that passes the predicate takes the text through
            // GetParsedValue, so numeric or date properties receive parsed values.
            foreach (PropertyInfo propertyInfo in entityOrWrapper.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (propertyInfo.Name == propertyName && builtInAccessRestrictionPredicate(propertyInfo))
                {
                    propertyInfo.SetValue(entityOrWrapper, GetParsedValue(propertyInfo, value.ToString()), null);
                    return;
                }
            }

            // Falls back to the stereotype property type; without one, nothing is written.
            var propertyType = element?.StereoType.GetPropertyTypeByName(propertyName, context);
            if (propertyType == null) return;

            // Here the default value is compared as a string, and only a non-null value equal to
            // it is skipped when no record is stored.
            var propertyDefaultValue = element?.StereoType.GetPropertyTypeDefaultValueAsString(propertyName, context);
            if (propertyType.Type != PropertyTypeType.PTT_DATEPROPERTY
               && propertyType.Type != PropertyTypeType.PTT_DATETIMEPROPERTY)
            {
                var property = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyName));
                if (value != null && value.Equals(propertyDefaultValue) && property == null)
                {
                    return;
                }
            }

            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // Only "true" or "false", in any case, are accepted; text such as "1" throws
                    // the bool format exception.
                    if (bool.TryParse(value.ToString(), out var boolValue))
                    {
                        element.SetPropertyValueAsBool(session, propertyName, boolValue, context);
                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|" + propertyName);

                case PropertyTypeType.PTT_ENUMPROPERTY:
                    // Unlike the object overload, there is no id-to-name lookup here: the text
                    // must equal an enum value name, or nothing is written.
                    var valueToSet = value.ToString();
                    var enumPropertyType = propertyType.GetEnumPropertyType(session);

                    if (enumPropertyType != null && enumPropertyType.Values.Any(v => v.Name == valueToSet))
                    {
                        element.SetPropertyValueAsEnumValue(session, propertyName, value.ToString(), context);
                    }

                    break;

                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    // Empty text clears the numeric value; other text must parse as a long or
                    // throws.
                    if (value == null || string.IsNullOrEmpty(value.ToString()))
                    {
                        element.SetPropertyValueAsLong(session, propertyName, null, context);
                        break;
                    }

                    if (long.TryParse(value.ToString(), out var longValue))
                    {
                        element.SetPropertyValueAsLong(session, propertyName, longValue, context);
                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|" + propertyName);

                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (value == null || string.IsNullOrEmpty(value.ToString()))
                    {
                        element.SetPropertyValueAsDouble(session, propertyName, null, context);
                        break;
                    }

                    if (double.TryParse(value.ToString(), out var doubleValue))
                    {
                        element.SetPropertyValueAsDouble(session, propertyName, doubleValue, context);
                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|" + propertyName);

                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                case PropertyTypeType.PTT_CODEPROPERTY:
                    // Text is stored as given, with no RTF conversion on this path.
                    element.SetPropertyValueAsString(session, propertyName, value.ToString(), context);
                    break;

                case PropertyTypeType.PTT_DATEPROPERTY:
                    // Null deletes the stored date property; text is parsed first by
                    // DateTime.TryParse and then by the TryGetDate fallback.
                    if (value == null)
                    {
                        var property = element.GetProperty(propertyName, context);
                        if (property != null)
                        {
                            session.Delete(property);
                        }

                        break;
                    }

                    if (DateTime.TryParse(value.ToString(), out var date))
                    {
                        element.SetPropertyValueAsDateTime(session, propertyName, date, context);
                        break;
                    }

                    if (DateTimeExtensions.TryGetDate(value.ToString(), false, out var dateReal))
                    {
                        if (dateReal == null)
                        {
                            var property = element.GetProperty(propertyName, context);
                            if (property != null)
                            {
                                session.Delete(property);
                            }
                        }
                        else
                        {
                            element.SetPropertyValueAsDateTime(session, propertyName, dateReal.Value, context);
                        }

                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|" + propertyName);

                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    if (value == null)
                    {
                        var property = element.GetProperty(propertyName, context);
                        if (property != null)
                        {
                            session.Delete(property);
                        }

                        break;
                    }

                    // Parsed date-times are truncated to the minute, as in the object overload.
                    if (DateTime.TryParse(value.ToString(), out var dateTimeValue))
                    {
                        // to avoid changes after the second comma
                        dateTimeValue = dateTimeValue.AddSeconds(-(dateTimeValue.Second));
                        element.SetPropertyValueAsDateTime(session, propertyName, dateTimeValue, context);
                        break;
                    }

                    if (DateTimeExtensions.TryGetDateTime(value.ToString(), false, out var dateTimeReal))
                    {
                        if (dateTimeReal == null)
                        {
                            var property = element.GetProperty(propertyName, context);
                            if (property != null)
                            {
                                session.Delete(property);
                            }
                        }
                        else
                        {
                            // to avoid changes after the second comma
                            dateTimeReal = dateTimeReal.Value.AddSeconds(-(dateTimeReal.Value.Second));
                            element.SetPropertyValueAsDateTime(session, propertyName, dateTimeReal.Value, context);
                        }

                        break;
                    }

                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|" + propertyName);

                // Not write able for formula's
                case PropertyTypeType.PTT_FORMULAPROPERTY:
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                case PropertyTypeType.PTT_FORMULARESULTPROPERTY:
                case PropertyTypeType.PTT_ELEMENTREFERENCESPROPERTY:
                default:
                    return;
            }
        }

        /// <summary>
        /// Coerces a value to fit a CLR property type for a reflection write. Nullable-assignable
        /// bool, int, long, double and DateTime properties are parsed from the value's text, with
        /// empty text giving null; bad text makes Parse throw.
        /// </summary>
        public static object GetParsedValue(this PropertyInfo propertyInfo, object value)
        {
            var propertyType = propertyInfo.PropertyType;
            // A null value becomes empty text, so null writes null into numeric and date
            // properties.
            var stringValue = value?.ToString() ?? string.Empty;
            if (typeof(bool?).IsAssignableFrom(propertyType))
            {
                // Both bool and bool? properties take the result of GetParsedBoolValue, which is
                // null when the value cannot be read as a bool.
                return GetParsedBoolValue(value);
            }

            if (typeof(int?).IsAssignableFrom(propertyType))
            {
                return string.IsNullOrEmpty(stringValue) ? (int?)null : int.Parse(stringValue);
            }

            if (typeof(long?).IsAssignableFrom(propertyType))
            {
                return string.IsNullOrEmpty(stringValue) ? (long?)null : long.Parse(stringValue);
            }

            if (typeof(double?).IsAssignableFrom(propertyType))
            {
                return string.IsNullOrEmpty(stringValue) ? (double?)null : double.Parse(stringValue);
            }

            if (typeof(DateTime?).IsAssignableFrom(propertyType))
            {
                return string.IsNullOrEmpty(stringValue) ? (DateTime?)null : DateTime.Parse(stringValue);
            }

            // A midnight DateTime becomes its short date text before the remaining checks, and is
            // returned that way when none of them match.
            if (value is DateTime)
            {
                var dateTimeValue = (DateTime)value;
                if (dateTimeValue.TimeOfDay.TotalMilliseconds == 0)
                {
                    value = dateTimeValue.ToShortDateString();
                }
            }
            // For string properties an element value is stored as a name: the full name for
            // user-like elements, otherwise Name. An empty Name falls through to return the
            // element itself.
            if (typeof(string).IsAssignableFrom(propertyType) && value.TryCastToIElement(out IElement valueAsElement))
            {
                if (valueAsElement is ProjectUser projectUser)
                {
                    return projectUser.User.DatabaseUser.FullName;
                }

                if (valueAsElement is User user)
                {
                    return user.DatabaseUser.FullName;
                }

                if (valueAsElement is DatabaseUser dbUser)
                {
                    return dbUser.FullName;
                }

                if (!string.IsNullOrEmpty(valueAsElement.Name))
                {
                    return valueAsElement.Name;
                }
            }

            // A long bound for an enum property is narrowed to int; a value outside the int range
            // makes Convert.ToInt32 throw an OverflowException.
            if (propertyType.IsEnum && value != null)
            {
                if (value.GetType() == typeof(long))
                {
                    return Convert.ToInt32(value);
                }
            }

            return value;
        }

        /// <summary>
        /// A non-string collection yields true if any bool in it is true and ignores non-bool
        /// items, so an empty collection gives false. Any other value is parsed from its text, and
        /// null or unparseable text gives null.
        /// </summary>
        public static bool? GetParsedBoolValue(this object value)
        {
            if (!(value is string) && value is IEnumerable enumerable)
            {
                return enumerable.OfType<bool>().Any(b => b);
            }

            return bool.TryParse(value?.ToString(), out var result) ? result : null;
        }

        /// <summary>
        /// Writable by query unless a query access restriction attribute sets a kind other than
        /// ReadWrite; without the attribute it depends only on whether the property has a setter.
        /// </summary>
        public static bool IsWriteableByQuery(PropertyInfo propertyInfo)
        {
            var queryAccessRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            if (queryAccessRestriction != null && queryAccessRestriction.QueryAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite)
            {
                return false;
            }

            return propertyInfo.CanWrite;
        }

        /// <summary>
        /// Same rule as IsWriteableByQuery, but it reads the extension access restriction kind from
        /// the attribute.
        /// </summary>
        public static bool IsWriteableByExtension(PropertyInfo propertyInfo)
        {
            var queryAccessRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            if (queryAccessRestriction != null && queryAccessRestriction.ExtensionAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite)
            {
                return false;
            }

            return propertyInfo.CanWrite;
        }

        /// <summary>
        /// Same rule, reading the form access restriction kind; a caller can pass any of these
        /// three methods as the access predicate.
        /// </summary>
        public static bool IsWriteableByForm(PropertyInfo propertyInfo)
        {
            var queryAccessRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
            if (queryAccessRestriction != null && queryAccessRestriction.FormAccessRestrictionKind != QueryAccessRestrictionKind.ReadWrite)
            {
                return false;
            }

            return propertyInfo.CanWrite;
        }
    }
}

/*
 * Reads a named value from an entity for a session, and follows dotted navigation paths such as
 * "Owner.Name" across related entities. Each public entry point checks its arguments and resolves
 * the element's context, falling back to the session default, before reading anything. A single
 * name is read from the entity wrapper first, then from a reflected CLR property, then from a
 * user-defined property, then from a calculated query property. A path segment may take the form
 * "StereoType(Property)" to filter the navigated elements by stereotype. A property name may end
 * in "|StereoType" to check the element it returns.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Has no fields. Every method works only through its arguments and the session, so calls can
    /// run in any order.
    /// </summary>
    public static class PropertyReader
    {
        /// <summary>
        /// Gets the property value of an entity as a string.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="element">The element.</param>
        /// <param name="propertyName">The name of the property you want to read.</param>
        /// <param name="propertyValue">The string representation of the value for the given property.</param>
        /// <returns>
        /// True if the property value has been properly read, false otherwise.
        /// </returns>
        public static bool TryGetPropertyValueAsString(RiaSession session, object element, string propertyName, out string propertyValue)
        {
            // The element's own context is preferred. A non-element, or an element that has no
            // context, uses the session default, which is used later to resolve stereotype names
            // in the path.
            var context = element as IElement is { } ? (element as IElement).GetElementContext() : null;
            if (context == null)
            {
                context = session.GetContextOrDefault();
            }

            object elementPropertyValue = null;
            propertyValue = null;
            // A null element or an empty name gives false with a null output. Nothing is read in
            // that case.
            if (element == null || string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            if (propertyName.Contains("."))
            {
                // For "Owner.Manager.Name" the segments are "Owner", "Manager" and "Name". Only
                // the first segment is resolved in this call, and the rest are handled by the
                // branches below.
                var navigationProperties = propertyName.Split('.');
                // A leading, trailing or doubled dot, such as "Owner..Name", produces an empty
                // segment. That counts as a malformed expression and throws rather than returning
                // false.
                if (navigationProperties.Any(string.IsNullOrEmpty))
                {
                    throw new Exception($"Context expression is not valid.");
                }
                string navigationPropertyName;
                IStereoType contextStereoType;
                // "Task(Parent)" yields the property "Parent" and the stereotype named "Task". A
                // plain segment passes through unchanged with no stereotype. An unresolvable
                // stereotype or a missing ")" yields an empty name, which is rejected next.
                GetPropertyName(session, context, navigationProperties[0], out navigationPropertyName, out contextStereoType);
                if (string.IsNullOrWhiteSpace(navigationPropertyName))
                {
                    return false;
                }

                object navigationPropertyValue;
                // The segment holds no dot, so this reads one property. The stereotype filter is
                // applied to the value as a whole, before any collection is unwrapped.
                if (!TryGetPropertyValue(session, element, navigationPropertyName, out elementPropertyValue, out navigationPropertyValue) ||
                    !IsValidNavigationPropertyElement(session, navigationPropertyValue, contextStereoType))
                {
                    return false;
                }

                if (navigationPropertyValue is IEnumerable enumerableValue)
                {
                    // In string form, a collection step must hold exactly one item. An empty
                    // collection, or one with two or more items, cannot name a single value, so
                    // the read fails.
                    if (enumerableValue.Cast<object>().Count() == 1)
                    {
                        navigationPropertyValue = enumerableValue.OfType<object>().FirstOrDefault();
                    }
                    else
                    {
                        return false;
                    }
                }

                // With two segments the last one is read directly. Longer paths recurse on the
                // rest, so "A.B.C" becomes a read of "B.C" on the value of A.
                if (navigationProperties.Count() == 2)
                {
                    return TryGetElementPropertyValueAsString(session, navigationPropertyValue, navigationProperties[1], out propertyValue);
                }
                else
                {
                    // New context is the value of this navigation step
                    var remainingCtrlContext = navigationProperties.Skip(1).ToArray();
                    // But a compound property name may be recursively resolved using new navigational step and/or function there if any
                    return TryGetPropertyValueAsString(session, navigationPropertyValue, string.Join(".", remainingCtrlContext), out propertyValue);
                }
            }

            // A name without dots is read as one property of the element itself.
            return TryGetElementPropertyValueAsString(session, element, propertyName, out propertyValue);
        }


        /// <summary>
        /// Reads one property as a string, with no '.' or '|' parsing, so the name is looked up
        /// literally. Typed user-defined values arrive already stringified, with defaults for unset
        /// values.
        /// </summary>
        public static bool TryGetElementPropertyValueAsString(RiaSession session, object element, string propertyName, out string propertyValue)
        {
            object elementPropertyValue = null;
            propertyValue = null;
            if (element == null || string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            object rawPropertyValue;
            if (!TryGetPropertyValue(session, element, propertyName, true, out elementPropertyValue, out rawPropertyValue))
            {
                return false;
            }

            // Non-string values go through their own ToString, so the text can depend on the
            // value's type and the current culture. A null value still counts as a successful read
            // and yields null.
            if (rawPropertyValue != null && !(rawPropertyValue is string))
            {
                propertyValue = rawPropertyValue.ToString();
            }
            else
            {
                propertyValue = rawPropertyValue as string;
            }
            return true;
        }

        /// <summary>
        /// Same as the overload below, but without the property metadata.
        /// </summary>
        public static bool TryGetPropertyValue(RiaSession session, object element, string propertyName, out object propertyValue)
        {
            object elementPropertyValue;
            return TryGetPropertyValue(session, element, propertyName, out elementPropertyValue, out propertyValue);
        }

        /// <summary>
        /// Unlike the string version, a navigation step that yields a collection is allowed. Each
        /// item is tested against the segment's stereotype and read separately, and the results are
        /// merged.
        /// </summary>
        public static bool TryGetPropertyValue(RiaSession session, object element, string propertyName, out object propertyInfo, out object propertyValue)
        {
            var context = element as IElement is { } ? (element as IElement).GetElementContext() : null;
            if (context == null)
            {
                context = session.GetContextOrDefault();
            }
            propertyInfo = null;
            propertyValue = null;
            if (element == null || string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            if (propertyName.Contains("."))
            {
                var navigationProperties = propertyName.Split('.');
                if (navigationProperties.Any(string.IsNullOrEmpty))
                {
                    throw new Exception($"Context expression is not valid.");
                }
                string navigationPropertyName;
                IStereoType contextStereoType;
                GetPropertyName(session, context, navigationProperties[0], out navigationPropertyName, out contextStereoType);
                if (string.IsNullOrWhiteSpace(navigationPropertyName))
                {
                    return false;
                }

                object navigationPropertyValue;
                // The first segment holds no dot, so this call reads it through
                // TryGetElementPropertyValue.
                if (!TryGetPropertyValue(session, element, navigationPropertyName, out propertyInfo, out navigationPropertyValue))
                {
                    return false;
                }

                // ControllerContext Nav property may point to multiple entities as list of elements. In this case filter one by one
                // using context stereotype and collect values using recursive call
                var subElements = navigationPropertyValue is IEnumerable enumerableValue ? enumerableValue.Cast<object>() : new List<object> { navigationPropertyValue };
                var resultsList = new List<object>();
                // Items that fail the stereotype test, or whose read fails, are skipped silently
                // and do not fail the whole path.
                foreach (var subElement in subElements)
                {
                    if (IsValidNavigationPropertyElement(session, subElement, contextStereoType))
                    {
                        object value;
                        if (navigationProperties.Count() == 2)
                        {
                            if (TryGetElementPropertyValue(session, subElement, navigationProperties[1], out propertyInfo, out value))
                            {
                                // Collection results are flattened into the list. Strings are
                                // excluded because a string is itself an enumerable of characters.
                                if (!(value is string) && value as IEnumerable is { } subItems)
                                {
                                    resultsList.AddRange(subItems.Cast<object>());
                                }
                                else
                                {
                                    resultsList.Add(value);
                                }
                            }
                        }
                        else
                        {
                            // New context is the value of this navigation step
                            var remainingCtrlContext = navigationProperties.Skip(1).ToArray();
                            // But a compound property name may be recursively resolved using new navigational step and/or function there if any
                            if (TryGetPropertyValue(session, subElement, string.Join(".", remainingCtrlContext), out propertyInfo, out value))
                            {
                                if (!(value is string) && value as IEnumerable is { } subItems)
                                {
                                    resultsList.AddRange(subItems.Cast<object>());
                                }
                                else
                                {
                                    resultsList.Add(value);
                                }
                            }
                        }
                    }
                }

                // One collected value is returned as itself, two or more as a List<object>, and
                // none as null with false. propertyInfo keeps whatever the last nested read left
                // in it.
                propertyValue = resultsList.Count == 1 ? resultsList.First() : (resultsList.Any() ? (object)resultsList : null);
                return resultsList.Any();
            }

            return TryGetElementPropertyValue(session, element, propertyName, out propertyInfo, out propertyValue);
        }

        /// <summary>
        /// Reads one property of the element. The name may end in "|StereoType" to require that a
        /// returned element is of that stereotype. A value that is not a T yields null yet still
        /// returns true.
        /// </summary>
        public static bool TryGetElementPropertyValue<T>(RiaSession session, object element, string propertyPath, out object propertyInfo, out T propertyValue) where T : class
        {
            propertyInfo = null;
            propertyValue = null;

            if (element == null || string.IsNullOrEmpty(propertyPath))
            {
                return false;
            }

            object propertyRawValue;
            // Uses TryGetElementContext for IElement inputs and falls back to the session default
            // otherwise. This context resolves the stereotype name after the bar.
            if (!(element as IElement is IElement elementContext && elementContext.TryGetElementContext(session, out var context)))
            {
                context = session.GetContextOrDefault();
            }

            // "Owner|Person" gives the path "Owner" and resolves "Person". An unknown stereotype
            // or a blank path fails here before anything is read.
            if (!TryGetNavigationPathAndStereoType(session, context, propertyPath, out var navigationPath, out var navigationStereoType))
            {
                return false;
            }

            // stringify is false, so typed user-defined values come back as their own objects
            // rather than text.
            if (!TryGetPropertyValue(session, element, navigationPath, false, out propertyInfo, out propertyRawValue))
            {
                return false;
            }

            // The stereotype test applies only when the raw value is itself an IElement. Scalars,
            // wrappers and collections pass unchecked.
            if (navigationStereoType != null)
            {
                if (propertyRawValue is IElement ctrlContext)
                {
                    if (ctrlContext.StereoType == null || !ctrlContext.StereoType.IsStereotypeOrSubStereotypeOf(navigationStereoType))
                    {
                        return false;
                    }
                }
            }

            propertyValue = propertyRawValue as T;
            return true;
        }

        /// <summary>
        /// Gets the navigation path and stereotype for the property path.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="elementContext">The element context.</param>
        /// <param name="inputPath">The input path.</param>
        /// <param name="navigationPath">The navigation path.</param>
        /// <param name="navigationStereoType">Type of the navigation stero.</param>
        /// <returns>
        /// True if input path is valid, false otherwise.
        /// </returns>
        private static bool TryGetNavigationPathAndStereoType(RiaSession session, IElement elementContext, string inputPath, out string navigationPath, out IStereoType navigationStereoType)
        {
            navigationStereoType = null;
            bool includesStereoType = false;
            // Only the first bar-separated part is the path. With no bar the whole input is the
            // path.
            var pathParts = inputPath.Split('|');
            navigationPath = pathParts[0];

            // A stereotype is used only when there are exactly two parts. For "A|B|C" the path is
            // "A" and the rest is ignored.
            if (pathParts.Count() == 2)
            {
                includesStereoType = true;
                if (!session.TryGetContextOrGlobalStereoType(pathParts[1], elementContext, out navigationStereoType))
                {
                    return false;
                }
            }

            // Succeeds only for a non-blank path and, when a stereotype was named, a resolved one.
            return !string.IsNullOrWhiteSpace(navigationPath) && (!includesStereoType || navigationStereoType != null);
        }

        private static bool IsArtifactType(Type entityOrWrapperType)
        {
            // IsAssignableFrom also accepts subclasses of either type.
            return typeof(Artifact).IsAssignableFrom(entityOrWrapperType) || typeof(ArtifactRelationship).IsAssignableFrom(entityOrWrapperType);
        }

        private static bool IsArtifactType(string entityOrWrapperFullTypeName)
        {
            // Compares full names exactly, so, unlike the Type overload, subclasses do not match.
            return typeof(Artifact).FullName == entityOrWrapperFullTypeName || typeof(ArtifactRelationship).FullName == entityOrWrapperFullTypeName;
        }

        /// <summary>
        /// Reads a single property name, without dots or bars. The first source that knows the name
        /// wins, so a wrapper or CLR property hides a user-defined or calculated one of the same
        /// name.
        /// </summary>
        private static bool TryGetPropertyValue(RiaSession session, object element, string propertyName, bool stringify, out object propertyInfo, out object propertyValue)
        {
            propertyInfo = null;
            propertyValue = null;
            if (session == null || element == null || string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            // Domain elements, dependencies and diagram elements are read through a wrapper chosen
            // by their subtype name when one exists.
            if (ElementIsEntityWrapper(session, element, out IDomainEntityWrapper entityWrapper))
            {
                // If it's a wrapped object, start by trying get it from wrappers. Note that this does not apply for domain catch all wrapper.
                var wrapperPropertyInfo = entityWrapper.GetType().GetProperty(propertyName);
                if (wrapperPropertyInfo != null)
                {
                    propertyInfo = wrapperPropertyInfo;
                    propertyValue = wrapperPropertyInfo.GetValue(entityWrapper, null);

                    return true;
                }

                // Names the wrapper does not expose are looked up on the wrapped instance, not on
                // the wrapper.
                element = entityWrapper.GetInstance();
            }

            if (TryGetBuiltInPropertyValue(element, propertyName, out propertyInfo, out propertyValue))
            {
                return true;
            }

            // User-defined properties exist only on IElement instances. Other objects go straight
            // to calculated properties.
            if (element is IElement && TryGetUserDefinedPropertyValue(session, element, propertyName, stringify, out propertyInfo, out propertyValue))
            {
                return true;
            }
            if (TryGetCalculatedPropertyValue(session, element, propertyName, out propertyInfo, out propertyValue))
            {
                return true;
            }

            return false;
        }

        private static bool TryGetBuiltInPropertyValue(object entity, string propertyName, out object propertyInfo, out object propertyValue)
        {
            propertyValue = null;
            // Reflection lookup by exact public property name. A miss leaves propertyInfo null and
            // returns false, so the caller can try the next source.
            var builtInPropertyInfo = entity.GetType().GetProperty(propertyName);
            propertyInfo = builtInPropertyInfo;
            if (builtInPropertyInfo == null)
            {
                return false;
            }

            propertyValue = builtInPropertyInfo.GetValue(entity, null);
            return true;
        }

        private static bool TryGetUserDefinedPropertyValue(RiaSession session, object entity, string propertyName, bool stringify, out object propertyInfo, out object propertyValue)
        {
            propertyInfo = null;
            propertyValue = null;

            if (!(entity is IElement element))
            {
                return false;
            }

            // The element's own context is preferred, then the session default. It decides which
            // property definitions apply.
            var elementContext = element.GetElementContext() ?? session.GetContextOrDefault();
            var userDefinedProperty = element.GetProperty(propertyName, elementContext);
            if (userDefinedProperty == null)
            {
                // A property declared on the stereotype but never set still counts as found. It
                // returns true with a null value and the declared type as metadata.
                propertyInfo = element.StereoType.GetPropertyType(propertyName, elementContext);
                return propertyInfo != null;
            }

            propertyInfo = userDefinedProperty.PropertyType;

            // The property type selects the typed accessor. With stringify set, an unset number
            // reads "0", an unset boolean reads "False", and an unset date reads an empty string.
            switch (userDefinedProperty.PropertyType.Type)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                    propertyValue = userDefinedProperty.ValueAsString;
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_AUTOINCREMENTPROPERTY:
                    if (stringify)
                    {
                        // Numeric and auto-increment properties share the long accessor. Without
                        // stringify the result is a boxed nullable, which is null when unset.
                        propertyValue = userDefinedProperty.ValueAsLong.HasValue ? userDefinedProperty.ValueAsLong.ToString() : 0.ToString();
                    }
                    else
                    {
                        propertyValue = userDefinedProperty.ValueAsLong;
                    }
                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (stringify)
                    {
                        propertyValue = userDefinedProperty.ValueAsDouble.HasValue ? userDefinedProperty.ValueAsDouble.ToString() : 0.ToString();
                    }
                    else
                    {
                        propertyValue = userDefinedProperty.ValueAsDouble;
                    }
                    break;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    if (stringify)
                    {
                        propertyValue = userDefinedProperty.ValueAsBool.HasValue ? userDefinedProperty.ValueAsBool.ToString() : false.ToString();
                    }
                    else
                    {
                        propertyValue = userDefinedProperty.ValueAsBool;
                    }
                    break;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    // An unset enum value reads as null.
                    // Enum values are returned as their name whatever the stringify flag.
                    propertyValue = userDefinedProperty.ValueAsEnumValue?.Name;
                    break;
                case PropertyTypeType.PTT_DATEPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    if (stringify)
                    {
                        propertyValue = userDefinedProperty.ValueAsDateTime.HasValue ? userDefinedProperty.ValueAsDateTime.ToString() : string.Empty;
                    }
                    else
                    {
                        propertyValue = userDefinedProperty.ValueAsDateTime;
                    }
                    break;
                case PropertyTypeType.PTT_BYTEARRAYPROPERTY:
                    if (stringify)
                    {
                        // Uses the array's own ToString rather than an encoding of its bytes.
                        propertyValue = userDefinedProperty.ValueAsByteArray != null ? userDefinedProperty.ValueAsByteArray.ToString() : string.Empty;
                    }
                    else
                    {
                        propertyValue = userDefinedProperty.ValueAsByteArray;
                    }
                    break;
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    if (stringify)
                    {
                        // A reference is shown by the referenced element's name, or an empty
                        // string when unset or unnamed.
                        propertyValue = userDefinedProperty.ValueAsReference?.Name ?? string.Empty;
                    }
                    else
                    {
                        propertyValue = userDefinedProperty.ValueAsReference;
                    }
                    break;
                default:
                    // An unknown property type fails, although propertyInfo has already been set
                    // to the property type.
                    return false;
            }

            return true;
        }

        public static bool TryGetCalculatedPropertyValue(RiaSession session, object entity, string propertyName, out object propertyValue)
        {
            object propertyInfo;
            return TryGetCalculatedPropertyValue(session, entity, propertyName, out propertyInfo, out propertyValue);
        }

        /// <summary>
        /// Evaluates a calculated query property for one entity through the NHibernate session
        /// behind the RiaSession.
        /// </summary>
        public static bool TryGetCalculatedPropertyValue(RiaSession session, object entity, string propertyName, out object propertyInfo, out object propertyValue)
        {
            propertyValue = null;
            // Matches the exact name among the calculated properties registered for the entity's
            // runtime type, so a wrapper must be unwrapped before this call.
            var calculatedProperty = CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(entity.GetType()).FirstOrDefault(cp => cp.PropertyName == propertyName);
            propertyInfo = calculatedProperty;
            if (calculatedProperty == null)
            {
                return false;
            }

            var entityId = EntityService.GetEntityId(session, entity);
            Hashtable propertiesTable, typesTable, requestedPropertiesTable;
            // The batch query is run with a single id, and only the requested-properties table is
            // used afterwards.
            calculatedProperty.GetPropertyValuesByKey(session.GetNHibernateSession(), new List<Hashtable>(), null, null, new List<string> { entityId.Id }, out typesTable, out requestedPropertiesTable, out propertiesTable);
            // An entity missing from the result still returns true, with a null value.
            propertyValue = requestedPropertiesTable.ContainsKey(entityId.Id) ? requestedPropertiesTable[entityId.Id] : null;
            return true;
        }

        /// <summary>
        /// Splits a segment like "Task(Parent)" into the property name inside the parentheses and a
        /// stereotype from the remaining text. An empty name signals failure.
        /// </summary>
        internal static void GetPropertyName(RiaSession session, IElement context, string potentiallyComposedPropertyName, out string propertyName, out IStereoType contextStereoType)
        {
            propertyName = potentiallyComposedPropertyName;
            contextStereoType = null;
            if (!potentiallyComposedPropertyName.Contains("("))
            {
                return;
            }

            // Non-greedy lookarounds capture the text between the first "(" and the next ")". For
            // "Task(Parent)" the match is "Parent".
            const string regexPattern = @"(?<=\()(.*?)(?=\))";
            Match regexMatch = Regex.Match(potentiallyComposedPropertyName, regexPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (!regexMatch.Success)
            {
                propertyName = string.Empty;
                return;
            }

            propertyName = regexMatch.Value;
            // Removes "(Parent)" and trims, leaving "Task" as the stereotype name to resolve in
            // the given context or globally.
            var composedContext = potentiallyComposedPropertyName.Replace($"({propertyName})", string.Empty).Trim();
            if (session.TryGetContextOrGlobalStereoType(composedContext, context, out contextStereoType))
            {
                return;
            }

            propertyName = string.Empty;
        }

        internal static bool IsValidNavigationPropertyElement(RiaSession session, object elementOrWrapper, IStereoType contextStereoType)
        {
            // With no stereotype to check, every value passes, including null.
            if (contextStereoType == null)
            {
                return true;
            }

            // Wrappers are unwrapped so that the stereotype of the underlying element is checked.
            var element = elementOrWrapper is IDomainEntityWrapper
                                        ? (elementOrWrapper as IDomainEntityWrapper).GetInstance() as IElement
                                        : elementOrWrapper as IElement;

            // Prefix match on the hierarchical id. An element passes when its id begins with the
            // context stereotype's id.
            return element != null && element.StereoType != null && element.StereoType.HierarchicalSuperStereotypeId.StartsWith(contextStereoType.HierarchicalSuperStereotypeId);
        }

        /// <summary>
        /// Returns a wrapper for the element when one applies. Other objects are read directly.
        /// </summary>
        private static bool ElementIsEntityWrapper(RiaSession session, object element, out IDomainEntityWrapper domainEntityWrapper)
        {
            domainEntityWrapper = null;
            // An existing wrapper is used as is. Otherwise the subtype name selects a wrapper from
            // EntityService, and a null result means no wrapper applies.
            if (element is IDomainEntityWrapper)
            {
                domainEntityWrapper = (IDomainEntityWrapper)element;
            }
            else if (element is IDomainElement)
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(session, ((IDomainElement)element).SubtypeName, element);
            }
            else if (element is IDomainDependency)
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(session, ((IDomainDependency)element).SubtypeName, element);
            }
            else if (element is IDiagramElement)
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(session, ((IDiagramElement)element).SubtypeName, element);
            }

            return domainEntityWrapper != null;
        }
    }
}

/*
 * Caches reflection lookups in static dictionaries, so each type's public properties and each
 * property's custom attributes are read through reflection once. Attributes are cached separately
 * for inherit true and false, since those calls can return different sets. The attribute-type
 * overload filters the cached array on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;

/// <summary>
/// Service that uses reflection in a performant way.
/// </summary>
public static class ReflectionService
{
    private static readonly Dictionary<Type, List<PropertyInfo>> _propertyInfosByType = new();
    private static readonly Dictionary<PropertyInfo, object[]> _customAttributesByPropertyInfo = new();
    private static readonly Dictionary<PropertyInfo, object[]> _customAttributesWithInheritedByPropertyInfo = new();

    /// <summary>
    /// Gets the properties of the object's type.
    /// </summary>
    /// <param name="sourceObject">The source object.</param>
    public static List<PropertyInfo> GetProperties(object sourceObject)
    {
        return GetProperties(sourceObject.GetType());
    }

    /// <summary>
    /// Gets the properties of the type.
    /// </summary>
    public static List<PropertyInfo> GetProperties(Type sourceType)
    {
        if (!_propertyInfosByType.TryGetValue(sourceType, out var properties))
        {
            properties = sourceType.GetProperties().ToList();

            // The cached list itself is returned, so a caller that modifies it changes what every
            // later caller gets.
            _propertyInfosByType.Add(sourceType, properties);
        }

        return properties;
    }

    public static object[] GetCustomAttributes(PropertyInfo propertyInfo, Type attributeType, bool inherit)
    {
        // IsAssignableFrom lets subclasses of attributeType match, and a new filtered array is
        // built on each call.
        return GetCustomAttributes(propertyInfo, inherit).Where(c => attributeType.IsAssignableFrom(c.GetType())).ToArray();
    }

    public static object[] GetCustomAttributes(PropertyInfo propertyInfo, bool inherit)
    {
        var dict = inherit ? _customAttributesWithInheritedByPropertyInfo : _customAttributesByPropertyInfo;

        if (!dict.TryGetValue(propertyInfo, out var customAttributes))
        {
            // The array from reflection is stored as is and returned to every later caller for the
            // same property and inherit flag.
            customAttributes = propertyInfo.GetCustomAttributes(inherit);

            dict.Add(propertyInfo, customAttributes);
        }

        return customAttributes;
    }
}

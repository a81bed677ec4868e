using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  public static class MetamodelLocalizationExtension
  {
    #region Constants and Fields

    /// <summary>
    /// A string ("_METALOCALIZATIONKEY_") to start a loc key.
    /// </summary>
    public const string MetamodelLocalizationKeyWithPrefix_Prefix = "_METALOCALIZATIONKEY_";

    /// <summary>
    /// Seperator definition for property loc keys ("%")
    /// </summary>
    public const string MetamodelLocalizationKeyWithPrefix_PropertyString = "%";

    /// <summary>
    /// Seperator definition for stereo type loc keys ("%%"). Used in MetamodelString registration.
    /// </summary>
    public const string MetamodelLocalizationKeyWithPrefix_StereoTypeString = "%%";

    /// <summary>
    /// Seperator definition between type and property ("|")
    /// </summary>
    public const string MetamodelLocalizationKey_JoinString = "|";

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// Converts the two strings into a localization key using the MetamodelLocalizationKey_JoinString 
    /// </summary>
    /// <param name="typeName">
    /// Name of the Type.
    /// </param>
    /// <param name="propertyOrMethodName">
    /// Name of the propertyOrMethod.
    /// </param>
    /// <returns>
    /// string representation e.g. 'Ixtevo.Objectif.Components.EntityComponent.Entities.IActivity|ChangesColumnName'
    /// of inputs 'Ixtevo.Objectif.Components.EntityComponent.Entities.IActivity' and 'ChangesColumnName'
    /// </returns>
    public static string ToLocalizationKey(this string typeName, string propertyOrMethodName)
    {
      // Example: "NS.IActivity" and "Name" give "NS.IActivity|Name".
      return string.Format("{0}{1}{2}", typeName, MetamodelLocalizationKey_JoinString, propertyOrMethodName);
    }

    /// <summary>
    /// Converts the specified type into a localization key.
    /// </summary>
    /// <param name="type">
    /// The type.
    /// </param>
    /// <returns>
    /// string representation of input <see cref="Type"/>
    /// </returns>
    public static string ToLocalizationKey(this Type type)
    {
      // A null type yields an empty key rather than null.
      return type == null ? string.Empty : type.FullName;
    }

    public static string ToLocalizationKey(this PropertyInfo propertyInfo)
    {
      if (propertyInfo == null)
      {
        return string.Empty;
      }

      // Without a declaring type the key is just the property name, with no join separator.
      return propertyInfo.DeclaringType == null
               ? propertyInfo.Name
               : ToLocalizationKey(propertyInfo.DeclaringType.FullName, propertyInfo.Name);
    }

    /// <summary>
    /// Converts the specified <see cref="MethodInfo"/> into a localization key.
    /// </summary>
    /// <param name="methodInfo">
    /// The <see cref="MethodInfo"/>.
    /// </param>
    /// <returns>
    /// string representation of input <see cref="MethodInfo"/>
    /// </returns>
    public static string ToLocalizationKey(this MethodInfo methodInfo)
    {
      if (methodInfo == null)
      {
        return string.Empty;
      }

      // The key uses the first parameter's type rather than the declaring type, so extension
      // methods key onto the type they extend; parameterless methods yield an empty key.
      ParameterInfo firstParameter = methodInfo.GetParameters().FirstOrDefault();
      if (firstParameter == null)
      {
        return string.Empty; 
      }

      if (firstParameter.ParameterType == null)
      {
        return string.Empty;
      }

      string methodName = methodInfo.Name;

      // Only names longer than four characters lose "Get"; example: "GetName" gives "Name", while
      // "GetX" stays unchanged.
      if (methodInfo.Name.Length > 4)
      {
        bool methodStartsWithGet = methodInfo.Name.StartsWith("Get");

        if (methodStartsWithGet)
        {
          methodName = methodInfo.Name.Substring(3, methodInfo.Name.Length - 3);
        }
      }

      string result = ToLocalizationKey(firstParameter.ParameterType.FullName, methodName);

      return result;
    }

    public static string ToPropertyOrMethodLocalizationKey(this object methodOrPropertyInfo)
    {
      if (methodOrPropertyInfo is PropertyInfo)
      {
        return (methodOrPropertyInfo as PropertyInfo).ToLocalizationKey();
      }
      else if (methodOrPropertyInfo is MethodInfo)
      {
        return (methodOrPropertyInfo as MethodInfo).ToLocalizationKey();
      }
      // Anything other than a property or method yields null, unlike the empty string returned for
      // null inputs above.
      return null;
    }

    /// <summary>
    /// Converts the specified <see cref="Type"/> into a localization key with prefix.
    /// </summary>
    /// <param name="type">
    /// The <see cref="Type"/>.
    /// </param>
    /// <param name="stereoTypeName">
    /// Stereotype name to include in the resulting key string.
    /// </param>
    /// <returns>
    /// string representation of input <see cref="Type"/>
    /// </returns>
    public static string ToLocalizationKeyWithPrefix(this Type type, string stereoTypeName = null)
    {
      return type.ToLocalizationKey().ToLocalizationKeyWithPrefix(stereoTypeName);
    }

    /// <summary>
    /// Converts the specified <see cref="PropertyInfo"/> into a localization key with prefix.
    /// </summary>
    /// <param name="propertyInfo">
    /// The <see cref="PropertyInfo"/>.
    /// </param>
    /// <param name="stereoTypeName">
    /// Stereotype name to include in the resulting key string.
    /// </param>
    /// <returns>
    /// string representation of input <see cref="PropertyInfo"/>
    /// </returns>
    public static string ToLocalizationKeyWithPrefix(this PropertyInfo propertyInfo, string stereoTypeName = null)
    {
      return propertyInfo.ToLocalizationKey().ToLocalizationKeyWithPrefix(stereoTypeName);
    }

    /// <summary>
    /// Converts the specified <see cref="MethodInfo"/> into a localization key with prefix.
    /// </summary>
    /// <param name="methodInfo">
    /// The <see cref="MethodInfo"/>.
    /// </param>
    /// <param name="stereoTypeName">
    /// Stereotype name to include in the resulting key string.
    /// </param>
    /// <returns>
    /// string representation of input <see cref="MethodInfo"/>
    /// </returns>
    public static string ToLocalizationKeyWithPrefix(this MethodInfo methodInfo, string stereoTypeName = null)
    {
      return methodInfo.ToLocalizationKey().ToLocalizationKeyWithPrefix(stereoTypeName);
    }

    /// <summary>
    /// Creates full localization key out of manual pure string.
    /// </summary>
    /// <example>
    ///   <code>
    ///     result => _METALOCALIZATIONKEY_Ixtevo.Objectif.Components.EntityComponent.Entities.IActivity%ChangesColumnName%%ActivityChange
    ///     pureLocalizationKey => Ixtevo.Objectif.Components.EntityComponent.Entities.IActivity|ChangesColumnName
    ///     stereoTypeName => ActivityChange
    ///   </code>
    /// </example>
    /// <param name="pureLocalizationKey">
    /// manual string until <see cref="MetamodelLocalizationKey_JoinString"/>
    /// </param>
    /// <param name="stereoTypeName">
    /// Stereotype to add after <paramref name="pureLocalizationKey"/>
    /// </param>
    /// <returns>
    /// Resulting localization key
    /// </returns>
    public static string ToLocalizationKeyWithPrefix(this string pureLocalizationKey, string stereoTypeName = null)
    {
      // Every "|" in the key becomes "%", including any inside the type name itself. Example:
      // "NS.T|P" gives "_METALOCALIZATIONKEY_NS.T%P".
      string result = string.Format("{0}{1}", MetamodelLocalizationKeyWithPrefix_Prefix, pureLocalizationKey)
                            .Replace(MetamodelLocalizationKey_JoinString, MetamodelLocalizationKeyWithPrefix_PropertyString);

      // A blank stereotype adds no "%%" suffix, so keys with and without a blank stereotype are
      // the same.
      if (!string.IsNullOrWhiteSpace(stereoTypeName))
      {
        return string.Format("{0}{1}{2}", result, MetamodelLocalizationKeyWithPrefix_StereoTypeString, stereoTypeName);
      }

      return result;
    }

    /// <summary>
    ///   Evaluates property on contextType
    /// </summary>
    /// <param name="contextType">
    ///   Without proxy!
    /// </param>
    /// <param name="propertyOrMethodName"> The property or method name.</param>
    /// <returns> null or property object</returns>
    public static object GetNavigationPropertyOrMethod(this Type contextType, string propertyOrMethodName)
    {
      if (contextType == null)
      {
        return null;

      }
      if (string.IsNullOrWhiteSpace(propertyOrMethodName))
      {
        return null;
      }

      // Properties on the type itself win over the wrapped entity's properties and over extension
      // methods.
      PropertyInfo info = contextType.GetProperty(propertyOrMethodName);
      if (info != null)
      {
        return info;
      }

      // Wrapper types fall back to the properties of the entity they wrap, as named by their
      // attribute.
      if (typeof(AbstractDomainEntityWrapper).IsAssignableFrom(contextType))
      {
        DomainEntityWrapperAttribute domainEntityWrapperAttribute =
          DomainEntityWrapperAttribute.GetFromType(contextType);

        Type wrappedType = domainEntityWrapperAttribute == null ? null : domainEntityWrapperAttribute.EntityType;
        if (wrappedType != null)
        {
          PropertyInfo wrappedInfo = wrappedType.GetProperty(propertyOrMethodName);
          if (wrappedInfo != null)
          {
            return wrappedInfo;
          }
        }
      }

      // names with up to three letters are looked up unchanged
      if (propertyOrMethodName.Length > 3)
      {
        // "Get" is added unless the name already starts with "Get" followed by an uppercase
        // letter; example: "Getter" becomes "GetGetter", and "GetName" is kept.
        if (!(propertyOrMethodName.StartsWith("Get", StringComparison.InvariantCulture) && char.IsUpper(propertyOrMethodName[3])))
        {
          // otherwise we need to prepend it with get
          propertyOrMethodName = string.Format("Get{0}", propertyOrMethodName);
        }
      }

      return contextType.TryGetExtensionMethod(propertyOrMethodName);
    }

    /// <summary>
    /// Looks up a known extension method with the given name for the context type.
    /// </summary>
    /// <param name="contextObjectType">
    /// The checked ContextType, without proxy!
    /// </param>
    /// <param name="methodName">
    /// The method name.
    /// </param>
    /// <returns>
    /// null or method object
    /// </returns>
    public static MethodInfo TryGetExtensionMethod(this Type contextObjectType, string methodName)
    {
      // An unknown type gives a default pair whose Value is null, which the null check below
      // handles; a null context type would throw on FullName.
      List<MethodInfo> possibleExtensionMethods = EntityService.GetKnownEntityWrapperExtensions()
                                                               .FirstOrDefault(kv => kv.Key == contextObjectType.FullName)
                                                               .Value;

      MethodInfo possibleExtensionMethod = null;
      if (possibleExtensionMethods != null)
      {
        // The first method with the name is returned, so overloads beyond the first are never
        // found.
        possibleExtensionMethod = possibleExtensionMethods.FirstOrDefault(mi => mi.Name == methodName);
      }

      return possibleExtensionMethod;
    }

    #endregion
  }
}

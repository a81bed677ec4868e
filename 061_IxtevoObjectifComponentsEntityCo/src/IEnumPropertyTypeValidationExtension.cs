/*
 * Checks an enum property type's default value as a validation-kind entity extension. OnValidate
 * returns an empty string when the type is deleted, has no values, or has a default inside its
 * value set. Otherwise it returns a pipe-separated message built by one of two helpers. Both
 * helpers add the parent's dot-joined qualified name from GetStereoTypeQualifiedName, which yields
 * null when there is no parent.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  /// <summary>
  /// check that the default value of an <see cref="IEnumPropertyType"/> is valid:
  /// - there must be a valid default value
  /// - the default value must be inside its value set
  /// </summary>
  public class IEnumPropertyTypeValidationExtension : EntityExtensionBase<IEnumPropertyType>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.Validation;
    }

    public override string OnValidate(ISession session, IEnumPropertyType enumPropertyType)
    {
      if (enumPropertyType.IsEntityDeleted || enumPropertyType.Values.Count == 0)
      {
        // a deleted type or one having no predefined value cannot have a valid default value
        return string.Empty;
      }

      // The null-conditional yields null both when DefaultValue is unset and when it holds no enum
      // value, so both cases lead to the no-default message.
      var enumPropertyTypeValue = enumPropertyType.DefaultValue?.ValueAsEnumValue;
      if (enumPropertyTypeValue == null)
      {
        return GetNoDefaultValueErrorMessage(enumPropertyType);
      }

      // Membership is checked against this type's own Values collection, not against any global
      // list of enum values.
      if (!enumPropertyType.Values.Contains(enumPropertyTypeValue))
      {
        return GetDefaultValueInvalidErrorMessage(enumPropertyType, enumPropertyTypeValue);
      }

      return string.Empty;
    }

    private static string GetNoDefaultValueErrorMessage(IEnumPropertyType enumPropertyType)
    {
      var errorDetailMessage = GetStereoTypeQualifiedName(enumPropertyType);
      return $"_MESSAGE_|Entity_IEnumPropertyTypeValidationExtension_Validation_NoDefaultValue|{enumPropertyType.Name}|{errorDetailMessage}";
    }

    private static string GetDefaultValueInvalidErrorMessage(IEnumPropertyType enumPropertyType, IEnumPropertyTypeValue enumPropertyTypeValue)
    {
      var errorDetailMessage = GetStereoTypeQualifiedName(enumPropertyType);
      // The segments are value name, type name, then parent name; a null parent name interpolates
      // as an empty last segment.
      return $"_MESSAGE_|Entity_IEnumPropertyTypeValidationExtension_Validation_InvalidDefaultValue|{enumPropertyTypeValue.Name}|{enumPropertyType.Name}|{errorDetailMessage}";
    }

    private static string GetStereoTypeQualifiedName(IEnumPropertyType enumPropertyType)
    {
      var stereoType = enumPropertyType.Parent;
      if (stereoType == null)
      {
        return null;
      }

      return stereoType.GetStereoTypeQualifiedName(".");
    }
  }
}

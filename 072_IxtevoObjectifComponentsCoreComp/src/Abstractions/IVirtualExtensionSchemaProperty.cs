/*
 * Describes a schema property whose value is read and written through accessors that take a
 * session and the owning object, along with its name, localization key, type, capability flags and
 * an owner-type check.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions
{
  public interface IVirtualExtensionSchemaProperty
  {
    string PropertyName { get; }
    string PropertyNameLocalizationKey { get; }
    Type PropertyType { get; }

    bool CanSetValue { get; }
    bool CanBeRequired { get; }

    bool IsAvailableForType(Type propertyOwnerType);
    bool IsMatchingPropertyName(string properteNameToCheck);

    object GetValue(RiaSession session, object propertyOwner);
    void SetValue(RiaSession session, object propertyOwner, object value);
  }
}

/*
 * Finds an entity of a requested type from an identification value, in the context of another
 * entity and with an ExtensionEntityHandler at hand. Two callbacks receive the property name and
 * the new and old values around the moment a queried entity is assigned as a reference.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification
{
  public interface IEntityIdentificator
  {
    string PropertyName { get; }
    string PropertyOwnerTypeFullName { get; }
    int IdentificationPriority { get; }

    /// <summary>
    /// The result is typed object, and entityType names the type being looked up.
    /// </summary>
    object QueryEntity(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, object identificationValue, Type entityType);

    void OnQueriedEntityReferencing(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue);
    void OnQueriedEntityReferenced(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue);
  }
}

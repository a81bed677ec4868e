/*
 * Refreshes the access-scope caches when an organization's User is saved or deleted, or when its
 * administrator flag changes. Saving and deletion refresh the element hierarchy cache, the
 * stereotype cache for the user as context element and the state cache of the user's parent
 * organization. Deletion also removes each of the user's cost center resources first, before any
 * cache is touched.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  /// <summary>
  /// NHibernateExtension to refresh the access caches when a user of an organization is persisted or changed
  /// </summary>
  public class OrganizationUserChangedExtension : EntityExtensionBase<User>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity | EntityExtensionType.UpdateEntityProperty;
    }

    public override void OnDelete(ISession session, User entity)
    {
      entity.CostCenterResources.ForEach(ccr => ccr.Remove());

      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);

      // State access is refreshed for the parent organization only, not through the parameterless
      // overload.
      AccessScope.StateAccessScope.RefreshCache(entity.ParentOrganization);
    }

    public override void OnSave(ISession session, User entity)
    {
      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);

      AccessScope.StateAccessScope.RefreshCache(entity.ParentOrganization);
    }

    /// <summary>
    /// Only a change of IsAdministrator triggers refreshes here, and the stereotype cache is left
    /// untouched; any other property change does nothing.
    /// </summary>
    public override void OnUpdate(ISession session, User entity, string propertyName)
    {
      if (propertyName == "IsAdministrator")
      {
        AccessScope.ElementHierarchyAccessScope.RefreshCache();
        AccessScope.StateAccessScope.RefreshCache(entity.ParentOrganization);
      }
    }

  }
}

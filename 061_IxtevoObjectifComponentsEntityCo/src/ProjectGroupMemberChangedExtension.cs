/*
 * Refreshes the access-scope caches whenever a ProjectGroupMember is saved or deleted; property
 * updates are not subscribed. Both handlers refresh the element hierarchy cache and the stereotype
 * cache for the member's group, then the state cache, scoped to the group's project when it can be
 * reached.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  /// <summary>
  /// NHibernateExtension to refresh the access caches when a ProjectGroupMember is persisted or deleted
  /// </summary>
  public class ProjectGroupMemberChangedExtension : EntityExtensionBase<ProjectGroupMember>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity;
    }

    public override void OnDelete(ISession session, ProjectGroupMember entity)
    {
      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.ProjectGroup);
      // The state cache is refreshed for the group's project when both group and project are
      // known; otherwise the whole state cache is refreshed.
      if ((entity.ProjectGroup != null) && (entity.ProjectGroup.Project != null))
        AccessScope.StateAccessScope.RefreshCache(entity.ProjectGroup.Project);
      else
        AccessScope.StateAccessScope.RefreshCache();
    }

    public override void OnSave(ISession session, ProjectGroupMember entity)
    {
      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity.ProjectGroup);
      // Same choice as on delete, e.g. a member whose group has no project triggers the
      // parameterless refresh.
      if ((entity.ProjectGroup != null) && (entity.ProjectGroup.Project != null))
        AccessScope.StateAccessScope.RefreshCache(entity.ProjectGroup.Project);
      else
        AccessScope.StateAccessScope.RefreshCache();
    }
  }
}

/*
 * Reacts to saves and deletions of a ProjectGroup; property updates are not subscribed. On
 * deletion it first detaches the chat project groups that point to the group, then refreshes the
 * element hierarchy, stereotype and project state caches. Saving only refreshes those caches, and
 * both handlers skip the refresh for a group without a project.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  /// <summary>
  /// NHibernateExtension to detach chat project groups from a deleted ProjectGroup and to refresh the access caches when a ProjectGroup is persisted
  /// </summary>
  public class ProjectGroupChangedExtension : EntityExtensionBase<ProjectGroup>
  {
    public override EntityExtensionType GetExtensionType()
    {
      return EntityExtensionType.DeleteEntity | EntityExtensionType.SaveEntity;
    }

    public override void OnDelete(ISession session, ProjectGroup entity)
    {
      // Queries every ChatProjectGroup whose ProjectGroup reference is this group.
      var chatProjectGroups =
        session.CreateCriteria(typeof(ChatProjectGroup)).Add(Restrictions.Eq("ProjectGroup", entity)).
          List<ChatProjectGroup>();
      foreach (var pgm in chatProjectGroups)
      {
        // Only persistent chat groups are changed; each loses the reference but keeps a copy of
        // the deleted group's name.
        if(pgm.IsEntityPersistent)
        {
          pgm.ProjectGroup = null;
          pgm.ProjectGroupName = entity.Name;
        }
      }

      // The chat detachment above runs even for a group without a project; only the cache refresh
      // is skipped then.
      if (entity.Project == null)
        return;

      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);
      AccessScope.StateAccessScope.RefreshCache(entity.Project);
    }

    public override void OnSave(ISession session, ProjectGroup entity)
    {
      if (entity.Project == null)
        return;

      AccessScope.ElementHierarchyAccessScope.RefreshCache();
      AccessScope.StereoTypeAccessScope.RefreshCacheForContextElement(entity);
      AccessScope.StateAccessScope.RefreshCache(entity.Project);
    }
  }
}

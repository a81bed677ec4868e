/*
 * Maps profile-side entities back to catalog entities by matching UUIDs through NHibernate
 * criteria queries. Also decides whether components and view types are visible, and works out
 * which profiles a project user, an organization user or a project group can choose. Availability
 * combines profiles assigned through relationship entities with the profiles of the owning project
 * or organization. Admin status widens that set to every non-private profile. Group profiles are
 * gathered recursively and lazily through CollectProfilesFromGroups and
 * GetAvailableProfiles(ProjectGroup), which call each other.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using static Ixtevo.RiaFramework.RiaServicesNHibernate.RiaSessionExtensions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  public static class ProfileTypeExtensions
  {
    /// <summary>
    /// Get the current component valid in this profile
    /// </summary>
    /// <param name="profileComponent"></param>
    /// <param name="session"></param>
    /// <returns></returns>
    public static Entities.Component GetComponent(this ProfileComponent profileComponent, RiaSession session)
    {
      // Several catalog rows can share one ComponentUuid, so all of them are loaded and the one
      // with the highest Id is returned; an empty result gives null.
      var currentComponentsInCatalog = session
        .GetNHibernateSession()
        .CreateCriteria<Entities.Component>()
        .Add(Restrictions.Eq(nameof(Entities.Component.ComponentUuid), profileComponent.ComponentUuid))
        .List<Entities.Component>();
      return currentComponentsInCatalog.OrderByDescending(c => c.Id).FirstOrDefault();
    }

    /// <summary>
    /// Get the view type corresponding to the profile view type in the catalog
    /// </summary>
    /// <param name="profileViewType"></param>
    /// <param name="session"></param>
    /// <returns></returns>
    public static ViewType GetViewType(this ProfileViewType profileViewType, RiaSession session)
    {
      // UniqueResult returns null when nothing matches and throws when more than one row shares
      // the UUID, unlike GetComponent, which accepts duplicates.
      return session
        .GetNHibernateSession()
        .CreateCriteria<ViewType>()
        .Add(Restrictions.Eq(nameof(ViewType.ViewUuid), profileViewType.ViewUuid))
        .UniqueResult<ViewType>();
    }

    /// <summary>
    /// Get the view attribute corresponding to the profile view type in the catalog
    /// </summary>
    /// <param name="profileViewAttribute"></param>
    /// <param name="session"></param>
    /// <returns></returns>
    public static ViewAttribute GetViewAttribute(this ProfileViewAttribute profileViewAttribute, RiaSession session)
    {
      return session
        .GetNHibernateSession()
        .CreateCriteria<ViewAttribute>()
        .Add(Restrictions.Eq(nameof(ViewAttribute.AttributeUuid), profileViewAttribute.AttributeUuid))
        .UniqueResult<ViewAttribute>();
    }

    /// <summary>
    /// Get the command type corresponding to the profile command type in the catalog
    /// </summary>
    /// <param name="profileCommandType"></param>
    /// <param name="session"></param>
    /// <returns></returns>
    public static ViewCommandType GetViewCommandType(this ProfileCommandType profileCommandType, RiaSession session)
    {
      return session
        .GetNHibernateSession()
        .CreateCriteria<ViewCommandType>()
        .Add(Restrictions.Eq(nameof(ViewCommandType.CommandUuid), profileCommandType.CommandUuid))
        .UniqueResult<ViewCommandType>();
    }
    
    /// <summary>
    /// Get the view type composition corresponding to the profile view type composition in the catalog
    /// </summary>
    /// <param name="profileViewTypeComposition"></param>
    /// <param name="session"></param>
    /// <returns></returns>
    public static ViewTypeComposition GetViewTypeComposition(this ProfileViewTypeComposition profileViewTypeComposition, RiaSession session)
    {
      return session
        .GetNHibernateSession()
        .CreateCriteria<ViewTypeComposition>()
        .Add(Restrictions.Eq(nameof(ViewTypeComposition.CompositionUuid), profileViewTypeComposition.CompositionUuid))
        .UniqueResult<ViewTypeComposition>();
    }

    /// <summary>
    /// Get the view type extension corresponding to the profile view type extension in the catalog
    /// </summary>
    /// <param name="profileViewTypeExtension"></param>
    /// <param name="session"></param>
    /// <returns></returns>
    public static ViewTypeExtension GetViewTypeExtension(this ProfileViewTypeExtension profileViewTypeExtension, RiaSession session)
    {
      return session
        .GetNHibernateSession()
        .CreateCriteria<ViewTypeExtension>()
        .Add(Restrictions.Eq(nameof(ViewTypeExtension.ExtensionUuid), profileViewTypeExtension.ExtensionUuid))
        .UniqueResult<ViewTypeExtension>();
    }

    public static bool IsVisible(this Entities.Component component)
    {
      // Non-core components are always visible. A core component is visible only if at least one
      // of its view types is, so a core component with no view types is hidden.
      return !component.IsCoreComponent || component.ViewTypes.Any(vt => vt.IsVisible());
    }

    public static bool IsVisible(this ViewType viewType)
    {
      // For example, a view type that is not profile-relevant, with 0 attributes and 2 command
      // types, is still visible.
      return viewType.IsProfileRelevant || viewType.ViewAttributes.Count > 0 || viewType.CommandTypes.Count > 0;
    }

    public static IEnumerable<Profile> GetAvailableProfiles(this ProjectUser user)
    {
      // Global profiles are excluded here, so a global profile can enter the result only through
      // the project's own profile list below.
      var nonGlobalProfilesFromSubscriptions = user
        .ChildProjectUserProfileRshps
        .Select(rshp => rshp.TargetProfile)
        .Where(p => !p.IsGlobal);
      
      // Admins get every non-private project profile plus their subscriptions. Non-admins get only
      // the global project profiles, their subscriptions and the profiles reachable through their
      // groups.
      if (user.User.DatabaseUser.IsAdminInContext(user.Project, user))
      {
        return user
          .Project
          .Profiles
          .Where(p => !p.IsPrivate)
          .Concat(nonGlobalProfilesFromSubscriptions)
          .Distinct();
      }
      
      var globalProfilesInProject = user
        .Project
        .Profiles
        .Where(p => p.IsGlobal);
      var profilesFromGroups = CollectProfilesFromGroups(user.MemberOfGroup.Select(m => m.ProjectGroup));

      // Distinct uses Profile's default equality to drop profiles reached by more than one of the
      // three paths.
      return
        globalProfilesInProject
          .Concat(nonGlobalProfilesFromSubscriptions)
          .Concat(profilesFromGroups)
          .Distinct();
    }

    /// <summary>
    /// Organization-level counterpart of the project-user overload. It has no group lookup, and
    /// admin rights are checked against the parent organization alone.
    /// </summary>
    public static IEnumerable<Profile> GetAvailableProfiles(this User user)
    {
      var nonGlobalProfilesFromSubscriptions = user
        .ChildUserProfileRshps
        .Select(rshp => rshp.TargetProfile)
        .Where(p => !p.IsGlobal);

      if (user.DatabaseUser.IsAdminInContext(user.ParentOrganization))
      {
        return user
          .ParentOrganization
          .Profiles
          .Where(p => !p.IsPrivate)
          .Concat(nonGlobalProfilesFromSubscriptions)
          .Distinct();
      }
      else
      {
        var globalProfilesInOrganization = user
          .ParentOrganization
          .Profiles
          .Where(p => p.IsGlobal);
        
        return globalProfilesInOrganization
          .Concat(nonGlobalProfilesFromSubscriptions)
          .Distinct();
      }
    }

    /// <summary>
    /// Flattens each group's available profiles lazily, so nothing is queried until the caller
    /// enumerates. Duplicates are left for the caller's Distinct to remove.
    /// </summary>
    private static IEnumerable<Profile> CollectProfilesFromGroups(IEnumerable<ProjectGroup> groups)
    {
      foreach (var group in groups)
      {
        foreach (var profile in group.GetAvailableProfiles())
        {
          yield return profile;
        }
      }
    }

    /// <summary>
    /// Yields the group's own non-global profiles first, then recurses into every group this group
    /// is a member of, so profiles from nested groups at any depth are included.
    /// </summary>
    public static IEnumerable<Profile> GetAvailableProfiles(this ProjectGroup group)
    {
      var directNonGlobalProfiles = group
        .ChildProjectGroupProfileRshps
        .Select(rshp => rshp.TargetProfile)
        .Where(p => !p.IsGlobal);
      
      foreach (var profile in directNonGlobalProfiles)
      {
        yield return profile;
      }
      
      var profilesFromMemberGroups = CollectProfilesFromGroups(group.MemberOfGroup.Select(m => m.ProjectGroup));
      
      foreach (var profile in profilesFromMemberGroups)
      {
        yield return profile;
      }
    }
  }
}

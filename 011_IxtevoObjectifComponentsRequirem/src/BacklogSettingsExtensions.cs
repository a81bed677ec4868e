/*
 * Extension methods on User that load the user's stored activity backlog item settings and
 * activity backlog settings, and wrap each domain element returned by GetInstancesOfSetting or
 * GetInstanceOfSetting in its settings type, bound to the same RiaSession. Each settings type has
 * a list overload and a lookup by the "ViewUuid" value. A null user makes the list overloads
 * return an empty list and the lookups return null.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
  public static class BacklogSettingsExtensions
  {
    #region ActivityBacklogItemSettings

    public static IList<ActivityBacklogItemSettings> GetUserActivityBacklogItemSettings(this User user,
      RiaSession session)
    {
      // The list is created before the null check, so callers get an empty list rather than null
      // when there is no user.
      IList<ActivityBacklogItemSettings> settings = new List<ActivityBacklogItemSettings>();

      if (user == null)
      {
        return settings;
      }

      var settingsDomainElements = user.GetInstancesOfSetting<ActivityBacklogItemSettings>(session);

      foreach (var ent in settingsDomainElements)
      {
        settings.Add(new ActivityBacklogItemSettings(session, ent));
      }

      return settings;
    }

    public static ActivityBacklogItemSettings GetUserActivityBacklogItemSettings(this User user,
      RiaSession session, string uuid)
    {
      if (user == null)
      {
        return null;
      }

      if (string.IsNullOrEmpty(uuid))
      {
        return null;
      }

      // Finds the one setting whose "ViewUuid" equals uuid; a null result means no match and is
      // returned as null rather than wrapped.
      var settingsDomainElements = user.GetInstanceOfSetting<ActivityBacklogItemSettings>(session, "ViewUuid", uuid);

      if (settingsDomainElements == null)
      {
        return null;
      }

      return new ActivityBacklogItemSettings(session, settingsDomainElements);
    }

    #endregion

    #region ActivityBacklogSettings

    public static IList<ActivityBacklogSettings> GetUserActivityBacklogSettings(this User user,
      RiaSession session)
    {
      IList<ActivityBacklogSettings> settings = new List<ActivityBacklogSettings>();

      if (user == null)
      {
        return settings;
      }

      // Same pattern as the item settings list above, one wrapper per domain element.
      var settingsDomainElements = user.GetInstancesOfSetting<ActivityBacklogSettings>(session);

      foreach (var ent in settingsDomainElements)
      {
        settings.Add(new ActivityBacklogSettings(session, ent));
      }

      return settings;
    }

    public static ActivityBacklogSettings GetUserActivityBacklogSettings(this User user,
      RiaSession session, string uuid)
    {
      if (user == null)
      {
        return null;
      }

      if (string.IsNullOrEmpty(uuid))
      {
        return null;
      }

      // Same "ViewUuid" lookup as the item overload; an empty uuid has already returned null.
      var settingsDomainElements = user.GetInstanceOfSetting<ActivityBacklogSettings>(session, "ViewUuid", uuid);

      if (settingsDomainElements == null)
      {
        return null;
      }

      return new ActivityBacklogSettings(session, settingsDomainElements);
    }

    #endregion
  }
}
